/*
 * Draws the in-game pause page: resume, options, optional help and exit buttons, the player's
 * progress stats, and decorative gears. Start reads the active profile once and formats the stats,
 * so they reflect the moment the panel started. Button clicks OR command bits into overlayFlags,
 * which persist across frames until the host calls FetchCommandArgument; that call also hands over
 * and clears the pending panel. Hovering a button row makes its small gears slide in Update and
 * slide back when the mouse leaves. Exit goes through a confirmation box whose callback saves the
 * profile and returns to the main menu once the book closes.
 */
using UnityEngine;

public class InGamePausePanelDescriptor : PanelDescriptor, IBookOverlay {
	
	public Texture2D gear, smallGear, buttonHover;
	
	public PanelDescriptor comicPanelDescriptor;
	PanelDescriptor comicPanelDescriptorInstance;
	
	public PanelDescriptor optionsPanelDescriptor;
	public TutorialDescriptor tutorialDescriptor;
	/// <summary>
	/// Both instances are created on first use from the prefabs above and kept as children for
	/// later clicks.
	/// </summary>
	PanelDescriptor optionsPanelDescriptorInstance;
	TutorialDescriptor tutorialDescriptorInstance;
	
	string pauseText,	resumeGame,		options,	help,	exitTheGame;
	string finishPercentage, playTime, longestHitSeries, accuracyPercentage;
	
	Object panelToExpose					= null;
	
	GUISkin skin;
	
	ProfileDesc profileDesc 				= null;
	
	float accuracy;
	
	string accuracyString					= null;
	string progressString					= null;
	string timePlayed						= null;
	
	/// <summary>
	/// Both arrays have four slots; the button column is spaced 70 units apart and the stats column
	/// 50.
	/// </summary>
	Rect[] buttonRects;
	
	Rect[] statsRects;
	
	/// <summary>
	/// Per-row animation state for the small gears, indexed like the button rows; distances holds
	/// the current slide offset, eased between 0 and maxDistances.
	/// </summary>
	float[] angles							= null;
	float[] velocities						= null;
	float[] initialDistances				= null;
	float[] distances						= null;
	float[] selectionTimes					= null;
	
	float[] maxDistances					= null;
	
	// the index of the selected item (-1 if the mouse is not over gear island area)
	int itemSelectionIndex					= -1;
	
	/// <summary>
	/// Top of the first gear row and the spacing between rows, in gear rect units; for example, row
	/// 1 sits at 46 + 242 = 288.
	/// </summary>
	float firstLineYCoordinate				= 46,
		  betweenLinesYOffset				= 242;
	
	int overlayFlags;

	Rect labelRect							= new Rect(120, 175, 785, 512);
	
	void Start()
	{
		skin									= LevelTransitionsController.references.guiController.inGameGUISkin;
		pauseText								= LocManager.GetTextBySTRID(106);
		resumeGame								= LocManager.GetTextBySTRID(107);
		options									= LocManager.GetTextBySTRID(80);
		help									= LocManager.GetTextBySTRID(16);
		exitTheGame								= LocManager.GetTextBySTRID(75);
		finishPercentage						= LocManager.GetTextBySTRID(108);
		playTime								= LocManager.GetTextBySTRID(57);
		longestHitSeries						= LocManager.GetTextBySTRID(59);
		accuracyPercentage						= LocManager.GetTextBySTRID(58);
		
		profileDesc								= ProfilesDatabase.instance.GetActiveProfile();
		// Hits over all attempts, or 1 when there were none; for example, 30 hits and 10 failures
		// give 0.75, shown as "75%".
		accuracy								= profileDesc.hits + profileDesc.failures != 0 ? (float)profileDesc.hits / (profileDesc.hits + profileDesc.failures) : 1f;
		accuracyString							= System.String.Format("{0:0%}", accuracy);
		// Completed levels over the length of the level order, with Max guarding an empty order;
		// for example, 3 of 12 gives "25%".
		progressString							= System.String.Format("{0:0%}", (float)profileDesc.levelsCompleted.Count / Mathf.Max(1, LevelsDatabase.instance.levelOrder.Length));
		// The time is truncated to whole seconds before formatting, so 3725.9 shows as 01:02:05.
		timePlayed								= System.TimeSpan.FromSeconds((int)profileDesc.playTime).ToString();
		
		buttonRects								= new Rect[4];
		statsRects								= new Rect[4];
		for(int i = 0; i < 4; ++i)
		{
			buttonRects[i]						= new Rect(180, 260 + i * 70, 260, 40);
			statsRects[i]						= new Rect(560, 260 + i * 50, 360, 30);
		}
		
		angles									= new float[4];
		velocities								= new float[4];
		initialDistances						= new float[4];
		distances								= new float[4];
		selectionTimes							= new float[4];
		// Each row's gears slide at most 20 units.
		maxDistances							= new float[] { 20, 20, 20, 20 };
	}
	
