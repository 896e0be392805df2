using UnityEngine;

public class AztecJungle : LevelController {
	
	public AztecJungle () : base () {}

	private	void	Start () {
		if (!JodieDebug.speedRun)	{
			levelToLoadOnCompletion = "AztecLabirynth";
		}
		else {
			levelToLoadOnCompletion = "Comic 2";
		}
	}
		
}
