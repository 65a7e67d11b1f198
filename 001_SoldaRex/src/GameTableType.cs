namespace SoldaRex
{
    /// <summary>
    /// 牌桌类型
    /// </summary>
    public enum GameTableType
    {
        Normal = 0,
        Room = 1,
        Common = 2,
        SinglePlay = 3,
        Match = 4,
        Arena = 5,
        Gold = 6,
        REC = 7,
        Vod = REC,
    }
}
