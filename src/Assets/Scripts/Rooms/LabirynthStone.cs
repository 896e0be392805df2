/*
 * Hides the stone's meshes, then on first trigger entry plays particles and an audio event and
 * fades the meshes in.
 */
using UnityEngine;
using System.Collections;

public class LabirynthStone : MonoBehaviour {
	
	public MeshRenderer[] renderers;
	public ParticleEmitter[] emitters;
	public string audioEventName;

	void Start ()
	{
			foreach (MeshRenderer rend in renderers) {
				rend.material.SetFloat ("_Alpha", 0.0f);
			}
	}
	
	void OnTriggerEnter ()
	{
			// Removing the collider stops later entries from repeating the effect.
			Destroy(collider);

			foreach (ParticleEmitter em in emitters) {
				em.Emit ();
			}

			LevelTransitionsController.references.levelAudioController.TriggerEvent(audioEventName);

			StartCoroutine (ShowRenderers ());
	}

	IEnumerator ShowRenderers() {
		FactorComponent factor = new FactorComponent(0.5f);
		// Each frame advances the factor by deltaTime and writes its value to every renderer until
		// DoLoop returns false.
		while( factor.DoLoop(Time.deltaTime) ) {
				foreach (MeshRenderer rend in renderers) {
						rend.material.SetFloat ("_Alpha", factor.GetFactorValue());
				}

				yield return 0f;
		}
	}
}
