/*
 * Plays one looping ambient clip per level phase, cross-fading between two AudioSource tracks. On
 * level load a coroutine reads each phase's .ogg file from the Ambients folder into an array
 * indexed by phase. Level-start and phase-switch events then call StartAmbientSound, which fades
 * the current track out and starts the new clip on the free one. Update advances both tracks each
 * frame and records which one is free and which is current.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(OneShotAudioController))]

public class LevelAudioController : MonoBehaviour {

  private OneShotAudioController audioController;
	
	/// <summary>
	/// Update recomputes both indices each frame. Free is the last Inactive track and current the
	/// last active one; if no track is Inactive, free keeps its previous value.
	/// </summary>
	public int freeAudioIndex = 0;
	public int currentAudioIndex = 0;

	[System.Serializable]
	public class AmbientSoundProperties
	{
		// ambient sound
		public AudioClip[] ambientAudioClips;
		public string ambientAudioClipName;
		public float FadeFromSilenceDuration = 1.0F;
		public float FadeToSilenceDuration = 1.0F;
		public float FadeToSilenceOffset;	// Stop the audio playing this many secs from the end
		
		public IEnumerator LoadIfNecessary()
		{
			// load the audio clips
			ObjectsCalculator objectsCalculator = (ObjectsCalculator)FindObjectOfType(typeof(ObjectsCalculator));
			
			ObjectsCalculator.Phase[] phases = objectsCalculator.phases;
			// There is one slot per phase, so a phase number indexes its clip directly. A phase
			// with an empty clip name keeps a null slot, which StartAmbientSound skips.
			ambientAudioClips = new AudioClip[phases.Length];
			for (int i = 0; i < phases.Length; i++)
			{
				if (phases[i].ambientClipName != "")
				{
					UriBuilder builder = new UriBuilder();
					// The data-folder path is turned into a local path and requested as a file
					// URL.
					builder.Path = Application.dataPath + "/Ambients/" + phases[i].ambientClipName + ".ogg";
					{
					
						WWW www = new WWW("file://" + builder.Uri.LocalPath);
						
						// Files load one after another, so later phases' slots stay null until
						// their turn.
						yield return www;	// wait until file is loaded
                    	
						// Store loaded clip
						ambientAudioClips[i] = www.audioClip;
						
						www.Dispose();
					}
				}
			}
		}
	}
	
	public AmbientSoundProperties ambientSoundProperties = new AmbientSoundProperties();
  
	void Start()
	{
        audioController = (OneShotAudioController)GetComponent(typeof(OneShotAudioController));
		LevelTransitionsController.references.LevelLoaded += OnLevelLoaded;
		LevelTransitionsController.references.PhaseSwitched += OnPhaseSwitched;
		LevelTransitionsController.references.LevelStarted += OnLevelStarted;
		LevelTransitionsController.references.LevelUnloading += OnLevelUnloading;
		
		// Each track adds its own AudioSource to this GameObject, giving two channels to
		// cross-fade between.
		for (int i = 0; i < ambientTracks.Length; i++)
		{
			ambientTracks[i] = new AmbientTrack();
			ambientTracks[i].Initialize(this);
		}
	}
	
	private void OnPhaseSwitched(int newPhase)
	{
		StartAmbientSound(newPhase);
	}
	
	private void OnLevelStarted(int phaseNumber)
	{
		StartAmbientSound(phaseNumber);
	}
	
	private void OnLevelLoaded()
	{
		// load the audio clips - this should happen at level load rather than oon - note use of WWW - since sound is stored as ogg
		StartCoroutine(ambientSoundProperties.LoadIfNecessary());
  }

  /**
   * Public facade
  **/

  public void TriggerEvent(string eventName) {
    audioController.TriggerEvent(eventName);
  }

  public void TriggerEvent(string eventName, int number) {
    audioController.TriggerEvent(eventName, number);
  }

  public void TriggerEvent(string eventName, float pitch) {
    audioController.TriggerEvent(eventName, pitch);
  }

  public void OnPhaseStarted(int phaseNum){
    StartAmbientSound(phaseNum);
  }

  /**
   * Following section handles event notifications from ReferenceCollections
  **/
  public void OnLevelUnloading(){
    // Removes all four subscriptions made in Start.
    LevelTransitionsController.references.LevelLoaded -= OnLevelLoaded;
  	LevelTransitionsController.references.PhaseSwitched -= OnPhaseSwitched;
  	LevelTransitionsController.references.LevelStarted -= OnLevelStarted;
 		LevelTransitionsController.references.LevelUnloading -= OnLevelUnloading;    
  }

	/// <summary>
	/// -1 matches no phase, so the first call for any phase from 0 up proceeds.
	/// </summary>
	private int startedAtPhase = -1;
	
	public void StartAmbientSound(int phaseNumber)
	{
	  if (startedAtPhase == phaseNumber)
      return;
      
    Utilities.DebugLog("StartAmbientSound("+phaseNumber+")");
		// This needs the array from LoadIfNecessary. Trace: at first both tracks are Inactive, so
		// Update leaves free 1 and current 0. Phase 0 then fades the silent track 0 out and starts
		// track 1. Once track 0 is Inactive again, free becomes 0 and current 1, so the next phase
		// uses track 0.
		if (ambientSoundProperties.ambientAudioClips[phaseNumber] != null)
		{
			ambientTracks[currentAudioIndex].Stop();
			ambientTracks[freeAudioIndex].StartClip(ambientSoundProperties.ambientAudioClips[phaseNumber]);
		}		
		// This is recorded even when the phase has no clip, so a repeat call for that phase does
		// nothing.
		startedAtPhase = phaseNumber;
	}
	
	/// <summary>
	/// Because it is static, one value scales every track in every instance.
	/// </summary>
	public static float profileVolume = 0.5F;	// tie the level audio to the profile volume
	
	/// <summary>
	/// This is the number of seconds for a full fade. Each frame moves the level by deltaTime/3, so
	/// at 60 fps a fade from 0 to 1 takes 180 frames.
	/// </summary>
	private const float fadeTime = 3;	// different - this needs to fade AS WELL AS register the profile audio volume

	public class AmbientTrack
	{
		private AudioSource audio;
		
		private enum eControlState
		{
			Inactive = 0,
			FadeIn,
			Playing,
			FadeOut,
		};
		
		private eControlState state;
		
		private float volumeLevel;
		
		public void Initialize(MonoBehaviour behaviour)
		{
			audio = (AudioSource) behaviour.gameObject.AddComponent(typeof(AudioSource));
			audio.loop = true;
			audio.playOnAwake = false;
			// The clip loops until it is faded out, and zero rolloff keeps listener distance from
			// lowering its volume.
			audio.rolloffFactor = 0;
			
			audio.Stop();
		}
		
		private void ChangeState(eControlState newState)
		{
			state = newState;
		}
		
		public void StartClip(AudioClip clip)
		{
			if (audio.isPlaying)
				Debug.LogError("Audio channel busy!");
			
			audio.clip = clip;
			// Starting silent stops the clip sounding at full volume before Update applies the
			// fade.
			audio.volume = 0;
			audio.Play();
			ChangeState(eControlState.FadeIn);
			
			volumeLevel = 0;
		}
		
		public bool Update(float deltaTime)
		{
			// The volume is applied before the state update, so each change is heard one frame
			// later.
			audio.volume = volumeLevel * profileVolume * ProgressBarController.audioMultiplier;	// ambient audio is affected by the profile/save setting AS well as the progress bar control

			switch (state)
			{
				case eControlState.FadeIn:
					
					volumeLevel += deltaTime / fadeTime;
					
					if (volumeLevel >= 1)
						ChangeState(eControlState.Playing);
					
					break;
				
				case eControlState.Playing:
					
					// This clamps the last fade-in step's overshoot, for example 0.99 + 0.05 =
					// 1.04 becomes 1.
					volumeLevel = 1;
					
					break;
					
				case eControlState.FadeOut:
					
					volumeLevel -= deltaTime / fadeTime;
					
					if (volumeLevel <= 0)
						ChangeState(eControlState.Inactive);
					
					break;
				
				case eControlState.Inactive:
					
					volumeLevel = 0;
					audio.Stop();
					
					break;
			}
			
			return state == eControlState.Inactive;
		}

		public void Stop()
		{
			// Capping the level at 1 means a fade-out begun during an overshooting fade-in starts
			// from full volume. An Inactive track returns to Inactive on its next update.
			volumeLevel = Mathf.Min(volumeLevel, 1);
			ChangeState(eControlState.FadeOut);
		}
	}
	
	private AmbientTrack[] ambientTracks = new AmbientTrack[2];
	
	void Update()
	{
		for (int i = 0; i < ambientTracks.Length; i++)
		{
			if (ambientTracks[i].Update(Time.deltaTime))
				freeAudioIndex = i;
			else
				currentAudioIndex = i;
		}
	}
	
	public void StopAmbientSound()
	{
		for (int i = 0; i < ambientTracks.Length; i++)
			ambientTracks[i].Stop();
	}
}
