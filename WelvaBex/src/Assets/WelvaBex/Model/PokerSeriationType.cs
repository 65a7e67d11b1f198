/*
 * Declares three seriation kinds, numbered 0, 1 and 2 by declaration order.
 */
namespace Assets.WelvaBex.Model
{
    public enum PokerSeriationType
    {
        Normal,
        OneTwoThree,
        TwoSevenTen,
    }
}
