using UnityEngine;
using System.Collections;

public class ComicDialogController : InputHandler {
	
	public enum eActorName
	{
		/// <summary>
		/// These values double as localisation string IDs for the speaker's name.
		/// </summary>
		Jodie = 10,
		Robin = 11,
		drBergen = 12,
		Unknown = 13
	}
	
	[System.Serializable]
	public class DialogEntry
	{
		public eActorName speakerName;
		public LocObject text;
		public AudioClip clip;
		public string audioEventOnEndEntry;
		public ComicDialogAnimation animation;
	}
	
	public GUISkin skin;
	public int guiDepth;
	
	//Private
	AudioSource audioSource;
	
	public DialogEntry[] dialogEntries;
	
	string[] entriesText;
	int spaceIndex;
	float timePassedSinceEntryStarted;
	bool skipRequest;
	public static int STRID_LABEL_SKIP = 2;
	
	string textDisplayed = "";
	
	string activeEntry;
	
	string speakerName;
	
	float alpha;
	
	void Start()
	{
		audioSource = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
		audioSource.loop = false;
		audioSource.volume = ProfilesDatabase.instance.GetActiveProfile().soundVolume;
		audioSource.playOnAwake = false;
		audioSource.rolloffFactor = 0;
	}
	
	//Automatically controls the end of the entry. We won't need anymore space index
	int GetNumberCharactersDisplayed()
	{			
		// Reveals 30 characters per second. After 0.5 s, 15 characters show, never more than the
		// entry length.
		return Mathf.Min( activeEntry.Length, (int)(timePassedSinceEntryStarted * 30f));
	}
	
	void CreateDisplayedText()
	{		
		string debugTextToDisplay = activeEntry.Substring(0, GetNumberCharactersDisplayed());
		
		textDisplayed = speakerName + ": " + debugTextToDisplay;
	}

	IEnumerator WaitCoroutine()
	{
		// The flag is cleared at both ends, so one skip only finishes the text reveal and does not
		// also pass the click-to-proceed wait.
		skipRequest = false;
		while( !skipRequest )
		{
			timePassedSinceEntryStarted += Time.deltaTime;
			
			if ( GetNumberCharactersDisplayed() >= activeEntry.Length )
				break;
			
			CreateDisplayedText();
			
			audioSource.volume = ProfilesDatabase.instance.GetActiveProfile().soundVolume * ProgressBarController.audioMultiplier;
			yield return 0;
		}
		
		// A huge elapsed time forces the full entry to show after a skip.
		timePassedSinceEntryStarted = 1000000.0f;
		CreateDisplayedText();
		
		skipRequest = false;
	}
	
	IEnumerator ClickToProceed()
	{
		skipRequest = false;

		while( !skipRequest )
		{
			audioSource.volume = ProfilesDatabase.instance.GetActiveProfile().soundVolume * ProgressBarController.audioMultiplier;

			yield return 0;
		}

		skipRequest = false;
	}
	
	/// <summary>
	/// This method format the input text string so they fit aside the speaker name in GUI box.
	/// </summary>
	/// <returns>text with \n break lines</returns>
	string PreprocessEntry(string entry, string speaker)
	{
		GUIStyle style = skin.customStyles[18];
		// An entry with no space never enters the loop and is returned unchanged.
		int lastWord = entry.IndexOf(" ",0);
		int currentWord = lastWord;
		//Go word by word and format string
		while(lastWord < entry.Length && lastWord != -1)
		{
			// This is the index of the space before the word being measured.
			int lastWord_cache = currentWord;
			
			currentWord = entry.IndexOf(" ", currentWord+1);
			//Is the last word
			if(currentWord == -1) currentWord = entry.Length;
			
			//WORD CAN BE FORMATED
			
			//check if word is bigger than boundaries
			string subString = speaker + ": " + entry.Substring(0, currentWord);
			
			float posSizeH = style.CalcSize(new GUIContent(subString)).x;
			
			if(posSizeH > Constants.screenWidth ) // we exceed the horizontal boundaries with current substring
			{
				// Swapping one space for one newline keeps the length, so the stored indices stay
				// valid.
				entry = entry.Remove(lastWord_cache, 1);
				entry = entry.Insert(lastWord_cache, "\n");				
			}
			
			lastWord = currentWord;
		}
		return entry;	
	}
	
