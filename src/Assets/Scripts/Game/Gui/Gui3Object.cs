/*
 * Base for gesture-driven GUI objects; the Rigidbody is how Gui3Manager's raycasts find them.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class Gui3Object : GameBaseBehaviour
{
    public virtual void HandleInput(Gesture gesture)
    {
    }
}
