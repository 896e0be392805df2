/*
 * Traces a light beam from a source through a chain of mirror elements each time a level phase
 * starts, and completes the phase when the beam reaches a victory element. Along the way it spawns
 * ray meshes between hits and flare markers on the mirrors. The public Resolve destroys the
 * objects left by the previous trace and starts the recursive Resolve from the source, heading
 * east with a depth budget of 20. Update scrolls the texture of every spawned ray to animate the
 * beam. The static instance field points to the most recently awakened controller.
 */
using System.Collections.Generic;

using UnityEngine;

public class LightController : MonoBehaviour {
	public static LightController instance;
	
	public GameObject lightRayPrefab;
	public GameObject lightFlarePrefab;
	public GameObject wrongLightFlarePrefab;
	public Transform lightSourceTransform;
	public float lightSpeed = 1;
	/// <summary>
	/// Holds the flare objects from the previous trace; they are destroyed and the list is cleared
	/// at the start of each public Resolve.
	/// </summary>
	List<GameObject> lights = new List<GameObject>();
	/// <summary>
	/// Holds the ray objects whose texture Update scrolls; this list is also rebuilt on each
	/// Resolve.
	/// </summary>
	List<GameObject> animatedLights = new List<GameObject>();
	const float boxSizeFactor = 0.8f;

	void Awake () {
		instance = this;
	}

	void Start () {
		LevelTransitionsController.references.LevelStarted+=OnLevelStarted;
		LevelTransitionsController.references.LevelUnloading+=OnLevelUnloading;
	}
	
	void OnLevelUnloading () {
		LevelTransitionsController.references.LevelStarted-=OnLevelStarted;
		LevelTransitionsController.references.LevelUnloading-=OnLevelUnloading;
	}

	void OnLevelStarted (int phaseNumber) {
		Resolve();
	}

	public void Resolve () {
		foreach ( GameObject light in lights ) {
			DestroyObject(light);
		}
		lights.Clear();
		foreach (GameObject light in animatedLights) {
		    DestroyObject(light);
		}
		animatedLights.Clear();
		// victory is true only if the beam reached a victory element within the depth budget.
		var victory = Resolve(lightSourceTransform, MirrorElementController.eDir.East,20);
		if (victory)
		    LevelTransitionsController.references.calculator.CompletePhase();
	}
	
	void Update () {
	    for ( var i=0; i < animatedLights.Count; i++) {
		    MeshRenderer renderer = (MeshRenderer)animatedLights[i].GetComponent(typeof(MeshRenderer));
		    // The offset grows with time since level load multiplied by lightSpeed, so the texture
		    // slides along the ray's V axis.
		    renderer.material.SetTextureOffset("_MainTex",new Vector2(0,TimerController.timeSinceLevelLoad*lightSpeed));
		}
		if (Input.GetKeyDown(KeyCode.Space) && LevelTransitionsController.cheatsEnabled) {
		    LevelTransitionsController.references.calculator.CompletePhase();
		}
	}
	
