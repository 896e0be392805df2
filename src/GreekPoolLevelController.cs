/*
 * Sets levelToLoadOnCompletion to GreekChest when the component starts.
 */
using UnityEngine;

public class GreekPoolLevelController : LevelController
{
	void Start()
	{
		levelToLoadOnCompletion = "GreekChest";
	}
}
