/*
 * Runs a scripted, localized conversation as an overlay: TriggerDialogCoroutine blocks game input
 * and logic, word-wraps every entry, fades the panel in, then plays the entries one by one. Each
 * entry types out over time through WaitCoroutine and then waits for a skip request from the Skip
 * button or Escape. Avatar slide coroutines and SetupAnimations share the avatar and animation
 * arrays that OnGUI draws each frame. When all entries are done, the panel fades out, input and
 * logic resume, and any chained onEndDialog dialog starts.
 */
using System;
using UnityEngine;
using System.Collections;

public class InGameDialogController : InputHandler, ILocalizedBehaviour
{
	/// <summary>
	/// Values start at 10 because they double as string IDs for the localized speaker name, and
	/// ToString() is matched against avatar image names.
	/// </summary>
	public enum eActorName : int {Jodie = 10, Robin, Bergen}
	
	public enum eDock {Right, Left}

	[System.Serializable]
	public class Animation
	{
		public Texture2D animTexture;
		public Vector2 position;
		public float interval;
		public float duration;
		public float randomness;
		public bool enabled;
		
		private float lastTimeAnimated;
		private float currentDuration;
		private float currentInterval;
	
		/// <summary>
		/// Draws the texture only inside a window that opens currentInterval seconds after the last
		/// reset and lasts currentDuration. Once the window has passed, it draws nothing and picks
		/// new randomized timings. Both timings start at zero, so the first call after load only
		/// resets.
		/// </summary>
		public void Animate()
		{
			if(Time.timeSinceLevelLoad - lastTimeAnimated > currentInterval && 
				Time.timeSinceLevelLoad - lastTimeAnimated < currentInterval + currentDuration)
			{
				Rect r = new Rect(position.x, position.y, animTexture.width, animTexture.height);
				GUI.DrawTexture(r, animTexture);
			}
			else if(Time.timeSinceLevelLoad - lastTimeAnimated > currentInterval + currentDuration)
			{
				// Spreads the value by ±randomness/2 around the base; for example, interval 4,
				// randomness 0.5 and Random.value 1 give 4 + 0.5·4·0.5 = 5.
				currentInterval = interval + (UnityEngine.Random.value - .5f) * interval * randomness;
				currentDuration = duration + (UnityEngine.Random.value - .5f) * duration * randomness;
				lastTimeAnimated = Time.timeSinceLevelLoad;
			}
		}
	}
	
	[System.Serializable]
	public class Actor
	{
		public Texture2D image;
	}
	
	[System.Serializable]
	public class DialogEntry
	{
		public Actor leftActor;
		public Actor rightActor;
	
		public eActorName speakerName;
		public LocObject text;
		// Duration in seconds
		public float duration;
	}
	
	/// <summary>
	/// Bundles both arguments because the string form of StartCoroutine passes a single object.
	/// </summary>
	public class AvatarParams
	{
		public Actor actor;
		public eDock whereToDock;
	}
	
	public GUISkin skin;
	public int guiDepth;
	/// <summary>
	/// Index 0 is the left dock and index 1 the right. A null texture means that side is not drawn.
	/// </summary>
	Rect[] avatarRect = new Rect[2];
	Texture2D[] avatarTexture = new Texture2D[2];

	public int storyPhase;
	public bool phoneCall;
	public InGameDialogController onEndDialog;
	/// <summary>
	/// Slots 0–1 belong to the left actor and 2–3 to the right, as OnGUI's i/2 colour lookup and
	/// the slot clearing in ShowAvatar and HideAvatar show. Slots 1 and 3 are switched on by who is
	/// speaking.
	/// </summary>
	public Animation[] animations;
	
	public DialogEntry[] dialogEntries;
	/// <summary>
	/// Set by the Skip button (outside fades) or Escape. The first request finishes typing and a
	/// second one advances.
	/// </summary>
	private bool skipRequest = false;
	private float timePassedSinceEntryStarted = 0;
	
	public static int STRID_LABEL_SKIP = 2;
	
	private string textDisplayed;

	private int spaceIndex;
	
	private Color[] speakerColors = new Color[2];
	
	private DialogEntry entry;
	private string speakerName;
	
	private bool fading = false;

	/// <summary>
	/// Wrapped text of the current entry, without the speaker prefix.
	/// </summary>
	private string activeEntry;

