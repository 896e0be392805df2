/*
 * Sets GreekCliff as the next scene. The outro emits dust, plays a gate sound and slides the gate,
 * and each finished phase shows the switch collector's completion indicator.
 */
using UnityEngine;
using System.Collections;

public class GreekMatchTwoLevelController : LevelController
{
	public Match2SwitchCollector switchCollector;
	
	public GameObject gateObject;
	public ParticleEmitter dustEmitter;
	
	void Start()
	{
		levelToLoadOnCompletion = "GreekCliff";
	}
		
	protected override IEnumerator PlayOutro()
	{
		var timer = new FactorComponent(10f);
		
		dustEmitter.Emit();
		
		LevelTransitionsController.references.levelAudioController.TriggerEvent("GateOpening");
		
		var gateTransform = gateObject.transform;
		
		while(timer.DoLoop(Time.deltaTime))
		{
			// The gate moves 0.8 units per second against forward for ten seconds, about eight
			// units in total.
			gateTransform.position -= Vector3.forward * Time.deltaTime * 0.8f;
			yield return 0;
		}
		
		
	}
	
	public override IEnumerator OnEndPhaseCoroutine(int newPhase)
	{
		yield return StartCoroutine(switchCollector.ShowStageCompletedIndicatorCoroutine(newPhase));
		
		yield return 0;
	}
	
}
