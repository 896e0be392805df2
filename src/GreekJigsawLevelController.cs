/*
 * Sets GreekAmphitheatre as the next scene. The outro centres the built puzzle, then carries it
 * forward with the background while the depth-of-field object moves to the origin. It then fades
 * both objects through _Factor, opens the temple door and plays a dialog.
 */
using UnityEngine;
using System.Collections;

public class GreekJigsawLevelController : LevelController
{
	public GameObject puzzleBackgroundObj;
	public GameObject templeDOFObj;
	public GameObject templeDoorObj;
    
 	public InGameDialogController whatsBehindTheDoorDialog;

	
	void Start()
	{
		levelToLoadOnCompletion = "GreekAmphitheatre";
	}
	
	protected override IEnumerator PlayOutro()
	{
		var puzzleRoot = GameObject.Find("Programatically Created PuzzleGroup");
		
		// The pivot is the mean of all puzzle piece positions, and diff is its horizontal offset
		// from the root.
		var pivot = Vector3.zero;
		
		var puzzleControllers = puzzleRoot.GetComponentsInChildren(typeof(PuzzleElementController));
		
		foreach(var puzzleController in puzzleControllers)
		{
			pivot += puzzleController.transform.position;
		}
		
		pivot /= puzzleControllers.Length;
		
		var diff = pivot - puzzleRoot.transform.position;
		diff.y = 0;
		
		var timer = new FactorComponent(2f);
		
		//APPROACH THE CAMERA
		while(timer.DoLoop(Time.deltaTime))
		{
			// Lerping from the current position each frame makes the move ease in. Target -diff
			// puts the pieces' mean at the origin: root (1,0,0) with mean (3,0,2) gives diff
			// (2,0,2), so the root ends at (-2,0,-2) and the mean at (0,0,0).
			puzzleRoot.transform.position = Vector3.Lerp(puzzleRoot.transform.position, -diff, timer.GetFactorValue());
			
			yield return 0;
		}
		
		// Parenting here makes the puzzle follow the background's move below.
		puzzleRoot.transform.parent = puzzleBackgroundObj.transform;
		
		//FADE IN THE BACKGROUND
		var bgStart = puzzleBackgroundObj.transform.position;
		
		var DOFStart = templeDOFObj.transform.position;
		
		timer.Reset(3f);
		
		while(timer.DoLoop(Time.deltaTime))
		{
			puzzleBackgroundObj.transform.position = Vector3.Lerp(bgStart, Vector3.forward * 6.5f, timer.GetFactorValue());
			templeDOFObj.transform.position = Vector3.Lerp(DOFStart, Vector3.zero, timer.GetFactorValue());
			
			yield return 0;
		}
		
		yield return new WaitForSeconds (1f);
		
		//FADE OUT THE BACKGROUND
		
		var dofMat = templeDOFObj.renderer.material;
		
		var backgroundMat = puzzleBackgroundObj.renderer.material;
		
		timer.Reset(2f);
		
		while(timer.DoLoop(Time.deltaTime))
		{
			dofMat.SetFloat("_Factor",timer.GetFactorValue());
			backgroundMat.SetFloat("_Factor",timer.GetFactorValue());
			yield return 0;
		}
		
		LevelTransitionsController.references.levelAudioController.TriggerEvent("GatesOpen");
			
		yield return new WaitForSeconds(3.5f);
		
		timer.Reset(6.5f);
		
		while(timer.DoLoop(Time.deltaTime))
		{
			// The door moves 0.5 units per second along forward for 6.5 seconds.
			templeDoorObj.transform.position += Vector3.forward * Time.deltaTime * 0.5f;
			yield return 0;
		}
			
		yield return StartCoroutine(whatsBehindTheDoorDialog.TriggerDialogCoroutine());
		
		yield return 0;
	}
	

}
