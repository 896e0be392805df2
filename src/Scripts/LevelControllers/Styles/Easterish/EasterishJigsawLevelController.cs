/*
 * Moves the generated puzzle group so its pieces' centre heads toward the world origin in x and z;
 * Start is empty, so levelToLoadOnCompletion is not set here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EasterishJigsawLevelController : LevelController {
	void Start() {
	}
	
        protected override IEnumerator PlayOutro() {
		GameObject pgroup = GameObject.Find("Programatically Created PuzzleGroup");
		
		Vector3 objectCenter = Vector3.zero;
		
		Component[] components = pgroup.GetComponentsInChildren(typeof(PuzzleElementController));
		foreach(PuzzleElementController el in components) {
			objectCenter += el.transform.position;
		}
		// Averages the positions of every PuzzleElementController under the group.
		objectCenter /= components.Length;
		
		Vector3 finalVect = objectCenter - pgroup.transform.position;
		finalVect.y = 0;		
		
		FactorComponent factor = new FactorComponent(2);
		
		while(factor.DoLoop(Time.deltaTime)) {
			// Each frame lerps from the current position, not from a fixed start.
			pgroup.transform.position = Vector3.Lerp(pgroup.transform.position, -finalVect,  factor.GetFactorValue());
			yield return 0;
		}
		
		yield return 0;
	}
	
}
