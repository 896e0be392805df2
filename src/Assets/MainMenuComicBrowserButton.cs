/*
 * After the base class handles a click, opens the comic browser panel as a modal panel. Start and
 * Update only call the base class.
 */
using UnityEngine;

public class MainMenuComicBrowserButton : MainMenuGUIButton
{
	#region Unity methods

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
	}

	#endregion

	#region event handlers

	public override void OnMouseClick()
	{	
		base.OnMouseClick();
		LevelTransitionsController.references.guiController.ShowModalPanel(MainMenuController.sComicBrowserPanelPrefab);
	}

	#endregion
}
