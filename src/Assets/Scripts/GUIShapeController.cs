/*
 * Drives a shape's shader floats. _Alpha starts at zero, and Appear fades it in for the
 * two-picture type. OnItemAboutToBeFound flashes the shape until OnItemFound sets found and ramps
 * the value up over one second. Destroy fades _Alpha out and then destroys the object.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(MeshRenderer))]
public class GUIShapeController : MonoBehaviour 
{
	public enum ShapeType
	{
		OnFind_BlendBetweenTwoPictues,
		OnFind_BlendOneTexture
	}
	
		
	private bool found = false;
	
	public ShapeType shapeType = ShapeType.OnFind_BlendBetweenTwoPictues;
	
	public void OnItemFound() {
		found = true;
		StartCoroutine(OnItemFoundCoroutine());
	}
	
	public void OnItemAboutToBeFound() {
		StartCoroutine("OnItemAboutToBeFoundCoroutine");
	}
	
	public void Appear() {
		if(shapeType == ShapeType.OnFind_BlendBetweenTwoPictues) {
			StartCoroutine("FadeInCoroutine");
		}
	}
	
	public void Destroy() {
		StartCoroutine("FadeAwayCoroutine");
	}
	
	IEnumerator OnItemAboutToBeFoundCoroutine() {
		Material mat = renderer.material;
		float elapsedTime = 0;
		float flashTime = 0;
		bool showY = false;
		
		while(!found) {
			yield return 0;
			elapsedTime += TimerController.deltaTime;
			
			// Toggles whenever more than half a second has passed since the last toggle, so the
			// shape blinks between 0 and 1 until it is found.
			if(elapsedTime-flashTime >0.5f) {
				showY = !showY;
				flashTime = elapsedTime;
			}
			
			if(shapeType == ShapeType.OnFind_BlendBetweenTwoPictues)
				mat.SetFloat("_Factor", !showY ? 0 : 1);
			else
				mat.SetFloat("_Alpha", !showY ? 0 : 1);
				
		}
		
		yield return 0;
	}
 
	IEnumerator OnItemFoundCoroutine() {
		Material mat = renderer.material;
		float elapsedTime = 0;
		
		// The blend or alpha value equals the elapsed time, rising from near 0 to about 1 as
		// TimerController time advances.
		while(elapsedTime < 1) {
			yield return 0;
			elapsedTime+= TimerController.deltaTime;
			
			if(shapeType == ShapeType.OnFind_BlendBetweenTwoPictues)
				mat.SetFloat("_Factor", elapsedTime);
			else
				mat.SetFloat("_Alpha", elapsedTime);
		}
		
		yield return 0;
	}
	
	IEnumerator FadeAwayCoroutine() {
		Material mat = this.renderer.material;
		float elapsedTime = 0;
		while(elapsedTime< 1) {
			elapsedTime+=Time.deltaTime;
			
			mat.SetFloat("_Alpha", 1-elapsedTime);
			yield return 0;
		}
		
		// The object is destroyed only after the one-second fade, which is driven by
		// Time.deltaTime rather than TimerController.
		Object.DestroyObject(this.gameObject);
		yield return 0;
	}
	
	IEnumerator FadeInCoroutine() {
		Material mat = this.renderer.material;
		float elapsedTime = 0;
		while(elapsedTime<1) {
			elapsedTime+=Time.deltaTime;
			mat.SetFloat("_Alpha", elapsedTime);
			yield return 0;
		}
		
		mat.SetFloat("_Alpha", 1);
		
		yield return 0;
	}
	
	public bool GetIsFound() {
		return found;
	}
	
	void Start() {
		this.renderer.material.SetFloat("_Alpha", 0);
	}	
}
