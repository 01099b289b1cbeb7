/*
 * Shows the LevelPack singleton's active level. Next and Previous ask the pack to switch, then
 * redraw. The screen redraws each time it becomes active. While a gamepad is connected and the
 * state is LevelSelection, Update maps left, right, action and back to those calls and to the
 * menu's screen changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.GUI
{
    /// <summary>
    /// The level selection screen: the selected level of the pack with its best time, best score, thumbnail and bonuses.
    /// </summary>
    public class MainMenuV2LevelSelection : GameBaseBehaviour
    {
        public Text LevelName;
        public Text BestTime;
        public Text BestScore;
        public Renderer Thumbnail;
        public MainMenuBonusDisplay BonusDisplay;

        void OnEnable()
        {
            UpdateDisplay();
        }

        public void NextLevel()
        {
            // The pack decides whether a switch is possible; the display is redrawn either way.
            Singleton<LevelPack>.Instance.TrySwitchToNextLevel();
            UpdateDisplay();
        }

        public void PreviousLevel()
        {
            Singleton<LevelPack>.Instance.TrySwitchToPreviousLevel();
            UpdateDisplay();
        }

        public void LoadSelectedLevel()
        {
            GameManager.Instance.LoadLevel(Singleton<LevelPack>.Instance.GetActiveLevelIndex(), false);
        }

        void Update()
        {
            // Handles input only while a gamepad is connected and this screen is the current
            // state.
            if (!MainMenuV2.GamePadConnected || MainMenuV2.State != MainMenuState.LevelSelection)
            {
                return;
            }

            var controls = GameManager.Instance.Controls;
            if (controls.Left()) PreviousLevel();
            if (controls.Right()) NextLevel();
            if (controls.Action()) MainMenuV2.Instance.SwitchCameraToModeSelectionFromLevelSelection();
            if (controls.Back()) MainMenuV2.Instance.SwitchCameraToMainSelection();
        }

        private void UpdateDisplay()
        {
            var pack = Singleton<LevelPack>.Instance;
            var bestTime = pack.GetActiveLevelBestTime();

            LevelName.text = pack.GetLevelName(pack.GetActiveLevelIndex());
            // A zero best time is shown as "--:--". Otherwise 83 seconds shows as "01:23".
            BestTime.text = bestTime == TimeSpan.Zero ? "--:--" : bestTime.ToString(@"mm\:ss");
            BestScore.text = pack.GetActiveLevelBestScore().ToString();
            Thumbnail.material = pack.GetActiveLevelMaterial();
            // Clears the bonus display before showing the active level's bonus states.
            BonusDisplay.DisableDisplay();
            BonusDisplay.EnableDisplay(pack.GetActiveLevelBonusesState());
        }
    }
}
