/*
 * Lets the player drag a jigsaw piece, or the whole group it belongs to, and snap it onto
 * neighbouring pieces. OnStartDragging highlights the moving pieces and records the group's
 * offset. SetDraggingPosition then holds the piece or group at a fixed height inside clamped
 * bounds. OnStopDragging finds slots lying close to their partner slots, merges the pieces under
 * one shared group object, settles their height with raycasts, and completes the phase once the
 * group holds every piece of the grid. Grouped pieces share one parent GameObject, and each
 * piece's puzzleGroupObject points to it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PuzzleElementController : TriggerController, IDragHandler
{
	// Properties Members:
	private const float draggingLevel = 900f;
	public GameObject puzzleGroupObject;
	public Texture2D glowTexture;
	public GameObject glowObjectPrefab;
	public MeshRenderer hilightRenderer;
	
	// Private Members:
	private Transform myTransform;
	/// <summary>
	/// Set once the piece has snapped to a neighbour; it guards OnPuzzleInPlace so the glow object
	/// is created only once.
	/// </summary>
	private bool inPlace;
	private Vector3 groupCenter;
	/// <summary>
	/// Horizontal offset from the group's pivot to the mean position of its pieces, set in
	/// OnStartDragging, so SetDraggingPosition clamps the group's visual center rather than its
	/// pivot.
	/// </summary>
	private Vector3 groupDraggingOffset;
	private Bounds groupBounds;
	private bool dragging;
	private bool completed;
	private List<PuzzleElementController> draggingPuzzles = new List<PuzzleElementController>(); // In case we have multiple pieces in a group, we have to turn their higlight renderers on and off
	
	// Public Members:
	public static bool cheat = false;
    private int cheatCntr = 0;
	
	// Main Methods:
	void Awake()
	{
		myTransform = this.transform;
		// The cheat flag is static, so every piece's Awake clears the one shared flag and the
		// Space shortcut in Update can fire again after the scene loads.
		cheat = false;
	}
	
	void Start()
	{
		if (hilightRenderer != null) hilightRenderer.enabled = false;
	}

	/// <summary>
	/// Called for every piece of a group after each fit, so the inPlace check keeps repeated calls
	/// from adding more glow objects. The glow is parented to the piece 0.05 units below it, and
	/// its material's main texture is replaced by glowTexture.
	/// </summary>
	private void OnPuzzleInPlace()
	{
		if (inPlace) return;
		if (glowTexture != null && glowObjectPrefab != null)
		{
			GameObject glowObject = (GameObject)Instantiate(glowObjectPrefab);
			glowObject.transform.parent = this.transform;
			glowObject.transform.localPosition = Vector3.down*0.05f;
			MeshRenderer glowMeshRenderer = (MeshRenderer)glowObject.GetComponent(typeof(MeshRenderer));
			glowMeshRenderer.material.SetTexture("_MainTex", glowTexture);
		}
		inPlace = true;
	}
	
	/// <summary>
	/// Setting transform.parent keeps the world position in Unity, so callers shift positions
	/// themselves before or after regrouping.
	/// </summary>
	public void SetPuzzleGroup(GameObject group)
	{
		myTransform.parent = group.transform;
		puzzleGroupObject = group;
	}
	
	private Vector3 CompressYCoordinate(Vector3 vec)
	{
		return Vector3.zero;
	}
	
	/// <summary>
	/// For a group, the clamp applies to the center (pivot plus groupDraggingOffset), and the pivot
	/// is recovered by subtracting the offset again. Example: offset (1,0,0) and input x 4.5 give a
	/// center x of 5.5, clamped to 4.8, so the pivot lands at x 3.8. OnStartDragging must run first
	/// to set the offset.
	/// </summary>
	public void SetDraggingPosition(Vector3 position)
	{
		position.y = draggingLevel;
		if (puzzleGroupObject != null)
		{
			groupCenter = position + groupDraggingOffset;
			groupCenter.x = Mathf.Clamp(groupCenter.x, -4.8f, 4.8f);
			groupCenter.z = Mathf.Clamp(groupCenter.z, -2.9f, 3.6f);
			puzzleGroupObject.transform.position = groupCenter - groupDraggingOffset;
		}
		else
		{
			position.x = Mathf.Clamp(position.x, -4.8f, 4.8f);
			position.z = Mathf.Clamp(position.z, -2.9f, 3.6f);
			myTransform.position = position;
		}
	}
	
	/// <summary>
	/// Returns the group's transform for a grouped piece, so whatever moves it carries every piece
	/// of the group together.
	/// </summary>
	public Transform GetDraggableTransform()
	{
		if (puzzleGroupObject != null)
			return puzzleGroupObject.transform;
		
		return this.transform;
	}
	
	public override IDragHandler GetDragHandler()
	{
		return this;
	}
	
	public override void OnMouseClick()
	{
		LevelTransitionsController.references.levelAudioController.TriggerEvent("PuzzleTake");
	}
	
	/// <summary>
	/// Plays the put sound only for a click without a drag; a finished drag picks its own sound in
	/// OnStopDragging.
	/// </summary>
	public override void OnMouseRelease()
	{
		if (!dragging)
			LevelTransitionsController.references.levelAudioController.TriggerEvent("PuzzlePut");
	}
	
	/// <summary>
	/// Collects the pieces being moved into draggingPuzzles, either all pieces of the group or just
	/// this one. It turns on their highlights, moves them to layer 2, and, for a group, computes
	/// groupDraggingOffset.
	/// </summary>
	public override void OnStartDragging()
	{	
		//assessing if it has a puzzle group
		draggingPuzzles.Clear();
		if (puzzleGroupObject != null)
		{
			Component[] components = puzzleGroupObject.GetComponentsInChildren(typeof(PuzzleElementController));
			Vector3 average = Vector3.zero;
			
			foreach(Component component in components)
			{
				PuzzleElementController piece = component as PuzzleElementController;
				
				if (piece.hilightRenderer != null) piece.hilightRenderer.enabled = true;
				draggingPuzzles.Add(piece);
				// Layer 2 is Unity's Ignore Raycast layer, so the moving pieces are skipped by the
				// downward rays of ComputeValidLevelForDrop until OnStopDragging sets layer 0
				// again.
				component.gameObject.layer = 2;
				Transform t = component.transform;
				
				if (t.position.x < groupBounds.min.x) groupBounds.min = new Vector3(t.position.x, groupBounds.min.y, groupBounds.min.z);
				if (t.position.z < groupBounds.min.z) groupBounds.min = new Vector3(groupBounds.min.x, groupBounds.min.y, t.position.z);
				if (t.position.x > groupBounds.min.x) groupBounds.max = new Vector3(t.position.x, groupBounds.min.y, groupBounds.min.z);
				if (t.position.z > groupBounds.min.z) groupBounds.max = new Vector3(groupBounds.min.x, groupBounds.min.y, t.position.z);
				
				average += t.position;
			}
			
			//taking the average of all distances from the group
			groupCenter = average / components.Length;
			groupCenter.y = 0f;
			// The offset is the mean piece position, flattened to y 0, minus the group pivot.
			// Example: pieces at x 0 and 2 under a pivot at x 0 give (1,0,0).
			groupDraggingOffset = groupCenter - puzzleGroupObject.transform.position;
			groupDraggingOffset.y = 0f;
		}
		else
		{
			if (hilightRenderer != null) hilightRenderer.enabled = true;
			draggingPuzzles.Add(this);
			gameObject.layer = 2;
		}
		dragging = true;
	}
	
	/// <summary>
	/// Casts four rays straight down from the corners of the box collider's footprint (plus or
	/// minus extents.x and extents.z around the transform position) and returns the highest hit
	/// plus 1. With no hits the result is 1; hits at y 0 and 0.4 give 1.4. A BoxCollider on the
	/// same object is required.
	/// </summary>
	public float ComputeValidLevelForDrop()
	{
		BoxCollider collider = (BoxCollider)GetComponent(typeof(BoxCollider));
		Vector3 extents = collider.bounds.extents;
		Vector3 position = myTransform.position;
		
		float maxY = 0f;
		for(int i = -1;i<=1;i+=2)
			for(int j = -1;j<=1;j+=2)
			{
				Ray ray = new Ray(position + i*Vector3.right*extents.x + j*Vector3.forward*extents.z, Vector3.down);
				RaycastHit hit;
				if (Physics.Raycast(ray, out hit))
					maxY = Mathf.Max(maxY, hit.point.y);
			}
	
		return maxY + 1f;
	}
	
	/// <summary>
	/// Compares the group's direct child count with the grid size from the scene's PuzzleOrganizer.
	/// A 4 by 5 grid counts as solved once 20 children share the group; an ungrouped piece never
	/// does.
	/// </summary>
	private bool IsSolved()
	{
		if (puzzleGroupObject == null) return false;
		
		Utilities.DebugLog("puzzleGroupObject.transform.GetChildCount()" + puzzleGroupObject.transform.GetChildCount());
		
		PuzzleOrganizer organizer = (PuzzleOrganizer)FindObjectOfType(typeof(PuzzleOrganizer));
		return ( (puzzleGroupObject.transform.GetChildCount() ) == organizer.numRows * organizer.numCols );
	}
	
	/// <summary>
	/// Runs in three phases. First it gathers every slot on the dropped piece or group that lies
	/// within 0.1 units, horizontally, of its partner. Next it moves and merges the pieces for each
	/// such pair and fixes their height. Last it restores layers and highlights and checks for
	/// completion.
	/// </summary>
	public override void OnStopDragging()
	{

      
		Component[] slots = null;
		
		// Here, we're looking all slots along the puzzle group object or the puzzle element instance
		// I.e., we can drop a group or an individual
		if (puzzleGroupObject != null)
			slots = puzzleGroupObject.GetComponentsInChildren(typeof(PuzzleSlot));
		else
			slots = this.GetComponentsInChildren(typeof(PuzzleSlot));
		
		List<PuzzleSlot> readySlots = new List<PuzzleSlot>();
		List<PuzzleSlot> targetSlots = new List<PuzzleSlot>();
		List<Vector3> puzzleElementDiffs = new List<Vector3>();
		
		// looking for appropriate lock
		foreach(Component slotComponent in slots)
		{
			PuzzleSlot slot = slotComponent as PuzzleSlot;
			
			// If a piece is close enough to its corresponding slot, it's a candidate for a lock
			if(slot.CheckAcceptanceProximity(0.1f))
			{
				// A matched pair is used up: both slots are shown and both PuzzleSlot components
				// are destroyed, so neither is matched again and IsFound no longer sees them.
				readySlots.Add(slot);
				PuzzleSlot targetSlot = slot.validSlot;
				targetSlots.Add(targetSlot);
				
				// What's the local coordinate translation from piece to slot?
				Vector3 diffPosition = targetSlot.transform.position - slot.transform.position;
				// Only the horizontal move is kept; height is settled after merging.
				diffPosition.y = 0f;
				puzzleElementDiffs.Add(diffPosition);
				
				// Making slot appear...
				if (slot.renderer != null)  slot.renderer.enabled = true;
				
				// ...and removing slot script so that such slot will not be further considered:
				DestroyObject(slot);
				
				// Destruction is deferred to the end of the frame, so slot.validSlot can still be
				// read after DestroyObject(slot).
				if (slot.validSlot.renderer != null) slot.validSlot.renderer.enabled = true;

				// Same thing to the valid slot of the target piece
				DestroyObject(slot.validSlot);
            
			}
		}
		
		for(int i = 0; i < readySlots.Count; i++)
		{
			// calculating diffs
			PuzzleSlot targetSlot = targetSlots[i];
			Vector3 diffPosition = puzzleElementDiffs[i];
			
			// getting target piece
			PuzzleElementController targetPiece = (PuzzleElementController)targetSlot.transform.parent.GetComponent(typeof(PuzzleElementController));
			
			// If we're dragging and dropping the same puzzle, nothing happens
			bool sameGroup = false;
			// A pair whose target piece already sits in the dropped group needs no merge, so it is
			// skipped.
			if (puzzleGroupObject != null)
			{
				Component[] components = puzzleGroupObject.GetComponentsInChildren(typeof(PuzzleElementController));
				
				foreach (Component component in components)
				{
					PuzzleElementController piece = component as PuzzleElementController;
					if (piece == targetPiece)
					{
						sameGroup = true;
						break;
					}
				}
			}
			if (sameGroup) continue;
			
			// Moving dropped object to a position that overlaps target
			// Several possibilities here
			if (targetPiece.puzzleGroupObject != null)
			{
				// Both sides are grouped: every dragged piece moves under the target's group and
				// is shifted by the offset. diffPosition is then zeroed because the shift has
				// already been applied.
				if (puzzleGroupObject != null)
				{
					GameObject oldGroup = puzzleGroupObject;
					Component[] components = puzzleGroupObject.GetComponentsInChildren(typeof(PuzzleElementController));
					foreach (Component component in components)
					{
						PuzzleElementController piece = component as PuzzleElementController;
						piece.SetPuzzleGroup(targetPiece.puzzleGroupObject);
						piece.transform.position += diffPosition;
					}
					diffPosition = Vector3.zero;
			
					// After the loop this piece points at the target group, so the emptied old
					// group object is destroyed.
					if (puzzleGroupObject != oldGroup) DestroyObject(oldGroup); 
				}
				else
				{
					myTransform.position += diffPosition;
					SetPuzzleGroup(targetPiece.puzzleGroupObject);
				}
			}
			else
			{
				// Only the dropped side is grouped, so the whole group shifts and the target piece
				// joins it.
				if (puzzleGroupObject != null)
				{
					puzzleGroupObject.transform.position += diffPosition;
					targetPiece.SetPuzzleGroup(puzzleGroupObject);
				}
				else
				{
					// Neither side is grouped, so a new empty GameObject becomes the shared parent
					// of both.
					myTransform.position += diffPosition;
					GameObject group = new GameObject("Programatically Created PuzzleGroup");
					SetPuzzleGroup(group);
					targetPiece.SetPuzzleGroup(group);
				}
			}
			
			
			// Correcting puzzle altitude (so that no one the n+1-piece intersects with the n-th one
			if (puzzleGroupObject != null)
			{
				// Each piece's local y is zeroed and the group is raised to the highest level
				// ComputeValidLevelForDrop reports, so all pieces sit at one height above whatever
				// lies under any of them.
				Component[] components = puzzleGroupObject.GetComponentsInChildren(typeof(PuzzleElementController));
				float newHeight = 0f;
				foreach (Component component in components)
				{
					PuzzleElementController piece = component as PuzzleElementController;
					piece.OnPuzzleInPlace();
					newHeight = Mathf.Max(piece.ComputeValidLevelForDrop(), newHeight);
					Vector3 position = piece.transform.localPosition;
					position.y = 0f;
					piece.transform.localPosition = position;
				}
				Vector3 groupPosition = puzzleGroupObject.transform.position;
				groupPosition.y = newHeight;
				puzzleGroupObject.transform.position = groupPosition;
			}
			else
			{
				myTransform.position += diffPosition;
				Vector3 newPosition = myTransform.position;
				newPosition.y = this.ComputeValidLevelForDrop();
				myTransform.position = newPosition;
				OnPuzzleInPlace();
			}
			
			// If there are no free piece locks left, game is won!
			if (LevelTransitionsController.references.calculator.GetItemListCount() == 0)
				LevelTransitionsController.references.levelAudioController.TriggerEvent("PuzzleDone");
			else
				LevelTransitionsController.references.levelAudioController.TriggerEvent("PuzzleFit");
		}
		
		// Nothing fitted, so the piece or group is just set down at the level the raycasts find.
		if (readySlots.Count == 0)
		{
			LevelTransitionsController.references.levelAudioController.TriggerEvent("PuzzlePut");
			if (puzzleGroupObject != null)
			{
				Component[] components = puzzleGroupObject.GetComponentsInChildren(typeof(PuzzleElementController));
				float newHeight = 0f;
				foreach (Component component in components)
				{
					PuzzleElementController piece = component as PuzzleElementController;
					newHeight = Mathf.Max(piece.ComputeValidLevelForDrop(), newHeight);
					Vector3 position = piece.transform.localPosition;
					position.y = 0f;
					piece.transform.localPosition = position;
				}				
				Vector3 groupPosition = puzzleGroupObject.transform.position;
				groupPosition.y = newHeight;
				puzzleGroupObject.transform.position = groupPosition;
			}
			else
			{
				Vector3 newPosition = myTransform.position;
				newPosition.y = this.ComputeValidLevelForDrop();
				myTransform.position = newPosition;
			}
		}
		
		// Layers are restored only after the height raycasts, so those rays never hit the dropped
		// pieces.
		if (puzzleGroupObject != null)
		{
			Component[] components = puzzleGroupObject.GetComponentsInChildren(typeof(PuzzleElementController));
			
			foreach (Component component in components)
				component.gameObject.layer = 0;
		}
		else
			gameObject.layer = 0;
			
		for(int i = 0; i < draggingPuzzles.Count; i++)
			if (draggingPuzzles[i].hilightRenderer != null)
				draggingPuzzles[i].hilightRenderer.enabled = false;
		
		draggingPuzzles.Clear();
	
		dragging = false;
		
		// completed stops this piece from calling CompletePhase more than once.
		if (IsSolved() && !IsCompleted())
			Complete();
	}
	
	private bool IsCompleted()
	{
		return completed;	
	}
	
	// Dispatching completion action
	private void Complete()
	{
		completed = true;
		LevelTransitionsController.references.calculator.CompletePhase();
	}


	/// <summary>
	/// Returns this piece and the parent of its first remaining slot's partner, or null once no
	/// slot is left.
	/// </summary>
	public override void GetHintTransforms(out Transform[] hintTransforms)
	{
		hintTransforms = null;
		
		PuzzleSlot slot = (PuzzleSlot)myTransform.GetComponentInChildren(typeof(PuzzleSlot));
		if (slot != null)
		{
			hintTransforms = new Transform[2];
			hintTransforms[0] = myTransform;
			hintTransforms[1] = slot.validSlot.transform.parent.transform;
		}
	}
	
	/// <summary>
	/// A piece counts as found once none of its slots remain, meaning every edge has been fitted or
	/// its unpaired slots were destroyed at level start.
	/// </summary>
	public override bool IsFound()
	{
		return ( myTransform.GetComponentInChildren(typeof(PuzzleSlot)) == null);
	}

	/** FOR TEST PURPOSES ONLY - pressing space triggers solution */
	void Update()
	{
		// Space starts one Cheat coroutine for all pieces, since cheat is shared, and only when
		// cheats are enabled.
		if(Input.GetKeyDown(KeyCode.Space) && !cheat && LevelTransitionsController.cheatsEnabled)
		{
				cheat = true;
				StartCoroutine(Cheat());
		}
	}

    /// <summary>
    /// Solves the puzzle by taking the first remaining slot whose partner lies on another piece,
    /// shifting that piece or its group onto the partner, and calling OnStopDragging to merge them.
    /// After each fit it waits 0.1 s and rescans; the whole pass repeats three times.
    /// </summary>
    IEnumerator Cheat() 
    {
        for(cheatCntr = 0; cheatCntr < 3;cheatCntr++)
        {
            PuzzleSlot[] ps = (PuzzleSlot[])FindObjectsOfType(typeof(PuzzleSlot));
            int cnt = 0;
            while(ps.Length>cnt)
            {
                PuzzleSlot slot = ps[cnt] as PuzzleSlot;
                if (slot == null) 
                {
                    break;
                }
                PuzzleElementController startPiece = (PuzzleElementController)slot.transform.parent.GetComponent(typeof(PuzzleElementController));
                PuzzleElementController endPiece = (PuzzleElementController)slot.validSlot.transform.parent.GetComponent(typeof(PuzzleElementController));
                PuzzleSlot targetSlot = slot.validSlot;
                // Slots whose partner is on the same piece are skipped.
                if (startPiece == endPiece)
                {
                    cnt++;
                    continue;
                }
                Vector3 diffPosition = targetSlot.transform.position - slot.transform.position;
                diffPosition.y = 0f;
                
                if (startPiece.puzzleGroupObject != null)
                    startPiece.puzzleGroupObject.transform.position += diffPosition;
                else
                    startPiece.transform.position += diffPosition;

                startPiece.OnStopDragging();
                ps = null;
                yield return new WaitForSeconds(0.1f);
                ps = (PuzzleSlot[])FindObjectsOfType(typeof(PuzzleSlot));
                cnt = 0;
            }
            yield return 0;	
        }
    }
}
