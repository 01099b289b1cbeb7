/*
 * Keeps saved progress and settings in one static GameStateData and persists it to PlayerPrefs as
 * a serialized, encrypted string. The static constructor loads it on first use, and every accessor
 * below reads or writes that shared object in memory. Nothing reaches storage until SaveData is
 * called. Per-level records are created on demand by the update methods, so a level with no entry
 * reads back as zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameState
{
    protected const string PlayerPrefsKey = "WoboState";
    protected const string PlayerPrefsPass = "CHANGE_ME_SAVE_PASSPHRASE";

    /// <summary>
    /// Per-level record; a level without an entry in LevelStates behaves as if it had these
    /// defaults.
    /// </summary>
    [Serializable]
    protected class LevelState
    {
        public bool Unlocked = true;
        public TimeSpan BestTime = TimeSpan.Zero;
        public int BestScore = 0;
        public int BestCollectibles = 0;
    }

    [Serializable]
    protected class GameStateData
    {
        public Dictionary<int, LevelState> LevelStates = new Dictionary<int, LevelState>();

        /// <summary>
        /// A BestTime of TimeSpan.Zero means no time has been recorded yet.
        /// </summary>
        public TimeSpan CurrentLevelTime = TimeSpan.Zero;
        public int CurrentLevel = -1;

        public int MusicVolume = 90;
        public int SfxVolume = 100;

        /// <summary>
        /// Each new GameStateData reads GameManager.Instance here, so that instance has to exist
        /// before GameState is first touched.
        /// </summary>
        public bool UseSpecularShaders = GameManager.Instance.IsPremiumBuild ? true : false;
        public bool UsePostprocessEffects = GameManager.Instance.IsPremiumBuild ? true : false;
        public int GameMode = (int)eGameMode.Normal;

        public bool UnlockGfxOptions = false;
    }

    protected static GameStateData gameData;

    /// <summary>
    /// Runs once, before the first access to any static member, so the data is loaded before any
    /// accessor runs.
    /// </summary>
    static GameState()
    {
        LoadData();
    }

    protected static void LoadData()
    {
        // With no save yet, fresh defaults are used.
        if (!PlayerPrefs.HasKey(PlayerPrefsKey))
        {
            gameData = new GameStateData();
            return;
        }

        // A failure to decrypt or deserialize is logged and falls back to defaults, so the stored
        // progress is dropped in memory.
        try
        {
            var encData = PlayerPrefs.GetString(PlayerPrefsKey);
            var fmtData = EncryptionHelper.Decrypt(encData, PlayerPrefsPass);
            
            // Decrypting must undo the encryption done in SaveData with the same passphrase, in
            // the reverse order of the steps.
            gameData = (GameStateData)WinRT.WinRT_Helper.Deserialize(fmtData, typeof(GameStateData));
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            gameData = new GameStateData();
        }
    }

    /// <summary>
    /// Serializes, encrypts and writes the whole state, then flushes PlayerPrefs; a failure is only
    /// logged, so callers get no signal.
    /// </summary>
    public static void SaveData()
    {
        try
        {
            var fmtData = WinRT.WinRT_Helper.Serialize(gameData);
            var encData = EncryptionHelper.Encrypt(fmtData, PlayerPrefsPass);

            PlayerPrefs.SetString(PlayerPrefsKey, encData);
            PlayerPrefs.Save();

            if (Debug.isDebugBuild)
                UnityEngine.Debug.Log("Game State Saved");
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log("Could not save game: " + e.ToString());
        }
    }

    public static bool IsLevelUnlocked(int idx)
    {
        return true;
    }

    public static void SetLevelUnlocked(int idx, bool unlocked)
    {
        LevelState state;
        if (!gameData.LevelStates.TryGetValue(idx, out state))
        {
            state = new LevelState();
            gameData.LevelStates[idx] = state;
        }

        state.Unlocked = unlocked;
    }

    public static TimeSpan GetLevelBestTime(int idx)
    {
        LevelState state;
        if (!gameData.LevelStates.TryGetValue(idx, out state))
        {
            return TimeSpan.Zero;
        }

        return state.BestTime;
    }

    /// <summary>
    /// Lower is better: a new time replaces the stored one only if none is set (Zero) or it is
    /// faster. For example, a stored 1:30 with 1:20 gives 1:20; with 1:40 it stays 1:30.
    /// </summary>
    public static void UpdateLevelBestTime(int idx, TimeSpan bestTime)
    {
        LevelState state;
        if (!gameData.LevelStates.TryGetValue(idx, out state))
        {
            state = new LevelState();
            state.BestTime = bestTime;

            gameData.LevelStates[idx] = state;
        }
        else if (state.BestTime == TimeSpan.Zero || state.BestTime > bestTime)
        {
            state.BestTime = bestTime;
        }

        // The event fires with the time passed in, even when that time did not beat the record.
        EventManager.FireEvent<EventSubmitLevelTime>(new EventSubmitLevelTime(null, bestTime, idx));
    }

    public static int GetLevelCollectedCount(int level)
    {
        LevelState state;
        if (!gameData.LevelStates.TryGetValue(level, out state))
        {
            return 0;
        }

        return state.BestCollectibles;
    }

    /// <summary>
    /// Keeps the highest count; a lower count leaves the stored value unchanged.
    /// </summary>
    public static void UpdateLevelCollectibles(int level, int collectibles)
    {
        LevelState state;
        if (!gameData.LevelStates.TryGetValue(level, out state))
        {
            state = new LevelState();
            state.BestCollectibles = collectibles;

            gameData.LevelStates[level] = state;
        }
        else if (collectibles > state.BestCollectibles)
        {
            state.BestCollectibles = collectibles;
        }
    }

    public static int GetLevelBestScore(int level)
    {
        LevelState state;
        if (!gameData.LevelStates.TryGetValue(level, out state))
        {
            return 0;
        }

        return state.BestScore;
    }

    /// <summary>
    /// Keeps the highest score; a first entry stores the score as given, even if it is zero or
    /// negative.
    /// </summary>
    public static void UpdateLevelBestScore(int level, int score)
    {
        LevelState state;
        if (!gameData.LevelStates.TryGetValue(level, out state))
        {
            state = new LevelState();
            state.BestScore = score;

            gameData.LevelStates[level] = state;
        }
        else if (score > state.BestScore)
        {
            state.BestScore = score;
        }
    }

    public static TimeSpan CurrentLevelTime
    {
        get { return gameData.CurrentLevelTime; }
        set { gameData.CurrentLevelTime = value; }
    }

    public static int CurrentLevel
    {
        get { return gameData.CurrentLevel; }
        set { gameData.CurrentLevel = value; }
    }

    public static int SfxVolume
    {
        get { return gameData.SfxVolume; }
        set { gameData.SfxVolume = value; }
    }

    public static int MusicVolume
    {
        get { return gameData.MusicVolume; }
        set { gameData.MusicVolume = value; }
    }

    public static int GameMode
    {
        get { return gameData.GameMode; }
        set { gameData.GameMode = value; }
    }

    public static bool UseSpecularShaders
    {
        get { return gameData.UseSpecularShaders; }
        set { gameData.UseSpecularShaders = value; }
    }

    public static bool UsePostprocessEffects
    {
        get { return gameData.UsePostprocessEffects; }
        set { gameData.UsePostprocessEffects = value; }
    }

    public static bool UnlockGfxOptions
    {
        get { return gameData.UnlockGfxOptions; }
        set { gameData.UnlockGfxOptions = value; }
    }
}
