/*
 * Fades the attached AudioSource in after a start delay and fades it out when a level phase ends,
 * using a small state machine advanced in Update. OnEnable resets volume and playback position,
 * Start subscribes to the transition controller's phase and unload events, and unloading removes
 * both handlers. During fades the volume is recomputed each frame from the active profile's sound
 * volume.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PlaySoundOnEnableAndStopOnDisable : MonoBehaviour {

	public bool stopOnDisable = true;
	public float startTime = 0;

	public float delayAtStart = 0;

	enum State {
		Inactive,
		FadeIn,
		Play,
		FadeOut,
		Stop
	}
	private State state = State.Inactive;

	/// <summary>
	/// Fade progress from 0 to 1, changed by deltaTime, so a full fade takes about one second.
	/// </summary>
	private float factor;

	// Use this for initialization
	void Start () { //<- Start instead of Awake because menu's profile can be change
		LevelTransitionsController.references.PhaseEnded += OnPhaseEnded;
		LevelTransitionsController.references.LevelUnloading += OnLevelUnloading;
	}

	private void OnLevelUnloading() {
		LevelTransitionsController.references.PhaseEnded -= OnPhaseEnded;
		LevelTransitionsController.references.LevelUnloading -= OnLevelUnloading;
	}

	private void OnPhaseEnded(int phase) {
		if (stopOnDisable) {
			// Fading out starts from the current factor, so a phase ending mid-fade-in lowers the
			// volume from its current level.
			state = State.FadeOut;
		}
	}

	void OnEnable() {
		state = State.Inactive;
		factor = 0;
		audio.volume = 0;
		audio.time = startTime;
		audio.rolloffFactor = 0;
	}
		
	void OnDisable() {
		if (stopOnDisable) {
			audio.Stop();
		}
	}

	void Update() {
		switch(state) {
		case State.Inactive:
			// The delay is measured from level load, not from enabling, so enabling the component
			// after the delay has passed starts playback on the next frame.
			if (Time.timeSinceLevelLoad > delayAtStart) {
				state = State.FadeIn;
				audio.Play();
			}
			break;
		case State.FadeIn:
			factor += Time.deltaTime;
			audio.volume = ProfilesDatabase.instance.GetActiveProfile().soundVolume*factor;
			if (factor >= 1) {
				factor = 1;
				audio.volume = ProfilesDatabase.instance.GetActiveProfile().soundVolume;
				state = State.Play;
			}
			break;
		case State.FadeOut:
			factor -= Time.deltaTime;
			audio.volume = ProfilesDatabase.instance.GetActiveProfile().soundVolume*factor;
			if (factor <= 0) {
				factor = 0;
				audio.volume = 0;
				// Stop has no case in Update, so the source is left at zero volume without being
				// stopped here.
				state = State.Stop;
			}
			break;
		}
	}

}
