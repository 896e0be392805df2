/*
 * Opens the help panel as a modal after the base click sound.
 */
using UnityEngine;

public class MainMenuHelpButton : MainMenuGUIButton 
{
	public override void OnMouseClick()
	{
		base.OnMouseClick();
		LevelTransitionsController.references.guiController.ShowModalPanel(MainMenuController.sHelpPanelPrefab);
	}
}
