/*
 * Sets the next level and plays an outro that fades in a success glow and then runs the end
 * dialog. A hint fades this object's own material in, holds it, then fades it out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IndianMirrorsLevelController : LevelController
{
	public InGameDialogController onEndDialog;
	public MeshRenderer successGlowRenderer;
	
	void Start()
	{
		levelToLoadOnCompletion = "IndianStarMap";
	}

	protected override IEnumerator PlayOutro()
	{
		Material targetMaterial = successGlowRenderer.material;

		FactorComponent factorComponent = new FactorComponent(1);
	
		// The sound event fires as the glow begins to fade in.
		LevelTransitionsController.references.levelAudioController.TriggerEvent("RayInPlace");
		
		//Wait the fade time
		while (factorComponent.DoLoop(Time.deltaTime))
		{
			targetMaterial.SetFloat("_Alpha", factorComponent.GetFactorValue());
			yield return 0;
		}
		
		// The outro ends only after the dialog coroutine has completed.
		yield return StartCoroutine(onEndDialog.TriggerDialogCoroutine());
	}
	
	public override void PerformHint()
	{
		StartCoroutine("HintCoroutine");
	}
	
	private IEnumerator HintCoroutine()
	{
		Material targetMaterial = renderer.material;
		FactorComponent factorComponent = new FactorComponent(2);
		
		//Fade hint in 
		while (factorComponent.DoLoop(Time.deltaTime))
		{
			targetMaterial.SetFloat("_Alpha", factorComponent.GetFactorValue());
			yield return 0;
		}
		
		// Sets the exact end value once the fade-in loop finishes.
		targetMaterial.SetFloat("_Alpha", 1);
	
		// The hint stays fully visible for 5 seconds, then the same factor object is reset with 4
		// for the fade-out.
		yield return new WaitForSeconds(5);
		
		factorComponent.Reset(4);
		
		//Fade hint out
		while (factorComponent.DoLoop(Time.deltaTime))
		{
			targetMaterial.SetFloat("_Alpha", 1 - factorComponent.GetFactorValue());
			yield return 0;
		}
		
		// Leaves the hint fully hidden once the fade-out loop ends.
		targetMaterial.SetFloat("_Alpha", 0);
		yield return 0;
	}
}
