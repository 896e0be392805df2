/*
 * Moves a spark under a force that keeps building up. Each frame, gravityForce is added to the
 * force, the force to the velocity, and the velocity, capped at velocityLimit, to the position.
 * Spawn sets the starting force and the spawn time.
 */
using UnityEngine;

public class SparkComponent : MonoBehaviour {

	public float velocityLimit = 1f;
	public float lifeTime = 3;
	public Vector3 gravityForce = Vector3.forward;
	public bool randomize;
	
	private Vector3 myForce;
	private Vector3 myVelocity;
	
	private Transform myTransform;
	private float spawnTime;

    private TrailRenderer trail;
    private Material trailMaterial;
	
	void Awake () {
		myTransform = transform;


        trail = (TrailRenderer)GetComponentInChildren(typeof(TrailRenderer));
        trailMaterial = trail.material;
	}
	
	public void Spawn (Vector3 force) {
		myForce = force;
		spawnTime = Time.timeSinceLevelLoad;
	}
	
	// Update is called once per frame
	void Update () {
		
		// After lifeTime, the trail's _Alpha falls by 1 per second starting from 1. At 1.5 s past
		// lifeTime, the material and the object are destroyed. For example, with lifeTime 3 the
		// trail fades out by 4 s and the object is removed at 4.5 s.
		if(Time.timeSinceLevelLoad - spawnTime > lifeTime) {
			float overTime = Time.timeSinceLevelLoad - spawnTime - lifeTime;
			
            trailMaterial.SetFloat("_Alpha", 1 - overTime);
			if(overTime > 1.5f){
				DestroyObject(trailMaterial);
				DestroyObject(this.gameObject);
			}
		}
		
		if(randomize){
			// The random jitter has its y set to zero, so it stays horizontal, and it is added to
			// the force every frame without scaling by deltaTime.
			Vector3 rand = Random.insideUnitSphere;
			rand.y = 0;
			myForce+=rand;
		}

		myForce += gravityForce*Time.deltaTime;
		myVelocity += myForce*Time.deltaTime;
		if(myVelocity.magnitude > velocityLimit) {
			Vector3 newVelocity = myVelocity.normalized;
			myVelocity = newVelocity * velocityLimit;
		}
		myTransform.position += myVelocity*Time.deltaTime;
	}
}
