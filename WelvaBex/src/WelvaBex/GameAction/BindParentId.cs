/*
 * Action that opens the window for binding a parent id.
 */
using SoldaRex.GameActions;

namespace WelvaBex.GameAction {
    public sealed class BindParentId : ActionBase
    {
        public override void Invoke()
        {
            UIWindowController.CreateWindow("BindParentIdWindow", null);
        }
    }
}
