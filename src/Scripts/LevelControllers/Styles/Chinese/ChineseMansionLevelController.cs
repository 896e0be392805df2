/*
 * Stores ChineseJungle in levelToLoadOnCompletion when the level starts.
 */
using UnityEngine;

public class ChineseMansionLevelController : LevelController {
	void Start() {
		levelToLoadOnCompletion = "ChineseJungle";
	}
}
