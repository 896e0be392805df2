using UnityEngine;
using System.Collections;

public class ButterflyController : MonoBehaviour
{
	private IEnumerator FadeOut()
	{
		ParticleEmitter emitter = (ParticleEmitter)GetComponent(typeof(ParticleEmitter));
		
		Particle[] particles = emitter.particles;
		for(float progress = 0f; progress < 1f; progress += Time.deltaTime)
		{
			Color baseColor = particles[0].color;
			baseColor.a = 1f - progress;
			for(int i = 0; i < particles.Length; ++i)
			{
				Particle particle = particles[i];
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
