/*
 * Tutorial page for the mirrors. Start loads one localized text and the in-game skin, and
 * DoOverlay then draws the shared header and that text in one block. It issues no commands and
 * ignores keys.
 */
using UnityEngine;

public class MirrorsTutorial : TutorialDescriptor, IBookOverlay {
	private string mirrorInfo;
	
	GUISkin skin;
	
	void Start() {
		mirrorInfo = LocManager.GetTextBySTRID(46);
		skin = LevelTransitionsController.references.guiController.inGameGUISkin;
	}
	
	public int DoOverlay() {
		
		DrawHeader(skin.customStyles[10]);
			
		Rect rect = 		new Rect(150, 285, 360, 400);
		GUI.Label(rect, mirrorInfo, skin.customStyles[9]);
		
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