	public int DoOverlay () 
	{
		Color c									= GUI.color;
		// The version number is drawn in black, and the previous colour is restored before the
		// title is drawn.
		GUI.color								= Color.black;
		
		Rect version							= new Rect(120, 175, 785, 512);
		GUI.Label(version, Version.value.ToString(), skin.customStyles[44]);
		
		GUI.color								= c;
		
		GUI.Label(labelRect, pauseText, skin.customStyles[10]);
        
        // While a modal is open, the same texts are drawn as labels in the same rects, so the
        // layout stays the same but nothing can be clicked.
        if(InputHandler.modalsActive == 0)
        {
            int buttonIndex                                         = 0;
            
            // Each button's tooltip is its row index as a string; the gear loop below parses it to
            // find which row is hovered.
            if(GUI.Button(buttonRects[buttonIndex], new GUIContent(resumeGame, buttonIndex.ToString()), skin.customStyles[12]))
            {
                overlayFlags                                            |= BookOverlayFlags.Command_CloseThePanel;
            }
            
            ++buttonIndex;
            if(GUI.Button(buttonRects[buttonIndex], new GUIContent(options, buttonIndex.ToString()), skin.customStyles[12]))
            {
                overlayFlags                                            |= BookOverlayFlags.Command_SwitchToPanel;
                
                if(optionsPanelDescriptorInstance == null)
                {
                    optionsPanelDescriptorInstance                      = Instantiate(optionsPanelDescriptor) as PanelDescriptor;
                    
                    optionsPanelDescriptorInstance.transform.parent     = transform;
                }
                
                panelToExpose                                           = optionsPanelDescriptorInstance;
            }
            
            if(tutorialDescriptor != null)
            {
                ++buttonIndex;
                // A help click is ignored while another panel is still pending, such as options
                // clicked earlier and not yet fetched.
                if(GUI.Button(buttonRects[buttonIndex], new GUIContent(help, buttonIndex.ToString()), skin.customStyles[12]) && panelToExpose == null)
                {
                    overlayFlags                                        |= BookOverlayFlags.Command_SwitchToPanel;
                    overlayFlags                                        |= BookOverlayFlags.Command_ChangeBehavior_CloseOnClick;
                    
                    if(tutorialDescriptorInstance == null)
                    {
                        tutorialDescriptorInstance                      = Instantiate(tutorialDescriptor) as TutorialDescriptor;
                        
                        tutorialDescriptorInstance.transform.parent     = transform;
                    }
                    
                    panelToExpose                                       = tutorialDescriptorInstance;
                }
            }
            
            // The exit row moves up one slot when there is no help button: it is index 2 without
            // tutorialDescriptor and 3 with it.
            ++buttonIndex;
            if(GUI.Button(buttonRects[buttonIndex], new GUIContent(exitTheGame, buttonIndex.ToString()), skin.customStyles[12]))
            {
                // The answer arrives later through AreYouSureResult, not in this frame.
                AreYouSureMessageBox.instance.AreYouSureClosed += AreYouSureResult;
                AreYouSureMessageBox.instance.Ask();
            }
        }
        else
        {
            int buttonIndex                                         = 0;
            
            GUI.Label(buttonRects[buttonIndex], new GUIContent(resumeGame, buttonIndex.ToString()), skin.customStyles[12]);
            
            ++buttonIndex;
            GUI.Label(buttonRects[buttonIndex], new GUIContent(options, buttonIndex.ToString()), skin.customStyles[12]);
            
            if(tutorialDescriptor != null)
            {
                ++buttonIndex;
                GUI.Label(buttonRects[buttonIndex], new GUIContent(help, buttonIndex.ToString()), skin.customStyles[12]);
            }
            
            ++buttonIndex;
            GUI.Label(buttonRects[buttonIndex], new GUIContent(exitTheGame, buttonIndex.ToString()), skin.customStyles[12]);
        }
        
		int foundIndex							= -1;
		
		Vector2 pivot;
		
		// Runs once per visible button row: 3 rows, or 4 when help is shown.
		for(int i = 0; i < 3 + ((tutorialDescriptor == null)? 0 : 1); ++i)
		{
            if(!Utilities.HasPoorProcessingPower())
            {
			float angle								= angles[i];
			
			// Pivots are scaled by the resolution factors while the rects are not; the left gear's
			// centre is at x 136 + distance plus half its 44-unit width, and 22 below the row top.
			Vector2 center							= new Vector2((158 + distances[i]) * ResolutionController.xFactor,
																  (firstLineYCoordinate + i * betweenLinesYOffset + 22) * ResolutionController.yFactor);
			
			GUIUtility.RotateAroundPivot(angle, center);
			
			Rect r1									= new Rect(136 + distances[i], firstLineYCoordinate + i * betweenLinesYOffset, 44, 44);
			
			GUI.DrawTexture(r1, smallGear);
			
			// Each rotation is undone by the opposite rotation about the same pivot, because
			// RotateAroundPivot accumulates into GUI.matrix and would otherwise tilt everything
			// drawn later.
			angle									= -angles[i];
			
			center									= new Vector2((158 + distances[i]) * ResolutionController.xFactor, (firstLineYCoordinate + i * betweenLinesYOffset + 22) * ResolutionController.yFactor);
			GUIUtility.RotateAroundPivot(angle, center);

			angle									= -angles[i];
			
			// The right gear turns the opposite way, and its x shrinks as distance grows, so the
			// pair moves toward each other.
			center									= new Vector2((464 - distances[i]) * ResolutionController.xFactor,
																  (firstLineYCoordinate + i * betweenLinesYOffset + 22) * ResolutionController.yFactor);
			
			GUIUtility.RotateAroundPivot(angle, center);
			
			Rect r2									= new Rect(442 - distances[i], firstLineYCoordinate + i * betweenLinesYOffset, 44, 44);
			
			GUI.DrawTexture(r2, smallGear);

			angle									= angles[i];
			
			center									= new Vector2((464 - distances[i]) * ResolutionController.xFactor, (firstLineYCoordinate + i * betweenLinesYOffset + 22) * ResolutionController.yFactor);
			GUIUtility.RotateAroundPivot(angle, center);
            }
			
			// GUI.tooltip is empty when no tooltipped control is hovered; otherwise it holds a row
			// index from the buttons above, and this check runs even when gear drawing is skipped.
			if(GUI.tooltip != "" && int.Parse(GUI.tooltip) == i) 
			{
				foundIndex							= i;
			}
		}
		
        if(!Utilities.HasPoorProcessingPower())
        {
		// The three large gears spin from angle, and the middle one turns opposite to its
		// neighbours; each rotation is undone after drawing.
		pivot									= new Vector2((645 + gear.width * 0.5f) * ResolutionController.xFactor, (529 + gear.height * 0.5f) * ResolutionController.yFactor);
		
		GUIUtility.RotateAroundPivot(-angle, pivot);
		
		Rect r1									= new Rect(645, 529, gear.width, gear.height);
		
		GUI.DrawTexture(r1, gear);
		
		GUIUtility.RotateAroundPivot(angle, pivot);
		
		pivot.x									= (729 + gear.width * 0.5f) * ResolutionController.xFactor;
		pivot.y									= (535 + gear.height * 0.5f) * ResolutionController.yFactor;
		
		GUIUtility.RotateAroundPivot(angle, pivot);
		
		Rect r2									= new Rect(729, 535, gear.width, gear.height);
		
		GUI.DrawTexture(r2, gear);

		GUIUtility.RotateAroundPivot(-angle, pivot);
		
		pivot.x									= (736 + gear.width * 0.5f) * ResolutionController.xFactor;
		pivot.y									= (453 + gear.height * 0.5f) * ResolutionController.yFactor;
		
		GUIUtility.RotateAroundPivot(-angle, pivot);
		
		Rect r3									= new Rect(736, 453, gear.width, gear.height);
		
		GUI.DrawTexture(r3, gear);
		
		GUIUtility.RotateAroundPivot(angle, pivot);
        }
		
		GUI.Label(statsRects[0], finishPercentage + progressString, skin.customStyles[14]);
		GUI.Label(statsRects[1], playTime + timePlayed, skin.customStyles[14]);
		GUI.Label(statsRects[2], longestHitSeries + profileDesc.longestHitSeries, skin.customStyles[14]);
		GUI.Label(statsRects[3], accuracyPercentage + accuracyString, skin.customStyles[14]);
		
		// Hover changes are ignored while the left mouse button is held, so the selection stays
		// put during a press.
		if(!Input.GetMouseButton(0))
		{
			if(foundIndex != itemSelectionIndex)
			{
				// Both the newly hovered row and the row just left restart their easing from their
				// current distance at the current time, so a reversal mid-slide continues instead
				// of jumping.
				if(foundIndex != -1)
				{
					selectionTimes[foundIndex] = Time.timeSinceLevelLoad;
					initialDistances[foundIndex]	= distances[foundIndex];
				}
				
				if(itemSelectionIndex != -1)
				{
					selectionTimes[itemSelectionIndex] = Time.timeSinceLevelLoad;
					initialDistances[itemSelectionIndex] = distances[itemSelectionIndex];
				}
			}
			
			itemSelectionIndex					= foundIndex;
		}
		
		return overlayFlags;
	}
	
