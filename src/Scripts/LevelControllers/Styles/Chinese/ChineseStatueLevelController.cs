/*
 * Stores ChineseBalance in levelToLoadOnCompletion when the level starts.
 */
using UnityEngine;

public class ChineseStatueLevelController : LevelController {
	void Start() {
		levelToLoadOnCompletion = "ChineseBalance";
	}
}
