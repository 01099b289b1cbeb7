using System;
using System.Collections.Generic;
using UnityEngine;

public class GameLevel
{
	public string SceneName;
	public string NameID;
	public Material Thumbnail;
	public int BonusesCount;
	public TimeSpan ParTime;
	public string Description;

	public GameLevel () {}
}

/// <summary>
/// Base class for level packs.
/// This is meant to interface with main menu and game manager to keep track of player progress
/// </summary>
public class LevelPack : Singleton<LevelPack>
{
	public Material[] Thumbnails;
	public List<GameLevel> Levels;

	public int LevelIndex
	{
		get;
		protected set;
	}

	protected override void InitSingleton()
	{
		if (Levels != null) {
			for (int i = 0; i < Levels.Count; i++) {
				Levels [i].Thumbnail = Thumbnails [i];
			}
		}
		LevelIndex = 0;
	}


	/// <summary>
	/// Returns selected level name ID
	/// </summary>
	/// <returns>The level name ID.</returns>
	internal string GetActiveLevelID() {
		return Levels [LevelIndex].NameID;
	}

	internal Material GetActiveLevelMaterial() {
		return Levels [LevelIndex].Thumbnail;
	}

	/// <summary>
	/// Tells if a level is unlocked
	/// </summary>
	internal bool IsActiveLevelUnlocked() {
		return GameState.IsLevelUnlocked (LevelIndex);
	}

	/// <summary>
	/// Returns a level statistic for each level
	/// </summary>
	internal TimeSpan GetActiveLevelBestTime() {
		return GameState.GetLevelBestTime (LevelIndex);
	}
	internal int GetActiveLevelBestScore() {
		return GameState.GetLevelBestScore (LevelIndex);
	}
	internal int GetActiveLevelBestCollectibles() {
		return GameState.GetLevelCollectedCount (LevelIndex);
	}

	internal int GetActiveLevelSceneIndex() {
		return LevelIndex + GameManager.Instance.FirstLevelIndex;
	}

	internal int GetActiveLevelIndex() {
		return LevelIndex;
	}

	/// <summary>
	/// Switchs the level.
	/// </summary>
	/// <returns><c>true</c>, if level was switched, <c>false</c> otherwise.</returns>
	/// <param name="index">Index.</param>
	internal bool SetActiveLevelIndex(int index) {
		if (index < 0 || index >= Levels.Count)
			return false;
		
		LevelIndex = index;
		
		return true;
	}
	
	/// <summary>
	/// Checks if is next level available.
	/// </summary>
	/// <returns><c>true</c> if is next level available; otherwise, <c>false</c>.</returns>
	internal bool NextLevelAvailable() {
		return LevelIndex + 1 < Levels.Count;
	}
	
	/// <summary>
	/// Checks if is previous level available.
	/// </summary>
	/// <returns><c>true</c> if is previous level available; otherwise, <c>false</c>.</returns>
	internal bool PrevLevelAvailable() {
		return LevelIndex - 1 >= 0;
	}
	
	/// <summary>
	/// Tries to switch to next level.
	/// </summary>
	/// <returns><c>true</c>, if to next level was switched, <c>false</c> otherwise.</returns>
	internal bool TrySwitchToNextLevel() {
		if (LevelIndex + 1 < Levels.Count) {
			LevelIndex++;
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Tries to switch to previous level.
	/// </summary>
	/// <returns><c>true</c>, if to previous level was switched, <c>false</c> otherwise.</returns>
	internal bool TrySwitchToPreviousLevel() {
		if (LevelIndex - 1 >= 0) {
			LevelIndex--;
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Gets the level name for a specific level.
	/// </summary>
	/// <returns>The level name.</returns>
	/// <param name="idx">Index.</param>
	internal string GetLevelName(int idx) {
		if (idx < 0 || idx >= Levels.Count)
			return string.Empty;
		
		return Language.Get(Levels[idx].NameID);
	}
	
	/// <summary>
	/// Gets bonuses count.
	/// </summary>
	/// <returns>The bonuses count.</returns>
	/// <param name="idx">Index.</param>
	internal int GetBonusesCount(int idx) {
		if (idx < 0 || idx >= Levels.Count)
			return 0;
		
		return Levels[idx].BonusesCount;
	}
	
	/// <summary>
	/// Gets par time.
	/// </summary>
	/// <returns>The par time.</returns>
	/// <param name="idx">Index.</param>
	internal TimeSpan GetParTime(int idx) {
		if (idx < 0 || idx >= Levels.Count)
			return new TimeSpan();
		
		return Levels[idx].ParTime;
	}

	internal LevelBonusesState GetActiveLevelBonusesState()
	{
		LevelBonusesState state = new LevelBonusesState();

		state.Count = GetBonusesCount (GetActiveLevelIndex ());
		state.Unlocked = GameState.GetLevelCollectedCount (GetActiveLevelIndex ());
		state.Locked = state.Count - state.Unlocked;

		return state;
	}


}
