/*
 * Drives a 3D menu button. Hover enter and exit retarget a glow fade, with a pitched hover sound,
 * and Update writes that fade each frame to the glow material's _Alpha. A click plays a sound and
 * acts by behavior: it opens panels through the statics set by MainMenuController, quits (after
 * confirmation when askQuestions is set) or returns to the main menu.
 */
using UnityEngine;

public class MainMenuGUI3dButton : InputHandler 
{
	public enum eBehavior
	{
		StartGame,
		Comics,
		Help,
		Options,
		Exit,
		ReturnToMainMenu	// this is not used in main menu, but IS used when the button is triggered in game
	};

	public bool askQuestions = true;
	public MeshRenderer	glowRenderer;
	public eBehavior behavior = eBehavior.StartGame;

	private float hoverStartTime;
	private float currentFactor;
	private float initialFactor;
	private float targetFactor;
	private float hoverDuration;

	// Use this for initialization
	protected virtual void Start()
	{
	}

	/// <summary>
	/// Restarts the fade from the current glow value, so reversing mid-fade continues smoothly. The
	/// duration is half the distance to travel with a 0.1 floor: from 0.4 to 1 gives 0.6 * 0.5 =
	/// 0.3 s, a full fade 0.5 s.
	/// </summary>
	private void Hover(bool hover)
	{
		initialFactor = currentFactor;
		targetFactor = (true == hover) ? 1f : 0f;
		hoverDuration = Mathf.Max(0.1f, Mathf.Abs(targetFactor - initialFactor)) * 0.5f;
		hoverStartTime = Time.timeSinceLevelLoad;

		if (true == hover)
		{
			float hoverPitch = 1;

			// Help and ReturnToMainMenu keep the default pitch of 1.
			switch (behavior)
			{
				case eBehavior.Comics:
					hoverPitch = 1.2f;
				break;
				case eBehavior.Exit:
					hoverPitch = 0.7f;
				break;
				case eBehavior.Options:
					hoverPitch = 1.2f;
				break;
				case eBehavior.StartGame:
					hoverPitch = 1.5f;
				break;

				default:
				break;
			}

			LevelTransitionsController.references.levelAudioController.TriggerEvent("Hover", hoverPitch);
		}
	}

	void Update()
	{
		// Once the duration has passed, currentFactor keeps its last interpolated value rather
		// than snapping to the target.
		if ((Time.timeSinceLevelLoad - hoverStartTime) < hoverDuration)
		{
			currentFactor = Mathf.Lerp(initialFactor, targetFactor, (Time.timeSinceLevelLoad - hoverStartTime) / hoverDuration);
		}

		glowRenderer.material.SetFloat("_Alpha", currentFactor);
	}

	public void OnMouseEnter()
	{
		// Ignores hover during the first second after the level loads.
		if (Time.timeSinceLevelLoad < 1f)
		{
			return;
		}

		Utilities.DebugLog("OnMouseEnter");
		Hover(true);
	}

	public void OnMouseExit()
	{
		if (Time.timeSinceLevelLoad < 1f)
		{
			return;
		}

		Utilities.DebugLog("OnMouseExit");

		Hover(false);
	}

	public override void OnMouseClick()
	{
		base.OnMouseClick();

		LevelTransitionsController.references.levelAudioController.TriggerEvent("Click");

		switch (behavior)
		{
			// StartGame does nothing here; MainMenuStartTheGameButton overrides the click.
			case eBehavior.StartGame:
			break;

			case eBehavior.Comics:
				LevelTransitionsController.references.guiController.ShowModalPanel(MainMenuController.sComicBrowserPanelPrefab);
			break;
				
			case eBehavior.Help:
				LevelTransitionsController.references.guiController.ShowModalPanel(MainMenuController.sHelpPanelPrefab);
			break;
				
			case eBehavior.Options:
				LevelTransitionsController.references.guiController.ShowModalPanel(MainMenuController.sOptionsPanelPrefab);
			break;
				
			case eBehavior.Exit:

				if (true == askQuestions)
				{
					AreYouSureMessageBox.instance.AreYouSureClosed += AreYouSureResult;
					AreYouSureMessageBox.instance.Ask();
				}
				else
				{
					Application.Quit();
				}

			break;

			case eBehavior.ReturnToMainMenu:
				LevelTransitionsController.references.levelTransitions.ReturnToMainMenu();
			break;
		}
	}

	private void AreYouSureResult(AreYouSureMessageBox.eResult r)
	{
		if (AreYouSureMessageBox.instance.result == AreYouSureMessageBox.eResult.Yes)
		{
			Application.Quit();
		}
	}
}
