using System;
using UnityEngine;

/// <summary>
/// The player's robot.
/// </summary>
public class Wobo : GameBaseBehaviour
{
    [Flags]
    public enum ControlFlags
    {
        None = 0,
        All = ~0
    }

    public ControlFlags Controllable = ControlFlags.All;

    /// <summary>
    /// The Wobo loses control and the level is loaded again, its time from zero.
    /// </summary>
    public void Die()
    {
        Controllable = ControlFlags.None;
        GameState.CurrentLevelTime = TimeSpan.Zero;
        Application.LoadLevel(Application.loadedLevel);
    }
}
