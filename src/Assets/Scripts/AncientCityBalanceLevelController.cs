/*
 * Scripted outro for the balance level. After a pause it sends every ScaleController to the
 * bottom, then dematerializes every WeightController and fires the matching audio event. It then
 * plays the gate-opening sound, emits the configured particle emitters and plays the configured
 * animations. The waits add up to 2 + 2 + 3 + 3.5 + 9 = 19.5 seconds before PlayOutro finishes.
 */
using UnityEngine;
using System.Collections;

public class AncientCityBalanceLevelController : LevelController {
	
	public Animation[] animationsToPlay;
	public ParticleEmitter[] emittersToEmit;
	
	protected override IEnumerator PlayOutro() {
		yield return new WaitForSeconds(2);
		
		Object[] scales = FindObjectsOfType(typeof(ScaleController));
		foreach(Object scaleObj in scales) {
			ScaleController scale = (ScaleController)scaleObj;
			scale.GoToBottom();
		}
		
		yield return new WaitForSeconds(2);
		
		WeightController[] weights = (WeightController[])FindObjectsOfType(typeof(WeightController));
		foreach(WeightController weight in weights) {
			weight.Dematerialize();
		}
		LevelTransitionsController.references.levelAudioController.TriggerEvent("DematerializeWeights");
		
		yield return new WaitForSeconds(3);
		
		LevelTransitionsController.references.levelAudioController.TriggerEvent("GateOpening");
		
		yield return new WaitForSeconds(3.5f);
		
		foreach(ParticleEmitter emitter in emittersToEmit) {
			emitter.Emit();
		}
		
		foreach(Animation anim in animationsToPlay) {
			anim.Play();
		}
	
		yield return new WaitForSeconds(9);
	}
	
}
