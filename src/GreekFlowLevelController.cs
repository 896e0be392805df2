/*
 * Sets GreekPool as the next scene; a hint pulses the hint material's _Alpha for five seconds.
 */
using UnityEngine;
using System.Collections;

public class GreekFlowLevelController : LevelController
{
	public MeshRenderer hintRenderer;
	
	void Start()
	{
		levelToLoadOnCompletion = "GreekPool";
	}
	
	public override void PerformHint ()
	{
		StartCoroutine(HintCoroutine());
	}
	
	IEnumerator HintCoroutine()
	{
		var timer = new FactorComponent(5f);
		
		var mat = hintRenderer.material;
		
		while(timer.DoLoop (Time.deltaTime))
		{
			// Alpha is 0 at factor 0, because sin(3π/2) is -1, and reaches 1 at factor 0.125.
			var sin = 0.5f + 0.5f * Mathf.Sin (3f/2f*Mathf.PI + timer.GetFactorValue() * 2f * Mathf.PI * 4f);
			
			mat.SetFloat("_Alpha", sin);
			yield return 0;
		}
		
		mat.SetFloat("_Alpha", 0f);
		yield return 0f;
	}
}
