/*
 * Persistent caption that scrolls back and forth along the bottom of the screen. It shows the
 * awards text when unityAwards is set; otherwise it shows the loaded level's name while Left
 * Control is held with cheats enabled. It registers itself as an input handler when the first
 * level starts, and toggles enabled so OnGUI runs only while the caption should show.
 */
using UnityEngine;

public class VersionDisplay: InputHandler {
	
	public static VersionDisplay instance;
	public bool unityAwards = false;
	public static bool UnityAwards;
	float unityAwardsWidth;
	
	bool keyPressed;
	
	void Start () {
		DontDestroyOnLoad(gameObject);
		LevelTransitionsController.references.LevelStarted += OnLevelStarted;
		// When unityAwards is off, OnGUI stays off until a Left Control press re-enables the
		// component.
		if (!unityAwards)
			enabled = false;
		
		instance = this;
		UnityAwards = unityAwards;
	}
	
	void OnLevelStarted(int phaseNumber) {
		LevelTransitionsController.references.guiController.RegisterInputHandler(this, true);
		// Unsubscribes after the first call, so registration with the GUI controller happens once.
		LevelTransitionsController.references.LevelStarted -= OnLevelStarted;
	}
	
	void OnGUI() {
		if(keyPressed || unityAwards) {
			unityAwardsWidth = GUI.skin.label.CalcSize(new GUIContent("For Unity Awards 2010 purposes only...")).x;
			ResolutionController.BeginGui();
			// Four black copies, offset one unit around the white copy drawn last, give the text a
			// dark outline; the alpha follows the GUI fade.
			Color c = Color.black;
			c.a = FadeController.guiFadeMultiplier;
			GUI.color = c;
			
			// Moves at 25 units per second between 0 and screenWidth - width - 6, so the rightmost
			// copy, drawn at +6, ends exactly at screenWidth.
			float unityInAwardsX = Mathf.PingPong(Time.time*25, Constants.screenWidth-unityAwardsWidth-6);
			
			Rect rect = 		new Rect(4 + unityInAwardsX, 744, 500, 20);
			GUI.Label(rect, !unityAwards ? Application.loadedLevelName : "For Unity Awards 2010 purposes only...");
			
			Rect rect2 =		new Rect(6 + unityInAwardsX, 744, 500, 20);
			GUI.Label(rect2, !unityAwards ? Application.loadedLevelName : "For Unity Awards 2010 purposes only...");
			
			Rect rect3 =		new Rect(6 + unityInAwardsX, 746, 500, 20);
			GUI.Label(rect3, !unityAwards ? Application.loadedLevelName : "For Unity Awards 2010 purposes only...");
			
			Rect rect4 =		new Rect(4 + unityInAwardsX, 746, 500, 20);
			GUI.Label(rect4, !unityAwards ? Application.loadedLevelName : "For Unity Awards 2010 purposes only...");
			
			c = Color.white;
			c.a = FadeController.guiFadeMultiplier;
			GUI.color = c;
			
			Rect rect5 =		new Rect(5 + unityInAwardsX, 745, 500, 20);
			GUI.Label(rect5, !unityAwards ? Application.loadedLevelName : "For Unity Awards 2010 purposes only...");
			
			ResolutionController.EndGui();
		}
	}
	
	public override bool OnKeyPressed(KeyCode key) {
		// Acts only while cheats are enabled; returning true marks Left Control as handled.
		if(LevelTransitionsController.cheatsEnabled && key == KeyCode.LeftControl) {
			keyPressed = true;
			enabled = true;
			return true;
		}
		return false;
	}
	
	public override bool OnKeyReleased(KeyCode key) {
		if(LevelTransitionsController.cheatsEnabled && key == KeyCode.LeftControl) {
			keyPressed = false;
			enabled = false;
			return true;
		}
		return false;
	}
}
