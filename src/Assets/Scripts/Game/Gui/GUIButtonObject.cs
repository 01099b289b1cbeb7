using System;
using UnityEngine;

/// <summary>
/// A 3D GUI button: clicked by a touch that ends on it.
/// </summary>
public class GUIButtonObject : Gui3Object
{
    public event EventHandler OnClicked;

    public override void HandleInput(Gesture gesture)
    {
        if (gesture.Type != GestureType.TouchEnd)
        {
            return;
        }

        RaycastHit hitInfo;
        var ray = GameManager.Instance.MainCamera.ScreenPointToRay(gesture.Position.FlipY().Vec3XY(1f));
        if (Physics.Raycast(ray, out hitInfo, float.PositiveInfinity, Layers.MaskLayers(Layers.Gui, Layers.GuiNonNeb)) &&
            hitInfo.rigidbody == GetComponent<Rigidbody>() && OnClicked != null)
        {
            OnClicked(this, EventArgs.Empty);
        }
    }
}
