/*
 * Sets ChineseTempleInterior as the next level; the outro turns the gate toward the referenced
 * character and lifts it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChineseTempleLevelController : LevelController {
	void Start() {
		levelToLoadOnCompletion = "ChineseTempleInterior";
	}
	
	public Transform gateTransform;
	
        protected override IEnumerator PlayOutro() {
		Vector3 finalVector = LevelTransitionsController.references.jodie.transform.position - gateTransform.position;
		
		Vector3 normalisedVector = finalVector.normalized;
		// Forcing y to -0.5 before renormalising tips the gate downward: a flat direction of
		// (1,0,0) becomes about (0.894,-0.447,0).
		normalisedVector.y = -0.5f;
		normalisedVector.Normalize();
		
		gateTransform.forward = normalisedVector;
		
		FactorComponent factor = new FactorComponent(2);
		
		while(factor.DoLoop(Time.deltaTime)) {
			// The gate rises along its own up axis at 2 units per second while the factor loop
			// runs.
			gateTransform.Translate(gateTransform.up * 2 * Time.deltaTime, Space.World);
			
			yield return 0;
		}
		
	}
}
