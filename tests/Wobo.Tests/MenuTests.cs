/*
 * Walks the main menu built by MainMenuScene through its screens using button handlers, key
 * presses and a virtual gamepad. It then checks the shared menu state, the camera target, and the
 * levels, movies and quit requests that the test host records. Most actions are followed by
 * Host.Run so that screen transitions have time to finish.
 */
using Assets.Scripts.GUI;
using Example;
using InControl;
using UnityEngine;
using Xunit;

namespace WoboTests
{
    public class MenuTests : Scene
    {
        [Fact]
        public void NewGameThroughModeSelectionStartsTheFirstLevel()
        {
            var scene = new MainMenuScene();
            Host.Run(.2f);
            Assert.Equal("NEW GAME", scene.Menu.Buttons[0].GetComponentInChildren<UnityEngine.UI.Text>().text);

            // With no saved level, the first button opens mode selection.
            scene.Menu.Buttons[0].onClick.Invoke();
            Host.Run(.2f);
            Assert.Equal(MainMenuState.ModeSelection, MainMenuV2.State);
            Assert.True(scene.ModeSelection.gameObject.activeInHierarchy);
            Assert.Equal(8.28f, scene.Camera.Target.x);

            // Mode button 1 picks speed run, which is expected to play the intro movie and then
            // request the first level.
            scene.ModeSelection.ModeButtons[1].onClick.Invoke();
            Host.Run(.6f);
            Assert.Equal((int)eGameMode.SpeedRun, GameState.GameMode);
            Assert.Equal(new[] { "Intro.mp4" }, Host.MoviesPlayed);
            Assert.Equal(new[] { scene.GameManager.FirstLevelIndex }, Host.LevelsRequested);
            Assert.Equal(0, GameState.CurrentLevel);
            Assert.Equal(0, scene.GameManager.CurrentLevelIndex);
        }

        [Fact]
        public void ContinueLoadsTheSavedLevel()
        {
            // A saved level 4 turns the first button into Continue, which requests FirstLevelIndex
            // + 4 and plays no movie.
            GameState.CurrentLevel = 4;
            var scene = new MainMenuScene();
            Assert.Equal("CONTINUE", scene.Menu.Buttons[0].GetComponentInChildren<UnityEngine.UI.Text>().text);

            scene.Menu.Buttons[0].onClick.Invoke();
            Host.Run(.6f);
            Assert.Equal(new[] { scene.GameManager.FirstLevelIndex + 4 }, Host.LevelsRequested);
            Assert.Empty(Host.MoviesPlayed);
        }

        [Fact]
        public void ScreensShowAloneAndTheirBackButtonReturns()
        {
            var scene = new MainMenuScene();
            // Button 2 shows Extras alone, and its back button returns to the main screen.
            scene.Menu.Buttons[2].onClick.Invoke();
            Host.Run(.2f);
            Assert.Equal(MainMenuState.Extras, MainMenuV2.State);
            Assert.True(scene.Extras.gameObject.activeSelf);
            Assert.False(scene.Options.gameObject.activeSelf || scene.LevelSelection.gameObject.activeSelf || scene.ModeSelection.gameObject.activeSelf);

            scene.Menu.BackButtonA.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Host.Run(.2f);
            Assert.Equal(MainMenuState.MainScreen, MainMenuV2.State);
            Assert.Equal(0.83f, scene.Camera.Target.x);

            // Escape on the main screen asks the host to quit.
            Press(KeyCode.Escape);
            Assert.True(Host.QuitRequested);
        }

        [Fact]
        public void GamepadMarkersWrapActionSelectsAndBackQuitsOnlyTheMainScreen()
        {
            var scene = new MainMenuScene();
            Host.Step();
            Assert.False(scene.Menu.ControllerSelectedItem1.activeSelf);
            var pad = new InputDevice();
            // The selection markers show only while a gamepad is attached.
            InputManager.AttachDevice(pad);
            Assert.True(scene.Menu.ControllerSelectedItem1.activeSelf);
            Assert.True(scene.ModeSelection.ControllerSelectedItem.activeSelf);

            // Rows sit 253 apart starting at 362. Up from the first row wraps to row 3 at 362 -
            // 759, and down from there wraps back to 362.
            Press(pad.DPadUp);
            Assert.Equal(362 - 3 * 253, scene.Menu.ControllerSelectedItem2.transform.localPosition.y);
            Press(pad.LeftStickDown);
            Assert.Equal(362f, scene.Menu.ControllerSelectedItem1.transform.localPosition.y);

            Press(pad.DPadUp);
            // Row 3 is Options. Back from there returns to the main screen without quitting, and a
            // second Back quits.
            Press(pad.Action1);
            Host.Run(.2f);
            Assert.Equal(MainMenuState.Options, MainMenuV2.State);
            Press(pad.Back);
            Host.Run(.2f);
            Assert.False(Host.QuitRequested);
            Assert.Equal(MainMenuState.MainScreen, MainMenuV2.State);
            Press(pad.Back);
            Assert.True(Host.QuitRequested);

            InputManager.DetachDevice(pad);
            Assert.False(scene.Menu.ControllerSelectedItem1.activeSelf);
        }
    }
}
