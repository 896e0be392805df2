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
		
		FactorComponent tz = new FactorComponent(4);
		
		while(tz.DoLoop(Time.deltaTime)) {
			plantsRenderer.material.SetFloat("_Alpha", 1 - tz.GetFactorValue());
			yield return 0;
		}
	}
	
}