	/// <summary>
	/// Panel opacity driven by FadeInGameDialog and applied in OnGUI.
	/// </summary>
	private float alpha;
	private Rect r = new Rect(Constants.INCBOBBLE_TEXTCHAT_LEFT, Constants.INCBOBBLE_TEXTCHAT_TOP, Constants.INCBOBBLE_TEXTCHAT_WIDTH, Constants.INCBOBBLE_TEXTCHAT_HEIGHT);
	private Rect r2 = new Rect(Constants.INCBOBBLE_TEXTCHAT_SKIP_LEFT, Constants.INCBOBBLE_TEXTCHAT_SKIP_TOP, Constants.INCBOBBLE_TEXTCHAT_SKIP_WIDTH, Constants.INCBOBBLE_TEXTCHAT_SKIP_HEIGHT);

	/// <summary>
	/// Cursor for NextLocObject, kept separate from the playback index.
	/// </summary>
	private int counter;

	/// <summary>
	/// Advances the typing clock each frame until all characters are shown or a skip arrives, then
	/// forces the full text.
	/// </summary>
	IEnumerator WaitCoroutine(float numberOfSeconds)
	{
		while(true)
		{
			// reset timeout timer
			timePassedSinceEntryStarted = 0f;
			
			while(!skipRequest)
			{
				timePassedSinceEntryStarted += Time.deltaTime;
				
				if(GetNumberCharactersDisplayed() < activeEntry.Length)
				{
					CreateDisplayedText();
					yield return 0;
				}
				else
				{
					break;
				}
			}
			
			// Any value large enough to make GetNumberCharactersDisplayed return the full length.
			timePassedSinceEntryStarted = 1000000;
			CreateDisplayedText();
			// Consumes the request so ClickToProceed waits for a fresh one.
			skipRequest = false;
			
			yield break;
		}
	}

	IEnumerator ClickToProceed()
	{
		while(!skipRequest)
		{
			yield return 0;
		}
		skipRequest = false;
	}
	
	void Awake()
	{
		// Keeps OnGUI from drawing until a dialog is triggered.
		this.enabled = false;
	}
	
	private int GetNumberCharactersDisplayed()
	{
		// Reveals 30 characters per second, capped at the text length; after 0.5 s, 15 characters
		// show.
		return Mathf.Min(activeEntry.Length, (int)(timePassedSinceEntryStarted * 30));
	}
	
	private void CreateDisplayedText()
	{
		string currentText = activeEntry.Substring(0, GetNumberCharactersDisplayed());

		textDisplayed = speakerName + ": " + currentText;
	}

	/// <summary>
	/// Wraps text by testing each prefix that ends at a space, with the speaker label in front.
	/// When a prefix is wider than the screen, the space before its last word becomes a newline.
	/// For "a bb ccc", the prefix "a bb" is measured first, and the space after "a" is replaced if
	/// it overflows.
	/// </summary>
	string PreprocessEntry (string entry, string speaker)
	{
		int startIndex = entry.IndexOf(" ", 0);
		int index = startIndex;
		while(startIndex < entry.Length && startIndex != -1)
		{
			int auxStart = index;
			index = entry.IndexOf(" ", index + 1);
			
			if(index == -1)
				index = entry.Length;

			string wordsInOneLine = speaker + ": " + entry.Substring(0, index);

			var lineWidth = skin.customStyles[18].CalcSize(new GUIContent(wordsInOneLine)).x;

			if(lineWidth > Constants.screenWidth)
			{
				entry = entry.Remove(auxStart, 1);
				entry = entry.Insert(auxStart, "\n");
			}

			startIndex = index;
		}

		return entry ;
	}

	void SetupAnimations()
	{
		// The speaker is found by a case-insensitive match of the actor enum name inside an avatar
		// image name. The speaker is tinted white, the other side gray, and only the speaker's
		// slot-1 or slot-3 animation is enabled. If neither side matches, the previous state
		// stays.
		if(entry.rightActor.image != null && entry.rightActor.image.name.ToLower().Contains(entry.speakerName.ToString().ToLower()))
		{
			if(animations[1] != null)
				animations[1].enabled = false;
			
			if(animations[3] != null)
				animations[3].enabled = true;
			
			speakerColors[0] = Color.gray;
			speakerColors[1] = Color.white;
		}
		else if(entry.leftActor.image != null && entry.leftActor.image.name.ToLower().Contains(entry.speakerName.ToString().ToLower()))
		{
			if(animations[1] != null)
				animations[1].enabled = true;
			
			if(animations[3] != null)
				animations[3].enabled = false;
			
			speakerColors[0] = Color.white;
			speakerColors[1] = Color.gray;
		}
	}
	
