/*
 * Plays the balance outro. After two seconds every scale is sent to the bottom. Two seconds later
 * every weight dematerializes along with a sound event. A final three-second wait ends the
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChineseBalanceLevelController : LevelController {
	
	private void Start () {
		levelToLoadOnCompletion = "ChineseDifferences";
	}
	
	protected override IEnumerator PlayOutro() {
		yield return new WaitForSeconds(2);
		
		// Scales are looked up only when this step runs, after the first wait.
		Object[] scales = FindObjectsOfType(typeof(ScaleController));
		foreach (Object o in scales) {
			ScaleController scale = (ScaleController)o;
			scale.GoToBottom();
		}
		
		yield return new WaitForSeconds(2);
		
		WeightController[] weights = (WeightController[])FindObjectsOfType(typeof(WeightController));
		foreach (WeightController weight in weights) {
			weight.Dematerialize();
		}

		LevelTransitionsController.references.levelAudioController.TriggerEvent("DematerializeWeights");
		
		yield return new WaitForSeconds(3);
	}
	
}
