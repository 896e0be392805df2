/*
 * Turns mouse input on this camera into clicks and drags on scene objects. On a left button press,
 * OnGUI casts a ray from the cursor and picks the nearest hit whose collider has an InputHandler.
 * It calls that handler's OnMouseClick, and if the handler supplies an IDragHandler, it starts a
 * drag. Mouse drag events then move the dragged transform in x and z through the handler. Button
 * up sends release and stop-dragging messages. Other buttons notify every RightButtonInputHandler.
 * Level-load and phase events reset the camera, and the enable-input event turns this component on
 * or off.
 */
using UnityEngine;

[RequireComponent (typeof (Camera))]

public class PictureTakerController : MonoBehaviour {
    private Camera cameraComponent;

    private DynamicScaleAndFocusAnimator focusAnimator;

    // A game object representing that current drag candidate (not being dragged yet)
    private GameObject dragCandidate;
    // A game object reperesnting curretn drag object (currently being dragigin)
    private GameObject draggingObject;
    
    // Handler of game object currently being dragged
    private IDragHandler draggingHandler;
    
    /// <summary>
    /// This is the transform being moved by the current drag. Only its x and z follow the cursor;
    /// its y is kept.
    /// </summary>
    private Transform linkedTransform;
    // Start is called once before first Update
    private Vector3 draggingOffset = Vector3.zero;
	private void Start ()  {
        cameraComponent = (Camera)gameObject.GetComponent("Camera");
        focusAnimator = (DynamicScaleAndFocusAnimator) GetComponent(typeof(DynamicScaleAndFocusAnimator));

        // Reset calls focusAnimator, so a DynamicScaleAndFocusAnimator must sit on this object
        // before these events fire.
        LevelTransitionsController.references.LevelLoaded += OnLevelLoaded;
        LevelTransitionsController.references.EnableInput += OnEnableInput;
        LevelTransitionsController.references.PhaseSwitched += OnPhaseSwitched;
    }

    private void OnPhaseSwitched(int newPhase) {
        Reset();
    }
	
	private void OnEnableInput(bool inputEnabled)
	{
		// A disabled MonoBehaviour gets no OnGUI calls, so no mouse input is handled while input
		// is off.
		enabled = inputEnabled;
	}

    private void OnLevelLoaded(){
        Reset();
    }
    
    /// <summary>
    /// Restores fixed camera settings and moves the camera to local (0, 1000, 0). The animator's
    /// Reset must come after that move, because it records the current position and size as its new
    /// start and stops any running animation.
    /// </summary>
    private void Reset() {
        cameraComponent.fieldOfView = 61.59805f;
        cameraComponent.orthographicSize = 3.75f;
        cameraComponent.farClipPlane = 2000;
        cameraComponent.nearClipPlane = 0.3f;

        transform.localPosition=Vector2.up * 1000;
        focusAnimator.Reset ();

    }
   	//Обработка ввода.

