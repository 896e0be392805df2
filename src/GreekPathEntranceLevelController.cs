/*
 * Picks the next scene: GreekMatchTwo normally, or Return from Greece Comic when the speed-run
 * flag is set.
 */
using UnityEngine;

public class GreekPathEntranceLevelController : LevelController
{
	void Start()
	{
		if(!JodieDebug.speedRun)
		{
			levelToLoadOnCompletion = "GreekMatchTwo";
		}
		else
		{
			levelToLoadOnCompletion = "Return from Greece Comic";
		}
	}
}
