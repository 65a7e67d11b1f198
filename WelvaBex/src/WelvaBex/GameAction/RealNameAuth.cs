/*
 * Action that opens the real-name authentication window.
 */
using SoldaRex.GameActions;

namespace WelvaBex.GameAction {
    public sealed class RealNameAuth : ActionBase
    {
        public override void Invoke()
        {
            UIWindowController.CreateWindow("RealNameAuthWindow", null);
        }
    }
}
