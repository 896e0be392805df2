/*
 * Sets the scene that loads after this level. The outro is a timed sequence: scales drop, weights
 * dematerialize, and the foreground layers and scales cross-fade while the background blends over
 * one second. The doors then slide along z over six and a half seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EgyptianBalanceLevelController : LevelController
{

	public MeshRenderer foregroundBlurredRenderer;
	public MeshRenderer foregroundSharpRenderer;
	public MeshRenderer foregroundOccluderRenderer;
	public MeshRenderer backgroundRenderer;
	public GameObject doorsObject;

	void Start()
	{
		levelToLoadOnCompletion="EgyptianGuardians";
	}
	protected override IEnumerator PlayOutro()
	{
		yield return new WaitForSeconds(2);
		// The found scales are kept for the later fade, which sets alpha on each one's material.
		var scales=Object.FindObjectsOfType(typeof(ScaleController));
		foreach(var scale in scales)
		{
			((ScaleController)scale).GoToBottom();
		}
		yield return new WaitForSeconds(2);
		WeightController[] weights=(WeightController[])(Object.FindObjectsOfType(typeof(WeightController)));
		foreach(WeightController w in weights)
		{
			w.Dematerialize();
		}
		LevelTransitionsController.references.levelAudioController.TriggerEvent("DematerializeWeights");
		yield return new WaitForSeconds(3);
		Material foregroundBlurredMaterial=foregroundBlurredRenderer.material;
		Material foregroundSharpMaterial=foregroundSharpRenderer.material;
		Material foregroundOcclMat=foregroundOccluderRenderer.material;
		Material bgMaterial=backgroundRenderer.material;
		LevelTransitionsController.references.levelAudioController.TriggerEvent("GateOpen");
		float timePassed=0;
		float totalTime=1;
		while(timePassed<totalTime)
		{
			timePassed+=Time.deltaTime;
			float factor=timePassed/totalTime;
			// The factor is doubled, so the blurred layer goes from 0 to 2 while the sharp layer,
			// occluder and scales go from 2 to 0. For example, at 0.25 s the values are 0.5 and
			// 1.5, and they meet at 1 when 0.5 s has passed.
			foregroundBlurredMaterial.SetFloat("_Alpha",factor*2);
			foregroundSharpMaterial.SetFloat("_Alpha",2-factor*2);
			foregroundOcclMat.SetFloat("_Alpha",2-factor*2);
			for(int i=0;i<scales.Length;i++)
			{
				((ScaleController)scales[i]).renderer.material.SetFloat("_Alpha",2-factor*2);
			}
			// The background blend uses the plain 0 to 1 factor over the full second.
			bgMaterial.SetFloat("_Factor",factor);
			yield return 0;
		}
		yield return new WaitForSeconds(2.5f);
		timePassed=0;
		totalTime=6.5f;
		Vector3 doorsPosition=doorsObject.transform.position;
		float initial=doorsPosition.z;
		// Fixed world z where the doors stop. Only z changes; x and y keep their starting values.
		float final=-3.489834f;
		while(timePassed<totalTime)
		{
			timePassed+=Time.deltaTime;
			float factor=timePassed/totalTime;
			// On the last frame the factor can pass 1, but Mathf.Lerp clamps it, so the doors
			// finish exactly at the final z.
			doorsPosition.z=Mathf.Lerp(initial,final,factor);
			doorsObject.transform.position=doorsPosition;
			yield return 0;
		}
		yield return new WaitForSeconds(1);
		
	}
}
