/*
 * Tutorial page for the shape list. Start loads one localized text and the in-game skin, and
 * DoOverlay draws the shared header and a narrow text block placed lower and further right than
 * the other pages. It issues no commands and ignores keys.
 */
using UnityEngine;

public class ShapeListTutorial : TutorialDescriptor, IBookOverlay {
	
	private string shapesInfo;
	
	GUISkin skin;
	
	void Start() {
		shapesInfo = LocManager.GetTextBySTRID(34);
		skin = LevelTransitionsController.references.guiController.inGameGUISkin;
	}
	
	public int DoOverlay() {
		
		DrawHeader(skin.customStyles[10]);
		
		Rect rect = 		new Rect(350, 370, 150, 350);
		GUI.Label(rect, shapesInfo, skin.customStyles[9]);
		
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
