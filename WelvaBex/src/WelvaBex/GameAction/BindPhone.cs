/*
 * Action that opens the phone binding window.
 */
using SoldaRex.GameActions;

namespace WelvaBex.GameAction {
    public sealed class BindPhone : ActionBase
    {
        public override void Invoke()
        {
            UIWindowController.CreateWindow("BindPhoneWindow", null);
        }
    }
}
