/*
 * Tutorial overlay for the item-list screen. Start loads six localized strings and the in-game
 * skin, so it must run before DoOverlay uses them. DoOverlay draws the shared header, four text
 * blocks and a tilted label that joins the two finding strings in upper case. The overlay issues
 * no commands and ignores keys.
 */
using UnityEngine;

public class ItemListTutorial : TutorialDescriptor, IBookOverlay {
	
	private string finding1;
	private string finding2;
	private string introduction;
	private string clockDescription;
	private string itemListDescription;
	private string hintDescription;
	
	GUISkin skin;
	
	void Start() {
		finding1 = LocManager.GetTextBySTRID(1118);
		finding2 = LocManager.GetTextBySTRID(1115);
		introduction = LocManager.GetTextBySTRID(29);
		// In Relaxed mode the clock text uses id 48; every other mode uses id 30.
		clockDescription = LocManager.GetTextBySTRID(ProfilesDatabase.instance.GetActiveProfile().mode != ProfileDesc.GameMode.Relaxed ? 30 : 48);
		itemListDescription = LocManager.GetTextBySTRID(31);
		hintDescription = LocManager.GetTextBySTRID(32);
		skin = LevelTransitionsController.references.guiController.inGameGUISkin;
	}
	
	public int DoOverlay() {
		
		DrawHeader(skin.customStyles[10]);
			
		Rect rect = 		new Rect(150, 270, 350, 200);
		GUI.Label(rect, introduction, skin.customStyles[9]);
		
		Rect rect2 =		new Rect(335, 450, 170, 350);
		GUI.Label(rect2, clockDescription, skin.customStyles[9]);
		
		Rect rect3 =		new Rect(540, 220, 200, 170);
		GUI.Label(rect3, itemListDescription, skin.customStyles[9]);
		
		Rect rect4 =		new Rect(700, 470, 190, 180);
		GUI.Label(rect4, hintDescription, skin.customStyles[9]);
		
		Vector2 center = new Vector2(825,270);
		// The pivot is the label's corner (825, 270) multiplied by the ResolutionController
		// factors, while the label rect itself keeps the unscaled coordinates.
		Vector2 centerScreen =  new Vector2(center.x*ResolutionController.xFactor, center.y*ResolutionController.yFactor);
		GUIUtility.RotateAroundPivot(14, centerScreen);
		Rect rect5 = 	new Rect(center.x, center.y, 68, 65);
		GUI.Label(rect5, (finding1 + "\n\n" + finding2).ToUpper(), skin.customStyles[5]);
		// Rotating by -14 around the same pivot undoes the tilt, so GUI drawn afterwards is not
		// rotated.
		GUIUtility.RotateAroundPivot(-14, centerScreen);
		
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
