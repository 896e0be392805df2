/*
 * Names the level that loads once this puzzle is completed.
 */
using UnityEngine;

public class IndianMechanismLevelController : LevelController
{
	void Start()
	{
		levelToLoadOnCompletion = "IndianFlow";
	}
}
