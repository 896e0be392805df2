/*
 * Plays named music tracks on three rotating channels with one-second fades in and out. CrossFade
 * starts a track on the channel at freeChannelIndex, seeking to the track's startTime, and fades
 * out the other two. Each frame, Update advances every channel's ramp and points freeChannelIndex
 * at an empty channel. Volume is the profile's musicVolume times
 * ProgressBarController.audioMultiplier, and all channels fade out when the level ends.
 */
using UnityEngine;

public class ComicMusicController : MonoBehaviour {

	[System.Serializable]
	public class MusicSample
	{
		public string name;
		public AudioClip clip;
		public string clipName;
		public float startTime;
		public float length;
	}

	/// <summary>
	/// Three channels, created in Start; every loop below iterates over all of them.
	/// </summary>
	private MusicChannel [] musicChannels = new MusicChannel[3];
	public MusicSample [] musicTracks;

	private int freeChannelIndex;

	void Start () {
		LevelTransitionsController.references.LevelEnded += new ReferencesCollection.LevelEndedDelegate(OnLevelEnded);
		LevelTransitionsController.references.LevelUnloading += new ReferencesCollection.LevelUnloadingDelegate(OnLevelUnloading);

		for( int i = 0; i < musicChannels.Length; ++i ) 
		{
			musicChannels[i] = new MusicChannel();
		}
	}

	void OnLevelEnded() {
		for( int i = 0; i < musicChannels.Length; ++i ) 
		{
			musicChannels[i].FadeOut();
		}
	}

	void OnLevelUnloading() {
		// Removing with new delegate instances works because delegates compare equal by target and
		// method.
		LevelTransitionsController.references.LevelEnded -= new ReferencesCollection.LevelEndedDelegate(OnLevelEnded);
		LevelTransitionsController.references.LevelUnloading -= new ReferencesCollection.LevelUnloadingDelegate(OnLevelUnloading);
	}

	public void CrossFade( string name )
	{
		// Uses the first track with an exactly matching name; an unknown name logs an error and
		// returns.
		int sampleIndex = -1;
		for( int i = 0; i < musicTracks.Length; ++i )	
		{
			if (name == musicTracks[i].name) 
			{
				sampleIndex = i;
				break;
			}
		}

		if (sampleIndex == -1) {
			Debug.LogError("Cannot find music sample with name "+name);
			return;
		}

		MusicSample sample = musicTracks[sampleIndex];

		MusicChannel channel = musicChannels[freeChannelIndex];
		
		for( int i = 0; i < musicChannels.Length; ++i ) 
		{
			if (freeChannelIndex == i) { // do not stop channel we just take
				continue;
			}
			musicChannels[i].FadeOut();
		}
		
		freeChannelIndex = (freeChannelIndex + 1) % musicChannels.Length; // until Update finds an empty one
		
		// The AudioSource is added lazily, once per channel, with distance rolloff switched off.
		if (channel.audioSource == null)
		{
			channel.audioSource = (AudioSource)this.gameObject.AddComponent(typeof(AudioSource));
			channel.audioSource.Stop();
			channel.audioSource.playOnAwake = false;
			channel.audioSource.rolloffFactor = 0f;
		}
		
		channel.PlayClip(sample.clip, sample.startTime, sample.length);
	}

	void Update () {
		for( int i = 0; i < musicChannels.Length; ++i ) 
		{
			if (!musicChannels[i].Update()) {
				// If several channels are empty, the last one checked wins.
				freeChannelIndex = i;
			}
		}
	}

	public class MusicChannel {

		public AudioSource audioSource;	
		public float eventStartTime;
		public int index;

		public enum State {
			Empty,
			Starting,
			Playing,
			Stopping
		};

		State state = State.Empty;

		public void PlayClip( AudioClip clip, float startTime, float length ) 
		{
			// A busy channel is only reported; the clip still replaces the current one.
			if (state != State.Empty) {
				Debug.LogError("Trying to use busy channel!");
			}
			
			audioSource.clip = clip;
			audioSource.volume = 0f;
			audioSource.Play();
			// Setting time right after Play moves the playhead to the track's startTime. The clip
			// is not set to loop here.
			audioSource.time = startTime;
			state = State.Starting;
			eventStartTime = Time.timeSinceLevelLoad;
		}
		
		public void FadeOut()
		{
			if (state != State.Empty) {
				state = State.Stopping;
				eventStartTime = Time.timeSinceLevelLoad;
			}
		} 
		
		public bool Update() {
			switch (state) {
				case State.Empty:
					return false;
				case State.Playing:
					break;
				case State.Starting:
					{
						// Linear fade-in over one second of level time; at 0.25 s the volume is a
						// quarter of full.
						float factor = Time.timeSinceLevelLoad - eventStartTime;
						
						float volume = ProfilesDatabase.instance.GetActiveProfile().musicVolume * factor * ProgressBarController.audioMultiplier;
						
						if (factor >= 1f)
						{
							volume = ProfilesDatabase.instance.GetActiveProfile().musicVolume * ProgressBarController.audioMultiplier;
							state = State.Playing;
						}
						
						audioSource.volume = volume;
					}
					break;
				case State.Stopping: {
						float factor = 1f - (Time.timeSinceLevelLoad - eventStartTime);
						
						float volume = ProfilesDatabase.instance.GetActiveProfile().musicVolume * factor * ProgressBarController.audioMultiplier;
						
						// Emptiness is tested on the volume rather than the factor, so with a zero
						// musicVolume or multiplier the channel empties on the first stopping
						// frame.
						if (volume <= 0f)
						{
							volume = 0f;
							state = State.Empty;
						}
						
						audioSource.volume = volume;
					}
					break;
				}

			return true;
		}
	}

}
