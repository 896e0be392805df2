using UnityEngine;
using System.Collections.Generic;

// Plays short sounds by event name: each event of the table has its clips, played on a free
// AudioSource of this object at the profile's sound volume.
public class OneShotAudioController : MonoBehaviour
{
	[System.Serializable]
	public class AudioEvent
	{
		public string eventName;
		public AudioClip[] audioClips;
	}

	public AudioEvent[] eventsTable = new AudioEvent[0];

	/// <summary>
	/// Shared with LoopedSound; a change applies only to sounds started afterwards.
	/// </summary>
	public static float profileVolume = 0.5f;

	private List<AudioSource> sources = new List<AudioSource>();

	public void TriggerEvent(string eventName)
	{
		TriggerEvent(eventName, -1, 1.0f);
	}

	public void TriggerEvent(string eventName, float pitch)
	{
		TriggerEvent(eventName, -1, pitch);
	}

	// Plays the event's clip of that number (a variant)
	public void TriggerEvent(string eventName, int number)
	{
		TriggerEvent(eventName, number, 1.0f);
	}

	private void TriggerEvent(string eventName, int number, float pitch)
	{
		AudioEvent audioEvent = null;
		for (int i = 0; i < eventsTable.Length; i++)
		{
			if (eventsTable[i].eventName == eventName)
			{
				audioEvent = eventsTable[i];
				break;
			}
		}

		// An unknown or empty event only logs a message.
		if (audioEvent == null || audioEvent.audioClips == null || audioEvent.audioClips.Length == 0)
		{
			Utilities.DebugLog("No sound for audio event " + eventName + " on " + name);
			return;
		}

		// A number past the end plays the last clip (5 with 3 clips plays index 2); a negative
		// number picks a random clip.
		int clip = number >= 0 ? Mathf.Min(number, audioEvent.audioClips.Length - 1) : Random.Range(0, audioEvent.audioClips.Length);

		AudioSource source = null;
		// Idle sources are reused; the pool grows to the most sounds playing at once and never
		// shrinks.
		foreach (AudioSource s in sources)
		{
			if (!s.isPlaying)
			{
				source = s;
				break;
			}
		}
		if (source == null)
		{
			source = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
			source.playOnAwake = false;
			source.rolloffFactor = 0;
			sources.Add(source);
		}

		source.clip = audioEvent.audioClips[clip];
		source.volume = profileVolume;
		source.pitch = pitch;
		source.Play();
	}
}
