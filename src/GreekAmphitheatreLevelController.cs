/*
 * Amphitheatre level that simply loads the Greek balance level on completion.
 */
using UnityEngine;

public class GreekAmphitheatreLevelController : LevelController
{
	void Start ()
	{		
		levelToLoadOnCompletion = "GreekBalance";
	}
}
