using UnityEngine;

public class EgyptianArtLevelController : LevelController
{
	
	// Use this for initialization
	void Start()
	{
		// Completing this level leads on to the level with this name.
		levelToLoadOnCompletion="Return from Egypt Comic";
    }
    
}
