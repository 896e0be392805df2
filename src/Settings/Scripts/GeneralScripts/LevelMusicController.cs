/*
 * Plays a level's music playlist on the attached AudioSource, driven by level events. Start
 * subscribes to level-loaded, phase-started, phase-ended and level-unloading events.
 * startOnLevelLoad decides whether music begins on load or on phase start, a phase end fades it
 * out, and unloading removes all four handlers. UpdateMusicCoroutine cycles through musicClips,
 * fading each track in, holding it, then advancing. FadeOutMusic fades the current track and stops
 * that loop. While playing, volume is profileVolume times the track volume times a fade factor
 * times ProgressBarController.audioMultiplier.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Class <c>LevelMusicController</c> responsible for changing level music track.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class LevelMusicController : MonoBehaviour {
	[Serializable]
	public class MusicTrackProperties {
		public string		musicTrackClipName;
		public AudioClip	musicTrackClip = null;
		public float		delayAtStart = 0.0f;
		public float		fadeFromSilenceDuration = 1.0F;
		public float		fadeToSilenceDuration = 1.0F;
		public float		afterSilenceDuration = 3.0F;
		public float		volume = 1.0F;
	
		public IEnumerator LoadIfNecessary() {
			
			Utilities.DebugLog("LoadIfNecessary, clip = " + musicTrackClip + ", " + musicTrackClipName);
			

			if (musicTrackClip == null && musicTrackClipName != "") {
				UriBuilder uri = new UriBuilder();
				uri.Path = Application.dataPath + "/Music/" + musicTrackClipName + ".dat";
				WWW www = new WWW("file://" + uri.Uri.LocalPath);
				yield return www;
				
				musicTrackClip = www.audioClip;
				
				www.Dispose();
			}
			
		}
	}
	
	public static float profileVolume = 0.5F;
	
	// List of music track clips
	public bool startOnLevelLoad = false;
	/// <summary>
	/// Playback order; the index wraps, so with three tracks playback goes 0, 1, 2, 0. StartMusic
	/// and FadeOutMusic do nothing when the array is empty.
	/// </summary>
	public MusicTrackProperties[] musicClips = null;
	
	// Handle to audio source component
	private AudioSource audioSource;

	// Music track clip index
	private int currentMusicClipIndex;

    void Start() {        // Audio source
		audioSource = (AudioSource)GetComponent(typeof(AudioSource)); 
		
		// Set to 2D
		audioSource.rolloffFactor = 0.0f;
		
		// Listen for a level start event
		LevelTransitionsController.references.PhaseStarted += OnPhaseStarted;
		
		LevelTransitionsController.references.LevelLoaded += OnLevelLoaded;
		
		LevelTransitionsController.references.PhaseEnded += OnPhaseEnded;

		LevelTransitionsController.references.LevelUnloading += OnLevelUnloading;
    }
	
	private void OnLevelLoaded() {
		if (startOnLevelLoad) {
			StartMusic();
		}
	}
    	
	private void OnPhaseEnded(int phase) {
		FadeOutMusic();
	}
	
	private void OnPhaseStarted(int phase) {
		if (!startOnLevelLoad) {
			// Start music
			StartMusic();
		}
	}
	
	public void OnLevelUnloading() {	
		LevelTransitionsController.references.PhaseStarted -= OnPhaseStarted;
		LevelTransitionsController.references.LevelLoaded -= OnLevelLoaded;
		LevelTransitionsController.references.PhaseEnded -= OnPhaseEnded;
		LevelTransitionsController.references.LevelUnloading -= OnLevelUnloading;
	}
	
	/// <summary>
	/// Started by name so FadeOutMusic can stop it with StopCoroutine by string; the index is not
	/// reset, so a restart resumes at the last track reached.
	/// </summary>
	private void StartMusic() {
		if (Settings.disableMusic || musicClips.Length == 0) {
			return;
		}
		
		// Start music track
	    StartCoroutine("UpdateMusicCoroutine");	
	}
	
	// Finish it.
	public void FadeOutMusic() {
		Utilities.DebugLog("FadeOutMusic");	
		if (Settings.disableMusic || musicClips.Length == 0) {
			return;
		}
		
		StartCoroutine(FadeOutMusicCoroutine());
		// The loop is stopped right after the fade starts so it cannot set the volume back up
		// while the fade runs.
		StopCoroutine("UpdateMusicCoroutine");
	}	
	
	private IEnumerator FadeOutMusicCoroutine() {
		float currentTrackVolumeFactor = 1.0f;
		
		// We assume that clip is already playing
		{
			FactorComponent fadeToSilenceValue	= new FactorComponent(musicClips[currentMusicClipIndex].fadeToSilenceDuration);
			
			// Fade to silence effect
			while(fadeToSilenceValue.DoLoop(Time.deltaTime)) {
				currentTrackVolumeFactor = 1.0f - fadeToSilenceValue.GetFactorValue();
				
				audioSource.volume = profileVolume * musicClips[currentMusicClipIndex].volume * currentTrackVolumeFactor * ProgressBarController.audioMultiplier;
				
				yield return 0;
			}
			
			// Silence
			audioSource.volume = 0.0f;
		}
		
		yield break;
	}
	
	
	private IEnumerator UpdateMusicCoroutine() {		
		float musicTrackClipDuration = 0.0f;
		
		musicTrackClipDuration = 0.0f;
				
		audioSource.Stop();

		while (true) {
			MusicTrackProperties currentMusicTrack = musicClips[currentMusicClipIndex];

		    AudioClip currentMusicTrackClip = currentMusicTrack.musicTrackClip;
			
			audioSource.clip = currentMusicTrackClip;
			
			audioSource.volume = 0.0f; 
			
			
			// Start the music track
			audioSource.Play();
			// Playback starts delayAtStart seconds into the clip, at volume zero so the fade-in
			// begins from silence.
			audioSource.time = currentMusicTrack.delayAtStart;
			
			
			// Fade from silence, then play until the track ends
			{
				FactorComponent fadeFromSilenceValue	= new FactorComponent(currentMusicTrack.fadeFromSilenceDuration);
				
				// Fade from silence effect
				while(fadeFromSilenceValue.DoLoop(Time.deltaTime)) {
					audioSource.volume = profileVolume * currentMusicTrack.volume * fadeFromSilenceValue.GetFactorValue() * ProgressBarController.audioMultiplier;
					
					yield return 0;
				}
				
				audioSource.volume = profileVolume * currentMusicTrack.volume * ProgressBarController.audioMultiplier;
				
				// Wait
				musicTrackClipDuration = currentMusicTrackClip.length;
				
				
				// Keep playing until the track and the silence after it are over
				fadeFromSilenceValue = new FactorComponent(musicTrackClipDuration + currentMusicTrack.afterSilenceDuration - currentMusicTrack.fadeFromSilenceDuration);
				
				// The hold length subtracts the fade-in already spent: a 120 s clip with 3 s
				// after-silence and a 1 s fade holds 122 s, so 123 s pass from Play to the next
				// track.
				while(fadeFromSilenceValue.DoLoop(Time.deltaTime)) {
					audioSource.volume = profileVolume * currentMusicTrack.volume * ProgressBarController.audioMultiplier;
	
					yield return 0;
				}
			}
			
			// Advance music track
			currentMusicClipIndex = (currentMusicClipIndex + 1) % musicClips.Length;
			
			// The index advanced just above wraps with modulo, so after the last track the loop
			// starts again at the first.
			yield return 0;
		}
	}
}
