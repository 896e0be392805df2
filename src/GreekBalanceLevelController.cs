/*
 * Plays the level's outro as a fixed-delay sequence: the scales drop, the weights dematerialize,
 * dust and a gate sound play, the gate slides back, and then the tunnel dialog runs. Start sets
 * the next scene.
 */
using UnityEngine;
using System.Collections;

public class GreekBalanceLevelController : LevelController
{
	public GameObject gateObject;
	public ParticleEmitter dustEmitter;
	
	public InGameDialogController itsScaryTunnelDialog;
	
	void Start()
	{
		levelToLoadOnCompletion = "GreekBaths";
	}
	
	protected override IEnumerator PlayOutro()
	{
		yield return new WaitForSeconds(2f);
		
		var scales = FindObjectsOfType(typeof(ScaleController));
		
		foreach(var scale in scales)
		{
			var scaleController = (ScaleController)scale;
			scaleController.GoToBottom();
		}
		
		yield return new WaitForSeconds(2f);
	
		var weights = (WeightController[])FindObjectsOfType(typeof(WeightController));
		
		foreach(var weight in weights)
		{
			weight.Dematerialize();
		}
		
		LevelTransitionsController.references.levelAudioController.TriggerEvent("DematerializeWeights");
		
		yield return new WaitForSeconds(3f);
		
		// The dust emitter is optional; the sequence goes on without it.
		if(dustEmitter != null)
		{
			dustEmitter.Emit();
		}
		
		LevelTransitionsController.references.levelAudioController.TriggerEvent("GateOpen");
		
		yield return new WaitForSeconds(3.5f);
		
		var timer = new FactorComponent(6.5f);
		
		// Both endpoints are captured once, so each frame lerps between fixed positions, ending
		// five units along Vector3.back from where the gate started.
		var startingPos = gateObject.transform.position;
		var endPos = startingPos + Vector3.back * 5;
		
		while(timer.DoLoop(Time.deltaTime))
		{
			gateObject.transform.position = Vector3.Lerp(startingPos, endPos, timer.GetFactorValue());
			
			yield return 0;
		}
		
		// The outro finishes only after the dialog coroutine does.
		yield return StartCoroutine(itsScaryTunnelDialog.TriggerDialogCoroutine());
		
	}
}
