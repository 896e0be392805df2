/*
 * Names the level that loads once this level is completed.
 */
using UnityEngine;

public class IndianFortLevelController : LevelController
{
	void Start()
	{
		levelToLoadOnCompletion = "IndianArt";
	}
}
