/*
 * Ends the chain: it accepts water only from its west side, fills its own water, then completes
 * the phase. IsVictory returning true is what makes CheckForSolutionRecursively report a solved
 * chain once the trace reaches this slot.
 */
using System.Collections;
using UnityEngine;

public class FlowVictoryPipe : FlowSlotController{
	public MeshRenderer waterRenderer;
	public Texture2D waterStartTexture;
	public Texture2D waterStartTextureAlpha;
	Material waterMaterial;
	
	// Use this for initialization
	protected override void Start () {
		base.Start();

		this.waterMaterial = waterRenderer.material;
		waterRenderer.enabled = false;
	}

	public override bool StartFlow( FlowSlotController slot ){
		// A null caller counts as West. Any other side returns false, so the previous slot's
		// FlowFinished stops there.
		FlowPipeController.eDirection inputDir = FlowPipeController.eDirection.West;
		if( slot != null )
			inputDir = (FlowPipeController.eDirection) incomingDirectionSlotsTable[ slot ];
		
		if( inputDir != FlowPipeController.eDirection.West ){
			return false;
		}

		StartCoroutine( StartFlowCoroutine() );
		return true;
	}

	IEnumerator StartFlowCoroutine(){
		waterMaterial = waterRenderer.material;
		waterMaterial.SetTexture( "_MainTex", waterStartTexture );
		waterMaterial.SetTexture( "_AlphaTex", waterStartTextureAlpha );
		waterRenderer.enabled = true;

		FactorComponent factor = new FactorComponent( 10 );
		while( factor.DoLoop( TimerController.deltaTime * FlowPipeController.flowSpeedMultiplier )){
			waterMaterial.SetFloat("_Cutoff", 1 - factor.GetFactorValue() );
			yield return 0;
		}

		waterMaterial.SetFloat("_Cutoff", 0 );

		// Runs once the fill loop ends, after the water is fully shown.
		LevelTransitionsController.references.calculator.CompletePhase();
		yield return 0;
	}

	void Update(){
		// Only StartFlowCoroutine enables the renderer, so scrolling begins once water arrives.
		if( waterRenderer.enabled )
			waterMaterial.SetTextureOffset( "_MainTex", Vector2.right * -TimerController.timeSinceLevelLoad );
	}

	public override bool IsVictory(){
		return true;
	}

	public override bool IsFrozen(){
		return true;
	}
}
