/*
 * Picks the next level, jumping straight to the comic when speed-run is set.
 */
using UnityEngine;

public class IndianTempleEntranceLevelController : LevelController
{
	void Start()
	{
		if (!JodieDebug.speedRun)
		{
			levelToLoadOnCompletion = "IndianMechanism";
		}
		else
		{
			// quick entrance
			levelToLoadOnCompletion = "Return from India Comic";
		}
	}
}
