/*
 * Flashes a lightning mesh on and off in a fixed sequence and repeats it, along with a "Thunder"
 * audio event, once flashInterval seconds pass since the last trigger.
 */
using UnityEngine;

public class LightningController : MonoBehaviour {

	public MeshRenderer lightningRenderer;
	public AudioClip thunderClip;
	public int numFlashes;
	public float flashInterval = 20.0f; /* time in seconds */
	public float flashDuration; /* seconds of the whole flash sequence */
	private float halfFlashDuration;
	
	/// <summary>
	/// Starts at zero, so the first sequence plays right after level load.
	/// </summary>
	private float eventTime;
	
	// Use this for initialization
	void Awake () {
		lightningRenderer.enabled = false;
		halfFlashDuration = flashDuration * 0.5f;
	}

	public void Trigger () {
		eventTime = Time.timeSinceLevelLoad;
		LevelTransitionsController.references.levelAudioController.TriggerEvent("Thunder");
	}

	// Update is called once per frame
	void Update () {

		float time = Time.timeSinceLevelLoad - eventTime;

		// Odd slots show the mesh, even slots hide it; with numFlashes 2 and flashDuration 0.4 it
		// is on until 0.2, off until 0.4, on until 0.6, off until 0.8.
		if (time < (numFlashes * 2 * halfFlashDuration)) {
			for (int i=1; i<=(numFlashes * 2); i++) {
				float currentTimePoint = i * halfFlashDuration;
				if (time < currentTimePoint) {
					lightningRenderer.enabled = ((i&1) == 1);
					break;
				}
			}

		} else if (time > flashInterval) {
			Trigger();
		}

	}

}
