using InControl;
using UnityEngine;

/// <summary>
/// The player's controls, from the keyboard or the active gamepad: each button method tells whether it was pressed this frame.
/// </summary>
public class Controls
{
    private const float Threshold = 0.5f;

    private static InputDevice Device
    {
        get { return InputManager.ActiveDevice; }
    }

    public bool Action()
    {
        return Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space) || Device.Action1.WasPressedThreshold(Threshold);
    }

    public bool Back()
    {
        return Input.GetKeyDown(KeyCode.Backspace) || Device.Back.WasPressedThreshold(Threshold);
    }

    public bool Cancel()
    {
        return Input.GetKeyDown(KeyCode.Escape) || Device.Action2.WasPressedThreshold(Threshold);
    }

    public bool Menu()
    {
        return Input.GetKeyDown(KeyCode.Tab) || Device.Menu.WasPressedThreshold(Threshold);
    }

    public bool Up()
    {
        return Input.GetKeyDown(KeyCode.UpArrow) || Device.DPadUp.WasPressedThreshold(Threshold) || Device.LeftStickUp.WasPressedThreshold(Threshold);
    }

    public bool Down()
    {
        return Input.GetKeyDown(KeyCode.DownArrow) || Device.DPadDown.WasPressedThreshold(Threshold) || Device.LeftStickDown.WasPressedThreshold(Threshold);
    }

    public bool Left()
    {
        return Input.GetKeyDown(KeyCode.LeftArrow) || Device.DPadLeft.WasPressedThreshold(Threshold) || Device.LeftStickLeft.WasPressedThreshold(Threshold);
    }

    public bool Right()
    {
        return Input.GetKeyDown(KeyCode.RightArrow) || Device.DPadRight.WasPressedThreshold(Threshold) || Device.LeftStickRight.WasPressedThreshold(Threshold);
    }

    /// <summary>
    /// The held camera pan direction, each axis from -1 to 1: the W, A, S, D keys or the right stick.
    /// </summary>
    public Vector2 CameraPan()
    {
        float x = Device.RightStickX.Value + (Input.GetKey(KeyCode.D) ? 1f : 0f) - (Input.GetKey(KeyCode.A) ? 1f : 0f);
        float y = Device.RightStickY.Value + (Input.GetKey(KeyCode.W) ? 1f : 0f) - (Input.GetKey(KeyCode.S) ? 1f : 0f);
        return new Vector2(Mathf.Clamp(x, -1f, 1f), Mathf.Clamp(y, -1f, 1f));
    }
}
