/*
 * Plays the differences outro. It shows every difference highlight at full alpha and pulls each
 * difference button with random gaps of up to 0.03 seconds. Next come the completion sound and a
 * particle burst from the right box. It ends by playing the ChineseDifferencesOutro clip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChineseDifferencesLevelController : LevelController {
	
	public Animation differencesAnimation;
	public ParticleEmitter rightBoxEmitter;
	
	void Start() {
		levelToLoadOnCompletion = "ChineseArt";
	}

	protected override IEnumerator PlayOutro()
	{
		CursorController.instance.SetCursorType(CursorController.CursorType.StandardCursor, 0.5f);
		
		DifferenceTriggerRendererHelper[] differences = (DifferenceTriggerRendererHelper[])FindObjectsOfType(typeof(DifferenceTriggerRendererHelper));
		
		yield return new WaitForSeconds(2);
		
		foreach (DifferenceTriggerRendererHelper difference in differences) {
			Material material = difference.renderer.material;
			material.SetFloat("_Alpha", 1);
		}
		
		Component[] buttons = (Component[])FindObjectsOfType(typeof(DifferenceTriggerRendererHelper));

		// pull all the buttons.
		LevelTransitionsController.references.levelAudioController.TriggerEvent("PullAllButtons");
		foreach(Component c in buttons){
			c.SendMessage ("Pull");
			yield return new WaitForSeconds (Random.value * 0.03f);
		}
		
		yield return new WaitForSeconds(1.5f);
		
		LevelTransitionsController.references.levelAudioController.TriggerEvent("LevelCompleted");
		rightBoxEmitter.Emit();
		
		yield return new WaitForSeconds(1.5f);
		
		// The clip is fetched by name and assigned first, so Play runs this clip rather than
		// whatever clip the component held.
		differencesAnimation.clip = differencesAnimation.GetClip( "ChineseDifferencesOutro" );
		differencesAnimation.Play();
	}
	
}
