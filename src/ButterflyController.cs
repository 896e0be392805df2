/*
 * RunAway starts a coroutine that fades every live particle of the attached ParticleEmitter from
 * opaque to transparent over about one second of frame time, and then disables the emitter.
 */
using UnityEngine;
using System.Collections;

public class ButterflyController : MonoBehaviour
{
	private IEnumerator FadeOut()
	{
		ParticleEmitter emitter = (ParticleEmitter)GetComponent(typeof(ParticleEmitter));
		
		for(float progress = 0f; progress < 1f; progress += Time.deltaTime)
		{
			Particle[] particles = emitter.particles;
			for(int i = 0; i < particles.Length; ++i)
			{
				Particle particle = particles[i];
				Color baseColor = particle.color;
				// Alpha follows elapsed time, so after 0.25 seconds progress is 0.25 and every
				// particle gets alpha 0.75.
				baseColor.a = 1f - progress;
				particle.color = baseColor;
				particles[i] = particle;
			}
			emitter.particles = particles;
			yield return 0;
		}
		
		emitter.enabled = false;
		yield return 0;
	}

	void RunAway()
	{
		StartCoroutine("FadeOut");
	}
	
}
