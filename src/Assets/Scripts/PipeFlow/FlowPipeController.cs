using System.Collections;
using UnityEngine;

public class FlowPipeController : InputHandler {

	/// <summary>
	/// A pipe has two openings: the one matching the incoming direction is the entry, and the other
	/// is the output.
	/// </summary>
	public DirectionDescriptor[] connections = new DirectionDescriptor[ 2 ];

	////////////////////////////////////////////
	/// OTHER COMPONENTS
	/// 
	/// Mesh Renderers
	public MeshRenderer background;
	public MeshRenderer water;
	public MeshRenderer foreground;

	//Logical components
	public FlowSlotController slot;
	
	//Input direction defines the orientation of the pipe.
	//For given constelation of pipe connections, the orientation is important
	//because some configurations are not solvable due to direction-unalignment
	public eDirection inputForward;
	const float animDuration = 0.5f;

	//They are preinitialised, because some of them could persist in correct state though awake-start phase.
	FlowController flowController;
	Material waterMaterial;
	Transform myTransform;

	public Vector3 switchStartingPosition = Vector3.zero;
	public float switchTime;

	bool isPaused = false;


	public static float flowSpeedMultiplier = 1;

	bool forward;
	eDirection output;
	bool waterFlows;

	// Use this for initialization
	void Awake () {
		waterMaterial = water.material;
		water.enabled = false;
		myTransform = transform;
	}

	void Start(){
		flowController = (FlowController) FindObjectOfType( typeof( FlowController ) );

		LevelTransitionsController.references.PauseLogic += OnPaused;
		LevelTransitionsController.references.LevelUnloading += OnUnloadingLevel;
	}

	void OnUnloadingLevel(){
		LevelTransitionsController.references.PauseLogic -= OnPaused;
		LevelTransitionsController.references.LevelUnloading -= OnUnloadingLevel;
	}

	void OnPaused( bool paused ){
		isPaused = paused;
	}

	public override void OnMouseClick(){
		flowController.SelectPipe( this );
	}

	//Gets the direction where water starts to flow to.
	public void StartFlow( eDirection inputDirection ){
		foreach ( DirectionDescriptor d in connections  ) {

			//If the descriptor is about input direction
			if( d.direction == inputDirection ){
				//Setting the proper water texture
				waterMaterial.SetTexture( "_AlphaTex", d.waterTexture );
				water.enabled = true;	//And make the water visible
				// Decides which way the water texture scrolls in Update.
				forward = (inputDirection == inputForward);
				
				//Start flowing water
				StartCoroutine( FlowCoroutine() );
			}
			else {	//Otherwise take the ouput direction
				// If there are more than two connections, the last one that does not match is
				// used.
				output = d.direction;
			}

		}
	}

	//Reprezentation of single pipe when flow gets through the pipe
	IEnumerator FlowCoroutine(){
		FactorComponent flowFactor = new FactorComponent(10);
		waterFlows = true;
		while( flowFactor.DoLoop( TimerController.deltaTime * flowSpeedMultiplier) ){
			// Cutoff goes from 1 to 0 as the factor grows, revealing the water along the pipe.
			waterMaterial.SetFloat("_Cutoff", 1 - flowFactor.GetFactorValue());
			flowFactor.Pause(isPaused);
			yield return 0;
		}

		waterMaterial.SetFloat("_Cutoff", 0 );

		// The slot decides which neighbour continues the flow.
		slot.FlowFinished( output );
	}

	void Update(){
		if( Input.GetKeyDown( KeyCode.Space ) && LevelTransitionsController.cheatsEnabled ){
			StartFlow( eDirection.West );
		}

		if (waterFlows) {
			waterMaterial.SetTextureOffset ("_MainTex", Vector2.right * -TimerController.timeSinceLevelLoad * (forward ? 1 : -1) * flowSpeedMultiplier);
		}

		// For animDuration seconds after a swap, the pipe moves along an arc from its old local
		// position to the slot centre, raised by 100.
		float t = TimerController.timeSinceLevelLoad - switchTime;
		if (t < animDuration) {
			float factor = t / animDuration;
			Vector3 direction = -switchStartingPosition.normalized;
			// The sideways offset is perpendicular to the travel direction and peaks at 1 unit
			// halfway through, e.g. t = 0.25 gives factor 0.5.
			Vector3 offset = Vector3.Cross( direction, Vector3.up) * Mathf.Sin (factor * Mathf.PI);
			myTransform.localPosition = offset + Vector3.Lerp (switchStartingPosition, Vector3.zero, factor) + Vector3.up * 100;
		} else {
			myTransform.localPosition = Vector3.zero;
		}
	}

	#region declarations
	[System.Serializable]
	public class DirectionDescriptor {
		
		public eDirection direction;
		public Texture2D waterTexture;
	}

	public enum eDirection {
		/// <summary>
		/// These values index slotsDirectionArray, so the order must stay North, South, West, East.
		/// </summary>
		North = 0,
		South,
		West,
		East

	}
	#endregion

}
