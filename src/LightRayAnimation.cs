/*
 * Pulses the _Alpha of this renderer's material between alphaMin and alphaMax. Over one
 * cycleLength it ramps linearly in the current direction, then holds for another cycleLength, then
 * ramps back the other way.
 */
using UnityEngine;

public class LightRayAnimation : MonoBehaviour {
	public bool forward = true;
    public float cycleLength = 5;
	
	public float alphaMin = 0.2f;
    public float alphaMax = 0.8f;
    
    private float cycleStart;
	
	private bool resting =false;
	private float alphaDiff;
	
	void Start () {		
		cycleStart = Time.timeSinceLevelLoad;
		alphaDiff = alphaMax - alphaMin;
	}
	
	void Update () {
		float timeDiff = (Time.timeSinceLevelLoad - cycleStart);
		if(resting){
			if(timeDiff > cycleLength)
            {
	            cycleStart = Time.timeSinceLevelLoad;
	            resting = false;
            }
			return;
		}
		// When a ramp ends, the direction flips and a rest phase starts. During the rest, no alpha
		// is written, so the value set on the last ramp frame stays.
		if(timeDiff > cycleLength)
        {
            cycleStart = Time.timeSinceLevelLoad;
            forward=!forward;
            resting = true;
            return;
        }
		float interp = timeDiff/cycleLength;

		renderer.material.SetFloat("_Alpha", 
			forward? 
			alphaMin + interp*alphaDiff: 
			alphaMax - interp*alphaDiff);
	}
}
