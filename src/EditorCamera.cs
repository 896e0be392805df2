using UnityEngine;

public class EditorCamera : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
   	//just for convenience and camera localization when we can't see the camera in editor - check the position.
    void OnGUI () {
        // Covers the whole screen on every GUI pass while this component exists. It uses custom
        // style 21 from the in-game skin.
        GUI.Label(new Rect(0,0, Constants.screenWidth, Constants.screenHeight), 
            "Editor Camera Present! Call Sam!", 
            LevelTransitionsController.references.guiController.inGameGUISkin.customStyles[21]);      
    }
}
