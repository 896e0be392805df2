/*
 * Starts or resumes the game for the active profile. A click asks for a game mode first when the
 * profile's mode is Unknown. Once comic 16 has been seen, it shows the congratulations box
 * instead. Otherwise it loads the stored scene, replacing an empty one with comic 1. It registers
 * as an input handler on LevelStarted and unregisters on unload. Space toggles the level selector
 * when cheats are on, and rapid 6 presses enable cheats, which OnGUI announces with a growing,
 * fading label.
 */
using UnityEngine;

public class MainMenuStartTheGameButton : MainMenuGUI3dButton
{
	public LevelSelector levelSelector;
	public int devilCounter = 0;
	public float lastTimeDevilFart = 0;

	protected override void Start()
	{
		base.Start();

		LevelTransitionsController.references.LevelStarted += OnLevelStarted;
		LevelTransitionsController.references.LevelUnloading += OnLevelUnloading;
	}

	private void OnLevelStarted(int phaseNumber)
	{
		LevelTransitionsController.references.guiController.RegisterInputHandler(this, false);
	}

	private void OnLevelUnloading()
	{
		LevelTransitionsController.references.guiController.UnregisterInputHandler(this);
		LevelTransitionsController.references.LevelStarted -= OnLevelStarted;
		LevelTransitionsController.references.LevelUnloading -= OnLevelUnloading;
	}

	public override void OnMouseClick()
	{
		LevelTransitionsController.references.levelAudioController.TriggerEvent("Click");

		ProfileDesc activeProfile = ProfilesDatabase.instance.GetActiveProfile();
		if (activeProfile.mode == ProfileDesc.GameMode.Unknown)
		{
			ChooseGameModeBox.instance.ChooseGameModeBoxClosed += OnGameModeChosen;
			ChooseGameModeBox.instance.Ask();
		}
		else
		{
			if(activeProfile.comicsSeen.Contains("comic 16"))
			{
				CongratulationsBox.instance.Ask(true);
				return;
			}

			if (activeProfile.currentScene == "")
			{
				activeProfile.currentScene = "comic 1";
			}

			LevelTransitionsController.references.levelTransitions.LoadLevel(activeProfile.currentScene);
		}
	}

	private void OnGameModeChosen(ChooseGameModeBox.eResult r)
	{
		if (r != ChooseGameModeBox.eResult.Undefined)
		{
			ProfileDesc activeProfile = ProfilesDatabase.instance.GetActiveProfile();
			// Any result other than Relaxed maps to Challange, and the mode is saved before the
			// level loads.
			activeProfile.mode = (r == ChooseGameModeBox.eResult.Relaxed) ? ProfileDesc.GameMode.Relaxed : ProfileDesc.GameMode.Challange;
			ProfilesDatabase.instance.SaveProfiles();

			if (activeProfile.currentScene == "")
			{
				activeProfile.currentScene = "comic 1";
			}

			LevelTransitionsController.references.levelTransitions.LoadLevel(activeProfile.currentScene);
		}
	}

	public override bool OnKeyPressed(KeyCode key)
	{
		if (key == KeyCode.Space && LevelTransitionsController.cheatsEnabled)
		{
			levelSelector.enabled = !levelSelector.enabled;
			return true;
		}

		// Resets the count when 0.2 s or more of real time has passed since the last 6 press, or
		// when cheats are already on. Presses at 0.0, 0.1 and 0.25 s count 0, 1 and 2, so cheats
		// unlock on the third.
		if (!(Time.realtimeSinceStartup - lastTimeDevilFart < 0.2f) || LevelTransitionsController.cheatsEnabled)
		{
			devilCounter = 0;
		}

		if (key == KeyCode.Keypad6 || key == KeyCode.Alpha6)
		{
			if (!LevelTransitionsController.cheatsEnabled)
			{
				if (Time.realtimeSinceStartup - lastTimeDevilFart < 0.2f)
				{
					devilCounter++;
				}

				lastTimeDevilFart = Time.realtimeSinceStartup;
			}
		}

		// Unlocks only when VersionDisplay.instance.unityAwards is false.
		if (devilCounter >= 2)
		{
			if (VersionDisplay.instance.unityAwards == false)
			{
				LevelTransitionsController.cheatsEnabled = true;
				AudioClip devilFart = (AudioClip)Resources.Load("Audio/Vocalisation/15_1_bergen02");
				AudioSource.PlayClipAtPoint(devilFart, Vector3.zero);
			}
		}

		return false;
	}

	private void OnGUI()
	{
		if (LevelTransitionsController.cheatsEnabled)
		{
			Color oldColor = GUI.color;

			Color color = oldColor;
			// Alpha falls from 1 to 0 over 5 s of real time since the last 6 press, while the
			// label scales up by 1 per second around (512, 384).
			color.a = -0.2f * (Time.realtimeSinceStartup - lastTimeDevilFart) + 1f;
			GUI.color = color;

			float scale = Time.realtimeSinceStartup - lastTimeDevilFart;

			Vector2 scaleVec = new Vector2(scale + 1f, scale + 1f);
			Vector2 pivot = new Vector2(512f, 384f);
			GUIUtility.ScaleAroundPivot(scaleVec, pivot);

			Rect rect = new Rect(0f, 0f, Constants.screenWidth, Constants.screenHeight);
			GUI.Label(rect, "Cheats enabled!", LevelTransitionsController.references.guiController.inGameGUISkin.customStyles[47]);

			GUI.color = oldColor;
		}
	}

}
