/*
 * Shows a modal box that fades in, offers two game-mode buttons with hover descriptions, and
 * reports the choice through ChooseGameModeBoxClosed. Ask loads the localized texts, registers the
 * box as an input handler, pushes a GUICollider blockade, raises InputHandler.modalsActive and
 * enables the component. Update then runs a fade-in, visible, fade-out, invisible cycle timed from
 * controlEventTime. A button click, or Escape in OnKeyPressed, starts the fade-out. The invisible
 * step undoes what Ask set up, invokes the subscribers and disables the component again.
 */
using UnityEngine;

public class ChooseGameModeBox : InputHandler
{
	public delegate void ChooseGameModeBoxClosedDelegate (eResult r);
	public event ChooseGameModeBoxClosedDelegate ChooseGameModeBoxClosed;

	public static ChooseGameModeBox instance;
	public GUISkin skin;

	string chooseGameModeText, relaxedText, challangeText;
	string relaxedDescriptionText, normalDescriptionText;

	public enum eControlState {Invisible, FadingIn, Visible, FadingOut};
	public enum eResult {Undefined, Relaxed, Challange};
	public eResult result;

	/// <summary>
	/// Time.timeSinceLevelLoad at the moment the current state began; both fades measure elapsed
	/// time from it.
	/// </summary>
	float controlEventTime;
	eControlState state;
	/// <summary>
	/// Opacity applied to GUI.color in OnGUI, between 0 and 1.
	/// </summary>
	float guiAlpha;

	Rect r, r2, r3, r4;

	/// <summary>
	/// Every state change goes through here, so the fade timer restarts with it.
	/// </summary>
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
		// Stays disabled, so neither Update nor OnGUI runs, until Ask enables it.
		enabled = false;
	}

	public void Ask()
	{
		result = eResult.Undefined;

		chooseGameModeText = LocManager.GetTextBySTRID(85);
		relaxedText = LocManager.GetTextBySTRID(86);
		challangeText = LocManager.GetTextBySTRID(87);
		relaxedDescriptionText = LocManager.GetTextBySTRID(99);
		normalDescriptionText = LocManager.GetTextBySTRID(98);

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
			// Mathf.Lerp clamps its factor, which reaches 1 a third of a second after the state
			// starts; at 0.2 s alpha is 0.6, and once it passes 0.9 (after 0.3 s) it snaps to 1.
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

				// Runs once per close, because the state leaves FadingOut in the same step.
				InputHandler.modalsActive--;
			}
			break;

		// Reached on the frame after the fade-out ends. The callback sees the chosen result before
		// it is reset, and subscribers are dropped afterwards, so each Ask needs a fresh
		// subscription.
		case eControlState.Invisible:
			LevelTransitionsController.references.guiController.UnregisterInputHandler(this);

			if (ChooseGameModeBoxClosed != null)
			{
				ChooseGameModeBoxClosed(result);
			}
			ChooseGameModeBoxClosed = null;
			result = eResult.Undefined;
			enabled = false;

			GUICollider.instance.PopBlockade();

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

		r = new Rect(512 - 128, 256, 256, 256);
		GUI.Box(r, chooseGameModeText + @"

", skin.customStyles[38]);

		// Button width is the measured label width plus 10; the tooltip string tags which button
		// the mouse is over.
		r2 = new Rect(256 + 64, 400, skin.customStyles[12].CalcSize(new GUIContent (relaxedText)).x + 10, 64);
		if (GUI.Button(r2, new GUIContent(relaxedText, "relaxed"), skin.customStyles[12]))
		{
			result = eResult.Relaxed; 
			StartState(eControlState.FadingOut);			
		}
		r3 = new Rect(Constants.screenWidth / 2 + 32, 400, skin.customStyles[12].CalcSize(new GUIContent (challangeText)).x + 10, 64);
		if (GUI.Button(r3, new GUIContent(challangeText, "challange"), skin.customStyles[12]))
		{
			result = eResult.Challange; 
			StartState(eControlState.FadingOut);			
		}

		// Any non-empty tooltip shows the relaxed description unless it is the "challange" tag.
		if (GUI.tooltip != "")
		{
			string tooltip = relaxedDescriptionText;
			if (GUI.tooltip == "challange")
				tooltip = normalDescriptionText;

			Vector2 v = skin.customStyles[49].CalcSize(new GUIContent (tooltip));
			// Converts the bottom-up mouse position into GUI coordinates, placing the text 35
			// units right of and 15 below the pointer, with 30 units of padding added to the
			// measured size.
			Rect tooltipRect = new Rect((Input.mousePosition.x - ResolutionController.gameViewport.x + 35f) / ResolutionController.guiScaleFactor.x, 
				ResolutionController.guiHeight - Input.mousePosition.y + 15f - ResolutionController.gameViewport.y,
				v.x + 30f, v.y + 30f);

			PrintOutlineString (tooltipRect,tooltip, skin.customStyles[49]);

		}

		r4 = new Rect(0, 0, Constants.screenWidth, Constants.screenHeight);
		// Full-screen button behind the box; its result is ignored, so clicking outside the two
		// buttons does nothing.
		GUI.Button(r4, @"", skin.customStyles[(int)GUICustomStyles.BG_BTN]);

		GUI.color = oldColor;

		// The tooltip is compared and stored only on Repaint, so the hover sound plays once when
		// the hovered button changes; the second argument differs per button.
		if (Event.current.type == EventType.Repaint && oldTooltip != GUI.tooltip && GUI.tooltip != "")
		{
			LevelTransitionsController.references.commonAudioController.TriggerEvent("ButtonHover", GUI.tooltip == "challange" ? 0.7f : 1.5f);
		}

		if (Event.current.type == EventType.MouseUp && oldTooltip != "")
		{
			LevelTransitionsController.references.commonAudioController.TriggerEvent("ButtonClick");
		}

		if (Event.current.type == EventType.Repaint)
			oldTooltip = GUI.tooltip;

		// Marks every event as used, so later GUI code this frame sees it as consumed.
		Event.current.Use();

		ResolutionController.EndGui();

	}

	/// <summary>
	/// Draws the text in black at six one-unit offsets, skipping the three where x equals y, then
	/// draws it in white on top, and finally restores GUI.color.
	/// </summary>
	void PrintOutlineString(Rect rect, string text, GUIStyle style)
	{
		Color oldColor = GUI.color;
		Color color;
		color = Color.black;
		GUI.color = color;
		int size = 1;

		// print outline
		for (int x = -1; x <= 1; ++x)
		{
			for (int y = -1; y <= 1; ++y)
			{
				if (x != y)
				{
					Rect rec = new Rect(rect.x - 0.5f + x * size, rect.y - 0.5f + y * size, rect.width, rect.height);
					GUI.Label(rec, text, style);
				}
			}
		}

		color = Color.white;
		GUI.color = color;
		Rect r = new Rect(rect.x, rect.y, rect.width, rect.height);
		GUI.Label(r, text, style);

		GUI.color = oldColor;
	}

	public override bool OnKeyPressed(KeyCode key)
	{
		if (key == KeyCode.Escape)
		{
			// Escape closes with Undefined, so subscribers receive no mode.
			result = eResult.Undefined;
			StartState(eControlState.FadingOut);
			return true;
		}
		return false;
	}


}
