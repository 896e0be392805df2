/*
 * Plays named looping ambient clips on three rotating channels with one-second fades. CrossFade
 * starts the clip on the channel at freeChannelIndex and fades out the other two. Each frame,
 * Update advances every channel's volume ramp and points freeChannelIndex at an empty channel.
 * Volume is the active profile's ambientVolume times ProgressBarController.audioMultiplier, and
 * every channel fades out when the level ends.
 */
using UnityEngine;

public class ComicAmbientController : MonoBehaviour {

	[System.Serializable]
	public class AmbientSample
	{
		public string name;
		public AudioClip clip;
	}

	/// <summary>
	/// Three channels, created in Start; every loop below iterates over all of them.
	/// </summary>
	private AmbientChannel [] ambientChannels = new AmbientChannel[3];
	public AmbientSample [] ambientTracks;

	/// <summary>
	/// Channel the next CrossFade will use.
	/// </summary>
	int freeChannelIndex;

	void Start () {
		LevelTransitionsController.references.LevelEnded += new ReferencesCollection.LevelEndedDelegate(OnLevelEnded);
		LevelTransitionsController.references.LevelUnloading += new ReferencesCollection.LevelUnloadingDelegate(OnLevelUnloading);

		for( int i = 0; i < ambientChannels.Length; ++i ) 
		{
			ambientChannels[i] = new AmbientChannel();
		}
	}

	void OnLevelEnded() {
		for( int i = 0; i < ambientChannels.Length; ++i ) 
		{
			ambientChannels[i].FadeOut();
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
		// Uses the first track whose name matches exactly; an unknown name logs an error and
		// changes nothing.
		int sampleIndex = -1;
		for( int i = 0; i < ambientTracks.Length; ++i )	
		{
			if (name == ambientTracks[i].name) 
			{
				sampleIndex = i;
				break;
			}
		}

		if (sampleIndex == -1) {
			Debug.LogError("Cannot find ambient sample with name "+name);
			return;
		}

		AmbientSample sample = ambientTracks[sampleIndex];

		AmbientChannel channel = ambientChannels[freeChannelIndex];
		
		for( int i = 0; i < ambientChannels.Length; ++i ) 
		{
			if (freeChannelIndex == i) { // do not stop channel we just take
				continue;
			}
			ambientChannels[i].FadeOut();
		}
		
		freeChannelIndex = (freeChannelIndex + 1) % ambientChannels.Length; // until Update finds an empty one
		
		// A channel gets its AudioSource on first use, added to this object with distance rolloff
		// switched off.
		if (channel.audioSource == null)
		{
			channel.audioSource = (AudioSource)this.gameObject.AddComponent(typeof(AudioSource));
			channel.audioSource.Stop();
			channel.audioSource.playOnAwake = false;
			channel.audioSource.rolloffFactor = 0f;
		}
		
		channel.PlayClip(sample.clip);
	}

	public void Stop()
	{
		for( int i = 0; i < ambientChannels.Length; ++i ) 
		{
			if (freeChannelIndex == i) { 
				continue;
			}
			ambientChannels[i].FadeOut();
		}
	}
	
	void Update () {
		for( int i = 0; i < ambientChannels.Length; ++i ) 
		{
			// If several channels are empty, the last one checked wins.
			if (!ambientChannels[i].Update()) {
				freeChannelIndex = i;
			}
		}

	}

	/// <summary>
	/// Starting ramps the volume up, Playing holds it, and Stopping ramps it down to Empty.
	/// </summary>
	public class AmbientChannel {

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

		public void PlayClip( AudioClip clip ) 
		{
			// A busy channel is only reported; the new clip still replaces whatever it was
			// playing.
			if (state != State.Empty) {
				Debug.LogError("Trying to use busy channel!");
			}

			audioSource.clip = clip;
			audioSource.volume = 0f;

			audioSource.rolloffFactor = 0f;
			audioSource.loop = true;
			audioSource.Play();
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
						// Linear ramp over one second of level time: at 0.5 s, with ambientVolume
						// 0.8 and a multiplier of 1, the volume is 0.4.
						float factor = Time.timeSinceLevelLoad - eventStartTime;
						
						float volume = factor * ProfilesDatabase.instance.GetActiveProfile().ambientVolume * ProgressBarController.audioMultiplier;
						
						if (factor >= 1f)
						{
							volume = ProfilesDatabase.instance.GetActiveProfile().ambientVolume * ProgressBarController.audioMultiplier;
							state = State.Playing;
						}
						
						audioSource.volume = volume;
					}
					break;
				case State.Stopping: {
						// Ramps from full volume down to zero over one second, then becomes Empty,
						// which Update reports as free.
						float factor = 1f - (Time.timeSinceLevelLoad - eventStartTime);

						float volume = factor * ProfilesDatabase.instance.GetActiveProfile().ambientVolume * ProgressBarController.audioMultiplier;
						
						if (factor <= 0f)
						{
							volume = 0f;
							state = State.Empty;
						}
						
						audioSource.volume = volume;
					}
					break;
			}

			// Any non-empty state reports the channel as busy.
			return true;
		}

	}

}
