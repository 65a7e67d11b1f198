/*
 * Action that reloads the current player's info and replaces AppContext.CurrentPlayer when a
 * non-null result arrives; it does nothing when no player is set.
 */
using SoldaRex;
using SoldaRex.GameActions;
using SoldaRex.Models;

namespace WelvaBex.GameAction {
    public sealed class RefreshPlayer : ActionBase
    {
        public override void Invoke()
        {
			if (AppContext.CurrentPlayer == null)
				return;

			Scene.Hall.HallBusiness.GetPlayerInfo(AppContext.CurrentPlayer.Id, r => {
				if(r != null)
					AppContext.CurrentPlayer = r;
			});
		}
    }
}
