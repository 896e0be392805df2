/*
 * Labyrinth level that loads the tomb entrance scene once completed.
 */
using UnityEngine;

public class EgyptianLabirynth : LabirynthLevelController 
{
	public override void Start ()
	{
		base.Start();
		
		levelToLoadOnCompletion = "EgyptianTombEntrance";
	}
}
