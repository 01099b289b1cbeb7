/*
 * Registers with EventManager at singleton init and unregisters on destroy. In between, it passes
 * achievement and level-time events to Unity's Social API without waiting for results.
 */
using UnityEngine;

namespace Assets.Scripts.Managers
{
    /// <summary>
    /// Hands achievements and level times to the platform's services.
    /// </summary>
    public class ServicesManager : Singleton<ServicesManager>
    {
        public enum Achievement
        {
            Birdie
        }

        protected override void InitSingleton()
        {
            EventManager.Register<EventAchievementReachedPlace>(AchievementReached);
            EventManager.Register<EventSubmitLevelTime>(SubmitLevelTime);
        }

        void OnDestroy()
        {
            EventManager.Unregister<EventAchievementReachedPlace>(AchievementReached);
            EventManager.Unregister<EventSubmitLevelTime>(SubmitLevelTime);
        }

        private void AchievementReached(EventAchievementReachedPlace data)
        {
            // Progress 100.0 reports the achievement as complete; its id is the enum name, for
            // example "Birdie".
            Social.ReportProgress(data.Achievement.ToString(), 100.0, null);
        }

        private void SubmitLevelTime(EventSubmitLevelTime data)
        {
            // Sends the time in whole milliseconds to a board named from the 1-based level, so
            // LevelIndex 0 and 83.5 s give 83500 on "Level1".
            Social.ReportScore((long)data.Time.TotalMilliseconds, "Level" + (data.LevelIndex + 1), null);
        }
    }
}
