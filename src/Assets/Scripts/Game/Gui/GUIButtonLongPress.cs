using System;

/// <summary>
/// A 3D GUI button that raises ButtonHeld when touched and again every RepeatInterval while the touch holds it.
/// </summary>
public class GUIButtonLongPress : Gui3Object
{
    public float RepeatInterval = 0.1f;

    public event EventHandler ButtonHeld;

    private bool _held;
    private float _time;

    public override void HandleInput(Gesture gesture)
    {
        if (gesture.Type == GestureType.TouchStart)
        {
            _held = true;
            _time = 0f;
            Hold();
        }
        else if (gesture.Type == GestureType.TouchEnd)
        {
            _held = false;
        }
    }

    void Update()
    {
        if (!_held)
        {
            return;
        }

        _time += CustomTime.guiDeltaTime;
        while (_time >= RepeatInterval)
        {
            _time -= RepeatInterval;
            Hold();
        }
    }

    private void Hold()
    {
        if (ButtonHeld != null) ButtonHeld(this, EventArgs.Empty);
    }
}
