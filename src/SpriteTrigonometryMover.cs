/*
 * Moves the object around its start position. Its x follows horizontalDistance times the sine of
 * level time times horizontalPeriodMultiplier, and its z follows verticalDistance times the cosine
 * of level time times verticalPeriodMultiplier. Its y keeps its start value.
 */
using UnityEngine;

public class SpriteTrigonometryMover : InputHandler {	
	public float horizontalPeriodMultiplier = 1;
	public float verticalPeriodMultiplier = 1;
	
	public float horizontalDistance = 1;
	public float verticalDistance = 1;
	
	private Vector3 initialPosition;
	private Vector3 pos = Vector3.zero;
	
	void Start () {
		initialPosition = transform.position;
		pos = initialPosition;
	}
	void Update () {
		pos.x = initialPosition.x + horizontalDistance*Mathf.Sin((Time.timeSinceLevelLoad) * horizontalPeriodMultiplier);
		pos.z = initialPosition.z + verticalDistance*Mathf.Cos((Time.timeSinceLevelLoad) * verticalPeriodMultiplier);
		transform.position = pos;	}
	
	/// <summary>
	/// A click destroys only this component, so the object stays where it was last placed.
	/// </summary>
	public override void OnMouseClick(){
		DestroyObject(this);
	}
}