    private void OnGUI(){
		
        // All input is ignored while either modal box is enabled.
        if(AreYouSureMessageBox.instance.enabled || EnterProfileNameBox.instance.enabled)
            return;
		
        switch(Event.current.type)
        {
	        
        case EventType.mouseDrag:
            if(Event.current.button == 0 && draggingObject != null) {
                // Only the x and z of the cursor's world point are used, plus the offset stored
                // when the drag began. This keeps the object's height and keeps the grabbed point
                // under the cursor.
                Vector3 hitPosition =cameraComponent.ScreenToWorldPoint(Input.mousePosition);
                Vector3 newPosition = linkedTransform.position;
                newPosition.x = hitPosition.x+draggingOffset.x;
                newPosition.z = hitPosition.z+draggingOffset.z;
                draggingHandler.SetDraggingPosition(newPosition);
            }
            // Drag events are consumed even when nothing is being dragged.
            Event.current.Use();
            break;        
        
		case EventType.mouseDown:
            if(Event.current.button != 0) {
                // Any button other than the left one notifies every RightButtonInputHandler in the
                // scene, without a raycast.
                RightButtonInputHandler[] handlers = (RightButtonInputHandler[]) FindObjectsOfType(typeof(RightButtonInputHandler));
                foreach(RightButtonInputHandler h in handlers){
                    h.OnMouseRButtonClick();
                }
            }
            else {
                Ray ray = cameraComponent.ScreenPointToRay(Input.mousePosition);
                RaycastHit[] hits = Physics.RaycastAll(ray);
                
                if(hits.Length > 0) {
                    // for mouse button down event, we only care about top-most object - that is, the one with the nearest hit point
                    
                    // so we'll cycle through all hits, find the one with the smallest 'distance' and reset hit variable
                    int nearestHitIndex = 0;
                    // The starting distance is a large sentinel. Hits without an InputHandler are
                    // skipped with a warning. If no hit has one, index 0 is kept, its handler
                    // lookup returns null, and nothing is clicked.
                    float nearestHitDistance = 100000;
					
                    for (int i=0;i<hits.Length;i++){
		                if (hits[i].distance < nearestHitDistance){
		                    if (hits[i].collider.GetComponent(typeof(InputHandler)) == null) {
		                        Debug.LogWarning("Collider " + hits[i].collider.name + " is not Input Handler");
		                        continue;
		                    }
		                    nearestHitDistance = hits[i].distance;
		                    nearestHitIndex = i;
		                }
	                }
	
	                // chose the nearest hit from all
	                RaycastHit hit = hits[nearestHitIndex];
                    
                    // The check compares time since level load, so every click in the first second
                    // is dropped, not just the first one.
                    if(Time.timeSinceLevelLoad>1) // skip first click (button click sound)
                    {
                    Utilities.DebugLog("Hit! " + hit.collider.gameObject.name + ", " + (hits.Length) );
                    GameObject go = hit.collider.gameObject;

                    InputHandler h = (InputHandler) go.GetComponent(typeof(InputHandler));

                    if(h != null && Event.current.button == 0) {
                        h.OnMouseClick(hit.point);

                        // Drag handling...
                        dragCandidate = go;

                        // If the handler offers a drag handler, the clicked object becomes the
                        // dragging object right away. Otherwise it stays a candidate and only gets
                        // OnMouseRelease when the button goes up.
                        IDragHandler dragHandler = h.GetDragHandler();
                        if ( dragHandler != null )
                        {
                            linkedTransform = dragHandler.GetDraggableTransform();
                            // This is the offset from the hit point to the draggable's position.
                            // For example, a hit at (2,0,3) with the transform at (2.5,0,3) gives
                            // (0.5,0,0), which is reused on every drag event.
                            draggingOffset = linkedTransform.position - hit.point;
                            draggingHandler = dragHandler;
                            draggingObject = dragCandidate;
                            dragCandidate = null;
                            // OnStartDragging goes to the clicked object, which may not be the
                            // object that owns linkedTransform.
                            draggingObject.SendMessage("OnStartDragging", SendMessageOptions.DontRequireReceiver);
                        }
                    }
                    }
                }
            }
			
			break;
		case EventType.mouseUp:
		    // On mouse release (up phase) handle stop dragging; send messages to candidtae (if any) and drag object (if any)
            if (Event.current.button == 0) {
                // On release, a click-only candidate gets OnMouseRelease. A dragged object gets
                // OnMouseRelease and then OnStopDragging.
                if(dragCandidate) {
                    dragCandidate.SendMessage("OnMouseRelease", SendMessageOptions.DontRequireReceiver);
                    dragCandidate=null;
                }

                if(draggingObject!=null)
                {
                    draggingObject.SendMessage("OnMouseRelease", SendMessageOptions.DontRequireReceiver);
                    draggingObject.SendMessage("OnStopDragging", SendMessageOptions.DontRequireReceiver);
                    draggingObject=null;
                }
            }
			break;
		}
	}

    // Zooms in on object
    public void Zoom(Vector3 target, float time) {
        // Zoom sets only the duration and the target position, so the animator keeps its previous
        // target orthographic size. Play restarts from the position recorded at the animator's
        // last Start or Reset.
        DynamicScaleAndFocusAnimator animation = (DynamicScaleAndFocusAnimator) GetComponent(typeof(DynamicScaleAndFocusAnimator));
        animation.duration = time;
        animation.targetPosition = target;
        animation.Play();
    }
}
