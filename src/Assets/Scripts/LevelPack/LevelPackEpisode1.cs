/*
 * Fills Levels with the eight levels of the first episode, then lets the base setup give each
 * entry the Thumbnails element at the same index and make the first level active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelPackEpisode1 : LevelPack {
	protected override void InitSingleton () {
		Levels = new List<GameLevel> (8);
		// Entries without BonusesCount, here the first and eighth, keep zero, so GetBonusesCount
		// reports no bonuses for them; a par of 150 seconds is two and a half minutes.
		Levels.Add (new GameLevel { SceneName = "Ep1-Lvl01", NameID = "MAINMENU_L01", ParTime = TimeSpan.FromSeconds(150)});
		Levels.Add (new GameLevel { SceneName = "Ep1-Lvl02", NameID = "MAINMENU_L02", BonusesCount = 5, ParTime = TimeSpan.FromSeconds(210)});
		Levels.Add (new GameLevel { SceneName = "Ep1-Lvl03", NameID = "MAINMENU_L03", BonusesCount = 3, ParTime = TimeSpan.FromSeconds(240) });
		Levels.Add (new GameLevel { SceneName = "Ep1-Lvl04", NameID = "MAINMENU_L04", BonusesCount = 3, ParTime = TimeSpan.FromSeconds(360)});
		Levels.Add (new GameLevel { SceneName = "Ep1-Lvl05", NameID = "MAINMENU_L05", BonusesCount = 4, ParTime = TimeSpan.FromSeconds(480)});
		Levels.Add (new GameLevel { SceneName = "Ep1-Lvl06", NameID = "MAINMENU_L06", BonusesCount = 2, ParTime = TimeSpan.FromSeconds(540)});
		Levels.Add (new GameLevel { SceneName = "Ep1-Lvl07", NameID = "MAINMENU_L07", BonusesCount = 2, ParTime = TimeSpan.FromSeconds(660)});
		Levels.Add (new GameLevel { SceneName = "Ep1-Lvl08", NameID = "MAINMENU_L08", ParTime = TimeSpan.FromSeconds(300)});

		// Must run after Levels is filled, since the base loop reads it; Thumbnails needs at least
		// eight entries.
		base.InitSingleton();
	}
}
