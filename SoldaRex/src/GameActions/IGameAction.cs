namespace SoldaRex.GameActions
{
    /// <summary>
    /// 服务端下发的动作
    /// </summary>
    public interface IGameAction
    {
        void Invoke();
    }
}
