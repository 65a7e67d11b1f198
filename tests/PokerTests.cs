/*
 * Pins the mapping from integer tile codes to number, type, value and display name, and checks
 * that codes outside the accepted set throw.
 */
using System;
using WelvaBex.UI.Pokers;
using Xunit;

namespace Game.Tests
{
    [Collection("Player")]
    public class PokerTests
    {
        [Theory]
        [InlineData(34, 3, PokerType.Little, 3, "三")]
        [InlineData(37, 3, PokerType.Big, 13, "叁")]
        [InlineData(111, 11, PokerType.King, 21, "王")]
        [InlineData(5, 0, PokerType.Unknow, 0, "背面")]
        public void TileCodeGivesNumberTypeAndName(int code, int number, PokerType type, int value, string name)
        {
            var poker = new Poker(code);
            Assert.Equal(number, poker.Number);
            Assert.Equal(type, poker.Type);
            Assert.Equal(value, poker.ValueNumber);
            Assert.Equal(name, poker.ToString());
        }

        [Theory]
        [InlineData(30)]
        [InlineData(39)]
        [InlineData(120)]
        public void InvalidTileCodeThrows(int code)
        {
            // Construction throws the plain Exception type, which Assert.Throws requires exactly,
            // not a subclass.
            Assert.Throws<Exception>(() => new Poker(code));
        }
    }
}
