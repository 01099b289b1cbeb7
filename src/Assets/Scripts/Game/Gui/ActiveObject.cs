/*
 * Colours its renderer's material with OnColor, OffColor or a colour passed to TurnOff, and keeps
 * IsEnabled in step with it; OnAtStart turns it on in Start.
 */
using UnityEngine;

/// <summary>
/// A highlight, shown through its renderer's colour.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class ActiveObject : GameBaseBehaviour
{
    public Color OnColor = Color.green;
    public Color OffColor = Color.white;
    public bool OnAtStart;

    public bool IsEnabled { get; private set; }

    void Start()
    {
        if (OnAtStart) TurnOn();
    }

    public void TurnOn()
    {
        IsEnabled = true;
        GetComponent<Renderer>().material.color = OnColor;
    }

    public void TurnOff()
    {
        TurnOff(OffColor);
    }

    /// <summary>
    /// IsEnabled becomes false whatever colour is shown.
    /// </summary>
    public void TurnOff(Color color)
    {
        IsEnabled = false;
        GetComponent<Renderer>().material.color = color;
    }
}
