/*
 * Routes touch input to 3D GUI objects. A touch that starts on a Gui3Object's rigidbody captures
 * that finger. From then on, all gestures for that finger go to that object and are removed from
 * Gestures, so nothing else handles them. A finger is released once its touch end has been
 * delivered.
 */
using System.Collections.Generic;
using UnityEngine;

public class Gui3Manager
{
    protected Dictionary<int, Gui3Object> capturedInputs;
    protected List<int> inputsToRelease;

    public Gui3Manager()
    {
        capturedInputs = new Dictionary<int, Gui3Object>();
        inputsToRelease = new List<int>();
    }

    public void HandleInput()
    {
        if (GameManager.Instance.MainCamera == null)
            return;

        if (!Gestures.GestureAvailable)
            return;

        var touchStarts = Gestures.GetGestures(GestureType.TouchStart);
        for (int i = 0; i < touchStarts.Count; ++i)
        {
            // Turns the touch position into a screen point for the camera ray.
            Vector3 screenPoint = touchStarts[i].Position.FlipY().Vec3XY(1f);

            RaycastHit hitInfo;
            var ray = GameManager.Instance.MainCamera.ScreenPointToRay(screenPoint);
            if (Physics.Raycast(ray, out hitInfo, float.PositiveInfinity, Layers.MaskLayers(Layers.Gui)))
            {
                if (hitInfo.rigidbody != null)
                {
                    var gui = hitInfo.rigidbody.GetComponent<Gui3Object>();
                    if (gui != null)
                    {
                        CaptureInput(touchStarts[i].Id, gui);
                    }
                }
            }

            // A second ray against the other GUI layer; CaptureInput keeps the first capture, so a
            // hit on the Gui layer wins.
            if (Physics.Raycast(ray, out hitInfo, float.PositiveInfinity, Layers.MaskLayers(Layers.GuiNonNeb)))
            {
                if (hitInfo.rigidbody != null)
                {
                    var gui = hitInfo.rigidbody.GetComponent<Gui3Object>();
                    if (gui != null)
                    {
                        CaptureInput(touchStarts[i].Id, gui);
                    }
                }
            }
        }

        var touchEnds = Gestures.GetGestures(GestureType.TouchEnd);
        for (int i = 0; i < touchEnds.Count; ++i)
        {
            // Release is only marked here so the end gesture is still dispatched to the object in
            // the loop below.
            if (capturedInputs.ContainsKey(touchEnds[i].Id))
                MarkInputForRelease(touchEnds[i].Id);

        }

        foreach (var capturedInput in capturedInputs)
        {
            var gestures = Gestures.GetGestures(capturedInput.Key);
            for (int i = 0; i < gestures.Count; ++i)
            {
                capturedInput.Value.HandleInput(gestures[i]);
            }

            // Consumes the finger's gestures so other handlers don't also react to them.
            Gestures.RemoveGesturesForFinger(capturedInput.Key);
        }

        // Deferred until after the foreach, since removing from capturedInputs during enumeration
        // would throw.
        ReleaseInputs();
    }

    /// <summary>
    /// A finger already held by an object stays with that object; returns false in that case.
    /// </summary>
    protected bool CaptureInput(int fingerId, Gui3Object obj)
    {
        if (capturedInputs.ContainsKey(fingerId))
            return false;

        capturedInputs[fingerId] = obj;
        return true;
    }

    protected void ReleaseInput(int fingerId)
    {
        capturedInputs.Remove(fingerId);
    }

    protected void MarkInputForRelease(int fingerId)
    {
        inputsToRelease.Add(fingerId);
    }

    protected void ReleaseInputs()
    {
        for (int i = 0; i < inputsToRelease.Count; ++i)
        {
            ReleaseInput(inputsToRelease[i]);
        }

        inputsToRelease.Clear();
    }
}
