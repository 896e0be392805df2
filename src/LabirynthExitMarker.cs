/*
 * Makes an exit marker bob diagonally in place and, once clicked, play a particle burst and a
 * sound, fade out over one second and then deactivate itself. The finished flag makes Finished act
 * only on its first call.
 */
using UnityEngine;

class LabirynthExitMarker : InputHandler { 
	Transform   myTransform  ;
	Material    myMaterial   ;
	ParticleEmitter    emitter      ;
	Vector3 startingPosition;
	bool finished;
	float finishTime;
	
	void     Awake   () {
    	myTransform      = transform;
    	myMaterial       = renderer.material;
    	startingPosition = myTransform.position;
		emitter = (ParticleEmitter)GetComponentInChildren(typeof(ParticleEmitter));
	}
	
	public void Finished () {
		if (!finished) {
			finished = true;
			finishTime = Time.timeSinceLevelLoad;
			emitter.Emit();
			LevelTransitionsController.references.commonAudioController.TriggerEvent("ListDing");
		}
	}

	void     Update  () {
		Vector3 shim         = Vector3.zero;
		// The offset swings between -0.1 and 0.1 with an angular rate of 5 rad/s, and x takes the
		// opposite sign of z, so the marker moves along a diagonal that is rotated into its own
		// facing.
		var   shimOffset  = Mathf.Sin(Time.timeSinceLevelLoad*5)*0.1f;
		shim.x = -shimOffset;
		shim.z = shimOffset;
		myTransform.position  = startingPosition + myTransform.localRotation*shim;
		if (finished) {
			// Alpha falls linearly from 1 at the moment of finishing to 0 one second later; for
			// example, 0.4 s after the click it is 0.6.
			myMaterial.SetFloat("_Alpha",1-(Time.timeSinceLevelLoad-finishTime));
			if (Time.timeSinceLevelLoad-finishTime > 1)
				gameObject.active = false;
		}
	}

	override public void OnMouseClick () {
		Utilities.DebugLog("Clicked Labirynth Exit Marker");
		Finished();
	}
}
