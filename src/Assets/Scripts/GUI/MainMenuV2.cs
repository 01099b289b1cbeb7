/*
 * Runs the main menu by moving a spring camera between fixed positions and showing one sub-screen
 * at a time (level selection, options, extras or mode selection). Button handlers call the
 * SwitchCameraTo methods, which set the target, toggle the screens and change the static State
 * after a short delay. Update reads gamepad and Back/Escape input only while State is MainScreen,
 * moving a highlight marker over the four main buttons. Starting play goes through
 * NewContinueClick and ModeSelected, which either continue a save or start a new game, after
 * fading to a canvas.
 */
using System.Collections;
using Assets.Scripts.GUI;
using InControl;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace Assets.Scripts.GUI
{
    public class MainMenuV2 : Singleton<MainMenuV2>
    {
        /// <summary>
        /// Static, so Start resets it when the scene loads. Written only after a delay by
        /// DelayedStateChange.
        /// </summary>
        public static MainMenuState State = MainMenuState.MainScreen;
        public Button[] Buttons;
        public SpringCamera MainCamera;
        public Canvas FadeToIntroCanvas;
        public GameObject ControllerSelectedItem1;
        public GameObject ControllerSelectedItem2;
        public MainMenuV2LevelSelection LevelSelectionScreen;
        public MainMenuV2Options OptionsScreen;
        public MainMenuV2Extras ExtrasScreen;
        public MainMenuV2ModeSelection ModeSelectionScreen;
        public GameObject BackButtonA;
        public GameObject BackButtonB;

        /// <summary>
        /// Camera targets per screen. Level selection and mode selection share one point, and
        /// extras reuses the options point.
        /// </summary>
        private readonly Vector3 _mainMenuPosition = new Vector3(0.83f, 3.64f, 1.9f);
        private readonly Vector3 _mainMenuRotation = Vector3.zero;

        private readonly Vector3 _levelSelectionPosition = new Vector3(8.28f, 3.64f, 1.9f);
        private readonly Vector3 _levelSelectionRotation = Vector3.zero;

        private readonly Vector3 _optionsPosition = new Vector3(8.08f, 3.64f, 1.9f);
        private readonly Vector3 _optionsRotation = Vector3.zero;

        private readonly Vector3 _modeSelectionPosition = new Vector3(8.28f, 3.64f, 1.9f);
        private readonly Vector3 _modeSelectionRotation = Vector3.zero;

        private Coroutine _introMovie;
        /// <summary>
        /// Index of the highlighted main button, matching the Buttons order, kept within 0 to 3 by
        /// RepositionMarker.
        /// </summary>
        private int _controllerItemIndex;
        public static bool GamePadConnected = false;
        /// <summary>
        /// Cleared once a game start begins, so Back or Escape cannot quit the application during
        /// the fade.
        /// </summary>
        private bool allowExitGame;

        void Start()
        {
            allowExitGame = true;
            State = MainMenuState.MainScreen;
            MainCamera.SetTarget(_mainMenuPosition);

            // Reacts to gamepads being plugged in or removed. The direct call with null sets the
            // initial marker visibility, and OnDestroy removes both handlers.
            InputManager.OnDeviceAttached += UpdateGamepad;
            InputManager.OnDeviceDetached += UpdateGamepad;
            UpdateGamepad(null);
        }

        void OnDestroy()
        {
            InputManager.OnDeviceAttached -= UpdateGamepad;
            InputManager.OnDeviceDetached -= UpdateGamepad;
        }

        protected override void InitSingleton()
        {
            LocalizeMenu();
        }

        private void UpdateGamepad(InputDevice obj)
        {
            // The device argument is ignored; the connected state is always read from GameManager.
            GamePadConnected = GameManager.Instance.GamepadConnected;
            ControllerSelectedItem1.SetActive(GamePadConnected);
            ControllerSelectedItem2.SetActive(GamePadConnected);
            if (GamePadConnected)
            {
                // The marker is only moved while visible. The sub-screens are refreshed either
                // way.
                RepositionMarker();
            }

            ExtrasScreen.UpdateGamepad();
            OptionsScreen.UpdateGamepad();
            ModeSelectionScreen.UpdateGamepad();
        }

        private void LocalizeMenu()
        {
            // Uses the same condition as NewContinueClick (a save exists or a level is in
            // progress), so the first button's label matches what clicking it does.
            if (LevelSerializer.SaveGameExists || GameState.CurrentLevel >= 0)
            {
                Buttons[0].GetComponentInChildren<Text>().text = Language.Get("MAINMENU_CONTINUE");
            }
            else
            {
                Buttons[0].GetComponentInChildren<Text>().text = Language.Get("MAINMENU_NEWGAME");
            }

            Buttons[1].GetComponentInChildren<Text>().text = Language.Get("MAINMENU_REPLAY");
            Buttons[2].GetComponentInChildren<Text>().text = Language.Get("MAINMENU_EXTRAS");
            Buttons[3].GetComponentInChildren<Text>().text = Language.Get("MAINMENU_OPTIONS");
        }

        public void SwitchCameraToMainSelection()
        {
            MainCamera.SetTarget(_mainMenuPosition);
            MainCamera.SetRotation(_mainMenuRotation.y, _mainMenuRotation.x);
            // Leaving the options screen for the main screen saves the settings.
            if (State == MainMenuState.Options)
            {
                GameState.SaveData();
            }

            StartCoroutine(DelayedStateChange(MainMenuState.MainScreen));
        }

        public void SwitchCameraToLevelSelection()
        {
            BackButtonA.gameObject.SetActive(true);
            BackButtonB.gameObject.SetActive(false);
            LevelSelectionScreen.gameObject.SetActive(true);
            OptionsScreen.gameObject.SetActive(false);
            ExtrasScreen.gameObject.SetActive(false);
            ModeSelectionScreen.gameObject.SetActive(false);

            MainCamera.SetTarget(_levelSelectionPosition);
            MainCamera.SetRotation(_levelSelectionRotation.y, _levelSelectionRotation.x);

            // Points the marker at the button that leads here (index 1), so it is still
            // highlighted when the player returns to the main screen.
            _controllerItemIndex = 1;
            RepositionMarker();
            StartCoroutine(DelayedStateChange(MainMenuState.LevelSelection));
        }

        public void SwitchCameraToOptions()
        {
            BackButtonA.gameObject.SetActive(true);
            BackButtonB.gameObject.SetActive(false);
            LevelSelectionScreen.gameObject.SetActive(false);
            ExtrasScreen.gameObject.SetActive(false);
            OptionsScreen.gameObject.SetActive(true);
            ModeSelectionScreen.gameObject.SetActive(false);

            MainCamera.SetTarget(_optionsPosition);
            MainCamera.SetRotation(_optionsRotation.y, _optionsRotation.x);

            _controllerItemIndex = 3;
            RepositionMarker();
            StartCoroutine(DelayedStateChange(MainMenuState.Options));
        }

        public void SwitchCameraToExtras()
        {
            BackButtonA.gameObject.SetActive(true);
            BackButtonB.gameObject.SetActive(false);
            LevelSelectionScreen.gameObject.SetActive(false);
            OptionsScreen.gameObject.SetActive(false);
            ExtrasScreen.gameObject.SetActive(true);
            ModeSelectionScreen.gameObject.SetActive(false);

            MainCamera.SetTarget(_optionsPosition);
            MainCamera.SetRotation(_optionsRotation.y, _optionsRotation.x);

            _controllerItemIndex = 2;
            RepositionMarker();
            StartCoroutine(DelayedStateChange(MainMenuState.Extras));
        }

        public void SwitchCameraToModeSelectionFromMainSelection()
        {
            SwitchCameraToModeSelection(true);
        }

        public void SwitchCameraToModeSelectionFromLevelSelection()
        {
            SwitchCameraToModeSelection(false);
        }

        private void SwitchCameraToModeSelection(bool fromMainSelection)
        {
            // Records where mode selection was opened from. BackButtonA active means it came from
            // the main screen, and ModeSelected relies on this.
            BackButtonA.gameObject.SetActive(fromMainSelection);
            BackButtonB.gameObject.SetActive(!fromMainSelection);
            LevelSelectionScreen.gameObject.SetActive(false);
            OptionsScreen.gameObject.SetActive(false);
            ExtrasScreen.gameObject.SetActive(false);
            ModeSelectionScreen.gameObject.SetActive(true);

            MainCamera.SetTarget(_modeSelectionPosition);
            MainCamera.SetRotation(_modeSelectionRotation.y, _modeSelectionRotation.x);
            StartCoroutine(DelayedStateChange(MainMenuState.ModeSelection));
        }

        public void NewContinueClick()
        {
            // With progress to continue, the game fades and loads directly. Otherwise the player
            // first chooses a mode.
            if (LevelSerializer.SaveGameExists || GameState.CurrentLevel >= 0)
            {
                allowExitGame = false;
                StartCoroutine(FadeToLoading());
            }
            else
            {
                SwitchCameraToModeSelectionFromMainSelection();
            }
        }

        public void ModeSelected(int mode)
        {
            GameState.GameMode = mode;

            // Opened from the main screen, this starts a new game with the intro. Opened from
            // level selection, it loads the level chosen there in the selected mode.
            if (BackButtonA.gameObject.activeInHierarchy)
            {
                allowExitGame = false;
                StartCoroutine(FadeToIntro());
            }
            else
            {
                LevelSelectionScreen.LoadSelectedLevel();
            }
        }

        IEnumerator FadeToLoading()
        {
            FadeToIntroCanvas.gameObject.SetActive(true);
            // Gives the fade canvas half a second on screen before the game call is made.
            yield return new WaitForSeconds(.5f);
            GameManager.Instance.continueBtn_Click(this, null);
            yield return null;
        }

        IEnumerator FadeToIntro()
        {
            FadeToIntroCanvas.gameObject.SetActive(true);
            yield return new WaitForSeconds(.5f);

            // The movie runs in its own coroutine, and newGameBtn_Click is called straight after
            // starting it rather than after it ends.
            if (Singleton<GameConfig>.Instance.VideoPlaybackEnabled)
            {
                _introMovie = StartCoroutine(PlayIntro());
            }
            GameManager.Instance.newGameBtn_Click(this, null);
            yield return null;
        }

        IEnumerator PlayIntro()
        {
            // CancelOnInput lets any input skip the movie. AspectFit keeps its proportions, with
            // black filling the rest of the screen.
            Handheld.PlayFullScreenMovie("Intro.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            Debug.Log("Video playback completed.");
        }

        void Update()
        {
            // Sub-screens handle their own input. This loop only serves the main screen.
            if (State != MainMenuState.MainScreen)
            {
                return;
            }

            // Back or Escape quits from the main screen unless a game start is already underway.
            if (allowExitGame && (GameManager.Instance.Controls.Back() || Input.GetKeyDown(KeyCode.Escape)))
            {
                Application.Quit();
                return;
            }

            if (GamePadConnected)
            {
                if (GameManager.Instance.Controls.Down())
                {
                    // Down moves the highlight toward higher indexes and Up toward lower ones.
                    // RepositionMarker wraps the result.
                    _controllerItemIndex++;
                    RepositionMarker();
                }

                if (GameManager.Instance.Controls.Up())
                {
                    _controllerItemIndex--;
                    RepositionMarker();
                }

                if (GameManager.Instance.Controls.Action())
                {
                    Select();
                }
            }
        }

        private void RepositionMarker()
        {
            // Wraps the index: -1 becomes 3, and pressing Down from 3 gives 4, which % 4 turns
            // into 0.
            _controllerItemIndex = _controllerItemIndex < 0 ? 3 : _controllerItemIndex;
            _controllerItemIndex %= 4;
            // Places both markers at y = 362 - index * 253, giving 362, 109, -144 and -397 for
            // indexes 0 to 3.
            ControllerSelectedItem1.transform.localPosition = new Vector3(ControllerSelectedItem1.transform.localPosition.x, 362 - (_controllerItemIndex * 253), ControllerSelectedItem1.transform.localPosition.z);
            ControllerSelectedItem2.transform.localPosition = new Vector3(ControllerSelectedItem2.transform.localPosition.x, 362 - (_controllerItemIndex * 253), ControllerSelectedItem2.transform.localPosition.z);
        }

        private void Select()
        {
            // Case 0 only clicks the button, whose own handler decides between continuing and mode
            // selection. Cases 1 to 3 also schedule the matching State, just as their Switch
            // methods do.
            switch (_controllerItemIndex)
            {
                case 0:
                    Buttons[_controllerItemIndex].onClick.Invoke();
                    break;
                case 1:
                    Buttons[_controllerItemIndex].onClick.Invoke();
                    StartCoroutine(DelayedStateChange(MainMenuState.LevelSelection));
                    break;
                case 2:
                    Buttons[_controllerItemIndex].onClick.Invoke();
                    StartCoroutine(DelayedStateChange(MainMenuState.Extras));
                    break;
                case 3:
                    Buttons[_controllerItemIndex].onClick.Invoke();
                    StartCoroutine(DelayedStateChange(MainMenuState.Options));
                    break;
            }
        }

        private IEnumerator DelayedStateChange(MainMenuState mainMenuState)
        {
            // State changes 0.1 s after the switch. The press that returned to the main screen is
            // therefore not read again by Update as a Back (quit) or another selection.
            yield return new WaitForSeconds(0.1f);
            State = mainMenuState;
        }
    }
}
