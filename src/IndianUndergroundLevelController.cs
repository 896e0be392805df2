using UnityEngine;

public class IndianUndergroundLevelController : LevelController
{
	void Start()
	{
		// Next scene in the Indian chain, chosen when the level starts.
		levelToLoadOnCompletion = "IndianMirrors";
	}
}
