/*
 * Tomb entrance level that simply loads the balance level on completion.
 */
using UnityEngine;

public class EgyptianTombEntranceLevelController : LevelController 
{
	void Start ()
	{
		levelToLoadOnCompletion = "EgyptianBalance";
	}
}
