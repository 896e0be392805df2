/*
 * Start sets AztecArt as the level to load on completion.
 */
using UnityEngine;
using System.Collections;

public class AztecCavern : LevelController {
	public InGameDialogController interestingArt;
	
	void Start() {
		levelToLoadOnCompletion = "AztecArt";
	}

	protected override IEnumerator PlayOutro() {
		AztecCavernPilarAnimation pilar = (AztecCavernPilarAnimation)FindObjectOfType(typeof(AztecCavernPilarAnimation));
		// The outro ends only when the scene's pillar animation coroutine finishes.
		yield return StartCoroutine(pilar.Animate());
	}
}
