/*
 * Moves the "_Factor" float of this renderer's material back and forth between minFactor and
 * maxFactor for as long as the object runs, starting after delayAtStart. Each cycle ramps over
 * blendTime and holds for noBlendTime. Start is itself the coroutine, so the loop begins when the
 * component starts.
 */
using UnityEngine;
using System.Collections;
using System;

[RequireComponent(typeof(MeshRenderer))]
public class BlendTwoTextures : MonoBehaviour {
	
	[Serializable]
	public class BlendParamsStruct {
		public float blendTime = 1.0f;
		public float noBlendTime = 1.0f;
		
		public float randomVariation = 0.5f;
		public bool randomize;
	}
	
	public BlendParamsStruct BlendingParams;
	
	public float delayAtStart;
	public float minFactor;
	public float maxFactor = 1.0f;

	bool turningOn = true;
	
	IEnumerator Start () {
		yield return new WaitForSeconds(delayAtStart);
		
		// Cycling duration of a switch on - on - off - off
		while (true) {
			// Both durations share one randomVariation range and are redrawn before every ramp, so
			// each ramp-and-hold pair can differ from the one before it.
			float blendDuration = BlendingParams.randomize ? UnityEngine.Random.Range(BlendingParams.blendTime - BlendingParams.randomVariation, BlendingParams.blendTime + BlendingParams.randomVariation) : BlendingParams.blendTime;
			float holdDuration   = BlendingParams.randomize ? UnityEngine.Random.Range(BlendingParams.noBlendTime - BlendingParams.randomVariation, BlendingParams.noBlendTime + BlendingParams.randomVariation) : BlendingParams.noBlendTime;
			
			float oneState = 0.0f;
			float factor = !turningOn ? 0.0f : 1.0f;
			
			// Turn on or off 
			while (oneState < blendDuration) {
				oneState += Time.deltaTime;
				
				factor = !turningOn ? Mathf.Lerp(maxFactor, minFactor, oneState / blendDuration) : 
									  Mathf.Lerp(minFactor, maxFactor, oneState / blendDuration);
				
				// Lerp clamps t, so the last frame lands on the end value even when oneState
				// passes blendDuration.
				renderer.material.SetFloat("_Factor", factor);
				yield return 0;				
			}
			
			//Holding on/off
			yield return new WaitForSeconds(holdDuration);
			// Toggling after the hold makes the next ramp run in the other direction.
			turningOn = !turningOn;
		}
	}	
}
