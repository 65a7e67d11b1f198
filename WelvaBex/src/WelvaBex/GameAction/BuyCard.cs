/*
 * Action that opens the card purchase window, passing the deserialised num value as its argument.
 */
using SoldaRex.GameActions;
using Newtonsoft.Json;

namespace WelvaBex.GameAction {
    public sealed class BuyCard : ActionBase
    {
        [JsonProperty("num")]
        public int Num { get; private set; }

        public override void Invoke()
        {
            UIWindowController.CreateWindow("BuyCardWindow", Num, null);
        }
    }
}
