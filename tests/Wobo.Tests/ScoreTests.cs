/*
 * Loads level 2 of the episode 1 pack with a CurrentLevelState and a Wobo parked below the level.
 * The tests feed it bonus touches and game events, then check the score lines, the total, the
 * social reports and the collectible registry.
 */
using System;
using UnityEngine;
using Xunit;

namespace WoboTests
{
    public class ScoreTests : Scene
    {
        private readonly Wobo wobo;

        public ScoreTests()
        {
            Make<LevelPackEpisode1>("LevelPack", p => p.Thumbnails = new Material[8]);
            GameManager.Instance.LoadLevel(2, false);
            Make<CurrentLevelState>("LevelState");
            wobo = Make<Wobo>("Wobo", w => w.gameObject.AddComponent<BoxCollider>());
            // y -10 keeps the Wobo clear of the bonuses, which sit at y 0.
            wobo.transform.position = new Vector3(0, -10, 0);
            Host.Step();
        }

        private Collectible Bonus(float x)
        {
            return Make<Collectible>("Bonus" + x, c =>
            {
                c.gameObject.AddComponent<BoxCollider>().isTrigger = true;
                c.transform.position = new Vector3(x, 0, 0);
            });
        }

        /// <summary>
        /// One frame on the bonus and one frame away make each call a fresh contact.
        /// </summary>
        private void Touch(Collectible bonus)
        {
            wobo.transform.position = bonus.transform.position;
            Host.Step();
            wobo.transform.position = new Vector3(0, -10, 0);
            Host.Step();
        }

        [Fact]
        public void ALevelsEventsAndBonusesMakeItsScoreLines()
        {
            // Expected lines are 1000 for finishing, 0 for both stealth lines after the alarm, and
            // 500 per bonus plus 1500 for all three. Each enemy adds 500, and 300 s earns no par
            // time, giving 5000 in total.
            foreach (var x in new[] { 5f, 10f, 15f }) Touch(Bonus(x));
            EventManager.FireEvent(new IntruderFoundAlarmEvent(this));
            EventManager.FireEvent(new EnemyDestroyedEvent(this));
            EventManager.FireEvent(new EnemyDestroyedEvent(this));
            GameState.CurrentLevelTime = TimeSpan.FromSeconds(300);

            var lines = CurrentLevelState.Instance.GetScoreLines(true);
            Assert.Equal(new[] { 1000, 0, 0, 1500, 1500, 1000, 0, 0 }, Array.ConvertAll(lines, l => l.Score));
            Assert.Equal(new[] { "Level finished", "No alarm", "Not detected", "Bonuses collected: 3", "All bonuses",
                "Enemies destroyed: 2", "Minigames finished: 0", "Par time" }, Array.ConvertAll(lines, l => l.Label));
            Assert.Equal(5000, CurrentLevelState.Instance.GetScore(true));
            Assert.DoesNotContain("achievement Birdie 100", Host.SocialReports);
        }

        [Fact]
        public void ParTimeReachedAddsItsScoreAndReportsBirdie()
        {
            // A detection alarm leaves "No alarm" at 1000 but zeroes "Not detected". Passing false
            // zeroes the finish line, and 100 s earns par time and the Birdie report.
            EventManager.FireEvent(new IntruderDetectedAlarmEvent(this));
            EventManager.FireEvent(new MinigameFinishedEvent(this));
            GameState.CurrentLevelTime = TimeSpan.FromSeconds(100);

            var lines = CurrentLevelState.Instance.GetScoreLines(false);
            Assert.Equal(new[] { 0, 1000, 0, 0, 0, 0, 500, 1000 }, Array.ConvertAll(lines, l => l.Score));
            Assert.Contains("achievement Birdie 100", Host.SocialReports);
        }

        [Fact]
        public void ABonusCollectedTwiceCountsOnce()
        {
            var bonus = Bonus(5);
            Assert.Contains(bonus, Collectibles.AllCollectibles);
            Touch(bonus);
            // The collected bonus is deactivated; reactivating it and touching it again still
            // leaves the count at 1.
            Assert.False(bonus.gameObject.activeSelf);
            bonus.gameObject.SetActive(true);
            Touch(bonus);
            Assert.Equal(1, CurrentLevelState.Instance.CollectedCount);

            // Destroy takes effect at the end of the frame, so a step runs before the registry is
            // checked.
            UnityEngine.Object.Destroy(bonus.gameObject);
            Host.Step();
            Assert.DoesNotContain(bonus, Collectibles.AllCollectibles);
        }
    }
}
