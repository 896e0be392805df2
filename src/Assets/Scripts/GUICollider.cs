/*
 * Acts as a counted input blocker: each disable-input event pushes a blockade and each
 * enable-input event pops one, and the object is active only while the count is above zero.
 */
using UnityEngine;

public class GUICollider : InputHandler {

    public static GUICollider instance = null;

	public int blockCounter = 0;

	void Awake() {
		instance = this;
	}
	
	void Start () { 
		LevelTransitionsController.references.EnableInput += OnEnableInput;
		this.gameObject.active = false;
	}

	private void OnEnableInput(bool inputEnabled) {
Utilities.DebugLog(this.name+"::OnEnableInput("+inputEnabled+")");


		if(!inputEnabled) {
			PushBlockade();
		} else {
			PopBlockade();
		}
	}
	
	public void PushBlockade() {
		// Only the change from 0 to 1 activates the object; nested pushes just add to the count.
		if(blockCounter++ == 0) {
			this.gameObject.active = true;
		}
	}
	
	public void PopBlockade() {
		if(blockCounter == 0) {
			Debug.LogError("Popping GUI blockade while there is no blockade pushed!");
		}
		
		if(--blockCounter == 0) {
			this.gameObject.active = false;
		}
	}	
}
