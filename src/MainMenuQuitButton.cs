/*
 * A 3D button that always asks for confirmation before quitting, whether it is clicked or Escape
 * is pressed. It registers with the GUI controller's input handlers in Start and unregisters when
 * the level unloads.
 */
using UnityEngine;

public class MainMenuQuitButton : MainMenuGUI3dButton
{
	protected override void Start()
	{
		base.Start();
		LevelTransitionsController.references.guiController.RegisterInputHandler(this, false);
		LevelTransitionsController.references.LevelUnloading += OnLevelUnloading;
	}

	private void OnLevelUnloading()
	{
		LevelTransitionsController.references.LevelUnloading -= OnLevelUnloading;
		LevelTransitionsController.references.guiController.UnregisterInputHandler(this);
	}

	public override void OnMouseClick()
	{
		LevelTransitionsController.references.levelAudioController.TriggerEvent("Click");

		AreYouSureMessageBox.instance.AreYouSureClosed += AreYouSureResult;
		AreYouSureMessageBox.instance.Ask();
	}

	private void AreYouSureResult(AreYouSureMessageBox.eResult r)
	{
		if (AreYouSureMessageBox.instance.result == AreYouSureMessageBox.eResult.Yes)
		{
			Application.Quit();
		}
	}

	/// <summary>
	/// Escape is consumed by returning true; other keys return false. Neither path checks
	/// askQuestions.
	/// </summary>
	public override bool OnKeyPressed(KeyCode key)
	{
		if (key == KeyCode.Escape)
		{
			AreYouSureMessageBox.instance.AreYouSureClosed += AreYouSureResult;
			AreYouSureMessageBox.instance.Ask();
			return true;
		}

		return false;
	}
}
