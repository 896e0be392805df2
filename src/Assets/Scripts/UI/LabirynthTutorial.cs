/*
 * Tutorial page for the labyrinth. Start caches one localized text and the in-game skin, which
 * DoOverlay needs to draw the header and a single 360-wide text block. It issues no commands and
 * ignores keys.
 */
using UnityEngine;

public class LabirynthTutorial : TutorialDescriptor, IBookOverlay {
	private string labirynthInfo;
	
	GUISkin skin;
	
	void Start() {
		labirynthInfo = LocManager.GetTextBySTRID(33);
		skin = LevelTransitionsController.references.guiController.inGameGUISkin;
	}
	
	public int DoOverlay() {
		
		DrawHeader(skin.customStyles[10]);
			
		Rect rect = 		new Rect(150, 285, 360, 400);
		GUI.Label(rect, labirynthInfo, skin.customStyles[9]);
		
		return BookOverlayFlags.Command_Empty;
	}
	
	public object FetchCommandArgument() {
		return null;
	}
	
	public void OnShow() {
	}
	
	public bool OnKeyPressed(KeyCode key) {
		return false;
	}
}
