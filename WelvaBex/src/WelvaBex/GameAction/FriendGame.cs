/*
 * Action that opens the room creation window.
 */
using SoldaRex.GameActions;

namespace WelvaBex.GameAction {
    public sealed class FriendGame : ActionBase
    {
        public override void Invoke()
        {
            UIWindowController.CreateWindow("CreateRoomWindow", null);
        }
    }
}
