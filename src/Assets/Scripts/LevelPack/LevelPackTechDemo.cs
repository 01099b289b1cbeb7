/*
 * Supplies three levels set only by NameID, leaving SceneName null and ParTime and BonusesCount at
 * zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelPackTechDemo : LevelPack {
	protected override void InitSingleton () {
		Levels = new List<GameLevel> (3);
		Levels.Add (new GameLevel { NameID = "MAINMENU_TUTORIAL" });
		Levels.Add (new GameLevel { NameID = "MAINMENU_CONTROLSTATION" });
		Levels.Add (new GameLevel { NameID = "MAINMENU_WAREHOUSE" });

		base.InitSingleton();
	}
}
