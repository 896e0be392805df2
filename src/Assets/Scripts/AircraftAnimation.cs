/*
 * Animates a looping sky scene every frame. Two cloud layers scroll left at different rates, fade
 * out near the left edge, wrap around to the right and fade back in. The plane sways on a sine
 * wave, and its wheels spin and drift with that sway. The whole object can optionally bob along
 * with the sway. Each value comes from the current transforms and Unity's time values, so the
 * script keeps no state of its own.
 */
using UnityEngine;

public class AircraftAnimation : MonoBehaviour
{
	public Transform	planeObject;
	public float rotationSpeed = 1;
	public float rotationAmplitude = 1;
	public MeshRenderer[]	backgroundClouds;
	public MeshRenderer[]	foregroundClouds;
	public float cloudsSpeed = 1;
	public Transform[]	wheels;
	public bool upDownAnimation = false;

	void Update()
	{
		//Move the clouds
		for ( int i = 0; i < backgroundClouds.Length; ++i )
		{
			Transform cloudTransform = backgroundClouds[ i ].transform;
			
			// Background clouds move 0.2 units per second times cloudsSpeed, half the foreground
			// rate. Reading .material gives each renderer its own material instance, so one
			// cloud's alpha does not change the others.
			cloudTransform.localPosition += ( Vector3.left * Time.deltaTime * 0.2f * cloudsSpeed);
			if ( cloudTransform.localPosition.x < -2.0f )
			{
				// Between x = -2 and x = -3 the shader's "_Alpha" falls from 1 to 0 (x = -2.5
				// gives 0.5). Past -3 the cloud jumps to x = 3 and keeps its y and z.
				backgroundClouds[ i ].material.SetFloat( "_Alpha", 3.0f + cloudTransform.localPosition.x );
				if ( cloudTransform.localPosition.x < -3.0f )
				{
					cloudTransform.localPosition = new Vector3( 3.0f, cloudTransform.localPosition.y, cloudTransform.localPosition.z );
				}
			}
			else if ( cloudTransform.localPosition.x > 2.0f )
			{
				// This mirrors the left edge: from x = 3 down to 2 the alpha rises from 0 to 1.
				// Between -2 and 2 the alpha is not written, so it keeps its last value.
				backgroundClouds[ i ].material.SetFloat( "_Alpha", 3.0f - cloudTransform.localPosition.x );
			}
		}

		for ( int i = 0; i < foregroundClouds.Length; ++i )
		{
			Transform cloudTransform = foregroundClouds[ i ].transform;
			
			// The foreground layer follows the same fade and wrap rules at 0.4 units per second.
			cloudTransform.localPosition += ( Vector3.left * Time.deltaTime * 0.4f * cloudsSpeed );
			if ( cloudTransform.localPosition.x < -2.0f )
			{
				foregroundClouds[ i ].material.SetFloat( "_Alpha", 3.0f + cloudTransform.localPosition.x );
				if ( cloudTransform.localPosition.x < -3.0f )
				{
					cloudTransform.localPosition = new Vector3( 3.0f, cloudTransform.localPosition.y, cloudTransform.localPosition.z );
				}
			}
			else if ( cloudTransform.localPosition.x > 2.0f )
			{
				foregroundClouds[ i ].material.SetFloat( "_Alpha", 3.0f - cloudTransform.localPosition.x );
			}
		}

		//Rotate the plane
		Vector3 angles = planeObject.localEulerAngles;
		// angles.y holds the raw sine value in [-1, 1], not an angle. With an amplitude of 1 and a
		// sine of 1, the yaw becomes 1 * 57.3 * 0.1, about 5.7 degrees.
		angles.y = Mathf.Sin( Time.timeSinceLevelLoad * rotationSpeed );
		planeObject.localEulerAngles = new Vector3(angles.x, rotationAmplitude * angles.y * Mathf.Rad2Deg * 0.1f, angles.z);
	

		for (int i =0; i < wheels.Length; i++) { 

			var wheel = wheels[i];
			// The wheels spin at 30 radians per second about their local up axis, about 1719
			// degrees per second.
			wheel.localEulerAngles-= Vector3.up * Time.deltaTime * Mathf.Rad2Deg * 30;
			Transform t = wheel.transform;
			Vector3 v1 = t.localPosition;
			Vector3 v2 = new Vector3(0,0,angles.y);
			// Each wheel moves along local z against the sine value, at up to 0.2 units per
			// second, so its position follows the sway over time.
			t.localPosition = v1 -  v2 * 0.2f * Time.deltaTime;
		}

		if (upDownAnimation) {
			Transform t = transform;
			Vector3 v1 = t.position;
			Vector3 v2 = new Vector3(0,0,angles.y);
			// The object moves along world z by 0.2 units per second times the sine value. A sine
			// sums to zero over a full period, so it oscillates rather than drifts.
			t.position = v1 + v2 *0.2f * Time.deltaTime;
		}
	}
}
