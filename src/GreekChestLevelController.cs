/*
 * Sets levelToLoadOnCompletion to GreekLabirynth when the component starts.
 */
using UnityEngine;

public class GreekChestLevelController : LevelController
{
	void Start()
	{
		levelToLoadOnCompletion = "GreekLabirynth";
	}
}
