/*
 * Plain data holder for one player's result entry: identity, avatar, master and winner flags,
 * pokers and hu names.
 */
using WelvaBex.Scene.GameTable;

namespace WelvaBex.Window.Model {
    public class GameResultData
    {
        public string Name;
        public int UID;
        public string Avatar;
        public bool IsMaster;
        public bool IsWinner;
        public FixedPoker[] FixedPokers;
        public HuPoker[] HuPokers;
        public string[] HuNames;
    }
}
