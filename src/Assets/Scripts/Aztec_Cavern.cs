using UnityEngine;
using System.Collections;

public class AztecCavern : LevelController {
	public InGameDialogController interestingArt;
	
	protected override IEnumerator PlayOutro() {
		levelToLoadOnCompletion = "AztecArt";
		AztecCavernPilarAnimation pilar = (AztecCavernPilarAnimation)FindObjectOfType(typeof(AztecCavernPilarAnimation));
		yield return StartCoroutine(pilar.Animate());
	}
}
