/*
 * Oasis level whose outro is a pyramid-sighting dialog; in speed-run mode completion goes to the
 * return comic instead of the pyramid entrance.
 */
using System.Collections;
using UnityEngine;

public class EgyptianOasisLevelController : LevelController 
{
	public InGameDialogController iSeePyramides;
	
	public Transform targetZoomPosition;
	
	void Start ()
	{
		if (!JodieDebug.speedRun)
		{
			levelToLoadOnCompletion = "EgyptianPyramideEntrance";
		}
		else
		{
			levelToLoadOnCompletion = "Return from Egypt Comic"; 
		}
	}

	protected override IEnumerator PlayOutro()
	{
		yield return StartCoroutine(iSeePyramides.TriggerDialogCoroutine());
		yield return 0;
	}
}
