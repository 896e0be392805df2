/*
 * Holds one player's saved state as a serializable record. It covers progress (chapter, phase,
 * scene, completed levels, seen comics, shown tutorials, found items), hit statistics and the
 * per-profile volume and cursor settings.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ProfileDesc
{
	[Serializable]
	public enum GameMode
	{
		Unknown = 0,
		Relaxed = 1,
		Challange = 2,
	}

	public string name;
	public int currentChapter;
	public bool neverBeenHereBefore;
	public GameMode mode;
	/// <summary>
	/// Each found item sets bit itemId, so one ulong holds flags for ids 0 to 63.
	/// </summary>
	public ulong itemsFound;
	public int currentPhase;
	public float playTime;
	public int longestHitSeries;
	public int currentHitSeries;
	public int hits;
	public int failures;
	/// <summary>
	/// startTime is not serialized, so it is 0 after loading, and the timer code treats 0 as not
	/// started.
	/// </summary>
	[NonSerialized]
	public float startTime;
	public float musicVolume = 0.8f;
	public float ambientVolume = 0.8f;
	public float soundVolume = 0.8f;
	public float hintLevel = 1.0f;
	public string currentScene = "Comic 1";
	public float timeLeft = 600.0f;
	public bool hardwareCursor = true;
	public List< string > tutorialsShown = new List< string >();
	public List< string > levelsCompleted = new List< string >();
	public List< string > comicsSeen = new List< string >();
}
