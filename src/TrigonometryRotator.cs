/*
 * Rocks the object around its starting rotation. On each axis it adds an Euler angle of distance
 * times the sine of level time times periodMultiplier, applied after the initial orientation. With
 * distance 10, that axis swings between -10 and +10 degrees.
 */
using UnityEngine;

public class TrigonometryRotator : InputHandler {

	[System.Serializable]
	public class Axis {
		public float periodMultiplier = 1;
		public float distance = 1;
	}
	
	public Axis x;
	public Axis y;
	public Axis z;
	
	private Quaternion initialOrientation;
	
	void Start () {
		initialOrientation = transform.rotation;
	}
	
	void Update () {

		transform.rotation = initialOrientation * Quaternion.Euler(new Vector3(
		 	x.distance*Mathf.Sin((Time.timeSinceLevelLoad) * x.periodMultiplier), 
		 	y.distance*Mathf.Sin((Time.timeSinceLevelLoad) * y.periodMultiplier), 
		 	z.distance*Mathf.Sin((Time.timeSinceLevelLoad) * z.periodMultiplier)));
		
	}
}
