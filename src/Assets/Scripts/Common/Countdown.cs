/*
 * Counts down to the current level's par time. Once that time is exceeded, it calls the inherited
 * KillWobo, but only while the inherited state is Waiting. While time remains, it posts a
 * zero-padded "mm:ss" pager message about once per second.
 */
using System;
using Assets.Scripts.Events;
using Assets.Scripts.Game;
using UnityEngine;

public class Countdown : KillWoboWithDelay
{
    public bool IsEnabled;

    private double _time = 0.0;

    public Countdown()
    {
        _time = 0.0;
    }

    public TimeSpan RemainingTime
    {
        get { return Singleton<LevelPack>.Instance.GetParTime(Singleton<GameManager>.Instance.CurrentLevelIndex) - GameState.CurrentLevelTime; }
    }

    protected void Update()
    {
        base.Update();

        if (!IsEnabled)
        {
            return;
        }

        if (LevelSerializer.IsDeserializing)
        {
            return;
        }

        _time += Time.deltaTime;

        if (RemainingTime < TimeSpan.Zero)
        {
            if(state == State.Waiting)
                this.KillWobo();
        }
        else if (_time > 1)
        {
            // Subtracting one instead of resetting to zero keeps the leftover fraction. A frame
            // that lands at 1.03 s leaves 0.03 s toward the next message, so the messages do not
            // drift later over time.
            _time--;
            EventManager.FireEvent(
                new PagerMessageEvent(this)
                {
                    Message = "Remaining time: " + (RemainingTime.Minutes < 10 ? "0" : string.Empty) + RemainingTime.Minutes.ToString() + ":" + (RemainingTime.Seconds < 10 ? "0" : string.Empty) + RemainingTime.Seconds.ToString() + "\n",
                    TimeOut = 0.25f,
                    DisableAnimation = true,
                    MessageType = PagerMessageType.Countdown
                });
        }
    }
}
