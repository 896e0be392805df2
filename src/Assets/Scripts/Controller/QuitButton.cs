/*
 * Quits the application when the inherited handler reports a mouse click.
 */
using UnityEngine;

public class QuitButton : InputHandler {
	
	public override void OnMouseClick(){
		Application.Quit();
	}
}
