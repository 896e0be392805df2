/*
 * Plays the gate-opening outro and names AztecCliff as the next scene. After a pause, the
 * coroutine shows every difference highlight at full alpha and pulls each difference button with
 * small random gaps. It then fires the opening sound and swaps both wing textures. Finally, over
 * six seconds, the two gate wings slide apart while the moon glow fades in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AztecGates : LevelController {
	public Texture2D leftGateWingTextureFiltered;
	public Texture2D rightGateWingTextureFiltered;
	
	void Start() {
		levelToLoadOnCompletion = "AztecCliff";
	}

	protected override IEnumerator PlayOutro()
	{
		DifferenceTriggerRendererHelper[] differences;
		GameObject leftGateWing;
		GameObject rightGateWing;
		Component[] buttons;
		float elapsed;
		Vector3 originalPositionLeftGateWing;
		Vector3 originalPositionRightGateWing;
		
		CursorController.instance.SetCursorType(CursorController.CursorType.StandardCursor, 0.5f);
		
		// Collected before the two-second wait, so the outro works on the differences that exist
		// when it starts.
		differences = (DifferenceTriggerRendererHelper[])FindObjectsOfType(typeof(DifferenceTriggerRendererHelper));
		
		yield return new WaitForSeconds(2);
		
		foreach (DifferenceTriggerRendererHelper d in differences) {
			Material material = d.renderer.material;
			material.SetFloat("_Alpha", 1);
		}
		
		buttons = (Component[])FindObjectsOfType(typeof(DifferenceTriggerRendererHelper));
		
		leftGateWing = GameObject.Find("Background_Left");
		rightGateWing = GameObject.Find("Background_Right");
		
		// pull all the buttons.
		GameObject moonGlowObj = GameObject.Find("MoonGlow");
		Material moonGlowMaterial = moonGlowObj.renderer.material;
		LevelTransitionsController.references.levelAudioController.TriggerEvent("PullAllButtons");
		// Each pull is followed by a random delay of 0 to 0.03 seconds, so the pulls are staggered
		// across frames.
		foreach(Component c in buttons){
			c.SendMessage ("Pull");
			yield return new WaitForSeconds (Random.value * 0.03f);
		}
		
		yield return new WaitForSeconds(1);
		
		LevelTransitionsController.references.levelAudioController.TriggerEvent("GatesOpening");
		
		// The wing offsets below are added to these captured positions, not accumulated per frame,
		// so each frame places the wings exactly.
		originalPositionLeftGateWing = leftGateWing.transform.position;
		originalPositionRightGateWing = rightGateWing.transform.position;
		float wingMovementSpeedFactor = 100; 	// this is not actually the factor, just the number that
												// we're going to use for the movement speed. the higher the number is, the slower the wings are.
		
		yield return new WaitForSeconds(5);
		
		leftGateWing.renderer.material.SetTexture("_MainTex", leftGateWingTextureFiltered );
		rightGateWing.renderer.material.SetTexture("_MainTex", rightGateWingTextureFiltered );
		
		elapsed = 0;
		while(elapsed < 6){
			
			elapsed += Time.deltaTime;
			// Displacement is elapsed squared over 100, so the wings accelerate: 0.01 units at 1 s
			// and 0.36 units at 6 s, left toward +x and right toward -x.
			leftGateWing.transform.position = new Vector3(originalPositionLeftGateWing.x + (elapsed * elapsed)/wingMovementSpeedFactor, originalPositionLeftGateWing.y, originalPositionLeftGateWing.z);
			rightGateWing.transform.position = new Vector3(originalPositionRightGateWing.x - (elapsed * elapsed)/wingMovementSpeedFactor, originalPositionRightGateWing.y, originalPositionRightGateWing.z);
			
			// The glow alpha is elapsed squared over 10: 0.1 at 1 s, 1.0 at about 3.16 s, and 3.6
			// when the loop ends.
			moonGlowMaterial.SetFloat("_Alpha", (elapsed * elapsed)/10);
			
			yield return 0;
		}
		
		yield return new WaitForSeconds(1);
		
	}
	
}
