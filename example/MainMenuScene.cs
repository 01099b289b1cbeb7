/*
 * Builds the main menu's object tree in code under one root that stays inactive while every
 * screen's fields and button listeners are set, then activates it so the components start with
 * their references in place. The constructor creates the shared managers first, then the main
 * canvas and its buttons, then the level selection, mode selection, options and extras screens.
 * The Build helpers read fields assigned before them (Menu, LevelSelection, Options, BackButtonA),
 * so the order of steps matters. Child creates and parents every object, Button also hooks a click
 * listener, and Button3D makes a positioned 3D GUI button with a collider.
 */
using Assets.Scripts.GUI;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The main-menu scene's objects, built as the engine would load them: first inactive, fields set, then activated.
    /// </summary>
    public class MainMenuScene
    {
        /// <summary>
        /// Created when the field is initialised, before the constructor body, so every later Child
        /// call has a parent.
        /// </summary>
        public readonly GameObject Root = new GameObject("MainMenuScene");
        public GameManager GameManager;
        public SpringCamera Camera;
        public MusicManager MusicManager;
        public MainMenuV2 Menu;
        public MainMenuV2LevelSelection LevelSelection;
        public MainMenuV2Options Options;
        public MainMenuV2Extras Extras;
        public MainMenuV2ModeSelection ModeSelection;

        public MainMenuScene()
        {
            // Components added under an inactive root are not awakened or enabled until the root
            // is activated at the end of the constructor, so none of them runs before its fields
            // are set.
            Root.SetActive(false);
            GameManager = Child<GameManager>(Root, "GameManager");
            Child<GameConfig>(Root, "GameConfig");
            Camera = Child<SpringCamera>(Root, "MainCamera");
            // The SpringCamera object also needs a real Camera component on the same object.
            Camera.gameObject.AddComponent<Camera>();
            var pack = Child<LevelPackEpisode1>(Root, "LevelPack");
            // Eight thumbnails named from the loop index plus one: i = 0 gives "Thumbnail1" and i
            // = 7 gives "Thumbnail8".
            pack.Thumbnails = new Material[8];
            for (int i = 0; i < 8; i++) pack.Thumbnails[i] = new Material { name = "Thumbnail" + (i + 1) };
            MusicManager = Child<MusicManager>(Root, "MusicManager");
            // The music source lives on the manager's own object; MusicManager.SfxVolume changes
            // every AudioSource except this one.
            MusicManager.Music = MusicManager.gameObject.AddComponent<AudioSource>();
            Child<PromoCodeServer>(Root, "PromoCodeServer");

            Menu = Child<MainMenuV2>(Root, "MainMenu");
            var canvas = Child<Canvas>(Root, "Canvas");
            Menu.MainCamera = Camera;
            // The false argument creates this canvas inactive.
            Menu.FadeToIntroCanvas = Child<Canvas>(Root, "FadeToIntroCanvas", false);
            // Order matters: the new/continue, replay, extras and options buttons each get a Label
            // text child in the loop below.
            Menu.Buttons = new[]
            {
                Button(canvas, "NewContinueButton", Menu.NewContinueClick),
                Button(canvas, "ReplayButton", Menu.SwitchCameraToLevelSelection),
                Button(canvas, "ExtrasButton", Menu.SwitchCameraToExtras),
                Button(canvas, "OptionsButton", Menu.SwitchCameraToOptions)
            };
            foreach (var button in Menu.Buttons) Child<Text>(button, "Label");
            Menu.ControllerSelectedItem1 = Child<Transform>(canvas, "LeftMarker").gameObject;
            Menu.ControllerSelectedItem2 = Child<Transform>(canvas, "RightMarker").gameObject;
            // BackButtonA returns to the main selection and BackButtonB to the level selection;
            // the mode screen's Back picks whichever of the two is active in the hierarchy.
            Menu.BackButtonA = Button(canvas, "BackButtonA", Menu.SwitchCameraToMainSelection).gameObject;
            Menu.BackButtonB = Button(canvas, "BackButtonB", Menu.SwitchCameraToLevelSelection).gameObject;

            // Each screen is created inactive and assigned before its Build helper runs, because
            // that helper reads the screen field and Menu.
            Menu.LevelSelectionScreen = LevelSelection = Child<MainMenuV2LevelSelection>(canvas, "LevelSelection", false);
            BuildLevelSelection();
            Menu.ModeSelectionScreen = ModeSelection = Child<MainMenuV2ModeSelection>(canvas, "ModeSelection", false);
            // Index 0 is Normal and index 1 is SpeedRun, matching the mode screen's marker
            // positions.
            ModeSelection.ModeButtons = new[]
            {
                Button(ModeSelection, "NormalButton", () => Menu.ModeSelected((int)eGameMode.Normal)),
                Button(ModeSelection, "SpeedRunButton", () => Menu.ModeSelected((int)eGameMode.SpeedRun))
            };
            ModeSelection.ControllerSelectedItem = Child<Transform>(ModeSelection, "ModeMarker").gameObject;
            Menu.OptionsScreen = Options = Child<MainMenuV2Options>(canvas, "Options", false);
            BuildOptions();
            Menu.ExtrasScreen = Extras = Child<MainMenuV2Extras>(canvas, "Extras", false);
            BuildExtras();
            // Wakes the whole tree. Objects created with active = false, such as the screens and
            // Credits, stay inactive.
            Root.SetActive(true);
        }

        private void BuildLevelSelection()
        {
            LevelSelection.LevelName = Child<Text>(LevelSelection, "LevelName");
            LevelSelection.BestTime = Child<Text>(LevelSelection, "BestTime");
            LevelSelection.BestScore = Child<Text>(LevelSelection, "BestScore");
            LevelSelection.Thumbnail = Child<MeshRenderer>(LevelSelection, "Thumbnail");
            // The display gets a locked and an unlocked material, plus five bonus objects named
            // Bonus1 to Bonus5, each with a skinned "Mesh" child.
            var bonuses = LevelSelection.BonusDisplay = Child<MainMenuBonusDisplay>(LevelSelection, "Bonuses");
            bonuses.BonusLocked = new Material { name = "BonusLocked" };
            bonuses.BonusUnlocked = new Material { name = "BonusUnlocked" };
            bonuses.WoblingBonuses = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                bonuses.WoblingBonuses[i] = Child<Transform>(bonuses, "Bonus" + (i + 1)).gameObject;
                Child<SkinnedMeshRenderer>(bonuses.WoblingBonuses[i], "Mesh");
            }
            Button(LevelSelection, "PreviousButton", LevelSelection.PreviousLevel);
            Button(LevelSelection, "NextButton", LevelSelection.NextLevel);
            // Play leads to the mode selection screen, not straight into a level.
            Button(LevelSelection, "PlayButton", Menu.SwitchCameraToModeSelectionFromLevelSelection);
        }

        private void BuildOptions()
        {
            Options.ControllerSelectedItem = Child<Transform>(Options, "OptionsMarker").gameObject;
            // The specular label is a child of its button, so the button is made first and passed
            // as the parent.
            Options.SpecularShadersText = Child<Text>(Button(Options, "SpecularShadersButton", Options.SpecularShadersClick), "SpecularShadersText");
            Options.PostProcessEffects = Button(Options, "PostProcessEffectsButton", Options.PostProcessEffectsClick);
            Options.PostProcessEffectsText = Child<Text>(Options.PostProcessEffects, "PostProcessEffectsText");

            // The sound settings component sits on the options object itself. Its down buttons are
            // at x 7.08 and its up buttons at x 9.08, sounds on row y 3.14 and music on row y
            // 4.14.
            var sound = Options.gameObject.AddComponent<MainMenuSoundSettings>();
            sound.SoundsDown = Button3D(Options, "SoundsDown", new Vector3(7.08f, 3.14f, 3f));
            sound.SoundsUp = Button3D(Options, "SoundsUp", new Vector3(9.08f, 3.14f, 3f));
            sound.MusicDown = Button3D(Options, "MusicDown", new Vector3(7.08f, 4.14f, 3f));
            sound.MusicUp = Button3D(Options, "MusicUp", new Vector3(9.08f, 4.14f, 3f));
            // Each value text sits at x 8.08, between its down and up buttons.
            Child<TextMesh>(Options, "SfxValue").transform.localPosition = new Vector3(8.08f, 3.14f, 3f);
            Child<TextMesh>(Options, "MusicValue").transform.localPosition = new Vector3(8.08f, 4.14f, 3f);
        }

        private void BuildExtras()
        {
            // Relies on Options and Menu.BackButtonA already having been built.
            Extras.OptionsScreen = Options;
            Extras.BackButton = Menu.BackButtonA.GetComponent<Button>();
            Extras.HeaderText = Child<Text>(Extras, "HeaderText");
            Extras.redeemCodeInput = Child<InputField>(Extras, "RedeemCodeInput");
            Extras.RedeemKeyboard = Child<Text>(Button(Extras, "RedeemButton", Extras.RedeemCodeClick), "RedeemKeyboard");
            Extras.RedeemText = Child<Text>(Extras, "RedeemText");
            Extras.UnlockParent = Child<Transform>(Extras, "UnlockParent").gameObject;
            Extras.UnlockButton = Button(Extras.UnlockParent, "UnlockButton", Extras.PurchaseLevelsClick);
            Extras.UnlockText = Child<Text>(Extras.UnlockButton, "UnlockText");
            Extras.AdsParent = Child<Transform>(Extras, "AdsParent").gameObject;
            Extras.AdsButton = Button(Extras.AdsParent, "AdsButton", Extras.RemoveAdsClick);
            Extras.CreditsParent = Child<Transform>(Extras, "CreditsParent").gameObject;
            Extras.CreditsText = Child<Text>(Button(Extras.CreditsParent, "CreditsButton", Extras.RollCreditsClick), "CreditsText");
            // Credits are created inactive; nothing here calls Play.
            Extras.Credits = Child<Credits>(Extras, "Credits", false);
            Child<Text>(Extras.Credits, "CreditsRoll").text = "WOBO * Thanks for playing";
            Extras.ControllerSelectedItem = Child<Transform>(Extras, "ExtrasMarker").gameObject;
            Extras.OnScreenKeyboard = Child<Transform>(Extras, "OnScreenKeyboard").gameObject;
            Extras.ControllerSelectedItemOSK = Child<Transform>(Extras.OnScreenKeyboard, "KeyboardMarker").gameObject;
            // Ten digit keys, Button0 to Button9, each showing its own index as a Digit text.
            Extras.OnScreenKeyboardButtons = new Button[10];
            for (int i = 0; i < 10; i++)
            {
                // A null listener skips the helper's hook. The lambda below captures key, a new
                // variable on each loop pass, so each key passes itself to
                // OnScreenKeyboardPressed.
                var key = Extras.OnScreenKeyboardButtons[i] = Button(Extras.OnScreenKeyboard, "Button" + i, null);
                key.onClick.AddListener(() => Extras.OnScreenKeyboardPressed(key));
                Child<Text>(key, "Digit").text = i.ToString();
            }
        }

        /// <summary>
        /// Makes a named Button child and adds the listener only when one is given.
        /// </summary>
        private static Button Button(Object parent, string name, UnityEngine.Events.UnityAction onClick)
        {
            var button = Child<Button>(parent, name);
            if (onClick != null) button.onClick.AddListener(onClick);
            return button;
        }

        private static GUIButtonLongPress Button3D(Object parent, string name, Vector3 position)
        {
            var button = Child<GUIButtonLongPress>(parent, name);
            // Puts the object on the Gui layer, places it at the given local position, and adds a
            // BoxCollider with all sides 0.5.
            button.gameObject.layer = Layers.Gui;
            button.transform.localPosition = position;
            button.gameObject.AddComponent<BoxCollider>().size = new Vector3(.5f, .5f, .5f);
            return button;
        }

        /// <summary>
        /// A named child (of a GameObject or of a component's object) carrying a component.
        /// </summary>
        public static T Child<T>(Object parent, string name, bool active = true) where T : Component
        {
            var go = new GameObject(name);
            // The active flag is set on the object itself, so an inactive child stays inactive
            // even under an active parent.
            go.SetActive(active);
            // The parent must be a GameObject or a Component; any other Object fails the cast and
            // throws.
            go.transform.parent = parent is GameObject ? ((GameObject)parent).transform : ((Component)parent).transform;
            // Returns an existing component of type T when there is one, so Child<Transform> gives
            // the new object's own transform instead of adding another.
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }
    }
}