	void AreYouSureResult(AreYouSureMessageBox.eResult r)
	{
		if(r == AreYouSureMessageBox.eResult.Yes)
		{
			// Stores the remaining timer in the active profile and saves it now; the return to the
			// menu waits for the BookClosed event.
			overlayFlags						|= BookOverlayFlags.Command_CloseThePanel;
            
            BookController.BookClosed += ReturnToMainMenuOnBookClosed;
            
            ProfileDesc pd          = ProfilesDatabase.instance.GetActiveProfile();
            pd.timeLeft             = TimerController.instance.GetTimeLeft();
            
            ProfilesDatabase.instance.SaveActiveProfile();
		}
	}
    
    void ReturnToMainMenuOnBookClosed() 
    {
        LevelTransitionsController.references.levelTransitions.ReturnToMainMenu();
        
        // Unsubscribing here makes the return fire once per confirmed exit.
        BookController.BookClosed -= ReturnToMainMenuOnBookClosed;
    }
	
	void Update() 
	{
		for(int i = 0; i < velocities.Length; ++i)
		{	
			if(itemSelectionIndex == i)
			{
				// duration of 1 second
				float factor						= 1.0f / (Mathf.Max(0.1f, maxDistances[i] - initialDistances[i])  / maxDistances[i]);
				float map						= (Time.timeSinceLevelLoad - selectionTimes[i]) * factor * 2f;
				
				distances[i]					= Mathf.Lerp(initialDistances[i], maxDistances[i], map);
				
			}
			else
			{
				// The return works the same way: from 20, factor 1 brings the gear to 0 in 1 s,
				// and from 10 in 0.5 s; Max caps factor at 10 when starting from 0. Lerp clamps
				// map, so distances stay in range.
				float factor						= 1.0f / (Mathf.Max(0.1f, initialDistances[i] / maxDistances[i]));
				float map						= (Time.timeSinceLevelLoad - selectionTimes[i]) * factor;
				
				distances[i]					= Mathf.Lerp(initialDistances[i], 0f, map);
			}
		}
		
		for(int i = 0; i < angles.Length; ++i)
		{
			angles[i] += Time.deltaTime * velocities[i];
			// The small gears' angle follows their slide, so at the full 20 units they are turned
			// 100 degrees.
			angles[i] = distances[i] * 5f;
		}
		
		// The large gears spin at 10 degrees per second.
		angle									+= Time.deltaTime * maxVelocity * 0.5f;
	}
	
	public object FetchCommandArgument ()
	{
		// Returns the pending panel and clears both it and the accumulated flags, so each command
		// is reported once.
		Object arg								= panelToExpose;
		panelToExpose							= null;
		overlayFlags							= BookOverlayFlags.Command_Empty;
		
		return arg;
	}
	
	public void OnShow () 
	{
		// Clears any flags left from before, so a stale close request does not end the new
		// showing.
		overlayFlags							= BookOverlayFlags.Command_Empty;
	}
	
	public bool OnKeyPressed (KeyCode key) 
	{
		return false;
	}
	
	float angle						= 0;
	float maxVelocity				= 20;
}
