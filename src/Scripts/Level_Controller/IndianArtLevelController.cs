/*
 * Level controller that names the level loaded after completion.
 */
using UnityEngine;

public class IndianArtLevelController : LevelController 
{
	void Start()
	{
		levelToLoadOnCompletion = "Travel to Nepal";
	}
}
