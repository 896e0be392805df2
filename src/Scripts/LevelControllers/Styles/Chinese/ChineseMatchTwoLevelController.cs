/*
 * Sets ChineseStatue as the next level; the outro triggers a gate sound, plays the bookcase
 * animation and waits a fixed three seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChineseMatchTwoLevelController : LevelController {
	public Animation bookCase;
	
	void Start() {
		levelToLoadOnCompletion = "ChineseStatue";
	}
	
        protected override IEnumerator PlayOutro() {
		LevelTransitionsController.references.levelAudioController.TriggerEvent("GateOpening");
		
		bookCase.Play();
		
		yield return new WaitForSeconds(3);
	}
	
}
