/*
 * Runs the labyrinth base Start, then overwrites the next scene with Return from Greece Comic.
 */
using UnityEngine;

public class GreekLabirynthLevelController : LabirynthLevelController
{
	public override void Start ()
	{	
		base.Start();
		levelToLoadOnCompletion = "Return from Greece Comic";
	}
}
