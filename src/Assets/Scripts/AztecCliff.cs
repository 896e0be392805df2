/*
 * Level controller whose Start sets "Comic 2" as the level to load on completion.
 */
using UnityEngine;

public class AztecCliff : LevelController {
	
	void Start () {
		levelToLoadOnCompletion = "Comic 2";
	}
}
