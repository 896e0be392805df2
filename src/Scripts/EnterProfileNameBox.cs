/*
 * Shows a modal box with a text field for a profile name plus confirm and cancel buttons, and
 * reports the outcome through EnterProfileNameBoxClosed. Ask seeds the field from initialText,
 * registers the box for input, pushes a GUICollider blockade, raises InputHandler.modalsActive and
 * starts the fade-in. AskWithOkOnly does the same but hides the cancel button and ignores Escape.
 * Confirming by button or Enter succeeds only when IsNameOk accepts the text against invalidNames.
 * After the fade-out, Update invokes the subscribers, clears them and invalidNames, and releases
 * the blockade.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnterProfileNameBox : InputHandler
{
	public delegate void EnterProfileNameBoxDelegate (eResult r);
	public event EnterProfileNameBoxDelegate EnterProfileNameBoxClosed;

	public static EnterProfileNameBox instance;
	public GUISkin skin;

	string enterYourNameText;

	/// <summary>
	/// Names that IsNameOk rejects case-insensitively; the list is emptied on every close, so
	/// callers must fill it before each Ask.
	/// </summary>
	public List<string> invalidNames = new List<string>();
	
	public enum eControlState {Invisible, FadingIn, Visible, FadingOut};
	public enum eResult {Undefined, Yes, No};
	public eResult result;

	float controlEventTime;
	eControlState state;
	/// <summary>
	/// When true, only the confirm button is drawn and Escape is ignored.
	/// </summary>
	bool okOnly;
	float guiAlpha;

	/// <summary>
	/// Read once by Ask into enteredText and then cleared, so it applies only to the next call.
	/// </summary>
	public string initialText = "";
	public string enteredText = "";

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
		// The prompt text is fetched once at start, not on each Ask.
		enterYourNameText = LocManager.GetTextBySTRID(97);
	}

	public void Ask()
	{
		Utilities.DebugLog (name + "::Ask()");
		if (skin == null) 
		{
			// Falls back to the GUI controller's in-game skin when none is assigned.
			skin =  LevelTransitionsController.references.guiController.inGameGUISkin; 
		}
		result = eResult.Undefined;
		enteredText = initialText;
		okOnly = false;

		

		LevelTransitionsController.references.guiController.RegisterInputHandler(this, true);
		StartState(eControlState.FadingIn);
		LevelTransitionsController.references.commonAudioController.TriggerEvent("EnterNameShow");

		initialText = "";

		GUICollider.instance.PushBlockade();

		enabled = true;

		InputHandler.modalsActive++;

	}

	public void AskWithOkOnly()
	{
		Ask();

		// Set after Ask, because Ask resets okOnly to false.
		okOnly = true;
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

		case eControlState.Invisible:
			LevelTransitionsController.references.guiController.UnregisterInputHandler(this);

			// The close steps run only once a result is set; while the result is Undefined, the
			// box stays enabled and keeps its blockade.
			if (result != eResult.Undefined)
			{
				if (EnterProfileNameBoxClosed != null)
				{
					EnterProfileNameBoxClosed(result);
				}
				EnterProfileNameBoxClosed = null;
				result = eResult.Undefined;
				enabled = false;

				invalidNames.Clear();
				GUICollider.instance.PopBlockade();
			}

			break;
		}

	}

	/// <summary>
	/// Rejects empty text and any entry of invalidNames that matches after lower-casing, so with
	/// "Guest" listed, "guest" fails.
	/// </summary>
	bool IsNameOk()
	{
		if (enteredText == "")
		{
			return false;
		}
		
		string s = enteredText.ToLower();
		for (int i = 0; i < invalidNames.Count; i++)
		{
			if (s == invalidNames[i].ToLower())
			{
				return false;
			}
		}

		return true;
	}

	void OnGUI()
	{
		ResolutionController.BeginGui();

		GUI.depth = 1;
		Color oldColor = GUI.color;
		Color color = oldColor;
		color.a = guiAlpha;
		GUI.color = color;

		Rect r = new Rect(256, 256, 512, 256);
		GUI.Box(r, @"

" + enterYourNameText, skin.customStyles[31]);

		// A KeyDown carrying either of these characters confirms a valid name and consumes the
		// event before the text field sees it.
		if (Event.current.type == EventType.KeyDown && (Event.current.character == '\n' || Event.current.character == (char) 3))
		{
			if (IsNameOk())
			{
				Event.current.Use();
				result = eResult.Yes;
				StartState(eControlState.FadingOut);
				LevelTransitionsController.references.commonAudioController.TriggerEvent("ButtonClick");
			}
		}

		if (Event.current.type == EventType.KeyDown || Event.current.type == EventType.KeyUp)
		{
			// For Return key events with a valid name, the field is still drawn under the same
			// control name but its returned value is discarded, so the key leaves the text
			// unchanged.
			if (Event.current.keyCode == KeyCode.Return)
			{
				if (IsNameOk())
				{
					Event.current.Use();
					result = eResult.Yes;
					GUI.SetNextControlName("TextBox");
					Rect rt = new Rect(382, 350, 260, 60);
					GUI.TextArea(rt, enteredText, 16, skin.customStyles[30]);
					StartState(eControlState.FadingOut);
					LevelTransitionsController.references.commonAudioController.TriggerEvent("ButtonClick");
				}
			}
			else
			{
				GUI.SetNextControlName("TextBox");
				Rect rt = new Rect(382, 350, 260, 60);
				// The text area caps input at 16 characters.
				enteredText = GUI.TextArea(rt, enteredText, 16, skin.customStyles[30]);
			}
		}
		else
		{
			GUI.SetNextControlName("TextBox");
			Rect rt = new Rect(382, 350, 260, 60);
			enteredText = GUI.TextArea(rt, enteredText, 16, skin.customStyles[30]);
		}

		if (!okOnly)
		{
			Rect r2 = new Rect(408, 420, 64, 64);
			// Confirm acts only when IsNameOk passes; cancel acts unconditionally and reports No.
			if (GUI.Button(r2, new GUIContent(@"", "yes"), skin.customStyles[(int)GUICustomStyles.YES_BTN]) && IsNameOk())
			{
				result = eResult.Yes;
				StartState(eControlState.FadingOut);			
			}
			Rect r3 = new Rect(552, 420, 64, 64);
			if (GUI.Button(r3, new GUIContent(@"", "no"), skin.customStyles[(int)GUICustomStyles.NO_BTN]))
			{
				result = eResult.No; 
				StartState(eControlState.FadingOut);			
			}			
		}
		else
		{
			// With okOnly, the confirm button takes the cancel button's position.
			Rect r3 = new Rect(552, 420, 64, 64);
			if (GUI.Button(r3, new GUIContent(@"", "yes"), skin.customStyles[(int)GUICustomStyles.YES_BTN]) && IsNameOk())
			{
				result = eResult.Yes; 
				StartState(eControlState.FadingOut);			
			}						

		}

		// The colour is restored before the background button, so that button is drawn without the
		// fade alpha.
		GUI.color = oldColor;
		
		Rect r4 = new Rect(0, 0, Constants.screenWidth, Constants.screenHeight);
		// Its result is ignored, so clicking outside the buttons does nothing.
		GUI.Button(r4, @"", skin.customStyles[(int)GUICustomStyles.BG_BTN]);

		if (Event.current.type == EventType.Repaint && oldTooltip != GUI.tooltip && GUI.tooltip != "")
		{
			// Plays once per change of hovered button, with a different second argument for the
			// cancel button.
			LevelTransitionsController.references.commonAudioController.TriggerEvent("ButtonHover", GUI.tooltip == "no" ? 0.7f : 1.5f);
		}

		if (Event.current.type == EventType.MouseUp && oldTooltip != "")
		{
			LevelTransitionsController.references.commonAudioController.TriggerEvent("ButtonClick");
		}

		if (Event.current.type == EventType.Repaint)
			oldTooltip = GUI.tooltip;

		// Refocusing the field on every GUI call keeps typed keys going to it.
		GUI.FocusControl("TextBox");
		Event.current.Use();

		ResolutionController.EndGui();

	}

	string oldTooltip;

	public override bool OnKeyPressed(KeyCode key)
	{
		// Escape cancels with No, except in okOnly mode, where the key is left unhandled.
		if (key == KeyCode.Escape && !okOnly)
		{
			result = eResult.No;
			StartState(eControlState.FadingOut);
			return true;
		}
		return false;
	}

}
