/*
 * Handles the player's pipe swapping for a level. Each click arrives through SelectPipe, which
 * picks up a pipe, puts it back, or swaps it with the held one. A swap exchanges the two pipes
 * between their slots, then asks the active slot whether the chain now reaches a victory slot.
 * SetActiveSlot sets that slot when water enters it. The static flowSpeedMultiplier is read by
 * every flow coroutine, so Start and a win change how fast all water advances.
 */
using System.Collections;
using UnityEngine;

public class FlowController : RightButtonInputHandler {
	public FlowPipeController selectedPipe;
	public GameObject selectedSlotVisualizationPrefab;

	public GameObject dropEmitterPrefab;
	public GameObject redPenalityPrefab;

	public FlowSlotController activeSlot;
	
	MeshRenderer selectedSlotVisualizationRenderer;

	/// <summary>
	/// Set once the chain is solved; from then on SelectPipe ignores every click.
	/// </summary>
	bool playerIsVictorious = false;
	
	void Start(){
		GameObject selectionVisualization = (GameObject) Instantiate( selectedSlotVisualizationPrefab );
		selectedSlotVisualizationRenderer = (MeshRenderer) selectionVisualization.GetComponent<MeshRenderer>();
		selectedSlotVisualizationRenderer.enabled = false;

		// Relaxed mode passes zero time into the flow coroutines, which scale their step by this
		// multiplier.
		if (ProfilesDatabase.instance.GetActiveProfile ().mode == ProfileDesc.GameMode.Relaxed) {
			FlowPipeController.flowSpeedMultiplier = 0f;
		} else {
			FlowPipeController.flowSpeedMultiplier = 1;
		}
	}

	public void SetActiveSlot( FlowSlotController slot ){
		this.activeSlot = slot;
		// Freezing the slot that water has entered keeps its pipe from being picked up or swapped.
		slot.Freeze ();
	}
	
	public void SelectPipe( FlowPipeController pipe ){
		if( playerIsVictorious )
			return;

		//Deselecting previously selected pipe
		if( selectedPipe == pipe ){
			selectedPipe = null;
			selectedSlotVisualizationRenderer.enabled = false;
			LevelTransitionsController.references.levelAudioController.TriggerEvent ("Putdown");
		}
		else if( selectedPipe != null ){
			//Checking if the slot is frozen
			if( pipe.slot.IsFrozen() || selectedPipe.slot.IsFrozen() ){
				LevelTransitionsController.references.levelAudioController.TriggerEvent ("Wrong");
				StartCoroutine( ShowRedPenalityCoroutine( pipe.slot.transform) );
				return;
			}

			//Swaping a pipe
			FlowSlotController otherSlot = selectedPipe.slot;
			UnityEngine.Object.Instantiate( dropEmitterPrefab, otherSlot.transform.position + Vector3.up * 10, Quaternion.identity);
			UnityEngine.Object.Instantiate( dropEmitterPrefab, pipe.slot.transform.position + Vector3.up * 10 , Quaternion.identity);
			pipe.slot.AttachPipe( selectedPipe );
			otherSlot.AttachPipe( pipe );
			
			selectedSlotVisualizationRenderer.enabled = false;
			selectedPipe = null;

			// On a solved chain the multiplier of 20 makes the remaining water flow twenty times
			// as fast.
			if( CheckSolution() ){
				LevelTransitionsController.references.levelAudioController.TriggerEvent ("Switch");
				LevelTransitionsController.references.levelAudioController.TriggerEvent ("WaterFlow");

				FlowPipeController.flowSpeedMultiplier = 20;
				playerIsVictorious = true;
			} else {
				LevelTransitionsController.references.levelAudioController.TriggerEvent ("Switch");
			}
		}
		//Selecting a pipe
		else if( selectedPipe == null ) {
			//Checking if the slot is frozen
			if( pipe.slot.IsFrozen() ){
				LevelTransitionsController.references.levelAudioController.TriggerEvent ("Wrong");
				StartCoroutine( ShowRedPenalityCoroutine( pipe.slot.transform) );
				return;
			}
			
			selectedPipe = pipe;
			selectedSlotVisualizationRenderer.transform.position = selectedPipe.slot.transform.position + 10 * Vector3.up;
			selectedSlotVisualizationRenderer.enabled = true;

			LevelTransitionsController.references.levelAudioController.TriggerEvent ("Pickup");
		}
	}

	IEnumerator ShowRedPenalityCoroutine( Transform t ){
		GameObject redPanel = (GameObject) Instantiate( redPenalityPrefab );
		MeshRenderer redPanelRenderer = (MeshRenderer) redPanel.renderer;
		Transform redPanelTransform = redPanelRenderer.transform;
		redPanelTransform.position = t.position + Vector3.up * 100;
		
		Material redPanelMaterial = redPanelRenderer.material;
			
		FactorComponent redPenalityFactor = new FactorComponent(0.5f);
		while( redPenalityFactor.DoLoop( TimerController.deltaTime) ){
			// Alpha follows 0.3 * sin(factor * PI): factor 0.5 gives the peak 0.3, and factor 0 or
			// 1 gives 0, so the panel fades in and back out.
			redPanelMaterial.SetFloat("_Alpha", 0.3f * Mathf.Sin( redPenalityFactor.GetFactorValue() * Mathf.PI ) );
			yield return 0;
		}
		
		redPanelMaterial.SetFloat("_Alpha", 0);
		DestroyObject( redPanel );
	}

	bool CheckSolution(){
		return activeSlot.CheckForSolutionRecursively();
	}

	/// <summary>
	/// Right click drops the held pipe by sending it back through the deselect branch of
	/// SelectPipe.
	/// </summary>
	public override void OnMouseRButtonClick(){
		if( selectedPipe != null )
			SelectPipe( selectedPipe );
	}

	void Update(){
		if( Input.GetKeyDown( KeyCode.Space ) && LevelTransitionsController.cheatsEnabled ){
			LevelTransitionsController.references.calculator.CompletePhase();
		}
	}
}
