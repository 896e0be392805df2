using UnityEngine;

// Loops one clip on its own AudioSource, at the profile's sound volume, until stopped
public class LoopedSound : MonoBehaviour
{
	private AudioSource source;

	public void Play(AudioClip clip)
	{
		if (source == null)
		{
			// The source is created once and reused by later Play calls; rolloff 0 keeps its
			// volume independent of distance.
			source = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
			source.playOnAwake = false;
			source.rolloffFactor = 0;
		}
		source.clip = clip;
		source.loop = true;
		source.volume = OneShotAudioController.profileVolume;
		source.Play();
	}

	public void Pause()
	{
		source.Pause();
	}

	public void Resume()
	{
		source.Play();
	}

	public void Stop()
	{
		source.Stop();
		DestroyObject(source);
		DestroyObject(this);
	}
}
