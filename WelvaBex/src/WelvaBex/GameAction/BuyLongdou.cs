/*
 * Action that opens the longdou purchase window.
 */
using SoldaRex.GameActions;

namespace WelvaBex.GameAction {
    public sealed class BuyLongdou : ActionBase
    {
        public override void Invoke()
        {
            UIWindowController.CreateWindow("BuyLongdouWindow", null);
        }
    }
}
