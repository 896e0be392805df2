/*
 * Opens the options panel as a modal after the base class plays its click sound.
 */
using UnityEngine;

public class MainMenuOptionsButton : MainMenuGUIButton
{
	public override void OnMouseClick()
	{
		base.OnMouseClick();
		LevelTransitionsController.references.guiController.ShowModalPanel(MainMenuController.sOptionsPanelPrefab);
	}
}
