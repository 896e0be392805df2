/*
 * Steers a physics-driven player toward the point under the mouse, caps its speed and plays
 * alternating footstep sounds as it moves. Update computes a force from the cursor position and
 * LateUpdate applies it and clamps the velocity, so the two share the force field. The component
 * starts disabled and is switched on and off by the EnableInput event. The body is made kinematic
 * while the level unloads and during a fullscreen switch, and is released when the level starts or
 * three seconds after the switch.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Collider))]
public class LabirynthPlayer : MonoBehaviour {
	
	Light   lightComponent ;
	Rigidbody   rigidBodyComponent;
	Transform myTransform;
	public float       deadRadius         = 0.25f     ;
	public float       walkForceMultiplier= 10 ;
	public float       speedLimit   = 1   ;
	Vector3   previousMousePosition;
	Vector3 force;
	Vector3 ourPosition;
	Vector3 worldPoint;
	Vector3 footstepLastPos = Vector3.zero;
	bool leftFootstep = true;

	void Start () {
		myTransform = transform;
		ourPosition = myTransform.position;
		ourPosition.y = 1;
		myTransform.position = ourPosition;
		rigidBodyComponent = (Rigidbody)GetComponent(typeof(Rigidbody));
		lightComponent = (Light)GetComponentInChildren(typeof(Light));
		LevelTransitionsController.references.EnableInput+=OnEnableInput;
		LevelTransitionsController.references.LevelUnloading+=OnLevelUnloading;
		LevelTransitionsController.references.LevelStarted+=OnLevelStarted;
		ResolutionController.FullScreenChanging+=OnFullScreen;
		if (ProfilesDatabase.instance.GetActiveProfile().mode == ProfileDesc.GameMode.Relaxed)
			lightComponent.intensity*=1.5f;
		// The component stays disabled until EnableInput reports true, so neither Update nor
		// LateUpdate runs before input is allowed.
		enabled=false;
	}

	void OnFullScreen () {
		// It takes over 2 seconds to transition to fullscreen from window mode.
		// This results in a huge acceleration of our wheels, as the wheel seems to keep
		// spinning through the unloading of all objects in the scene. When we return there
		// might be a weird collision inducing a huge collision write out of nowhere.
		if (!rigidBodyComponent.isKinematic) {
			rigidBodyComponent.isKinematic = true;
			rigidBodyComponent.velocity = Vector3.zero;
			rigidBodyComponent.Sleep();
			// Because of the isKinematic check, a repeated FullScreenChanging event does not queue
			// a second resume while the first one is pending.
			Invoke("ResumeAfterFullScreen",3);
		}
	}
	
	void ResumeAfterFullScreen () {
		if (rigidBodyComponent.isKinematic)
			rigidBodyComponent.isKinematic = false;
	}
	
	public void OnLevelUnloading () {
		rigidBodyComponent.isKinematic=true;
		LevelTransitionsController.references.EnableInput-=OnEnableInput;
		LevelTransitionsController.references.LevelUnloading-=OnLevelUnloading;
		// LevelStarted is not removed here because OnLevelStarted removes itself the first time it
		// runs.
		ResolutionController.FullScreenChanging-=OnFullScreen;	
	}

	void OnLevelStarted (int phase) {
	    rigidBodyComponent.isKinematic=false;
	    LevelTransitionsController.references.LevelStarted-=OnLevelStarted;
	}

	void OnEnableInput (bool inputEnabled) {
		enabled = inputEnabled;
	}

	void Update () {
		force = Vector3.zero;
		ourPosition = myTransform.position;
		
		worldPoint = Camera.mainCamera.ScreenToWorldPoint(Input.mousePosition);
		worldPoint.y = 1;	//assumes the plane is at y=0 in global space, cameras location is 0..
		
		Vector3 dragVector = worldPoint - ourPosition;
		// Inside the dead radius no force is applied, so the player stops pushing once it is
		// within 0.25 units of the cursor by default; the check compares squared lengths to avoid
		// a square root.
		if (dragVector.sqrMagnitude > deadRadius*deadRadius) {
			// The direction is normalized, so the force size depends only on walkForceMultiplier
			// and the frame time from TimerController, not on how far away the cursor is.
			force = (worldPoint - ourPosition).normalized * walkForceMultiplier * TimerController.deltaTime;
		}
		if (Input.GetKeyDown(KeyCode.Space) && LevelTransitionsController.cheatsEnabled) {
		    myTransform.position = worldPoint;
		}

		float footstepDist = Vector3.Distance(footstepLastPos,myTransform.position);
		// A step sound plays each time the player has moved more than 0.5 units from the position
		// of the last step, alternating left and right.
		if (footstepDist > 0.5f) {
		    if (leftFootstep)
		        LevelTransitionsController.references.levelAudioController.TriggerEvent("Footstep_left");
		    else
		        LevelTransitionsController.references.levelAudioController.TriggerEvent("Footstep_right");
		    footstepLastPos = myTransform.position;
		    leftFootstep = !leftFootstep;
		}
	}

	void LateUpdate () {
		rigidBodyComponent.AddForce(force);
		Vector3 velocity = rigidBodyComponent.velocity;
		// Speed is clamped to speedLimit. For example, a velocity of (3,0,4), which has length 5,
		// becomes (0.6,0,0.8) with the default limit of 1.
		if (velocity.sqrMagnitude > speedLimit*speedLimit){
			velocity = velocity.normalized * speedLimit;
			rigidBodyComponent.velocity = velocity;
		}
	}
}
