/*
 * A clickable map destination that is hidden when its level already has saved progress and
 * otherwise pulses its glow. A click disables every target, then passes this target's waypoints
 * and place name to the travel controller. It also sets the intro's level to load and completes
 * the current phase.
 */
using UnityEngine;

public class WorldMapTravelTargetController : InputHandler
{
	public WorldMapTravelController.Waypoint[] waypoints;
	public WorldMapTravelController travelController;
	public MeshRenderer icon;
	public MeshRenderer glow;
	public LocObject placeName;
	public string levelToLoad;
	
	void Start()
	{
		// Deactivate after saving progress in a level
		if (ProfilesDatabase.instance.IsSceneSavedInProgress(levelToLoad.ToLower()))
		{
			// Progress is looked up by the lower-cased level name; the whole hierarchy is
			// deactivated.
			gameObject.SetActiveRecursively(false);
		}
	}
	
	public override void OnMouseClick()
	{
		if (!enabled)
			return;
			
		{
			// Every target is disabled so that only one destination can be picked.
			Component[] comps = (Component[])FindObjectsOfType(typeof(WorldMapTravelTargetController));
		
			foreach (Component c in comps)
			{
				WorldMapTravelTargetController target = c as WorldMapTravelTargetController;
				
				target.Disable();
			}
		}
	
		travelController.waypoints = waypoints;
		travelController.overlayTexts = new LocObject[] {placeName};
		
		LevelController controller = LevelTransitionsController.references.levelController;
		IntroController introController = controller as IntroController;
		introController.levelToLoadOnCompletion = levelToLoad;
		
		LevelTransitionsController.references.calculator.CompletePhase();
	}
	
	void Disable()
	{
		if (glow != null)
			glow.material.SetFloat("_Alpha", 0);
			
		enabled = false;
	}
	
	void Update()
	{
		if (glow != null)
			glow.material.SetFloat("_Alpha", Mathf.Sin(Time.timeSinceLevelLoad*5)*0.5f+0.5f);
	}
}
