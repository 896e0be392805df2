/*
 * Spins the object each frame by rotationVelocity degrees per second, using
 * TimerController.deltaTime when logicTimer is set and Time.deltaTime otherwise.
 */
using UnityEngine;

public class ObjectRotator : MonoBehaviour {
	public Vector3 rotationVelocity;
	
	private Transform myTransform;
	
	public bool logicTimer = true;
	
	void Awake () {
		myTransform = transform;
    }

    void Update () {
	    myTransform.eulerAngles = myTransform.eulerAngles + rotationVelocity * ( logicTimer ? TimerController.deltaTime : Time.deltaTime);
    }
}
