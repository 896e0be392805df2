/*
 * Every frame, sets each particle's velocity toward the mouse cursor, measured in screen space and
 * mapped onto the ground plane.
 */
using UnityEngine;

public class ParticleSurrounder : MonoBehaviour
{

	void Update ()
	{
		ParticleEmitter emitter = (ParticleEmitter) GetComponent("ParticleEmitter");

		Particle[] particles = emitter.particles;

		for (int i = 0; i < emitter.particleCount; i++)
		{
			Particle particle = particles[i];
			
			Vector3 velocity = (Input.mousePosition);
			
			velocity -= Camera.mainCamera.WorldToScreenPoint(particle.position);
			
			// Screen y becomes world z and height is zeroed; the 0.01 factor turns pixel distance
			// into speed.
			velocity.z = velocity.y;
			velocity.y = 0;
			
			float speed =0.01f;
			
			particle.velocity = velocity*speed;
			
			particles[i] = particle;
		}
		
		emitter.particles = particles;
	}
}
