/*
 * Drives an on-screen pan control from two sources: touch drags that arrive through the drag-area
 * base class, and key or stick input polled each frame. Both sources move a child button inside a
 * circle of MoveRadius around its starting local position and add pan velocity to the active
 * camera. Both paths share curPos and origPos, and ResetPan snaps them back when a drag ends or
 * key input stops. The visibility of the two meshes follows global GUI state through an event
 * registered in Start and removed in OnDestroy.
 */
using UnityEngine;

public class Gui3CameraPan : Gui3DragArea
{
    protected const float MoveRadius = 2f;
    protected const float Sensitivity = .08f;

    protected Transform button;
    public MeshRenderer BaseMesh, ButtonMesh;

    protected Vector3 origPos;
    protected Vector3 curPos;
    protected ActiveObject activeObject;
    protected bool pannedByKeys;

    protected override void Awake()
    {
        base.Awake();

        // button and origPos must be set here before any drag or Update runs, because every
        // movement path offsets from origPos.
        button = FindChildRecursive("PanControlButton");
        origPos = button.localPosition;
        curPos = origPos;

        pannedByKeys = false;

        activeObject = GetComponentInChildren<ActiveObject>();
    }

    void Start()
    {
        EventManager.Register<UpdateGuiVisibilityEvent>(UpdateGuiVisibilityEventHandler);
        UpdateGuiVisibilityEventHandler(null);
    }

    protected virtual void OnDestroy()
    {
        EventManager.Unregister<UpdateGuiVisibilityEvent>(UpdateGuiVisibilityEventHandler);
    }

    // ReSharper disable once UnusedParameter.Local
    private void UpdateGuiVisibilityEventHandler(UpdateGuiVisibilityEvent data)
    {
        // The control is hidden when a gamepad is connected, when a cinematic, menu or
        // level-finished screen is up, when the GUI is not allowed, or when the active camera has
        // a TmpLookArea. Only the renderers are toggled, so Update keeps polling input.
        var show =
            !GameManager.Instance.CinematicsDisplayed &&
            !GameManager.Instance.MenuDisplayed &&
            !GameManager.Instance.GamepadConnected &&
            !GameManager.Instance.LevelFinishedDisplayed &&
            GameManager.Instance.AllowGUI &&
            (GameManager.Instance.ActiveCamera == null || GameManager.Instance.ActiveCamera.TmpLookArea == null);

        BaseMesh.enabled = show;
        ButtonMesh.enabled = show;
    }

    protected override void OnDrag(Vector2 delta)
    {   
        // adjust control button position
        curPos -= delta.Vec3XY() * Sensitivity;
        // curPos itself is not clamped. With delta (10,0), each call moves it by -0.8 on x, so
        // after three calls it sits at -2.4 while the button shows -2. The button only leaves the
        // rim once the drag has come back past that excess.
        Vector3 clamped = Vector3.ClampMagnitude(curPos - origPos, MoveRadius);
        button.localPosition = origPos + clamped;

        // adjust camera
        if (GameManager.Instance.ActiveCamera != null)
            GameManager.Instance.ActiveCamera.AddPanVelocity(delta.NegateY());

        if (activeObject.IsEnabled)
            activeObject.TurnOff(Color.yellow);
    }

    protected void ResetPan()
    {
	    curPos = origPos;
        button.localPosition = origPos;
		
		if (GameManager.Instance.ActiveCamera != null)
            GameManager.Instance.ActiveCamera.ResetPan();
    }

    protected override void OnDragEnd(Vector2 delta)
    {
        ResetPan();
    }

    protected override void DragStarted()
    {
        EventManager.FireEvent(new CameraPanStartedEvent(this));
    }

    void Update()
    {
        var mv = GameManager.Instance.Controls.CameraPan();
        if (mv.x != 0f || mv.y != 0f)
        {
            pannedByKeys = true;

            // Key input maps straight to a position rather than accumulating. For example, mv
            // (1,1) becomes (-2,2,0) with magnitude 2.83, which is clamped to about (-1.41,1.41).
            var clamped = Vector3.ClampMagnitude(new Vector3(-mv.x, mv.y, 0) * MoveRadius, MoveRadius);
            Vector3 newPos = origPos + clamped;
            // Dividing by Sensitivity turns button movement back into drag-sized units, so a move
            // of 0.8 gives 10. As a result the camera only receives velocity while the input
            // vector changes, and holding it steady yields a zero delta.
            Vector3 delta = (newPos - curPos) / Sensitivity;
            curPos = newPos;
            button.localPosition = curPos;

            // adjust camera
            if (GameManager.Instance.ActiveCamera != null)
                GameManager.Instance.ActiveCamera.AddPanVelocity(delta.Vec2XY().NegateX());

            if (activeObject.IsEnabled)
                activeObject.TurnOff(Color.yellow);
        }
        else if (pannedByKeys)
        {
            // pannedByKeys makes the reset run once when key input returns to zero, without
            // cancelling a touch drag that is still in progress.
            pannedByKeys = false;
            ResetPan();
        }
    }
}
