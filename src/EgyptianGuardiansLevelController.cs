using UnityEngine;

public class EgyptianGuardiansLevelController : LevelController
{
	
	// Use this for initialization
	void Start()
	{
		// Completing this level leads on to the level with this name.
		levelToLoadOnCompletion="EgyptianMatchTwo";
	}
}
