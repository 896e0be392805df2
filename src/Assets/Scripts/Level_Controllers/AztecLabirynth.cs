/*
 * Keeps the base labyrinth start, then sets AztecCavern as the next scene.
 */
using UnityEngine;

[RequireComponent (typeof (MeshRenderer))]
[RequireComponent (typeof (MeshFilter))]

public class AztecLabirynth : LabirynthLevelController {
	
	public override void Start () {
		
		base.Start ();
		
		levelToLoadOnCompletion = "AztecCavern";
	}
	
}
