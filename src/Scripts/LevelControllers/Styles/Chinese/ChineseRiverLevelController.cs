/*
 * Chooses ChineseJigsaw as the next level, or "Return from China Comic" when the debug speedRun
 * flag is set.
 */
using UnityEngine;

public class ChineseRiverLevelController : LevelController {
	void Start() {
		if(!JodieDebug.speedRun) {
			levelToLoadOnCompletion = "ChineseJigsaw";
		} else {
			levelToLoadOnCompletion = "Return from China Comic";
		}
	}
}
