namespace SoldaRex
{
    /// <summary>
    /// 牌桌类型（好友房桌 Normal 亦称 Room、Common；录像 REC 亦称 Vod）
    /// </summary>
    public enum GameTableType
    {
        Normal = 0,
        Room = Normal,
        Common = Normal,
        SinglePlay = 1,
        Match = 2,
        Arena = 3,
        Gold = 4,
        REC = 5,
        Vod = REC,
    }
}
