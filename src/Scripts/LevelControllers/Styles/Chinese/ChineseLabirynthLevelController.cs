/*
 * Labyrinth level whose Start runs the base setup, then sets the next level.
 */
using UnityEngine;

public class ChineseLabirynthLevelController : LabirynthLevelController {

	public override void Start () {
		base.Start();
		
		// Assigned after base.Start, so this value replaces anything the base setup stored.
		levelToLoadOnCompletion = "ChineseTemple";
	}
}
