/*
 * Payment channels numbered from 1; zero is no defined channel.
 */
namespace SoldaRex
{
    /// <summary>
    /// 支付渠道
    /// </summary>
    public enum PaymentChannel
    {
        Wxpay = 1,
        Alipay = 2,
        WechatClient = 3,
    }
}
