using System;

/// <summary>
/// Base of the events sent through the EventManager: each knows who sent it.
/// </summary>
public abstract class GameEvent
{
    public readonly object Sender;

    protected GameEvent(object sender)
    {
        Sender = sender;
    }
}

/// <summary>
/// Fired when a flag that decides whether the GUI shows changes.
/// </summary>
public class UpdateGuiVisibilityEvent : GameEvent
{
    public UpdateGuiVisibilityEvent(object sender) : base(sender) { }
}

public class CameraPanStartedEvent : GameEvent
{
    public CameraPanStartedEvent(object sender) : base(sender) { }
}

public class EventSubmitLevelTime : GameEvent
{
    public readonly TimeSpan Time;
    public readonly int LevelIndex;

    public EventSubmitLevelTime(object sender, TimeSpan time, int levelIndex) : base(sender)
    {
        Time = time;
        LevelIndex = levelIndex;
    }
}

/// <summary>
/// An enemy saw the Wobo and raised the alarm.
/// </summary>
public class IntruderFoundAlarmEvent : GameEvent
{
    public IntruderFoundAlarmEvent(object sender) : base(sender) { }
}

/// <summary>
/// An enemy noticed the Wobo.
/// </summary>
public class IntruderDetectedAlarmEvent : GameEvent
{
    public IntruderDetectedAlarmEvent(object sender) : base(sender) { }
}

public class EnemyDestroyedEvent : GameEvent
{
    public EnemyDestroyedEvent(object sender) : base(sender) { }
}

public class MinigameFinishedEvent : GameEvent
{
    public MinigameFinishedEvent(object sender) : base(sender) { }
}

namespace Assets.Scripts.Managers
{
    public class EventAchievementReachedPlace : GameEvent
    {
        public readonly ServicesManager.Achievement Achievement;

        public EventAchievementReachedPlace(object sender, ServicesManager.Achievement achievement) : base(sender)
        {
            Achievement = achievement;
        }
    }
}

namespace Assets.Scripts.Events
{
    public enum PagerMessageType
    {
        ObjectiveUpdate,
        GameSaved,
        WoblingSaved,
        PuzzleSolved,
        EnemyDestroyed,
        Other,
        Countdown
    }

    public class PagerMessageEvent : GameEvent
    {
        public PagerMessageEvent(object sender) : base(sender) { }

        public string Message { get; set; }
        public float TimeOut { get; set; }
        public bool DisableAnimation { get; set; }
        public PagerMessageType MessageType { get; set; }
    }

    /// <summary>
    /// The player skipped a cinematic.
    /// </summary>
    public class CinematicCancelledEvent : GameEvent
    {
        public CinematicCancelledEvent(object sender) : base(sender) { }
    }

    /// <summary>
    /// A hacked object finished its work; the sender is the hacked object.
    /// </summary>
    public class HackingFinished : GameEvent
    {
        public HackingFinished(object sender) : base(sender) { }
    }
}