	bool Resolve (Transform mirrorTransform, MirrorElementController.eDir outputDirection, int depth) {
    	// Because of the post-decrement, a start value of 20 lets calls run at depth 20 down to 0;
    	// the call after that returns false, so at most 21 segments are traced.
    	if (depth-- < 0)    return false;
    	var ray = new Ray(mirrorTransform.position, MirrorElementController.TranslateOutputDirToVector(outputDirection));
    	RaycastHit hit;
    	// The sending mirror is moved off layer 23 during the cast so the ray, which starts at its
    	// centre, cannot hit its own collider; afterwards it is put back on layer 23.
    	var mirrorThatSentLight = mirrorTransform.GetComponent(typeof(MirrorElementController)) as MirrorElementController;
    	if (mirrorThatSentLight != null)
    	    mirrorThatSentLight.gameObject.layer = 2;
    	// The cast reaches up to 10 units and only tests the mirror layer; if nothing is hit, the
    	// else branch draws the beam at full length.
    	if (Physics.Raycast(ray, out hit, 10, 1 << 23)) { // 23rd bit is our MirrorElement layer
	    	if (mirrorThatSentLight != null) 
	    	    mirrorThatSentLight.gameObject.layer = 23;

    		var receivingMirror = hit.collider.GetComponent(typeof(MirrorElementController)) as MirrorElementController;
    		if (receivingMirror != null) {
	    		var lightRayInstance = Instantiate(lightRayPrefab) as GameObject;
	    		var lightRayTransform = lightRayInstance.transform;
	    		// Ray length is the gap between the two mirror centres scaled by boxSizeFactor;
	    		// for example, mirrors 2.5 apart on x give a scaleX of 2.0. Only the value for the
	    		// travel axis is kept, and the other axis becomes the beam width of 0.5.
	    		var scaleX = Mathf.Abs(receivingMirror.transform.position.x-mirrorTransform.position.x)*boxSizeFactor;
	    		var scaleZ = Mathf.Abs(receivingMirror.transform.position.z-mirrorTransform.position.z)*boxSizeFactor;
	    		// East and West beams are turned 90 degrees, with West turned a further 180, so
	    		// the prefab's local z runs along x; the scale and texture tiling then stretch the
	    		// beam over scaleX.
	    		if (outputDirection == MirrorElementController.eDir.West || outputDirection == MirrorElementController.eDir.East) {
	    		    scaleZ = 0.5f;
	    		    Vector3 rayAngles = lightRayTransform.localEulerAngles;
    		        rayAngles.y -= 90;
    		        if (outputDirection == MirrorElementController.eDir.West) {
    		            rayAngles.y -= 180;
    		        }
    		        lightRayTransform.localEulerAngles = rayAngles;
	    		    lightRayInstance.renderer.material.SetTextureScale("_MainTex",new Vector2(1,scaleX));
	    		    lightRayTransform.localScale = new Vector3(scaleZ,1,scaleX);
	    		}
    			// North and South beams keep the prefab's orientation, with North flipped by 180
    			// degrees.
    			if (outputDirection == MirrorElementController.eDir.North || outputDirection == MirrorElementController.eDir.South) {
	    		    scaleX = 0.5f;
	    		    Vector3 rayAngles = lightRayTransform.localEulerAngles;
	    		    if (outputDirection == MirrorElementController.eDir.North) rayAngles.y -= 180;
	    		    lightRayTransform.localEulerAngles = rayAngles;
	    		    lightRayInstance.renderer.material.SetTextureScale("_MainTex",new Vector2(1,scaleZ));
	    		    lightRayTransform.localScale = new Vector3(scaleX,1,scaleZ);
	    		}
	    		// The ray mesh is placed midway between the two mirrors and raised to a height of
	    		// 2.
	    		Vector3 position = (receivingMirror.transform.position + mirrorTransform.position)*0.5f;
	    		position.y = 2;
	    		lightRayTransform.position = position;
    		    animatedLights.Add(lightRayInstance);
		    	// Reaching a victory element ends the trace with success before the mirror is
		    	// asked to reflect the light.
		    	if (receivingMirror.IsVictoryElement()) return true;
        	    MirrorElementController.eDir outDirection;
		    	// The mirror receives the input side that matches the outgoing direction. If it
		    	// accepts the light, it reports the direction to continue in, a flare is attached
		    	// to it, and tracing recurses from that mirror with the reduced depth.
		    	if (receivingMirror.HitWithLight(MirrorElementController.TranslateOutputDirToInputDir(outputDirection), out outDirection)) {
			    	var flare = Instantiate(lightFlarePrefab) as GameObject;
			    	flare.transform.parent =receivingMirror.transform;
			    	receivingMirror.transform.localPosition = Vector3.up*0.5f;
			    	flare.transform.localPosition = Vector3.up*2;
			    	flare.name = "LightFlare";
			    	lights.Add(flare);
		    		return Resolve(receivingMirror.transform, outDirection,depth);
	    		} else {
			    	// When the mirror rejects the beam, it gets a wrong-light flare and the trace
			    	// ends, falling through to return false.
			    	var wrongFlare = Instantiate(wrongLightFlarePrefab) as GameObject;
			    	var wrongFlareTransform = wrongFlare.transform;
			    	wrongFlareTransform.parent =receivingMirror.transform;
			    	wrongFlareTransform.localPosition = -Vector3.up*0.5f;
			    	receivingMirror.transform.localPosition = Vector3.up*2;
			    	Vector3 localAngles = wrongFlareTransform.localEulerAngles;
			    	switch (outputDirection) {
			    	case MirrorElementController.eDir.East:
			    		localAngles.y-=180;
		    			break;
		    		case MirrorElementController.eDir.West:
		    			break;
		    		case MirrorElementController.eDir.North:
		    			localAngles.y = receivingMirror.transform.localEulerAngles.y+90;
		    			break;
		    		case MirrorElementController.eDir.South:
		    			break;
    				}
    				localAngles = Vector3.zero;
			    	wrongFlareTransform.localEulerAngles = localAngles;
			    	wrongFlare.name = "WrongLightFlare";
			    	lights.Add(wrongFlare);
	    		}
    		}
    	} else {
    		var lightRayInstance = Instantiate(lightRayPrefab) as GameObject;
    		var lightRayTransform = lightRayInstance.transform;
    		// The length is the unit direction times the 10-unit cast range times boxSizeFactor,
    		// which is 8 in size along the travel axis.
    		var scaleX = ray.direction.x*10*boxSizeFactor;
    		var scaleZ = ray.direction.z*10*boxSizeFactor;
    		if (outputDirection == MirrorElementController.eDir.West || outputDirection == MirrorElementController.eDir.East) {
    		    scaleZ = 0.5f;
    		    Vector3 rayAngles = lightRayTransform.localEulerAngles;
	            rayAngles.y -= 90;
	            if (outputDirection == MirrorElementController.eDir.West) {
	                rayAngles.y -= 180;
	            }
	            lightRayTransform.localEulerAngles = rayAngles;
    		    lightRayInstance.renderer.material.SetTextureScale("_MainTex",new Vector2(1,scaleX));
    		    lightRayTransform.localScale = new Vector3(scaleZ,1,scaleX);
    		}
			if (outputDirection == MirrorElementController.eDir.North || outputDirection == MirrorElementController.eDir.South) {
    		    scaleX = 0.5f;
    		    Vector3 rayAngles = lightRayTransform.localEulerAngles;
    		    if (outputDirection == MirrorElementController.eDir.North) rayAngles.y -= 180;
    		    lightRayTransform.localEulerAngles = rayAngles;
    		    lightRayInstance.renderer.material.SetTextureScale("_MainTex",new Vector2(1,scaleZ));
    		    lightRayTransform.localScale = new Vector3(scaleX,1,scaleZ);
    		}
    		// This is the midpoint between the sender and the point 10 units along the ray, so the
    		// mesh sits 5 units out.
    		Vector3 position = (mirrorTransform.position + mirrorTransform.position + ray.direction*10)*0.5f;
    		position.y = 2;
    		lightRayTransform.position = position;
    		animatedLights.Add(lightRayInstance);
    	}
    	if (mirrorThatSentLight != null) 
    	    mirrorThatSentLight.gameObject.layer=23;
	    // Only the victory branch returns true; a miss, a rejection or an exhausted depth budget
	    // all return false.
	    return false;
    }
}
