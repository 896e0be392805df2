/*
 * Tutorial page for the jigsaw. Start loads one localized text and the in-game skin, and DoOverlay
 * then draws the shared header and that text in one block. It issues no commands and ignores keys.
 */
using UnityEngine;

public class JigsawTutorial : TutorialDescriptor, IBookOverlay {
	private string jigSawInfo;
	
	GUISkin skin;
	
	void Start() {
		jigSawInfo = LocManager.GetTextBySTRID(42);
		skin = LevelTransitionsController.references.guiController.inGameGUISkin;
	}
	
	public int DoOverlay() {
		
		DrawHeader(skin.customStyles[10]);
			
		Rect rect = 		new Rect(150, 285, 340, 500);
		GUI.Label(rect, jigSawInfo, skin.customStyles[9]);
		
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
