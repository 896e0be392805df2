/*
 * Switches a stage marker from a button to a shadow by setting the _Alpha property on their
 * materials. Start shows the button and hides the shadow. Completed swaps them at once.
 * OnCompletedCoroutine plays an audio event, fades the shadow in, then slides the button, in two
 * timed loops.
 */
using System.Collections;
using UnityEngine;

public class EgyptianMatchTwoStageCompletedIndicatorController : StageCompletedIndicator {
	public MeshRenderer shadowRenderer;
	public MeshRenderer buttonRenderer;

	// Use this for initialization
	void Start () {
		if(shadowRenderer != null) {
			shadowRenderer.material.SetFloat ("_Alpha", 0);
		}

		if(buttonRenderer != null) {
			buttonRenderer.material.SetFloat ("_Alpha", 1);
		}
	}

	public override void Completed() {
		if(shadowRenderer != null) {
			shadowRenderer.material.SetFloat("_Alpha", 1);
		}
		
		if(buttonRenderer != null) {
			buttonRenderer.material.SetFloat("_Alpha", 0);
		}
	}

	// Trigger a coroutine to animate some stuff...
	public override IEnumerator OnCompletedCoroutine() {
		LevelTransitionsController.references.levelAudioController.TriggerEvent("FlapOpen");
		
		// Each frame the shadow's alpha follows the fader's factor, until DoLoop reports that the
		// timed loop is over.
		var fader = new FactorComponent(2.0f);
		var material = shadowRenderer.material;
		while (fader.DoLoop(Time.deltaTime)) {
			material.SetFloat("_Alpha", fader.GetFactorValue());
			yield return 0;
		}
		
		var buttonTransform = buttonRenderer.transform;
		// The same fader is reused for a second timed loop. The button's alpha is not changed
		// here.
		fader.Reset(2.0f);
		while (fader.DoLoop(Time.deltaTime)) {
			var position = buttonTransform.position;
			// The step scales with Time.deltaTime, so the button moves 0.5 units per second along
			// z at any frame rate.
			position.z += 0.5f * Time.deltaTime;
			buttonTransform.position = position;
			yield return 0;
		}
	}
}
