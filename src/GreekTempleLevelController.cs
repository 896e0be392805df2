/*
 * Sets levelToLoadOnCompletion to GreekJigsaw when the component starts.
 */
using UnityEngine;

public class GreekTempleLevelController : LevelController
{
	void Start()
	{
		levelToLoadOnCompletion = "GreekJigsaw";
	}
}
