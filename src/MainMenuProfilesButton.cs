/*
 * Draws, with immediate-mode GUI, a welcome line showing the active profile's name and a button
 * that opens the profile panel. Start builds the labels from localized strings and centres them.
 * OnActiveProfileChanged rebuilds them when the profile database or MainMenuController reports a
 * new name. Update runs a four-state fade that hides the control while any modal panel is open,
 * and OnGUI draws each label with that alpha times the global GUI fade multiplier. Start's
 * subscriptions are removed when the level unloads.
 */
using UnityEngine;

public class MainMenuProfilesButton : MonoBehaviour 
{
	private enum ControlState
	{
		Invisible,
		FadeIn,
		Visible,
		FadeOut
	}

	private string welcomeText;
	private string clickToChange;

	public TextMesh playerName;
	public string wholeLabel;
	public string welcomeLabel;
	public string playerLabel;
	public GUISkin skin;

	private float welcomeLabelWidth;
	private float separator = 10f;
	private float left;

	private float eventTime;
	public float alpha;
	private float targetAlpha;
	private float startAlpha;
	private float eventDuration;

	public Rect welcomeTextRect = new Rect();

	private ControlState state;

	protected void Start()
	{
		welcomeText = LocManager.GetTextBySTRID(19);
		clickToChange = LocManager.GetTextBySTRID(20);

		ProfileDesc activeProfile = ProfilesDatabase.instance.GetActiveProfile();

		welcomeLabel = welcomeText + " ";
		// Falls back to a fixed name when there is no active profile.
		playerLabel = (null == activeProfile ? "Jodie Drake" : activeProfile.name);
		wholeLabel = welcomeLabel + playerLabel;

		// Width of the welcome part alone, so the name can be drawn right after it.
		welcomeLabelWidth = skin.customStyles[40].CalcSize(new GUIContent(welcomeLabel)).x;

		float wholeLabelWidth = skin.customStyles[40].CalcSize(new GUIContent(wholeLabel)).x;
		// Centres the whole line around x = 250 before OnGUI's 440 offset. A 300-wide line gives
		// left = 100, so the text starts at 540.
		left = 250f - wholeLabelWidth * 0.5f;

		LevelTransitionsController.references.LevelUnloading += OnLevelUnloading;

		ProfilesDatabase.instance.ActiveProfileChanged += OnActiveProfileChanged;
	}

	private void OnLevelUnloading()
	{
		LevelTransitionsController.references.LevelUnloading -= OnLevelUnloading;

		ProfilesDatabase.instance.ActiveProfileChanged -= OnActiveProfileChanged;
	}

	public void OnActiveProfileChanged(string newProfile)
	{
		playerLabel = newProfile;
		wholeLabel = welcomeLabel + playerLabel;

		float wholeLabelWidth = skin.customStyles[40].CalcSize(new GUIContent(wholeLabel)).x;
		left = 250f - wholeLabelWidth * 0.5f;
	}

	void Update()
	{
		switch (state)
		{
			case ControlState.Invisible:
				if (InGameGUI.modalPanelsActive == 0)
				{
					state = ControlState.FadeIn;
					targetAlpha = 1f;
					startAlpha = alpha;
					// A fade takes half a second per unit of alpha change; from 0.4 to 1 it lasts
					// 0.3 s.
					eventDuration = (targetAlpha - startAlpha) * 0.5f;
					eventTime = Time.timeSinceLevelLoad;
				}
				break;

			case ControlState.Visible:
				if (InGameGUI.modalPanelsActive > 0)
				{
					state = ControlState.FadeOut;
					targetAlpha = 0f;
					startAlpha = alpha;
					eventDuration = Mathf.Abs(targetAlpha - startAlpha) * 0.5f;
					eventTime = Time.timeSinceLevelLoad;
				}
				break;

			case ControlState.FadeIn:
				alpha = Mathf.Lerp(startAlpha, targetAlpha, (Time.timeSinceLevelLoad - eventTime) / eventDuration);
				
				// After the duration, alpha is pinned to the end value because the last Lerp frame
				// may stop short.
				if (Time.timeSinceLevelLoad - eventTime >= eventDuration)
				{
					alpha = 1f;
					state = ControlState.Visible;
				}

				break;

			case ControlState.FadeOut:
				alpha = Mathf.Lerp(startAlpha, targetAlpha, (Time.timeSinceLevelLoad - eventTime) / eventDuration);
				
				if (Time.timeSinceLevelLoad - eventTime >= eventDuration)
				{
					alpha = 0f;
					state = ControlState.Invisible;
				}

				break;
		}
	}

	private void OnGUI()
	{
		ResolutionController.BeginGui();

		// shadow
		Color shadowColor = new Color(0f, 0f, 0f, alpha * FadeController.guiFadeMultiplier);
		GUI.color = shadowColor;

		// Shadow copies are drawn 2 units right of and below the text. The name is then drawn
		// again in orange over the cream copy.
		Rect r = new Rect(442f + left, 272f, 500f, 50f);
		GUI.Label(r, welcomeLabel, skin.customStyles[40]);

		Rect r1 = new Rect(442f + left + welcomeLabelWidth + separator, 272f, 500f, 50f);
		GUI.Label(r1, playerLabel, skin.customStyles[40]);

		Color textColor = new Color(0.87f, 0.87f, 0.64f, alpha * FadeController.guiFadeMultiplier);
		GUI.color = textColor;

		Rect r2 = new Rect(440f + left, 270f, 500f, 50f);
		GUI.Label(r2, welcomeLabel, skin.customStyles[40]);

		Rect r3 = new Rect(440f + left + welcomeLabelWidth + separator, 270f, 500f, 50f);
		GUI.Label(r3, playerLabel, skin.customStyles[40]);

		Color orange = new Color(0.97f, 0.3f, 0f, alpha * FadeController.guiFadeMultiplier);
		GUI.color = orange;

		Rect o = new Rect(440f + left + welcomeLabelWidth + separator, 270f, 500f, 50f);
		GUI.Label(o, playerLabel, skin.customStyles[40]);


		Color clickHereShadowColor = new Color(0f, 0f, 0f, alpha * FadeController.guiFadeMultiplier);
		GUI.color = clickHereShadowColor;

		Rect r4 = new Rect(442f, 302f, 500f, 50f);
		GUI.Label(r4, clickToChange, skin.customStyles[41]);

		Color clickHereColor = new Color(0.87f, 0.87f, 0.64f, alpha * FadeController.guiFadeMultiplier);
		GUI.color = clickHereColor;

		Rect r5 = new Rect(440f, 300f, 500f, 50f);

		// The tooltip tag marks hover. Clicks and the white hover overlay are ignored while any
		// modal panel or modal input handler is active.
		if (GUI.Button(r5, new GUIContent(clickToChange, "profile"), skin.customStyles[41]))
		{
			if (InGameGUI.modalPanelsActive == 0 && InputHandler.modalsActive == 0)
			{
				LevelTransitionsController.references.guiController.ShowModalPanel(MainMenuController.sProfilePanelPrefab);
			}
		}

		if (GUI.tooltip == "profile")
		{
			if (InGameGUI.modalPanelsActive == 0 && InputHandler.modalsActive == 0)
			{
				Color clickHereHoverColor = new Color(1f, 1f, 1f, alpha * FadeController.guiFadeMultiplier);
				GUI.color = clickHereHoverColor;

				Rect r6 = new Rect(440f, 300f, 500f, 50f);
				GUI.Label(r6, new GUIContent(clickToChange), skin.customStyles[41]);
			}
		}

		ResolutionController.EndGui();
	}
}
