/*
 * Pulses the "_Alpha" float on this object's material between minAlpha and maxAlpha for as long as
 * the object runs. After delayAtStart it ramps up over the on time, holds, ramps down over the off
 * time, holds, and repeats. Awake takes the material before Start writes the first value and
 * launches the coroutine that owns the loop.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(MeshRenderer))]
public class AlphaAnimator : MonoBehaviour {
	
	public float turnOnTime = 1.0f;
	public float turnedOnDuration = 1.0f;
	
	public float turnOffTime = 1.0f;
	public float turnedOffDuration = 1.0f;
	
	public float maxAlpha = 1.0f;
	public float delayAtStart;
	public float minAlpha;
	
	public float randomVariation = 0.5f;
	
	public bool randomize;
	
	Material myMaterial;
	
	float alpha;
	
	bool turningOn;
	
	void Awake () {
		myMaterial = renderer.material;
	}
	
	// Use this for initialization
	void Start () {
		alpha = minAlpha;
		myMaterial.SetFloat("_Alpha", alpha);
		turningOn = true;
		StartCoroutine("Animate");
	}

	IEnumerator Animate() {
		yield return new WaitForSeconds(delayAtStart);
		
		// Cycling duration of a switch on - on - off - off
		while (true) {
			// With randomize set, all four durations are redrawn on every half-cycle within
			// ±randomVariation; e.g. turnOnTime 1.0 with variation 0.5 gives 0.5 to 1.5 seconds.
			// Each pass uses only one ramp length and one hold length.
			float onDuration      = randomize ? Random.Range(turnOnTime - randomVariation, turnOnTime + randomVariation) : turnOnTime;
			float offDuration     = randomize ? Random.Range(turnOffTime - randomVariation, turnOffTime + randomVariation) : turnOffTime;
			float onHoldDuration  = randomize ? Random.Range(turnedOnDuration - randomVariation, turnedOnDuration + randomVariation) : turnedOnDuration;
			float offHoldDuration = randomize ? Random.Range(turnedOffDuration - randomVariation, turnedOffDuration + randomVariation) : turnedOffDuration;
			
			float oneState = 0.0f;
			float targetDuration = turningOn ? onDuration : offDuration;
			
			// Turn on or off 
			while (oneState < targetDuration) {
				oneState += Time.deltaTime;
				// oneState can pass targetDuration on the last frame, but Mathf.Lerp clamps t to
				// 1, so alpha ends exactly on the target value.
				alpha = !turningOn ? Mathf.Lerp(maxAlpha, minAlpha, oneState / targetDuration) : Mathf.Lerp(minAlpha, maxAlpha, oneState / targetDuration);
				myMaterial.SetFloat("_Alpha", alpha);
				yield return 0;				
			}
			
			//Holding on/off
			yield return new WaitForSeconds(!turningOn ? offHoldDuration : onHoldDuration);
			// Flipping after the hold makes the next pass ramp the other way.
			turningOn = !turningOn;
		}
	}
}
