/*
 * Tomb level that simply loads the jigsaw level on completion.
 */
using UnityEngine;

public class EgyptianTombLevelController : LevelController 
{
	void Start ()
	{
		levelToLoadOnCompletion = "EgyptianJigsaw";
	}
}
