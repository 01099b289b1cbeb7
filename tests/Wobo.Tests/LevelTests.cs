/*
 * Checks level selection from the main menu, level loading and timing, scoring against par time,
 * and GameState's best values, saving and loading. Host records the levels requested, the movies
 * played and the social reports, and the tests assert on those records.
 */
using System;
using System.IO;
using Assets.Scripts.GUI;
using Example;
using UnityEngine;
using Xunit;

namespace WoboTests
{
    public class LevelTests : Scene
    {
        [Fact]
        public void SelectingTheThirdLevelShowsItAndLoadsIt()
        {
            // Seeds index 2, which is "Level 3": 95 s is shown as "01:35", the score as "4200",
            // and one collectible marks the first bonus icon as unlocked.
            GameState.UpdateLevelBestTime(2, TimeSpan.FromSeconds(95));
            GameState.UpdateLevelBestScore(2, 4200);
            GameState.UpdateLevelCollectibles(2, 1);
            var scene = new MainMenuScene();
            scene.Menu.Buttons[1].onClick.Invoke();
            Host.Run(.2f);
            var screen = scene.LevelSelection;
            // PreviousLevel on the first level stays on Level 1, so two NextLevel calls land on
            // Level 3.
            screen.PreviousLevel();
            Assert.Equal("Level 1", screen.LevelName.text);
            screen.NextLevel();
            screen.NextLevel();

            Assert.Equal("Level 3", screen.LevelName.text);
            Assert.Equal("01:35", screen.BestTime.text);
            Assert.Equal("4200", screen.BestScore.text);
            Assert.Same(Singleton<LevelPack>.Instance.Thumbnails[2], screen.Thumbnail.material);
            var icons = screen.BonusDisplay.WoblingBonuses;
            // Three of the five bonus icons are active. The first uses the unlocked material,
            // since one collectible is recorded, and the second uses the locked one.
            Assert.Equal(new[] { true, true, true, false, false }, Array.ConvertAll(icons, i => i.activeSelf));
            Assert.Same(screen.BonusDisplay.BonusUnlocked, icons[0].GetComponentInChildren<SkinnedMeshRenderer>().material);
            Assert.Same(screen.BonusDisplay.BonusLocked, icons[1].GetComponentInChildren<SkinnedMeshRenderer>().material);

            scene.Menu.SwitchCameraToModeSelectionFromLevelSelection();
            Host.Run(.2f);
            scene.ModeSelection.ModeButtons[0].onClick.Invoke();
            // The first mode button requests the scene at FirstLevelIndex + 2, sets the current
            // level to 2 and plays no movie.
            Assert.Equal(new[] { scene.GameManager.FirstLevelIndex + 2 }, Host.LevelsRequested);
            Assert.Equal(2, GameState.CurrentLevel);
            Assert.Empty(Host.MoviesPlayed);
        }

        [Fact]
        public void LevelTimeRunsWhileALevelRunsAndOnlyContinueKeepsIt()
        {
            var manager = GameManager.Instance;
            manager.newGameBtn_Click(this, null);
            Host.Run(2f, .1f);
            // Two seconds of running give a level time of 2.0 s, checked to two decimals.
            Assert.Equal(2.0, GameState.CurrentLevelTime.TotalSeconds, 2);

            // Continue keeps the running time, but LoadLevel resets it to zero. The requests { 1,
            // 1, 6 } come from new game, continue and LoadLevel(5), so level 5 is requested as 6.
            manager.continueBtn_Click(this, null);
            Assert.True(GameState.CurrentLevelTime.TotalSeconds > 1.9);
            manager.LoadLevel(5, false);
            Assert.Equal(TimeSpan.Zero, GameState.CurrentLevelTime);
            Assert.Equal(5, manager.CurrentLevelIndex);
            Assert.Equal(new[] { 1, 1, 6 }, Host.LevelsRequested);
        }

        [Fact]
        public void ALoadedLevelsOwnGameManagerScoresAgainstThatLevelsParTime()
        {
            GameManager.Instance.LoadLevel(1, false);
            // Host.Reset stands for the newly loaded level, which brings its own GameManager and
            // pack. The 200 s time is under the 210 s par of index 1, and the eighth score line
            // gives 1000.
            Host.Reset();
            Make<GameManager>("GameManager");
            Make<LevelPackEpisode1>("LevelPack", p => p.Thumbnails = new Material[8]);
            GameState.CurrentLevelTime = TimeSpan.FromSeconds(200);
            Assert.Equal(1000, Make<CurrentLevelState>("LevelState").GetScoreLines(true)[7].Score);
        }

        [Fact]
        public void SavedProgressIsEncryptedAndReadBackByANewProcess()
        {
            GameState.UpdateLevelBestScore(1, 5000);
            GameState.UpdateLevelBestTime(1, TimeSpan.FromSeconds(80));
            GameState.MusicVolume = 42;
            GameState.SaveData();
            // The saved prefs file must not contain the plain key name "BestScore".
            Assert.DoesNotContain("BestScore", File.ReadAllText(PrefsFile));

            GameState.MusicVolume = 7;
            // Changing the volume and then loading from the same file, as a new process would,
            // brings back the saved 5000, 80 s and 42.
            Host.SetPlayerPrefsFile(PrefsFile);
            SavedState.Load();
            Assert.Equal(5000, GameState.GetLevelBestScore(1));
            Assert.Equal(TimeSpan.FromSeconds(80), GameState.GetLevelBestTime(1));
            Assert.Equal(42, GameState.MusicVolume);
        }

        [Fact]
        public void BestTimeKeepsTheLowestSetAndScoresTheHighest()
        {
            Make<GameManager>("GameManager");
            GameState.UpdateLevelBestScore(0, 300);
            GameState.UpdateLevelBestTime(0, TimeSpan.FromSeconds(100));
            // The best time keeps the lowest value: 120 s does not replace 100 s, but 90 s does.
            // The report "score Level1 90000" for index 0 matches 90 s in milliseconds.
            GameState.UpdateLevelBestTime(0, TimeSpan.FromSeconds(120));
            Assert.Equal(TimeSpan.FromSeconds(100), GameState.GetLevelBestTime(0));
            GameState.UpdateLevelBestTime(0, TimeSpan.FromSeconds(90));
            Assert.Equal(TimeSpan.FromSeconds(90), GameState.GetLevelBestTime(0));
            Assert.Contains("score Level1 90000", Host.SocialReports);

            // The best score keeps the highest value (300 over 200), and the collectible count
            // keeps 2 over a later 1.
            GameState.UpdateLevelBestScore(0, 200);
            GameState.UpdateLevelCollectibles(0, 2);
            GameState.UpdateLevelCollectibles(0, 1);
            Assert.Equal(300, GameState.GetLevelBestScore(0));
            Assert.Equal(2, GameState.GetLevelCollectedCount(0));
        }

        [Fact]
        public void ASaveThatCannotBeReadGivesFreshData()
        {
            // A save that cannot be read is replaced by defaults: current level −1 and music
            // volume 90.
            PlayerPrefs.SetString("WoboState", "not a save");
            GameState.CurrentLevel = 3;
            SavedState.Load();
            Assert.Equal(-1, GameState.CurrentLevel);
            Assert.Equal(90, GameState.MusicVolume);
        }
    }
}
