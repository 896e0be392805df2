using UnityEngine;

[RequireComponent (typeof (MeshRenderer))]
[RequireComponent (typeof (MeshFilter))]

public class AztecLabirynth : LabirynthLevelController {
	
	public AztecLabirynth () : base () {}
	
	public override void Start () {
		
		base.Start ();
		
		levelToLoadOnCompletion = "AztecCavern";
	}
	
}
