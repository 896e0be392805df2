/*
 * Only sets the scene loaded when this level completes.
 */
using UnityEngine;
using System.Linq;

public class ChineseArtLevelController : LevelController {
	private void Start () {
		levelToLoadOnCompletion = "Return from China Comic";
	}
}
