/*
 * Tracks per-level progress for scoring. Handlers registered in Start count destroyed enemies and
 * finished minigames, and record whether the player was detected or raised an alarm. SetCollected
 * records collectible ids. GetScore turns all of this into a total and, as a side effect, fills in
 * the eight localized score lines that GetScoreLines returns. The counters and the collectible set
 * are serialized, so a loaded level keeps its progress.
 */
using System.Collections.Generic;
using Assets.Scripts.Managers;

public class CurrentLevelState : Singleton<CurrentLevelState>
{
    public class ScoreLine
    {
        public string Label;

        public int Score;

        public ScoreLine(string label)
        {
            Label = label;
            Score = 0;
        }
    }

    [SerializeThis] private bool alarmTriggered;
    public bool AlarmTriggered { get { return alarmTriggered; } }

    [SerializeThis] private bool detected;
    public bool Detected { get { return detected; } }

    [SerializeThis] private int enemiesDestroyed;
    public int EnemiesDestroyed { get { return enemiesDestroyed; } }

    [SerializeThis] private int minigamesFinished;
    public int MinigamesFinished { get { return minigamesFinished; } }

    /// <summary>
    /// Only the keys matter. Setting the same id twice keeps a single entry, so a collectible is
    /// never counted twice.
    /// </summary>
    [SerializeThis] private Dictionary<string, bool> collectedCollectibles;
    public int CollectedCount { get { return collectedCollectibles.Count; } }

    public const int LevelFinishedScore = 1000;
    public const int NoAlarmScore = 1000;
    public const int NotDetectedScore = 1000;
    public const int CollectibleScore = 500;
    public const int AllCollectiblesScore = 1500;
    public const int EnemyDestroyedScore = 500;
    public const int MinigameFinishedScore = 500;
    public const int ParTimeScore = 1000;

    /// <summary>
    /// The fixed order matches the indices used in GetScore: 0 level finished, 1 no alarm, 2 not
    /// detected, 3 collectibles, 4 all collectibles, 5 enemies, 6 minigames, 7 par time.
    /// </summary>
    private ScoreLine[] scoreLines;

    protected override void InitSingleton()
    {
        // Rebuilt on every init, including loads, because the lines are not serialized. Only the
        // dictionary creation is skipped on load, since its contents come from the save.
        scoreLines = new[]
                         {
                             new ScoreLine(Language.Get("SCORE_LEVEL_FINISHED")),
                             new ScoreLine(Language.Get("SCORE_NO_ALARM")),
                             new ScoreLine(Language.Get("SCORE_NOT_DETECTED")),
                             new ScoreLine(Language.Get("SCORE_BONUS")),
                             new ScoreLine(Language.Get("SCORE_ALL_BONUSES")),
                             new ScoreLine(Language.Get("SCORE_ENEMY")),
                             new ScoreLine(Language.Get("SCORE_MINIGAME")),
                             new ScoreLine(Language.Get("SCORE_PAR_TIME"))
                         };

        if (this.IsBeingDeserialized()) return;

        collectedCollectibles = new Dictionary<string, bool>();
    }

    private void Start()
    {
        EventManager.Register<IntruderFoundAlarmEvent>(IntruderFound);
        EventManager.Register<IntruderDetectedAlarmEvent>(IntruderDetected);
        EventManager.Register<EnemyDestroyedEvent>(EnemyDestroyed);
        EventManager.Register<MinigameFinishedEvent>(MinigameFinished);
    }

    private void MinigameFinished(MinigameFinishedEvent data)
    {
        minigamesFinished++;
    }


    private void EnemyDestroyed(EnemyDestroyedEvent data)
    {
        enemiesDestroyed++;
    }

    private void IntruderDetected(IntruderDetectedAlarmEvent data)
    {
        detected = true;
    }

    /// <summary>
    /// An alarm also counts as detection, so both flags are set and both the no-alarm and
    /// not-detected bonuses are lost.
    /// </summary>
    private void IntruderFound(IntruderFoundAlarmEvent data)
    {
        detected = true;
        alarmTriggered = true;
    }

    public void SetCollected(string collectibleId)
    {
        collectedCollectibles[collectibleId] = true;
    }

    public bool IsCollected(string collectibleId)
    {
        return collectedCollectibles.ContainsKey(collectibleId);
    }

    /// <summary>
    /// The line scores are only up to date after GetScore runs, so it is called here and its total
    /// is discarded.
    /// </summary>
    public ScoreLine[] GetScoreLines(bool levelFinished)
    {
        GetScore(levelFinished);

        return scoreLines;
    }

    public int GetScore(bool levelFinished)
    {
        int score = 0;
        score += levelFinished ? LevelFinishedScore : 0;
        scoreLines[0].Score = levelFinished ? LevelFinishedScore : 0;
        score += !alarmTriggered ? NoAlarmScore : 0;
        scoreLines[1].Score = !alarmTriggered ? NoAlarmScore : 0;
        score += !detected ? NotDetectedScore : 0;
        scoreLines[2].Score = !detected ? NotDetectedScore : 0;
        score += CollectedCount*CollectibleScore;
        // The localized strings are format templates that take the count. For example, 3
        // collectibles give 1500 points, with 3 substituted into the label.
        scoreLines[3].Label = string.Format(Language.Get("SCORE_BONUS"), CollectedCount.ToString());
        scoreLines[3].Score = CollectedCount * CollectibleScore;

        // The all-collectibles bonus needs at least one item, so a level with zero bonuses never
        // awards it even though 0 >= 0.
        if (CollectedCount > 0 && CollectedCount >= Singleton<LevelPack>.Instance.GetBonusesCount(GameManager.Instance.CurrentLevelIndex))
        {
            score += AllCollectiblesScore;
            scoreLines[4].Score = AllCollectiblesScore;
        }
        else
        {
            scoreLines[4].Score = 0;
        }

        score += enemiesDestroyed*EnemyDestroyedScore;
        scoreLines[5].Label = string.Format(Language.Get("SCORE_ENEMY"), enemiesDestroyed.ToString());
        scoreLines[5].Score = enemiesDestroyed * EnemyDestroyedScore;
        score += minigamesFinished * MinigameFinishedScore;
        scoreLines[6].Label = string.Format(Language.Get("SCORE_MINIGAME"), minigamesFinished.ToString());
        scoreLines[6].Score = minigamesFinished * MinigameFinishedScore;

        // The level time must be strictly under par. Every call made under par also fires the
        // Birdie achievement event. Example: finished, alarm raised, 2 of 3 collectibles, 1 enemy,
        // under par gives 1000 + 0 + 0 + 1000 + 0 + 500 + 0 + 1000 = 3500.
        if (GameState.CurrentLevelTime < Singleton<LevelPack>.Instance.GetParTime(GameManager.Instance.CurrentLevelIndex))
        {
            score += ParTimeScore;
            scoreLines[7].Score = ParTimeScore;
            EventManager.FireEvent(new EventAchievementReachedPlace(this, ServicesManager.Achievement.Birdie));
        }
        else
        {
            scoreLines[7].Score = 0;
        }

        return score;
    }
}
