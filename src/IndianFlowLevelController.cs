/*
 * Sets the level loaded on completion and, when a hint is requested, pulses the hint renderer's
 * material alpha before leaving it hidden.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IndianFlowLevelController : LevelController
{
	public MeshRenderer hintRenderer;

	void Start()
	{
		levelToLoadOnCompletion = "IndianFort";
	}

	public override void PerformHint()
	{
		StartCoroutine(HintCoroutine());
	}

	private IEnumerator HintCoroutine()
	{
		FactorComponent factorComponent = new FactorComponent(5);
		
		Material targetMaterial = hintRenderer.material;
		
		while (factorComponent.DoLoop(Time.deltaTime))
		{
			// Alpha starts at 0 (sin 3π/2 = -1) and peaks at 1 when the factor is 0.125, so a
			// factor from 0 to 1 gives four pulses.
			float alpha = 0.5f + 0.5f * Mathf.Sin(3 * Mathf.PI / 2 + factorComponent.GetFactorValue() * Mathf.PI * 2 * 4);
			
			targetMaterial.SetFloat("_Alpha", alpha);
			yield return 0;
		}
		
		targetMaterial.SetFloat("_Alpha", 0);
		yield return 0;
	}
}
