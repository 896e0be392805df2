/*
 * Shows a modal box with a congratulation message and the active profile's longest hit series, hit
 * accuracy and play time, then calls ClosedEvent once the box has faded away. Ask builds the
 * texts, registers the box for input, pushes a GUICollider blockade and raises
 * InputHandler.modalsActive. Update fades the box in, keeps it visible, fades it out and then
 * undoes those steps. A click anywhere on the full-screen background, or Escape, starts the
 * fade-out.
 */
using System;
using UnityEngine;

public class CongratulationsBox : InputHandler
{
	public delegate void CongratulationsBoxClosedDelegate();
	/// <summary>
	/// A plain delegate field rather than an event, and Update never clears it, so assigned
	/// handlers remain attached for later closes.
	/// </summary>
	public CongratulationsBoxClosedDelegate ClosedEvent;

	public static CongratulationsBox instance;
	public GUISkin skin;

	string congratulationsText, congratulationsInnerText;
	string playTimeText, accuracyText, longestHitsText;

	public enum eControlState {Invisible, FadingIn, Visible, FadingOut};

	float controlEventTime;
	eControlState state;
	float guiAlpha;

	Rect r, r2, r3, r4;

	void StartState(eControlState s)
	{
		controlEventTime = Time.timeSinceLevelLoad;
		state = s;
	}

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		enabled = false;
	}

	public void Ask(bool fromMainMenu)
	{
		congratulationsText = LocManager.GetTextBySTRID(76);
		// fromMainMenu only chooses which inner message string is loaded.
		congratulationsInnerText = LocManager.GetTextBySTRID(fromMainMenu ? 77 : 79);

		playTimeText = LocManager.GetTextBySTRID(57);
		accuracyText = LocManager.GetTextBySTRID(58);
		longestHitsText = LocManager.GetTextBySTRID(59);

		ProfileDesc pd = ProfilesDatabase.instance.GetActiveProfile();

		// Splits playTime in seconds into whole hours, minutes and seconds; 3725 gives 1, 2 and 5,
		// which are appended as 01:02:05.
		int playTimeHours = (int) (pd.playTime / 3600f);
		int playTimeMinutes = (int) ((pd.playTime - playTimeHours * 3600f) / 60f);
		int playTimeSeconds = (int) (pd.playTime - playTimeHours * 3600f - playTimeMinutes * 60f);
		playTimeText += String.Format("{0:00}", playTimeHours) + ":" + String.Format("{0:00}", playTimeMinutes) + ":" + String.Format("{0:00}", playTimeSeconds);

		// With no hits and no failures, accuracy counts as 1; otherwise it is hits over all
		// attempts, so 3 hits and 1 failure give 0.75, which the percent format shows as 75%.
		float hitReliability = pd.hits + pd.failures != 0 ? (float) pd.hits / ((float) pd.hits + (float) pd.failures) : 1.0f; 
		accuracyText += String.Format ("{0:0%}", hitReliability);

		longestHitsText += pd.longestHitSeries;

		LevelTransitionsController.references.guiController.RegisterInputHandler(this, true);
		StartState(eControlState.FadingIn);
		enabled = true;
		GUICollider.instance.PushBlockade();

		// Balanced by the decrement in Update when the fade-out ends.
		InputHandler.modalsActive++;
	}

	void Update ()
	{
		switch (state)
		{
		case eControlState.FadingIn:
			// The factor reaches 1 after a third of a second; alpha snaps to 1 once it passes 0.9.
			guiAlpha = Mathf.Lerp(0f, 1f, (Time.timeSinceLevelLoad - controlEventTime) * 3f);
			if (guiAlpha > .9f)
			{
				guiAlpha = 1f;
				StartState(eControlState.Visible);
			}
			break;

		case eControlState.FadingOut:
			guiAlpha = Mathf.Lerp(1f, 0f, (Time.timeSinceLevelLoad - controlEventTime) * 3f);
			if (guiAlpha < .1f)
			{
				guiAlpha = 0f;
				StartState(eControlState.Invisible);

				InputHandler.modalsActive--;
			}
			break;

		// Unregisters the box, disables it and pops the blockade before calling ClosedEvent, so a
		// handler that calls Ask again starts from a closed box.
		case eControlState.Invisible:
			LevelTransitionsController.references.guiController.UnregisterInputHandler(this);
			enabled = false;

			GUICollider.instance.PopBlockade();

			if (ClosedEvent != null)
			{
				ClosedEvent();
			}
			break;

		}
	}

	string oldTooltip;

	void OnGUI()
	{
		ResolutionController.BeginGui();

		GUI.depth = 1;
		Color oldColor = GUI.color;
		Color color = oldColor;
		color.a = guiAlpha;
		GUI.color = color;

		r = new Rect(512 - 256, 256, 512, 256);
		GUI.Box(r, congratulationsText + @"

", skin.customStyles[45]);

		r2 = new Rect(512 - 256, 256 + 240, 512, 100);
		GUI.Label (r2, congratulationsInnerText, skin.customStyles[46]);
		
		r3 = new Rect(512 - 256, 256 + 400, 512, 100);
		GUI.Label (r3, longestHitsText + @"
" + accuracyText + @"
" + playTimeText, skin.customStyles[51])
;
		r4 = new Rect(0, 0, Constants.screenWidth, Constants.screenHeight);
		// The background button covers the whole screen, so any click there closes the box.
		if (GUI.Button(r4, @"", skin.customStyles[(int)GUICustomStyles.BG_BTN]))
		{
			StartState(eControlState.FadingOut);	
		}		
	
		GUI.color = oldColor;

		if (Event.current.type == EventType.Repaint && oldTooltip != GUI.tooltip && GUI.tooltip != "")
		{
			LevelTransitionsController.references.commonAudioController.TriggerEvent("ButtonHover");
		}

		if (Event.current.type == EventType.MouseUp && oldTooltip != "")
		{
			LevelTransitionsController.references.commonAudioController.TriggerEvent("ButtonClick");
		}

		if (Event.current.type == EventType.Repaint)
			oldTooltip = GUI.tooltip;

		Event.current.Use();

		ResolutionController.EndGui();

	}

	public override bool OnKeyPressed(KeyCode key)
	{
		if (key == KeyCode.Escape)
		{
			// Escape also fades out; no result is recorded by this box.
			StartState(eControlState.FadingOut);
			return true;
		}
		return false;
	}


}
