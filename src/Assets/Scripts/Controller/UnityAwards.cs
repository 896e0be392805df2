/*
 * Draws a logo and a promotional text, with the platform word chosen by whether the OS name
 * contains "windows". A clear full-screen button returns to the main menu.
 */
using UnityEngine;

public class UnityAwards : MonoBehaviour {
	
	public GUISkin skin;
	
	float width;
	float height;
	
	bool windows;
	
	public Texture2D jodieLogo;
	
	void Start(){
		width = jodieLogo.width;
		height= jodieLogo.height;
		windows = SystemInfo.operatingSystem.ToLower().Contains("windows");
	}
	
	void OnGUI(){
		ResolutionController.BeginGui();
		Rect rect1 = new Rect(256, 128, width, height);
		GUI.DrawTexture(rect1, jodieLogo);
		Rect rect2 = new Rect(100, 400, 824, 300);
		GUI.Label(rect2,"Will Jodie manage to discover the truth behind the mysterious symbols? Does Dr. Bergen say the truth about legendary ancient city? You will find out in the full version of Jodie Drake and The World in Peril. Coming soon for your " + (windows ? "PC." : "MAC."),skin.customStyles[49]);
		Rect rect3 = new Rect(0,0,Constants.screenWidth,Constants.screenHeight);
		// The button covers the whole reference screen, so any click leaves.
		if(GUI.Button(rect3,"",skin.customStyles[25])){
			LevelTransitionsController.instance.ReturnToMainMenu();
		}
		ResolutionController.EndGui();
	}
}