	public IEnumerator TriggerDialogCoroutine()
	{
		// OnGUI only draws while enabled, from here until the fade-out ends.
		enabled = true;
		yield return StartCoroutine("FadeInGameDialog",true);	
		
		entriesText = new string[dialogEntries.Length];
		for(int i=0; i< entriesText.Length; i++)
		{
			string text = dialogEntries[i].text.GetString();
			entriesText[i] = PreprocessEntry(text, LocManager.GetTextBySTRID((int)dialogEntries[i].speakerName));
			
			string clipname = LocManager.GetAudioBySTRID(dialogEntries[i].text.stringId);
			if(clipname == ""){ Debug.LogWarning("No audio clip for string reference: " + dialogEntries[i].text.stringId);}
			AudioClip clip = (AudioClip)Resources.Load("Audio/Vocalisation/"+clipname);
			// A missing clip leaves this null, and the entry then plays silently.
			dialogEntries[i].clip = clip;
		}
		
		for(int i = 0; i < dialogEntries.Length; i ++ )
		{			
			DialogEntry entry = dialogEntries[i];
			
			speakerName = LocManager.GetTextBySTRID((int)entry.speakerName);
			activeEntry = entriesText[i];
			timePassedSinceEntryStarted = 0;
			
			if( entry.clip != null )
			{
				audioSource.clip = entry.clip;
				audioSource.volume = ProfilesDatabase.instance.GetActiveProfile().soundVolume * ProgressBarController.audioMultiplier;
				audioSource.Play();
			}
			
			yield return StartCoroutine(WaitCoroutine());
			
			yield return StartCoroutine(ClickToProceed());
			
			audioSource.Stop();
			
			if(entry.audioEventOnEndEntry != "")
			{
				LevelTransitionsController.references.levelAudioController.TriggerEvent(entry.audioEventOnEndEntry);
			}

			if(entry.animation != null)
				yield return StartCoroutine(entry.animation.TriggerAnimation());		
		}
		
		yield return StartCoroutine("FadeInGameDialog",false);	
		
		enabled = false;
	}
	
	public IEnumerator FadeInGameDialog(bool show)
	{
		FactorComponent fadeFactor = new FactorComponent(0.2f);
		while(fadeFactor.DoLoop(Time.deltaTime))
		{
			// Alpha ramps from 0 to 1 when showing and from 1 to 0 when hiding. It is then set to
			// the exact end value.
			alpha = !show ? 1-fadeFactor.GetFactorValue() : fadeFactor.GetFactorValue();

			yield return 0;
		}
		
		alpha = !show ? 0.0f : 1.0f;
	}
	//Draw comic dialogues
	void OnGUI()
	{
		ResolutionController.BeginGui();
		GUI.depth = guiDepth;
		
		Color glColor = GUI.color;
		float a_cache = glColor.a;
		glColor.a = alpha * FadeController.guiFadeMultiplier;
		GUI.color = glColor;

		GUI.Box(r, textDisplayed,skin.customStyles[18]);
		if( textDisplayed.Length > 0 ) {
			GUI.Label(r, speakerName + ": ", skin.customStyles[42]);
		}

		// The button and Escape share the same flag. The first skip completes the text and the
		// second moves to the next entry.
		if( GUI.Button(r2, LocManager.GetTextBySTRID(STRID_LABEL_SKIP), skin.customStyles[(int)CS.SKIP]) ) {
			skipRequest = true;
		}
		
		glColor.a = a_cache;
		GUI.color = glColor;
		ResolutionController.EndGui();
	}
		
	/// <summary>
	/// These rects are in base GUI coordinates and are scaled by BeginGui.
	/// </summary>
	Rect r = new Rect( Constants.INCBOBBLE_TEXTCHAT_LEFT, Constants.INCBOBBLE_TEXTCHAT_TOP, Constants.INCBOBBLE_TEXTCHAT_WIDTH, Constants.INCBOBBLE_TEXTCHAT_HEIGHT);
	Rect r2 = new Rect( Constants.INCBOBBLE_TEXTCHAT_SKIP_LEFT, Constants.INCBOBBLE_TEXTCHAT_SKIP_TOP, Constants.INCBOBBLE_TEXTCHAT_SKIP_WIDTH, Constants.INCBOBBLE_TEXTCHAT_SKIP_HEIGHT);

	public override bool OnKeyPressed( KeyCode key )
	{
		if( key == KeyCode.Escape )
		{
			skipRequest = true;
			// Only Escape is reported as handled.
			return true;
		}

		return false;
	}
}
