/*
 * Runs the base labyrinth setup first, then sets the next level.
 */
using UnityEngine;

public class IndianLabirynthLevelController : LabirynthLevelController
{
	public override void Start()
	{
		base.Start();
		
		levelToLoadOnCompletion = "IndianUnderground";
	}
}
