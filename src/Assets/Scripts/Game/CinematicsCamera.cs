using Assets.Scripts.Events;
using UnityEngine;

/// <summary>
/// The cinematics view under the active camera; the player may skip a cinematic that allows it.
/// </summary>
public class CinematicsCamera : GameBaseBehaviour
{
    private bool _canBeSkipped;

    public void TurnCinematicsOn(bool canBeSkipped = true)
    {
        _canBeSkipped = canBeSkipped;
        GameManager.Instance.CinematicsDisplayed = true;
    }

    public void TurnCinematicsOff()
    {
        GameManager.Instance.CinematicsDisplayed = false;
    }

    void Update()
    {
        if (!GameManager.Instance.CinematicsDisplayed || !_canBeSkipped)
        {
            return;
        }

        if (GameManager.Instance.Controls.Cancel() || GameManager.Instance.Controls.Back())
        {
            TurnCinematicsOff();
            EventManager.FireEvent(new CinematicCancelledEvent(this));
        }
    }
}

namespace Assets.Scripts.Helpers.CameraHelpers
{
}
