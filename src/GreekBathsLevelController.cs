/*
 * Sets levelToLoadOnCompletion to GreekFlow when the component starts.
 */
using UnityEngine;

public class GreekBathsLevelController : LevelController
{
	void Start()
	{
		levelToLoadOnCompletion = "GreekFlow";
	}
}
