/*
 * Shows a title and every scene name as a button, 20 rows per column and columns 170 px apart. A
 * click loads that scene through the level transitions controller and disables this component.
 * Game input is off while the component is enabled and comes back on in OnDisable.
 */
using UnityEngine;

public class LevelSelector : MonoBehaviour {
	public string[] scenes;
	public string sceneToLoad;
	public GUISkin style;
	
	private int width;
	
	void Start () {
		width = Screen.width;
	}

	void OnEnable()
	{
		LevelTransitionsController.references.TriggerEnableInput (false);
	}

	void OnDisable()
	{
		LevelTransitionsController.references.TriggerEnableInput (true);
	}

	void OnGUI () {
		ResolutionController.BeginGui ();

		Rect rect1 = new Rect(0,0,width,50);
		GUI.Label(rect1,"Jodie Drake and The World in Peril", style.customStyles[8]);
		
		int i = 0;
		foreach (string scene in scenes)
		{
			int column = i / 20;
			int row = i % 20;

			Rect butn = new Rect(column*170,50+row*25, 165,20);

			if(GUI.Button(butn, scene))
			{
				sceneToLoad = scene;
				LevelTransitionsController.references.levelTransitions.LoadLevelAndReturnToMainMenu(sceneToLoad);
				enabled=false;
				return;
			}
			i++;
		}

		ResolutionController.EndGui ();
	}
}
