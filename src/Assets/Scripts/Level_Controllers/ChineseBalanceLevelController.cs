using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChineseBalanceLevelController : LevelController {
	
	private void Start () {
		levelToLoadOnCompletion = "ChineseDifferences";
	}
	
	protected override IEnumerator PlayOutro() {
		Object[] scales;
		Object o;
		ScaleController scale;
		WeightController[] weights;
		WeightController weight;
		
		yield return new WaitForSeconds(2);
		
		scales = FindObjectsOfType(typeof(ScaleController));
		foreach (Object oo in scales) {
			o = oo;
			scale = (ScaleController)o;
			scale.GoToBottom();
		}
		
		yield return new WaitForSeconds(2);
		
		weights = (WeightController[])FindObjectsOfType(typeof(WeightController));
		foreach (WeightController ww in weights) {
			weight = ww;
			weight.Dematerialize();
		}

		LevelTransitionsController.references.levelAudioController.TriggerEvent("DematerializeWeights");
		
		yield return new WaitForSeconds(3);
	}
	
}
