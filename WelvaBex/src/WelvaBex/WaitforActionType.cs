namespace WelvaBex
{
    /// <summary>
    /// Table action codes. Codes 100-199 are chow variants, 200 pong, 300-399 and 500 up are
    /// forced actions, 400-499 win; the values match UIGameEffectKey.
    /// </summary>
    public enum WaitforActionType
    {
        Chow = 100,
        ACT_CHI = Chow,
        Pong = 200,
        ACT_PENG = Pong,
        Kong = 300,
        ACT_BU = Kong,
        Win = 400,
        StaleSelfDrawnPong = 500,
        SelfDrawnPong = 600,
        SelfDrawnKong = 700,
        Stake = 800,
    }
}
