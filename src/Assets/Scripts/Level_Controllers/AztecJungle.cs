/*
 * Picks the next scene, skipping the labyrinth for a comic in speed runs.
 */
using UnityEngine;

public class AztecJungle : LevelController {
	
	private	void	Start () {
		if (!JodieDebug.speedRun)	{
			levelToLoadOnCompletion = "AztecLabirynth";
		}
		else {
			levelToLoadOnCompletion = "Comic 2";
		}
	}
		
}
