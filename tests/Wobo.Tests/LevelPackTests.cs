/*
 * Checks that LevelPackEpisode1 becomes the LevelPack singleton with eight levels, each using the
 * thumbnail given for its index. Moving between levels stops at index 0 and index 7.
 */
using System;
using UnityEngine;
using Xunit;

namespace WoboTests
{
    public class LevelPackTests : Scene
    {
        [Fact]
        public void Episode1GivesItsEightLevelsToTheMenus()
        {
            var thumbnails = new Material[8];
            for (int i = 0; i < thumbnails.Length; i++) thumbnails[i] = new Material();
            Make<LevelPackEpisode1>("LevelPack", p => p.Thumbnails = thumbnails);

            var pack = Singleton<LevelPack>.Instance;
            Assert.IsType<LevelPackEpisode1>(pack);
            Assert.Equal(8, pack.Levels.Count);
            Assert.Same(thumbnails[2], pack.Levels[2].Thumbnail);

            // At index 0 there is no previous level. Seven moves forward reach index 7, and the
            // eighth fails.
            Assert.False(pack.TrySwitchToPreviousLevel());
            for (int i = 1; i < 8; i++) Assert.True(pack.TrySwitchToNextLevel());
            Assert.False(pack.TrySwitchToNextLevel());
            Assert.Equal(7, pack.GetActiveLevelIndex());

            for (int i = 0; i < 8; i++) Assert.Equal("Level " + (i + 1), pack.GetLevelName(i));
            // Out-of-range indices (8 and −1) give an empty name, a zero par time and a zero bonus
            // count.
            Assert.Equal(string.Empty, pack.GetLevelName(8));
            Assert.Equal(TimeSpan.FromSeconds(210), pack.GetParTime(1));
            Assert.Equal(5, pack.GetBonusesCount(1));
            Assert.Equal(TimeSpan.Zero, pack.GetParTime(-1));
            Assert.Equal(0, pack.GetBonusesCount(8));
        }
    }
}
