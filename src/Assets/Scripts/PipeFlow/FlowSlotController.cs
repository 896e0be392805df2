using System.Collections;

using  UnityEngine ;

//It is both: slot and pipe
public class FlowSlotController : MonoBehaviour {

	public FlowSlotController north;
	public FlowSlotController south;
	public FlowSlotController east;
	public FlowSlotController west;
	
	//Slot is an empty object which holds FlowPipec
	//for organizing purposes we keep pipe reference here as well
	public FlowPipeController myPipe;
	protected Transform myTransform;

	//Slot has nah reference to father, so I keep one on global level
	//flow controller is a manager which orchestrates all sorts of things requred during the game.
	protected FlowController flowController;

	//Neighbour slots indexed by direction
	protected FlowSlotController[] slotsDirectionArray = new FlowSlotController[4];
	/// <summary>
	/// Maps a neighbour slot to the side through which water enters this slot when it comes from
	/// that neighbour.
	/// </summary>
	protected Hashtable incomingDirectionSlotsTable = new Hashtable();

	//Direction of input water flow. Each slot must store the incomming flow derection. This way reversible slots are possible 
	FlowPipeController.eDirection flowInputDirection = FlowPipeController.eDirection.West;

	//Once attached to the level the piece cannot be moved.
	bool isFrozen = false;

	// Use this for initialization
	protected virtual void Awake () {
		myTransform = transform;

		//Setting neoghbour slots indexed by direction in array
		slotsDirectionArray[0] = north;
		slotsDirectionArray[1] = south;
		// Indices follow the eDirection values, where West is 2 and East is 3.
		slotsDirectionArray[3] = east;
		slotsDirectionArray[2] = west;

		//Since inheriting objects can have direction-to-slot thing configured differently we need separate table
		if( north != null )
			incomingDirectionSlotsTable[ north] = FlowPipeController.eDirection.North;
		if( south != null )
			incomingDirectionSlotsTable[ south] = FlowPipeController.eDirection.South;
		if( east != null )
			incomingDirectionSlotsTable[ east] = FlowPipeController.eDirection.East;
		if( west != null )
			incomingDirectionSlotsTable[ west] = FlowPipeController.eDirection.West;
	}
	
	protected virtual void Start(){
		flowController = (FlowController) FindObjectOfType( typeof( FlowController ) );
	}

	public void AttachPipe( FlowPipeController pipe ){
		// The parent is set first so that localPosition below is the offset from this slot, which
		// is the starting point of the swap animation.
		pipe.transform.parent = this.myTransform;
		pipe.switchTime = TimerController.timeSinceLevelLoad;
		pipe.switchStartingPosition = pipe.transform.localPosition;
		pipe.slot = this;
		myPipe = pipe;
	}

	public virtual bool StartFlow( FlowSlotController slot ){

		// The slot is frozen even if its pipe then rejects the flow.
		this.flowController.SetActiveSlot( this );
		if( slot != null )
		this.flowInputDirection = (FlowPipeController.eDirection) incomingDirectionSlotsTable[ slot ];

		//Searching the connection which coresponds to flow through out pipe (which is inputDIr in terms of single pipe)
		for( int i = 0; i < myPipe.connections.Length; i ++ ){
			if( myPipe.connections[ i ].direction == flowInputDirection ){
				myPipe.StartFlow( flowInputDirection );
				return true;
			}
		}

		// The pipe has no opening facing the incoming water.
		return false;
	}

	//Water reaches the end of the pipe
	public virtual void FlowFinished( FlowPipeController.eDirection outputDirection ){
		FlowSlotController nextSlot;
		// The enum value of the direction is used as the array index.
		nextSlot = slotsDirectionArray[ (int) outputDirection ];

		//Starting flow in next slot
		if( nextSlot != null && nextSlot.StartFlow( this ) ){
			return;
		}

		//Can't do it
	}

	public virtual bool IsInputDirectionValid( FlowPipeController.eDirection inputDirection ){
		for( int i = 0; i < myPipe.connections.Length; i ++ ){
			if( myPipe.connections[ i ].direction == inputDirection ){
				return true;
			}
		}

		return false;
	}

	//Given an input direction it is possible to deduct direction where flow will go
	public virtual FlowPipeController.eDirection GetOutputDirection( FlowPipeController.eDirection inputDir ){
		for( int i = 0; i < myPipe.connections.Length; i ++ ){
			// For a two-opening pipe this is the opposite end from the input.
			if( myPipe.connections[ i ].direction != inputDir ){
				return myPipe.connections[ i ].direction;
			}
		}

		// Reached only when every connection equals inputDir.
		Debug.LogError( "Cannot determine output direction for slot " + name );
		return inputDir;
	}

	//Remember flow input direction
	public bool CheckForSolutionRecursively(){
		if( IsVictory() )
			return true;
		
		FlowPipeController.eDirection outputDir = GetOutputDirection( flowInputDirection );

		FlowSlotController nextSlot;
		nextSlot = slotsDirectionArray[ (int) outputDir ];

		if( nextSlot == null )
			return false;

		// Recursion depth equals the length of the traced path.
		return nextSlot.CheckForSolutionRecursively( this );
	}

	//Remember flow input direction from given direction
	public bool CheckForSolutionRecursively( FlowSlotController inputSlot ){
		if( IsVictory() )
			return true;

		FlowPipeController.eDirection inputDir = FlowPipeController.eDirection.West;
		if( inputSlot != null )
			inputDir = (FlowPipeController.eDirection) incomingDirectionSlotsTable[ inputSlot ];
		if( !IsInputDirectionValid( inputDir ) )
			return false;

		FlowPipeController.eDirection outputDir = GetOutputDirection( inputDir );
		
		FlowSlotController nextSlot;
		nextSlot = slotsDirectionArray[ (int) outputDir ];

		if( nextSlot == null )
			return false;
		
		return nextSlot.CheckForSolutionRecursively( this );
	}

	/// <summary>
	/// Only the victory slot overrides this, so the trace can succeed only by reaching it.
	/// </summary>
	public virtual bool IsVictory(){
		return false;
	}

	public void Freeze(){
		this.isFrozen = true;
	}
	
	public virtual bool IsFrozen(){
		return this.isFrozen;
	}
}
