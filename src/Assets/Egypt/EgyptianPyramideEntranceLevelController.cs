/*
 * Pyramid entrance level whose outro slides the gate along Z to gateTargetZ over 9.5 seconds while
 * a sound plays, then shows the entry dialog before the labyrinth loads.
 */
using System.Collections;
using UnityEngine;

public class EgyptianPyramideEntranceLevelController : LevelController 
{
	public InGameDialogController timeToEnterDialog;
	
	public GameObject gateObject;
	public float gateTargetZ;
	
	void Start ()
	{
		levelToLoadOnCompletion = "EgyptianLabirynth";
	}
	
	protected override IEnumerator PlayOutro()
	{
		LevelTransitionsController.references.levelAudioController.TriggerEvent("GateOpening");
		var factor = new FactorComponent(9.5f);
		var oldZ = gateObject.transform.position.z;
		// Copied once at the start, so only z changes; x and y keep their values from the start of
		// the outro.
		var objectPosition = gateObject.transform.position;
		for (; factor.DoLoop(Time.deltaTime); ) 
		{
			// The lerp always starts from the saved oldZ, not from the current position, so the
			// motion follows the factor directly.
			var newZ = Mathf.Lerp(oldZ, gateTargetZ, factor.GetFactorValue());
			objectPosition.z = newZ;
			gateObject.transform.position = objectPosition;
			
			yield return 0;
		}
		
		yield return StartCoroutine(timeToEnterDialog.TriggerDialogCoroutine());
		yield return 0;
	}	
}
