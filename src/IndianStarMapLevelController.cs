/*
 * Names the level that loads once the star map is completed.
 */
using UnityEngine;

public class IndianStarMapLevelController : LevelController
{
	void Start()
	{
		levelToLoadOnCompletion = "Return from India Comic";
	}
}
