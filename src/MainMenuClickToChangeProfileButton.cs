/*
 * After the base class handles a click, opens the profile panel as a modal panel.
 */
using UnityEngine;

public class MainMenuClickToChangeProfileButton : MainMenuGUIButton
{
	#region event handlers
	
	public override void OnMouseClick()
	{
		base.OnMouseClick();



		LevelTransitionsController.references.guiController.ShowModalPanel(MainMenuController.sProfilePanelPrefab);
	}
	
	#endregion	
}
