/*
 * Singleton that, each frame, feeds mouse gestures to the 3D GUI, counts the current level's time,
 * and ends a camera focus when its time runs out. It loads levels by scene index and keeps track
 * of who holds the input. It fires UpdateGuiVisibilityEvent whenever a GUI flag changes or a
 * gamepad is attached or detached. The main camera, spring camera and Wobo are found in the scene
 * on first use.
 */
using System;
using Assets.Scripts.GUI;
using Assets.Scripts.Managers;
using InControl;
using UnityEngine;

/// <summary>
/// Runs the game: level loading, input, the cameras and the flags that decide what the GUI shows.
/// </summary>
public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// Set in the paid product's scene only.
    /// </summary>
    public bool IsPremiumBuild;

    /// <summary>
    /// Scene index of the first level: the scenes before it are the menus.
    /// </summary>
    public int FirstLevelIndex = 1;

    private readonly Gui3Manager _gui3Manager = new Gui3Manager();
    private Camera _mainCamera;
    private SpringCamera _activeCamera;
    private Wobo _activeWobo;
    private ServicesManager _servicesManager;
    private UnityEngine.Object _capturedInput;
    /// <summary>
    /// Time.time at which a focus ends; infinity means no focus is running.
    /// </summary>
    private float _focusEndTime = float.PositiveInfinity;
    private bool _cinematicsDisplayed, _menuDisplayed, _levelFinishedDisplayed, _allowGUI = true;

    public Controls Controls { get; private set; }
    public int CurrentLevelIndex { get { return GameState.CurrentLevel; } }
    public bool UsePostprocess { get; set; }
    public bool UseSpecularShaders { get; set; }

    public bool GamepadConnected
    {
        get { return InputManager.Devices.Count > 0; }
    }

    public Camera MainCamera
    {
        // Looked up again whenever the cached one is null or destroyed, since Unity's null check
        // treats destroyed objects as null.
        get { return _mainCamera == null ? (_mainCamera = FindObjectOfType<Camera>()) : _mainCamera; }
    }

    public SpringCamera ActiveCamera
    {
        get { return _activeCamera == null ? (_activeCamera = FindObjectOfType<SpringCamera>()) : _activeCamera; }
    }

    public Wobo ActiveWobo
    {
        get { return _activeWobo == null ? (_activeWobo = FindObjectOfType<Wobo>()) : _activeWobo; }
    }

    public bool CinematicsDisplayed
    {
        get { return _cinematicsDisplayed; }
        set { SetGuiFlag(ref _cinematicsDisplayed, value); }
    }

    public bool MenuDisplayed
    {
        get { return _menuDisplayed; }
        set { SetGuiFlag(ref _menuDisplayed, value); }
    }

    public bool LevelFinishedDisplayed
    {
        get { return _levelFinishedDisplayed; }
        set { SetGuiFlag(ref _levelFinishedDisplayed, value); }
    }

    public bool AllowGUI
    {
        get { return _allowGUI; }
        set { SetGuiFlag(ref _allowGUI, value); }
    }

    /// <summary>
    /// Fires the event only when the flag really changes, so setting the same value twice notifies
    /// once.
    /// </summary>
    private void SetGuiFlag(ref bool flag, bool value)
    {
        if (flag == value) return;

        flag = value;
        EventManager.FireEvent(new UpdateGuiVisibilityEvent(this));
    }

    protected override void InitSingleton()
    {
        Controls = new Controls();
        _servicesManager = ServicesManager.Instance;
        // Paired with the removal in OnDestroy so that the static InputManager events keep no
        // reference to a destroyed manager.
        InputManager.OnDeviceAttached += GamepadChanged;
        InputManager.OnDeviceDetached += GamepadChanged;
    }

    void OnDestroy()
    {
        InputManager.OnDeviceAttached -= GamepadChanged;
        InputManager.OnDeviceDetached -= GamepadChanged;
    }

    private void GamepadChanged(InputDevice device)
    {
        EventManager.FireEvent(new UpdateGuiVisibilityEvent(this));
    }

    void Start()
    {
        UsePostprocess = GameState.UsePostprocessEffects;
        UseSpecularShaders = GameState.UseSpecularShaders;

        if (!IsPremiumBuild)
        {
            WoboStoreHandler.Initialize();
        }

        var countdown = FindObjectOfType<Countdown>();
        if (countdown != null)
        {
            // The countdown is on only in speed-run mode.
            countdown.IsEnabled = GameState.GameMode == (int)eGameMode.SpeedRun;
        }
    }

    void Update()
    {
        Gestures.Update();
        _gui3Manager.HandleInput();

        // Level time runs only in level scenes and stops while the level-finished screen is shown.
        // It uses scaled time, so a time scale of zero stops it too.
        if (Application.loadedLevel >= FirstLevelIndex && !LevelFinishedDisplayed)
        {
            GameState.CurrentLevelTime += TimeSpan.FromSeconds(Time.deltaTime);
        }

        // With no focus running, _focusEndTime is infinity and this never fires.
        if (Time.time >= _focusEndTime)
        {
            UnfocusCamera();
        }
    }

    /// <summary>
    /// Loads a level of the pack (0-based): new game, continue and level selection all come here.
    /// </summary>
    public void LoadLevel(int levelIndex, bool continuing)
    {
        GameState.CurrentLevel = levelIndex;
        // A new game or a level choice resets the time; continuing keeps it.
        if (!continuing)
        {
            GameState.CurrentLevelTime = TimeSpan.Zero;
        }

        // Saved before the scene loads so that the state survives the switch. The scene index is
        // FirstLevelIndex plus the level, so level 2 with FirstLevelIndex 1 loads scene 3.
        GameState.SaveData();
        Application.LoadLevel(FirstLevelIndex + levelIndex);
    }

    public void newGameBtn_Click(object sender, EventArgs e)
    {
        LoadLevel(0, false);
    }

    public void continueBtn_Click(object sender, EventArgs e)
    {
        LoadLevel(GameState.CurrentLevel, true);
    }

    public void CaptureInput(UnityEngine.Object owner)
    {
        _capturedInput = owner;
    }

    /// <summary>
    /// Who holds the input; release lets it go at the same time.
    /// </summary>
    public UnityEngine.Object GetCapturedInput(bool release)
    {
        // Read before release clears it, so the caller still learns the owner.
        var owner = _capturedInput;
        if (release) ReleaseInput();
        return owner;
    }

    public void ReleaseInput()
    {
        _capturedInput = null;
    }

    /// <summary>
    /// The active camera follows the target (with the offset, springing at the speed) for the given time.
    /// </summary>
    public void FocusCamera(GameObject target, float time, float speed, Vector3 offset)
    {
        ActiveCamera.Follow(target.transform, offset, speed);
        // time is in seconds; Update unfocuses once Time.time reaches this value.
        _focusEndTime = Time.time + time;
    }

    public void FocusCamera(Component target, float time, float speed, Vector3 offset)
    {
        FocusCamera(target.gameObject, time, speed, offset);
    }

    /// <summary>
    /// The active camera follows the Wobo again.
    /// </summary>
    public void UnfocusCamera()
    {
        _focusEndTime = float.PositiveInfinity;
        // Returns the camera to the Wobo using the camera's own offset and stiffness.
        ActiveCamera.Follow(ActiveWobo.CachedTransform, ActiveCamera.FollowOffset, ActiveCamera.Stiffness);
    }
}
