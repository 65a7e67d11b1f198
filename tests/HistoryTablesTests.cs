/*
 * Exercises the recent-tables list kept by GameManager and mirrored into PlayerPrefs under
 * Game.History.Tables.
 */
using System.Linq;
using UnityEngine;
using WelvaBex;
using Xunit;

namespace Game.Tests
{
    [Collection("Player")]
    public class HistoryTablesTests
    {
        [Fact]
        public void RecentTablesKeepFiveNewestFirstWithoutRepeats()
        {
            // The list is shared across tests, so it is emptied first.
            GameManager.GetHistoryTables().Clear();

            foreach (var id in new[] { "1", "2", "3", "4", "5", "6", "3" })
                GameManager.AddHistoryTable(id, "table " + id);

            // Seven adds of which one repeats. Traced: after 1 to 6 the list is 6,5,4,3,2 with 1
            // dropped as the oldest. Re-adding 3 moves it to the front instead of duplicating it.
            Assert.Equal(new[] { "3", "6", "5", "4", "2" }, GameManager.GetHistoryTables().Select(t => t.Id));
            Assert.Contains("\"6\"", PlayerPrefs.GetString("Game.History.Tables"));
            GameManager.RemoveHistoryTable("6");
            // Removing an entry also rewrites the stored string.
            Assert.DoesNotContain("\"6\"", PlayerPrefs.GetString("Game.History.Tables"));
        }
    }
}
