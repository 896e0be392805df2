/*
 * Stores ChineseMatchTwo in levelToLoadOnCompletion when the level starts.
 */
using UnityEngine;

public class ChineseTempleInteriorLevelController : LevelController {
	void Start() {
		levelToLoadOnCompletion = "ChineseMatchTwo";
	}
}
