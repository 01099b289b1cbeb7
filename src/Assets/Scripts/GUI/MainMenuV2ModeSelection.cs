/*
 * Steps a highlight marker through the mode buttons with the gamepad. Action invokes the
 * highlighted button's click, and Back invokes whichever menu back button is active. UpdateGamepad
 * shows or hides the marker to match the gamepad's connection.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.GUI
{
    /// <summary>
    /// The game mode screen: its buttons choose a mode through MainMenuV2.ModeSelected.
    /// </summary>
    public class MainMenuV2ModeSelection : GameBaseBehaviour
    {
        public Button[] ModeButtons;
        public GameObject ControllerSelectedItem;

        private int _controllerItemIndex;

        public void UpdateGamepad()
        {
            ControllerSelectedItem.SetActive(MainMenuV2.GamePadConnected);
            RepositionMarker();
        }

        void Update()
        {
            if (!MainMenuV2.GamePadConnected || MainMenuV2.State != MainMenuState.ModeSelection)
            {
                return;
            }

            var controls = GameManager.Instance.Controls;
            if (controls.Down())
            {
                // Wraps at the end: with two buttons, index 1 moves to 0.
                _controllerItemIndex = (_controllerItemIndex + 1) % ModeButtons.Length;
                RepositionMarker();
            }
            if (controls.Up())
            {
                // Adding Length before subtracting keeps the index from going negative: with two
                // buttons, 0 goes to (0 + 2 - 1) % 2 = 1.
                _controllerItemIndex = (_controllerItemIndex + ModeButtons.Length - 1) % ModeButtons.Length;
                RepositionMarker();
            }
            if (controls.Action())
            {
                ModeButtons[_controllerItemIndex].onClick.Invoke();
            }
            if (controls.Back())
            {
                var menu = MainMenuV2.Instance;
                // BackButtonA goes to the main selection and BackButtonB to the level selection,
                // depending on which one is shown.
                var back = menu.BackButtonA.activeInHierarchy ? menu.BackButtonA : menu.BackButtonB;
                back.GetComponent<Button>().onClick.Invoke();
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
