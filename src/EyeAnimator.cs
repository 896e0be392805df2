/*
 * Sets RandomAlphaAnimator blink timings, a random 1–3 s start delay and 3–5 s off time, then runs
 * base Start.
 */
using UnityEngine;

public class EyeAnimator : RandomAlphaAnimator {
	public override void Start ()
	{
		delayAtStart = 1f+Random.value*2f;

		turnOnTime = 0.05f;
		turnedOnDuration = 0.1f;
		turnOffTime = 0.05f;
		turnedOffDuration = 3f+Random.value*2f;

		minAlpha = 0f;
		maxAlpha = 1f;
		
		base.Start();
	}
}