	/// <summary>
	/// Wraps all entries before the fade so the wrapping cost is not paid during playback.
	/// </summary>
	public IEnumerator TriggerDialogCoroutine ()
	{
		// Loop and display each dialog entry
		
		LevelTransitionsController.references.TriggerEnableInput(false);
		LevelTransitionsController.references.TriggerLogicPause(true);
		
		if(phoneCall)
		{
			LevelTransitionsController.references.commonAudioController.TriggerEvent("PhoneCall");
		}
		
		if(skin == null)
		{
			skin = LevelTransitionsController.references.guiController.inGameGUISkin;
		}
		
		Utilities.DebugLog("Triggering dialogue " + this.name);
		string[] preprocessedEntries = new string[dialogEntries.Length];
		for(int i = 0; i < dialogEntries.Length; i++)
		{
			string speaker = LocManager.GetTextBySTRID((int)dialogEntries[i].speakerName);
			string textDialogue = dialogEntries[i].text.GetString();
			preprocessedEntries[i] = PreprocessEntry(textDialogue, speaker);
		}

		this.enabled = true;
		
		yield return StartCoroutine("FadeInGameDialog", true);
		
		// Tracks which docks are visible. A side slides in when it first gets an image and slides
		// out when its image disappears.
		bool[] shown = new bool[2] {false, false};
		// The looping sound plays only while text is typing and is paused during the wait for a
		// click.
		LoopedSound ls = this.gameObject.AddComponent(typeof(LoopedSound)) as LoopedSound;
		ls.Play(LevelTransitionsController.references.commonAudioController.eventsTable[10].audioClips[0]);
		for(int entryIndex = 0; entryIndex < dialogEntries.Length; ++entryIndex)
		{
			entry = dialogEntries[entryIndex];

			if(!shown[0] && entry.leftActor.image != null)
			{
				AvatarParams aux = new AvatarParams();
				aux.whereToDock = eDock.Left;
				aux.actor = entry.leftActor;
				StartCoroutine("ShowAvatar", aux);
				shown[0] = true;
			}
			else if(shown[0] && entry.leftActor.image == null)
			{
				AvatarParams aux = new AvatarParams();
				aux.whereToDock = eDock.Left;
				aux.actor = entry.leftActor;
				StartCoroutine("HideAvatar", aux);
				shown[0] = false;
			}
			
			if(!shown[1] && entry.rightActor.image != null)
			{
				AvatarParams aux = new AvatarParams();
				aux.whereToDock = eDock.Right;
				aux.actor = entry.rightActor;
				StartCoroutine("ShowAvatar", aux);
				shown[1] = true;
			}

			else if(shown[1] && entry.rightActor.image == null)
			{
				AvatarParams aux = new AvatarParams();
				aux.whereToDock = eDock.Right;
				aux.actor = entry.rightActor;
				StartCoroutine("HideAvatar", aux);
				shown[1] = false;
			}

			speakerName = LocManager.GetTextBySTRID((int)entry.speakerName);
			activeEntry = preprocessedEntries[entryIndex];
			
			SetupAnimations();

			// waiting part
			ls.Resume();
			yield return StartCoroutine(WaitCoroutine(entry.duration));
			ls.Pause();
			
			yield return StartCoroutine(ClickToProceed());

			// Peeks at whether this is the last entry so both avatars slide out before the fade.
			// The index is restored immediately after.
			if(++entryIndex == dialogEntries.Length)
			{
				if(shown[0] && entry.leftActor.image)
				{
					AvatarParams aux = new AvatarParams();
					aux.whereToDock = eDock.Left;
					aux.actor = entry.leftActor;
					StartCoroutine("HideAvatar", aux);
					shown[0] = false;
				}
				
				if(shown[1] && entry.rightActor.image)
				{
					AvatarParams aux = new AvatarParams();
					aux.whereToDock = eDock.Right;
					aux.actor = entry.rightActor;
					StartCoroutine("HideAvatar", aux);
					shown[1] = false;
				}
			}
			--entryIndex;
		}
		ls.Stop();
		
		yield return StartCoroutine("FadeInGameDialog", false);
		
		this.enabled = false;
		
		LevelTransitionsController.references.TriggerLogicPause(false);
		LevelTransitionsController.references.TriggerEnableInput(true);
		
		if(onEndDialog != null)
		{
			// Chains the follow-up dialog after input has been re-enabled; it disables input again
			// itself.
			yield return StartCoroutine(onEndDialog.TriggerDialogCoroutine());
		}
	}
	
