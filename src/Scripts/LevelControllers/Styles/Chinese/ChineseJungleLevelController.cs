/*
 * Sets ChineseLabirynth as the next level; the outro triggers a sound event, emits one particle
 * burst and fades the plants out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChineseJungleLevelController : LevelController {
	public ParticleEmitter particle;
	public MeshRenderer plantsRenderer;
	
	void Start() {
		levelToLoadOnCompletion = "ChineseLabirynth";
	}
	
        protected override IEnumerator PlayOutro() {
		LevelTransitionsController.references.levelAudioController.TriggerEvent("PlantsDisappearing");
		
		particle.Emit();
		
		FactorComponent factor = new FactorComponent(4);
		
		while(factor.DoLoop(Time.deltaTime)) {
			// Alpha is set to one minus the factor value on each frame.
			plantsRenderer.material.SetFloat("_Alpha", 1 - factor.GetFactorValue());
			yield return 0;
		}
	}
	
}
