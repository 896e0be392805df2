using UnityEngine;

// The ceiling collapse of the Aztec treasury's outro: the emitters under it start emitting
public class ParticleCutscene : MonoBehaviour
{
	public void StartCutscene()
	{
		foreach (Component emitter in GetComponentsInChildren(typeof(ParticleEmitter)))
		{
			((ParticleEmitter)emitter).emit = true;
		}
	}
}
