/*
 * Abstract base for server actions; each subclass implements Invoke.
 */
namespace SoldaRex.GameActions
{
    /// <summary>
    /// 动作基类
    /// </summary>
    public abstract class ActionBase : IGameAction
    {
        public abstract void Invoke();
    }
}
