/*
 * Labyrinth level that forces black ambient light and then continues to the tomb.
 */
using UnityEngine;

public class EgyptianLabirynth2LevelController : LabirynthLevelController 
{
	public override void Start ()
	{
		base.Start();
		// Runs after base.Start, so it replaces the ambientColor that the base class applied.
		RenderSettings.ambientLight = Color.black;		
		
		levelToLoadOnCompletion = "EgyptianTomb";
	}
}
