/*
 * Shows and toggles two graphics settings held in GameState: specular shaders and post-process
 * effects. Each toggle checks that the options are available, flips the saved flag, copies it to
 * GameManager and redraws the labels. With a gamepad connected, Update moves the marker between
 * the two items, activates the selected one, or returns to the main selection.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.GUI
{
    /// <summary>
    /// The options screen's graphics settings; they can be switched once unlocked or in a premium build.
    /// </summary>
    public class MainMenuV2Options : GameBaseBehaviour
    {
        public Button PostProcessEffects;
        public Text SpecularShadersText;
        public Text PostProcessEffectsText;
        public GameObject ControllerSelectedItem;

        private int _controllerItemIndex;

        private static bool GfxOptionsAvailable
        {
            // Available when the options have been unlocked or the build is premium.
            get { return GameState.UnlockGfxOptions || GameManager.Instance.IsPremiumBuild; }
        }

        void Start()
        {
            // Start runs once. Only the post-process button's component is disabled here, which is
            // why both click handlers check availability again.
            PostProcessEffects.enabled = GfxOptionsAvailable;
            UpdateOptionsDisplay();
        }

        public void UpdateOptionsDisplay()
        {
            // Each label reads "name: ON" or "name: OFF", using Language keys for all the words.
            SpecularShadersText.text = Language.Get("MAINMENU_SPECULAR") + ": " + Language.Get(GameState.UseSpecularShaders ? "MAINMENU_ON" : "MAINMENU_OFF");
            PostProcessEffectsText.text = Language.Get("MAINMENU_POSTPROCESS") + ": " + Language.Get(GameState.UsePostprocessEffects ? "MAINMENU_ON" : "MAINMENU_OFF");
        }

        public void SpecularShadersClick()
        {
            if (!GfxOptionsAvailable) return;

            // Flips the saved flag first, then copies it to GameManager, so the stored setting and
            // the running game agree.
            GameState.UseSpecularShaders = !GameState.UseSpecularShaders;
            GameManager.Instance.UseSpecularShaders = GameState.UseSpecularShaders;
            UpdateOptionsDisplay();
        }

        public void PostProcessEffectsClick()
        {
            if (!GfxOptionsAvailable) return;

            GameState.UsePostprocessEffects = !GameState.UsePostprocessEffects;
            GameManager.Instance.UsePostprocess = GameState.UsePostprocessEffects;
            UpdateOptionsDisplay();
        }

        public void UpdateGamepad()
        {
            ControllerSelectedItem.SetActive(MainMenuV2.GamePadConnected);
            RepositionMarker();
        }

        void Update()
        {
            if (!MainMenuV2.GamePadConnected || MainMenuV2.State != MainMenuState.Options)
            {
                return;
            }

            var controls = GameManager.Instance.Controls;
            if (controls.Up() || controls.Down())
            {
                // With only two items, Up and Down both switch the index between 0 and 1.
                _controllerItemIndex = 1 - _controllerItemIndex;
                RepositionMarker();
            }
            if (controls.Action())
            {
                // Index 0 is specular shaders and index 1 is post-process effects.
                if (_controllerItemIndex == 0) SpecularShadersClick();
                else PostProcessEffectsClick();
            }
            if (controls.Back())
            {
                MainMenuV2.Instance.SwitchCameraToMainSelection();
            }
        }

        private void RepositionMarker()
        {
            var position = ControllerSelectedItem.transform.localPosition;
            // Index 0 puts the marker at y 200 and index 1 at y 0.
            ControllerSelectedItem.transform.localPosition = new Vector3(position.x, 200 - (_controllerItemIndex * 200), position.z);
        }
    }
}
