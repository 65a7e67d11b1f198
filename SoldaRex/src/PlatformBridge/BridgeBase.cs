/*
 * Defines the per-platform bridge that native features go through: login, clipboard, location,
 * sharing, payment, network type and host-address lookup. Platform subclasses implement the
 * abstract members. The virtual members supply fallbacks: not installed, Unknown network, and a
 * plain DNS lookup.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace SoldaRex.PlatformBridge
{
    public abstract class BridgeBase
    {
        public abstract void WeixinLogin();

        /// <summary>
        /// 是否安装微信
        /// </summary>
        public virtual bool IsWeixinInstalled => false;

        /// <summary>
        /// 获取粘贴板内容
        /// </summary>
        public abstract string GetClipboard();

        /// <summary>
        /// 设置粘贴板内容
        /// </summary>
        public abstract void SetClipboard(string text);

        /// <summary>
        /// 开启定位，定位后将通知AppContext.OnLocationDidChange
        /// </summary>
        public abstract void StartLocation();

        public abstract void Share(string title, string text, string url, string imageUrl);

        /// <summary>
        /// 获取当前网络类型
        /// </summary>
        public virtual NetworkType GetNetworkType()
        {
            // Fallback used when a platform bridge does not override this, so callers get Unknown
            // rather than an exception.
            return NetworkType.Unknown;
        }

        public abstract void Pay(PaymentChannel channel, Dictionary<string, string> dic);

        /// <summary>
        /// Returns a literal IP address as it is, with no lookup. Otherwise it resolves the name
        /// and returns the first IPv4 or IPv6 entry in the order DNS gives, or null if there is
        /// none. Lookup errors are not caught here.
        /// </summary>
        public virtual IPAddress ParseHostAddress(string host)
        {
            if (IPAddress.TryParse(host, out IPAddress ip))
            {
                return ip;
            }

            foreach (var address in Dns.GetHostEntry(host).AddressList)
            {
                //AddressFamily.InterNetworkV6 : Address is IPV6
                //AddressFamily.InterNetwork : Address is IPV4
                if (address.AddressFamily == AddressFamily.InterNetworkV6 || address.AddressFamily == AddressFamily.InterNetwork)
                {
                    return address;
                }
            }
            return null;
        }
    }
}
