/*
 * Acts as the immovable water source: when a phase starts it makes itself the active slot, fills
 * its own water over time, then passes the flow to its east neighbour. Pause and phase events are
 * subscribed in Start and dropped again on level unload.
 */
using System.Collections;
using UnityEngine;

public class FlowStaticPipeController : FlowSlotController{

	public MeshRenderer waterRenderer;
	public Texture2D waterStartTexture;
	public Texture2D waterStartTextureAlpha;
	Material waterMaterial;

	bool isPaused = false;

	protected override void Awake(){
		base.Awake ();
		waterMaterial = waterRenderer.material;
	}

	protected override void Start(){
		base.Start ();

		LevelTransitionsController.references.PhaseStarted += OnPhaseStarted;
		LevelTransitionsController.references.LevelUnloading += OnLevelUnloading;
		LevelTransitionsController.references.PauseLogic += OnPaused;
	}

	void OnPaused( bool paused ){
		isPaused = paused;
	}

	void OnLevelUnloading(){
		LevelTransitionsController.references.PhaseStarted -= OnPhaseStarted;
		LevelTransitionsController.references.LevelUnloading -= OnLevelUnloading;
		LevelTransitionsController.references.PauseLogic -= OnPaused;
	}

	void OnPhaseStarted( int phase ){
		// Making the source the active slot lets FlowController.CheckSolution trace the chain from
		// here.
		flowController.SetActiveSlot( this );
		//Start flowing by the first pipe
		StartCoroutine( StartFlowCoroutine() );
	}

	IEnumerator StartFlowCoroutine(){
		waterMaterial.SetTexture( "_MainTex", waterStartTexture );
		waterMaterial.SetTexture( "_AlphaTex", waterStartTextureAlpha );

		FactorComponent factor = new FactorComponent( 30 );
		// The step is frame time times flowSpeedMultiplier, so the Relaxed value 0 passes no time
		// and the win value 20 passes twenty frames' worth.
		while( factor.DoLoop( TimerController.deltaTime * FlowPipeController.flowSpeedMultiplier )){
			waterMaterial.SetFloat("_Cutoff", 1 - factor.GetFactorValue() );
			factor.Pause(isPaused);
			yield return 0;
		}

		waterMaterial.SetFloat("_Cutoff", 0 );
		// The east neighbour receives this slot, from which it looks up its incoming direction.
		east.StartFlow( this );
		yield return 0;
	}

	//The source always lets the water out to the east
	public override FlowPipeController.eDirection GetOutputDirection( FlowPipeController.eDirection inputDir ){
		// Because of this, a solution check starting here always goes east, whatever the stored
		// input direction is.
		return FlowPipeController.eDirection.East;
	}

	void Update(){
		waterMaterial.SetTextureOffset( "_MainTex", Vector2.up * -TimerController.timeSinceLevelLoad );
	}

	public override bool IsFrozen(){
		return true;
	}
}
