/*
 * Checks how the table config maps to and from JSON: reading turns integer flags into booleans,
 * and writing turns them back into integers. For the King game type, writing also overrides some
 * of the values the caller set.
 */
using SoldaRex;
using WelvaBex.Scene.GameTable;
using Xunit;

namespace Game.Tests
{
    [Collection("Player")]
    public class GameTableConfigTests
    {
        [Fact]
        public void TableConfigReadsMarksFromIntsInsideATableMessage()
        {
            var info = "{\"id\":\"7\",\"type\":2,\"config\":{\"minPoints\":10,\"marks\":[1,0,2],\"doubleWinner\":1,\"gameType\":1},\"msgId\":3}".FromJson<InitTableInfo>();
            Assert.NotNull(info);
            // Only the value 1 becomes true. The 2 in the input array reads as false, the same as
            // 0.
            Assert.Equal(new[] { true, false, false }, info.Config.Marks);
            Assert.True(info.Config.DoubleWinner);
            Assert.Equal(GameType.King, info.Config.GameType);
        }

        [Fact]
        public void KingTableRequestForcesMinPointsAndDoubleSelfDraw()
        {
            var config = new GameTableConfig { GameType = GameType.King, MinPoints = 10, WinBySelfType = GameTableConfig.GameWinBySelfType.AddOneScore, Marks = new[] { true, false } };
            var json = config.ToJsonObject();
            // With GameType King, the written minPoints is 15 although 10 was set, and
            // winBySelfType is written as 2 whatever value was chosen.
            Assert.Equal(15, json["minPoints"]);
            Assert.Equal(2, json["winBySelfType"]);
            Assert.Equal(new[] { 1, 0 }, json["marks"]);

            // Switching back to Default leaves minPoints as set, so the override applies only when
            // the King type is written.
            config.GameType = GameType.Default;
            Assert.Equal(10, config.ToJsonObject()["minPoints"]);
        }
    }
}