	public IEnumerator ShowAvatar(AvatarParams avatarParams)
	{
		int actorIndex = (avatarParams.whereToDock == eDock.Left) ? 0 : 1;
		// Places the avatar bottom-aligned using its image size; only x is animated.
		avatarRect[actorIndex] = new Rect(0, Constants.screenHeight - avatarParams.actor.image.height, avatarParams.actor.image.width, avatarParams.actor.image.height);

		float initial;
		float final;
		if(avatarParams.whereToDock == eDock.Right)
		{
			initial = Constants.screenWidth;
			final = Constants.screenWidth - avatarRect[actorIndex].width;
			// Clears this side's animation slots so stale overlays are not drawn while it moves.
			animations[2] = null;
			animations[3] = null;
		}
		else
		{
			final = 0;
			initial = -avatarRect[actorIndex].width;
			animations[0] = null;
			animations[1] = null;
		}
		
		FactorComponent fc = new FactorComponent(0.5f);
		
		float cur;
		while(fc.DoLoop(Time.deltaTime))
		{
			cur = Mathf.Lerp(initial, final, fc.GetFactorValue());
			avatarRect[actorIndex].x = cur;
			yield return 0;
		}
		// Snaps to the exact end position and only then shows the texture for the colour setup.
		avatarRect[actorIndex].x = final;
		avatarTexture[actorIndex] = avatarParams.actor.image;
		SetupAnimations();
		yield break;
	}

	public IEnumerator HideAvatar(AvatarParams avatarParams)
	{
		int actorIndex = (avatarParams.whereToDock == eDock.Left) ? 0 : 1;
		
		float initial;
		float final;
		if(avatarParams.whereToDock == eDock.Right)
		{
			initial = Constants.screenWidth;
			final = Constants.screenWidth - avatarRect[actorIndex].width;
			animations[2] = null;
			animations[3] = null;
		}
		else
		{
			final = 0;
			initial = -avatarRect[actorIndex].width;
			animations[0] = null;
			animations[1] = null;
		}
		
		FactorComponent fc = new FactorComponent(0.5f);
		
		float cur = 0f;
		while(fc.DoLoop(Time.deltaTime))
		{
			// Runs the same path as ShowAvatar in reverse, from the docked position back off
			// screen.
			cur = Mathf.Lerp(final, initial, fc.GetFactorValue());
			avatarRect[actorIndex].x = cur;
			yield return 0;
		}
		avatarRect[actorIndex].x = initial;
		avatarTexture[actorIndex] = null;
		SetupAnimations();
		yield return 0;
	}

	public enum eBehaviour
	{
		Show,
		ShowAndHide,
		Stay,
		Hide
	}
	
	public IEnumerator FadeInGameDialog(bool show)
	{
		fading = true;

		FactorComponent fc = new FactorComponent(0.5f);
		
		while(fc.DoLoop(Time.deltaTime))
		{
			alpha = !show ? 1 - fc.GetFactorValue() : fc.GetFactorValue();
			yield return 0;
		}
		alpha = !show ? 0 : 1;
		fading = false;
		// Input is captured only once fully shown and released once fully hidden.
		if(show)
			LevelTransitionsController.references.guiController.RegisterInputHandler(this, true);
		else
			LevelTransitionsController.references.guiController.UnregisterInputHandler(this);
		yield break;
	}
	
	void OnGUI()
	{
		ResolutionController.BeginGui();
		GUI.depth = guiDepth;
		Color c = GUI.color;
		// Saves the incoming GUI alpha so it can be restored for later GUI calls.
		float alpha = c.a;
		c.a = this.alpha;
		GUI.color = c;

		for(int i = 0; i < avatarRect.Length; i++)
		{
			if(avatarTexture[i] != null)
			{
				// The speaker tint replaces the panel colour, so avatars do not take the fade
				// alpha.
				GUI.color = speakerColors[i];
				GUI.DrawTexture(avatarRect[i], avatarTexture[i]);
			}
			GUI.color = c;
		}
		
		GUI.Box(r, textDisplayed, skin.customStyles[3]);
		GUI.Label(r, speakerName + ": ", skin.customStyles[42]);
		
		if(GUI.Button(r2, LocManager.GetTextBySTRID(STRID_LABEL_SKIP), skin.customStyles[(int)CS.SKIP]))
		{
			if(!fading)
			{
				skipRequest = true;
			}
		}
		
		for(int i = 0; i < animations.Length; i++)
		{
			if(animations[i] != null && animations[i].enabled)
			{
				// Slots 0–1 take the left colour and slots 2–3 the right.
				GUI.color = speakerColors[i/2];
				animations[i].Animate();
			}
		}
		
		c.a = alpha;
		GUI.color = c;
		
		ResolutionController.EndGui();
	}

	public void NextLocObject(ref LocObject obj)
	{
		// Walks the entry texts in order and returns null once past the end, resetting for the
		// next pass.
		if(counter >= dialogEntries.Length)
		{
			obj = null;
			counter = 0;
		}
		else
		{
			obj = dialogEntries[counter].text;
			counter++;
		}
	}

	public override bool OnKeyPressed (KeyCode key)
	{
		// Escape acts like the Skip button, but it is accepted even during fades.
		if (key == KeyCode.Escape)
		{
			skipRequest = true;
			return true;
		}
		
		return false;
	}
}
