/*
 * Lays out singleEmitCount particles along a closed loop of waypoints and keeps them flowing from
 * one waypoint to the next. Emit places the particles 0.1 units apart along the path. For each
 * particle, wps stores the waypoint it is heading for and tms stores the time left before it
 * retargets. While Emitting, Update sends each particle whose timer has run out toward the next
 * waypoint. After 5 seconds of level time, Stop sets every particle's energy to 0.1. In the
 * Stopping state, only particles whose timer is already negative lose energy.
 */
using UnityEngine;

public class ParticleFlow : MonoBehaviour {
		public Transform [] waypoints;
	private enum eState {
		Undefined,
		Emitting,
		Stopping
	} 
	private ParticleEmitter myEmitter;
	public int singleEmitCount = 500;
	public int[] wps;
	public float [] tms;
	public float speedMult = 5f;
	private eState state; 
	void Start () {
		myEmitter = particleEmitter;
		Emit();
	}
	private void Emit() {
		wps = new int[singleEmitCount];
		tms = new float[singleEmitCount];
		myEmitter.Emit(singleEmitCount);
		state = eState.Emitting;
		var particles = myEmitter.particles;
		Vector3 lastPosition = waypoints[0].position;
		int lastWP = 0;
		for(int i = 0; i<myEmitter.particleCount; i++) {
			// The walk moves on to the next waypoint, wrapping back to 0, once it comes within
			// 0.12 of the current one. Because each step is 0.1, a step never passes a waypoint.
			if(Vector3.Distance(lastPosition, waypoints[lastWP].position) < 0.12f) lastWP = (lastWP+1)%waypoints.Length;
			Vector3 currentWP = waypoints[lastWP].position;
			lastPosition += (currentWP - lastPosition).normalized*0.1f;
			wps[i] = lastWP;
			particles[i].position = lastPosition;
			float speed = speedMult;
			// The velocity covers the whole remaining offset in 1/speedMult seconds, which is 0.2
			// s with the default 5. The timer on 366 is set to that same time so the particle
			// retargets when it arrives.
			particles[i].velocity = (waypoints[wps[i]].position - particles[i].position)*speed;
			particles[i].energy -= Time.deltaTime;
			tms[i] = 1f/speed;
		}
		myEmitter.particles = particles;
		state = eState.Emitting;
	}
	
	
	private void Stop() {
		var particles = myEmitter.particles;
		for(int i = 0; i<particles.Length; i++) {
			 particles[i].energy = 0.1f;
		}
		myEmitter.particles = particles;
		state = eState.Stopping;
	}

	// Update is called once per frame
	void Update () {
		// The 5-second limit counts from level load, not from when Emit ran.
		if(Time.timeSinceLevelLoad > 5 && state == eState.Emitting) {
			Stop();
		}
		switch(state) {
        case eState.Emitting:
        {
		var particles = myEmitter.particles;
		for(int i = 0; i<particles.Length; i++) {
			tms[i] -= Time.deltaTime;
			// A particle whose timer has run out heads for the next waypoint in the loop, and its
			// timer restarts.
			if(tms[i] < 0) {
				wps[i] = (wps[i] + 1) % waypoints.Length;
				float speed = speedMult;
				particles[i].velocity = (waypoints[wps[i]].position - particles[i].position)*speed;
				tms[i] = 1f/speed;
			}
			
		}
		myEmitter.particles = particles;
		} break;
		case eState.Stopping:
		{
		int count = myEmitter.particleCount;
		var particles = myEmitter.particles;
		for(int i = 0; i<count; i++) {
			// tms stops changing after Stop, so particles whose timer was still positive at that
			// moment never lose energy here.
			if(tms[i] < 0) {
				particles[i].energy -= Time.deltaTime;
			}
		}
		myEmitter.particles = particles;		
		} break;
		}
	}
	
}
