/*
 * Checks the options screen of a fresh MainMenuScene built for each test. Held mouse buttons
 * change the music and sound volumes within bounds, and graphics switches depend on an unlock
 * flag. Leaving the screen writes the settings, which SavedState.Load reads back from the test's
 * preferences file.
 */
using Example;
using UnityEngine;
using Xunit;

namespace WoboTests
{
    public class OptionsTests : Scene
    {
        private readonly MainMenuScene scene;

        public OptionsTests()
        {
            scene = new MainMenuScene();
        }

        private MainMenuSoundSettings Sound
        {
            get { return scene.Options.GetComponent<MainMenuSoundSettings>(); }
        }

        [Fact]
        public void HoldingMusicUpRaisesTheVolumeUpToOneHundred()
        {
            GameState.MusicVolume = 95;
            // Button 3 opens the options screen.
            scene.Menu.Buttons[3].onClick.Invoke();
            Host.Run(.2f);
            var shown = GameManager.FindChildRecursive(scene.Options.transform, "MusicValue").GetComponent<TextMesh>();
            Assert.Equal("95%", shown.text);

            // Holding the button for 0.25 s raises the volume from 95 to 98, shown as text and
            // applied as 0.98 to the music source.
            Mouse(Sound.MusicUp.transform.position, true);
            Host.Run(.25f);
            Assert.Equal(98, GameState.MusicVolume);
            Assert.Equal("98%", shown.text);
            Assert.Equal(.98f, scene.MusicManager.Music.volume, 3);

            // Another second of holding stops at 100.
            Host.Run(1f);
            Mouse(Sound.MusicUp.transform.position, false);
            Host.Step();
            Assert.Equal(100, GameState.MusicVolume);
            Assert.Equal("100%", shown.text);
        }

        [Fact]
        public void GraphicsSwitchesAreRefusedWhileLocked()
        {
            scene.Menu.SwitchCameraToOptions();
            Host.Run(.2f);
            Assert.False(scene.Options.PostProcessEffects.enabled);
            scene.Options.SpecularShadersClick();
            scene.Options.PostProcessEffectsClick();
            // While UnlockGfxOptions is false, both clicks leave the settings off.
            Assert.False(GameState.UseSpecularShaders || GameState.UsePostprocessEffects);
            Assert.Equal("Specular shaders: OFF", scene.Options.SpecularShadersText.text);

            GameState.UnlockGfxOptions = true;
            scene.Options.SpecularShadersClick();
            Assert.True(GameState.UseSpecularShaders);
            Assert.True(scene.GameManager.UseSpecularShaders);
            Assert.Equal("Specular shaders: ON", scene.Options.SpecularShadersText.text);
        }

        [Fact]
        public void LeavingOptionsSavesTheSettings()
        {
            scene.Menu.SwitchCameraToOptions();
            Host.Run(.2f);
            Mouse(Sound.SoundsDown.transform.position, true);
            Host.Step();
            Mouse(Sound.SoundsDown.transform.position, false);
            Host.Step();
            Assert.Equal(99, GameState.SfxVolume);

            scene.Menu.BackButtonA.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            // Overwriting the in-memory value and reloading brings back 99, so the back button
            // must have saved it.
            GameState.SfxVolume = 10;
            SavedState.Load();
            Assert.Equal(99, GameState.SfxVolume);
        }
    }
}
