using UnityEngine;

// A level that stores no progress in the profile (main menu, credits)
public class NoProgressLevelController : LevelController
{
	public override void StoreNewLevelProgress(string levelName)
	{
	}

	public override void StoreProgressOnPhaseChanged(int newPhase, bool levelCompleted, string newLevelName)
	{
	}
}
