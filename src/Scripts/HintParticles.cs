/*
 * Steers particles toward hint targets. ShowHint, reached by broadcast, stores the targets, emits
 * particleCount particles per target and tells each target's TriggerController to show its hint.
 * Update then rewrites particle velocities on three of every four frames, spreading particles
 * round-robin over the targets.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleAnimator))]
[RequireComponent(typeof(ParticleEmitter))]
[RequireComponent(typeof(ParticleRenderer))]
public class HintParticles : MonoBehaviour {
	public float radius=0.6f;
	public float particleCount=20; //should be an int, but can't force editor slider to do that.

	private Transform[] targets;
	private ParticleEmitter emitter;
	private float speedMultiplier = 0.03f;
	
	private int privateFrameCounter;
	
	void Start () {
		emitter = (ParticleEmitter)GetComponent("ParticleEmitter");
        // The inspector value is replaced by the emitter's larger emission setting.
        particleCount = Mathf.Max(emitter.minEmission, emitter.maxEmission);
	}

	// Update is called once per frame
	void Update () {
		if (emitter.particleCount==0 || targets==null){
            return;
        }

		privateFrameCounter++;
		if (privateFrameCounter%4==0) //skip every 4th frame, because it's kind of heavy to recalculate velocities every frame
			return;
		
		int l = targets.Length;
		Particle[] arr = emitter.particles;
		float val =1f;
		for(int i=0; i<emitter.particleCount; i++) {
			Particle p = arr[i];
			// Round-robin assignment: with 3 targets particles 0, 3, 6 head to the first.
			Transform t = targets[i%l];
			Vector3 dir = t.position-p.position;
			dir.y = 0;
			float distSQR = dir.sqrMagnitude;
			dir.Normalize();
			Vector3 colinear = Vector3.Cross(Vector3.up, dir);
			
			// Blend radius²/dist⁴ (Slerp clamps it to 1): at distance 1 with radius 0.6 it is
			// 0.13, so particles fly almost straight, while within the radius they move
			// tangentially and circle the target.
			Vector3 slerp = Vector3.Slerp(dir, colinear, (radius*radius/(distSQR*distSQR)));
			float speed = 2.5f*val;			
			p.velocity = slerp*speed;
			
			arr[i] = p;
			// Each later particle is faster, e.g. particle 10 moves at 2.5 × 1.3 = 3.25.
			val+=speedMultiplier;
		}  
		// The particles property returns an array, so changes take effect only when it is assigned
		// back.
		emitter.particles = arr;
		 
	}
	
	public void ShowHint(Transform[] hintTargets){
		targets=hintTargets;

        float minEmitt = particleCount * targets.Length;
        emitter.minEmission = minEmitt;
        emitter.maxEmission = minEmitt;
        emitter.Emit();

        foreach (Transform t in targets) {
			TriggerController tc = (TriggerController)t.gameObject.GetComponent(typeof(TriggerController));
			if (tc == null) continue;
			tc.ShowHint();
		}
	}
}
