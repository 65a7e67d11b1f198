/*
 * Checks that sound effects are chosen by name. Playing a sound leaves an AudioSource whose name
 * starts with a key built from the action or tile, the gender and the king flag, and the tests
 * look for that prefix among all sources in the scene.
 */
using System.Linq;
using SoldaRex;
using UnityEngine;
using WelvaBex;
using WelvaBex.UI.Pokers;
using Xunit;

namespace Game.Tests
{
    [Collection("Player")]
    public class SoundTests
    {
        /// <summary>
        /// Effects are switched on for every test, since otherwise no source would be created.
        /// </summary>
        public SoundTests(World world) { GameManager.EnableSFX = true; }

        /// <summary>
        /// Includes inactive sources, so sounds that have already finished still count.
        /// </summary>
        static string[] Played() => Object.FindObjectsOfType<AudioSource>(true).Select(a => a.name).ToArray();

        [Theory]
        [InlineData(WaitforActionType.Kong, true, false, "audio.sfx.gamekongmaleking.")]
        [InlineData(WaitforActionType.SelfDrawnKong, false, true, "audio.sfx.gamemultikongmale.")]
        [InlineData(WaitforActionType.Win, false, false, "audio.sfx.gamewinmale.")]
        public void ActionSoundIsNamedByActionGenderAndKing(WaitforActionType type, bool king, bool doubleGang, string name)
        {
            // The king and doubleGang flags change the key, as the three rows show: a king kong, a
            // multi kong, and a plain win.
            type.PlayAudio(king, Genders.Male, doubleGang);
            Assert.Contains(Played(), n => n.StartsWith(name));
        }

        [Fact]
        public void TileSoundIsNamedByTypeNumberAndGenderButNotForAHiddenTile()
        {
            new Poker(37).PlayAudio(Genders.Female);
            Assert.Contains(Played(), n => n.StartsWith("audio.sfx.pokerbig3female."));
            new Poker(111).PlayAudio(Genders.Female);
            Assert.Contains(Played(), n => n.StartsWith("audio.sfx.pokerkingfemale."));
            // A face-down tile must not add a source, so the count before and after has to match.
            var before = Played().Length;
            new Poker(5).PlayAudio(Genders.Female);
            Assert.Equal(before, Played().Length);
        }
    }
}
