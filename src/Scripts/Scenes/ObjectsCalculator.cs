/*
 * Runs a hidden-object level as a sequence of phases, each with its own list of TriggerControllers
 * to find. Start subscribes to level-transition and timer events. OnLevelLoaded gathers and
 * filters the scene's controllers, and OnLevelStarted fills the top-bar list and progress for the
 * first phase. Each CollectPicture call raises collectedCount; when it reaches the phase's item
 * count, SwitchPhaseCoroutine ends that phase and then either completes the level or fades to the
 * next phase. currentPhase, collectedCount and the phaseSwitching guard are shared by all of these
 * paths, and currentPhase is -1 from OnLevelLoaded until OnLevelStarted sets it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ObjectsCalculator : MonoBehaviour, ILocalizedBehaviour 
{
	public bool hintWorksAsSkip;
   
    /// <summary>
    /// The explicit values keep each member's number fixed, so Colors stays 4 even though it is
    /// listed last.
    /// </summary>
    public enum eMechanicType
	{
		ItemList = 0,
		Shapes = 1,
		ItemCounter = 2,
		Other = 3,
		Colors = 4
	}

    [System.Serializable]
	public class FadeParams
	{
		public float fadeToBlackDuration = 1.0f;
		public float fadeFromBlackDuration = 1.0f;
	}

	[System.Serializable]
	public class Phase
	{
		public eMechanicType mechanicType;
		public CursorController.CursorType cursorType;
		public string ambientClipName;
		public LocObject objectives;
		public InGameDialogController onStartDialog;
		public InGameDialogController onEndDialog;
		public TutorialBookController tutorial;
		public TriggerController[] controllers;
		public float horizontalCursorDivider = 0.5f;
	}

	/// <summary>
	/// Sorts by objectName, which gives the controllers list a fixed order. That order decides
	/// which unfound item GetHintCandidateTransform picks first.
	/// </summary>
	private class CompareControllers : IComparer<TriggerController>
	{
		public int Compare( TriggerController a, TriggerController b )
		{
			return a.objectName.CompareTo( b.objectName );
		}
	}
	
	public bool showGui = true;

	public FadeParams transitionParameters = new FadeParams();
	public float hintInterval = 180f;
    public float levelTimeLimit = 600f;
	
	public Phase[] phases;

	/// <summary>
	/// Number of items found in the current phase. It is reset when the level starts and on each
	/// phase switch, and compared against phases[currentPhase].controllers.Length.
	/// </summary>
	private int collectedCount;
	private LevelController levelController;
	private InGameGUI guiController;

	/// <summary>
	/// A value of -1 means no phase has started yet. Most getters treat it as phase 0, and
	/// GetTutorial returns null for it.
	/// </summary>
	private int currentPhase = -1;

	public bool phaseSwitching;

	/// <summary>
	/// Every active TriggerController in the scene after relaxed-mode filtering, across all phases,
	/// in name order.
	/// </summary>
	private List<TriggerController> controllers = new List<TriggerController>();
	
	public delegate void LevelCompletedDelegate();
	/// <summary>
	/// Raised at most once per completion, because SwitchPhaseCoroutine sets it to null after
	/// invoking it. Subscribers must subscribe again for a later level.
	/// </summary>
	public static event LevelCompletedDelegate levelCompleted;

	
	
	/// <summary>
	/// These subscriptions are removed again in OnLevelUnloading.
	/// </summary>
	void Start()
	{
		guiController = (InGameGUI) FindObjectOfType( typeof( InGameGUI ) );
		levelController = (LevelController) FindObjectOfType( typeof( LevelController ) );

		LevelTransitionsController.references.LevelLoaded += new ReferencesCollection.LevelLoadedDelegate(OnLevelLoaded);
		LevelTransitionsController.references.LevelStarted += new ReferencesCollection.LevelStartedDelegate(OnLevelStarted);
		LevelTransitionsController.references.LevelUnloading += new ReferencesCollection.LevelUnloadingDelegate(OnLevelUnloading);

		TimerController.TimesUp += new TimerController.TimesUpDelegate(OnTimesUp);
	}

	/// <summary>
	/// Shows the time-up box, whose answer arrives in OnTimesUpClosed. FailPhase goes through this
	/// same path.
	/// </summary>
	void OnTimesUp()
	{
		TimesUpMessageBox.instance.TimesUpClosed += new TimesUpMessageBox.TimesUpClosedDelegate(OnTimesUpClosed);
		TimesUpMessageBox.instance.Ask();
	}

	void OnTimesUpClosed( TimesUpMessageBox.eResult r )
	{
		if( r == TimesUpMessageBox.eResult.MainMenu )
		{
			LevelTransitionsController.references.levelTransitions.ReturnToMainMenu();
		}
		else
		{
			LevelTransitionsController.references.levelTransitions.LoadLevel( Application.loadedLevelName );
		}
	}

	/// <summary>
	/// firstPhase can be above 0 when play resumes partway through a level. In that case, the items
	/// of all earlier phases are destroyed.
	/// </summary>
	void OnLevelStarted( int phaseNumber)
	{
		int firstPhase = LevelTransitionsController.instance.GetFirstPhaseNumber(); 

		collectedCount = 0;

		// Destroy extra items
		for( int p = 0; p < firstPhase; ++p )
		{
			for( int i = 0; i < phases[p].controllers.Length; ++i )
			{
				TriggerController ctrl = phases[p].controllers[i];
				ctrl.DestroyMe();	
			}
		}

		// Add items to the topbar list, marking already found ones
		for( int i = 0; i < phases[firstPhase].controllers.Length; ++i )
		{
			int objectId = phases[firstPhase].controllers[i].objectId;
			bool found = ProfilesDatabase.instance.IsItemFound( objectId );
			// An item counts as already found only when the profile records it and the
			// controller's own TreatAsFound agrees.
			if( found && phases[firstPhase].controllers[i].TreatAsFound() )
			{
				++collectedCount;
				guiController.AddFoundFotoObject(phases[firstPhase].controllers[i].objectName.stringId );
			}
			else
			{
				guiController.AddFotoObject( phases[firstPhase].controllers[i].objectName.stringId );
			}
		}

		// This guard skips a phase with no items, which avoids dividing by zero. For example, 3
		// found of 8 gives 300/8 = 37.5, cast to 37.
		if( phases[firstPhase].controllers.Length > 0 )
		{
			int progressValue = (int)(100f * collectedCount / phases[firstPhase].controllers.Length);
			guiController.SetProgressValue( progressValue );
		}

		guiController.CalculateLayout();

		// currentPhase is set only after the GUI list and progress are built.
		currentPhase = firstPhase;

        Utilities.DebugLog("ObjectsCalculator::OnLevelStarted(), currentPhase = " + currentPhase);
	}

	/// <summary>
	/// Resets currentPhase to -1 and rebuilds the controller lists from the scene before any phase
	/// starts.
	/// </summary>
	public void OnLevelLoaded()
	{
		controllers.Clear();
		currentPhase = -1;

		Object[] objs = FindObjectsOfType( typeof( TriggerController ) );

		bool relaxedMode = false;
		ProfileDesc profile = ProfilesDatabase.instance.GetActiveProfile();

		if( profile != null )
		{
			relaxedMode = profile.mode == ProfileDesc.GameMode.Relaxed;
		}


		foreach( Object o in objs )
		{
			TriggerController c = (TriggerController) o;

			// The check is true only for controllers flagged dontUseInRelaxedMode while the active
			// profile is in Relaxed mode. Such controllers are deactivated together with their
			// guiShape and kept out of controllers.
			if( c.dontUseInRelaxedMode && relaxedMode != false )
			{
				c.gameObject.SetActiveRecursively( false );
				if( c.guiShape != null )
				{
					c.guiShape.gameObject.SetActiveRecursively( false );
				}
			}
			else
			{
				controllers.Add( c );
			}
		}

		controllers.Sort( new CompareControllers() ); 

		// Remove extra objects that don't match relaxed mode
		if( relaxedMode && phases.Length > 0 )
		{
			for( int p = 0; p < phases.Length; ++p )
			{
				List<TriggerController> ctrl = new List<TriggerController>();

				for( int i = 0; i < phases[p].controllers.Length; ++i )
				{
					if( phases[p].controllers[i].dontUseInRelaxedMode == false )
					{
						ctrl.Add( phases[p].controllers[i] );
					}
				}

				phases[p].controllers = new TriggerController[ctrl.Count];
				ctrl.CopyTo( phases[p].controllers );
			}
		}

		// When a single phase has no configured controllers, it receives every gathered controller
		// in name order.
		if( phases.Length <= 1 && phases[0].controllers.Length == 0 )
		{
			phases[0].controllers = new TriggerController[controllers.Count];
			for( int i = 0; i < controllers.Count; ++i )
			{
				phases[0].controllers[i] = controllers[i];
			}
		}

		// Disable collisions on all controllers
		for( int i = 0; i < controllers.Count; ++i )
		{
			controllers[i].EnableCollisions( false );
		}

        Utilities.DebugLog("ObjectsCalculator::OnLevelLoaded(), currentPhase = " + currentPhase);
	}

	/// <summary>
	/// Removal works with new delegate instances because delegates compare equal when their target
	/// and method match.
	/// </summary>
	public void OnLevelUnloading()
	{
		LevelTransitionsController.references.LevelLoaded -= new ReferencesCollection.LevelLoadedDelegate(OnLevelLoaded);
		LevelTransitionsController.references.LevelStarted -= new ReferencesCollection.LevelStartedDelegate(OnLevelStarted);
		LevelTransitionsController.references.LevelUnloading -= new ReferencesCollection.LevelUnloadingDelegate(OnLevelUnloading);

		TimerController.TimesUp -= new TimerController.TimesUpDelegate(OnTimesUp);
	}

	/// <summary>
	/// Before any phase has started, the mechanic of phase 0 is reported.
	/// </summary>
	public eMechanicType GetMechanicType()
	{
		if( currentPhase == -1 )
		{
			return GetMechanicType( 0 );
		}

		if( currentPhase < -1 || currentPhase >= phases.Length )
		{
			Debug.LogError( "Invalid phase number!" );
		}

		return phases[currentPhase].mechanicType;
	}

	/// <summary>
	/// Returns the first descriptor of the current phase's tutorial book. It returns null before a
	/// phase starts or when the phase has no book.
	/// </summary>
	public TutorialDescriptor GetTutorial()
	{
		if( currentPhase == -1 )
		{
			return null;
		}

		if( currentPhase < -1 || currentPhase >= phases.Length )
		{
			Debug.LogError( "Invalid phase number! (" + currentPhase + ")" );
		}

        if (phases[currentPhase].tutorial == null)
        {
            return null;
        }

		return phases[currentPhase].tutorial.tutorials[0];
	}

	public eMechanicType GetMechanicType( int phase )
	{
		if( phases.Length == 0 || phase < 0 || phase >= phases.Length )
		{
			Debug.LogError( "Invalid phase number (" + phase + ")" );
		}

		return phases[phase].mechanicType;
	}

    public string GetObjectivesString()
    {
        return GetObjectivesString(currentPhase);
    }
    
	/// <summary>
	/// Phase -1 is mapped to phase 0, so the objectives can be shown before the first phase starts.
	/// </summary>
	public string GetObjectivesString( int phase )
	{
		if( phase == -1 )
		{
			phase = 0;	
		}

		if( phases.Length == 0 || phase >= phases.Length )
		{
			Debug.LogError( "Invalid phase number!" );
		}

		return phases[phase].objectives.GetString();
	}
	
	public CursorController.CursorType GetCursorType( int phase )
	{
		if( phases.Length == 0 || phase < 0 || phase >= phases.Length )
		{
			Debug.LogError( "Invalid phase number!" );
		}

		return phases[phase].cursorType;
	}
	
	public float GetHorizontalCursorDivider( int phase )
	{
		if( phases.Length == 0 || phase < 0 || phase >= phases.Length )
		{
			Debug.LogError( "Invalid phase number!" );
		}

		return phases[phase].horizontalCursorDivider;
	}
	
	/// <summary>
	/// Always advances to the phase that follows currentPhase.
	/// </summary>
	void SwitchPhase()
	{
		StartCoroutine( SwitchPhaseCoroutine( currentPhase + 1 ) );
	}
    
	/// <summary>
	/// Order: notify the profile, play the start dialog only while the profile has found no items,
	/// call OnMyPhaseStarted on each controller, raise PhaseStarted, wait for the tutorial, and
	/// finally show the objectives.
	/// </summary>
	public IEnumerator StartPhaseCoroutine(int phase)
	{
        Utilities.DebugLog("StartPhase number: " + phase);

		ProfilesDatabase.instance.OnNewPhaseStarted();

		// Show onStartDialog only once per level
		if( ProfilesDatabase.instance.GetActiveProfile().itemsFound == 0 )
		{
            yield return StartCoroutine(TriggerOnStartPhaseDialog(phase));
		}

		for( int i = 0; i < phases[phase].controllers.Length; ++i )
		{
			TriggerController triggerController = phases[phase].controllers[i];
			triggerController.OnMyPhaseStarted();
		}

		LevelTransitionsController.references.TriggerPhaseStarted( phase );

		// Show tutorial
		yield return StartCoroutine( TriggerTutorial( phase ) );

		LevelTransitionsController.references.TriggerShowObjectives( phase );
	}

	/// <summary>
	/// The controllers notified come from currentPhase, while the level controller, dialog and
	/// event use the phase argument. The only caller passes currentPhase.
	/// </summary>
	IEnumerator EndPhaseCoroutine( int phase )
	{
		ProfilesDatabase.instance.OnPhaseEnded();

		for( int i = 0; i < phases[currentPhase].controllers.Length; ++i )
		{
			TriggerController triggerController = phases[currentPhase].controllers[i];
			triggerController.OnMyPhaseCompleted();
		}

		yield return
		    StartCoroutine( LevelTransitionsController.references.levelController.OnEndPhaseCoroutine( phase ) );

        yield return StartCoroutine( TriggerOnEndPhaseDialog( phase ) );

		LevelTransitionsController.references.TriggerPhaseEnded( phase );
	}

	/// <summary>
	/// If a switch is already running, this request waits one frame and then exits without any
	/// change, so overlapping requests are dropped.
	/// </summary>
	IEnumerator SwitchPhaseCoroutine( int newPhase )
	{
		if( phaseSwitching )
		{
			yield return 0;
			yield break;
		}

		phaseSwitching = true;

		// The second argument is true when the phase being left is the last one.
		LevelTransitionsController.references.levelController.StoreProgressOnPhaseChanged(newPhase, currentPhase == phases.Length-1, levelController.levelToLoadOnCompletion);

		// With currentPhase at -1, there is no phase to end, so only the new phase is started.
		if( currentPhase != -1 )
		{
			// Interactions are disabled only when another phase will follow. The else branch below
			// re-enables them after the new phase has started.
			if( currentPhase != phases.Length - 1 )
			{
				LevelTransitionsController.instance.EnableInteractions( false );
			}

			// This calls EndPhase on the LevelController
			yield return StartCoroutine( EndPhaseCoroutine( currentPhase ) );
		}

		// Leaving the last phase fires levelCompleted once and completes the level. No new phase
		// is started and currentPhase stays unchanged.
		if( currentPhase == phases.Length - 1 )
		{
			if( levelCompleted != null )
			{
				levelCompleted();
				levelCompleted = null;
			}
			levelController.CompleteLevel();
		}
		else
		{
			// Timing: fade out over 0.2 s, swap the item list while the screen is black, pause 0.1
			// s, fade in over 0.2 s, then start the phase.
			guiController.FadeToBlack( 0.2f );
			// Fade-to-black must be completed
			yield return new WaitForSeconds( 0.2f );

			Utilities.DebugLog( "SwitchPhase(" + newPhase + "); currentPhase = " + currentPhase);

			collectedCount = 0;

			LevelTransitionsController.references.TriggerPhaseSwitched( newPhase );

			for( int i = 0; i < phases[newPhase].controllers.Length; ++i )
			{
				guiController.AddFotoObject( phases[newPhase].controllers[i].objectName.stringId );
			}

			guiController.CalculateLayout();

			// currentPhase changes only after the new list is built. Code that reads it during the
			// fade therefore still sees the old phase.
			currentPhase = newPhase;

			yield return new WaitForSeconds( 0.1f );
			guiController.FadeFromBlack( 0.2f );

			yield return new WaitForSeconds( 0.2f );

			// Must wait for fade-from-black to finish, PhaseStarted will trigger onStart dialog
			yield return StartCoroutine( StartPhaseCoroutine( currentPhase ) );

			LevelTransitionsController.instance.EnableInteractions( true );
		}

		// The guard is cleared on both the completion and the next-phase branch.
		phaseSwitching = false;

		yield return 0;
	}

    /// <summary>
    /// A story dialog for the profile's current chapter takes precedence over the phase's
    /// onEndDialog and replaces it. This check runs for every phase.
    /// </summary>
    public IEnumerator TriggerOnEndPhaseDialog(int phase)
    {
        Phase p = phases[phase];
        InGameDialogController onEndDialog = p.onEndDialog;

        StoryDialogsController story = (StoryDialogsController)FindObjectOfType(typeof(StoryDialogsController));
        if (story != null)
        {
            ProfileDesc currentProfile = ProfilesDatabase.instance.GetActiveProfile();
            if (story.HasOnEndLevelDialogForChapter(currentProfile.currentChapter))
            {
                Utilities.DebugLog("Triggering story dialog for chapter: " + currentProfile.currentChapter);
                yield return StartCoroutine(story.TriggerOnEndLevelDialogForChapter(currentProfile.currentChapter));
                yield break;
            }
        }

        if (onEndDialog != null)
        {
            yield return StartCoroutine(onEndDialog.TriggerDialogCoroutine());
        }
    }

    public IEnumerator TriggerOnStartPhaseDialog(int phase)
    {
        Phase p = phases[phase];
        InGameDialogController onStartDialog = p.onStartDialog;

        // Check if a story dialog should be played instead

        StoryDialogsController story = (StoryDialogsController) FindObjectOfType(typeof(StoryDialogsController));
        // Story start dialogs are considered only for phase 0. Later phases use their own
        // onStartDialog.
        if (story != null && phase == 0)
        {
            ProfileDesc currentProfile = ProfilesDatabase.instance.GetActiveProfile();
            if (story.HasOnStartLevelDialogForChapter(currentProfile.currentChapter))
            {
                Utilities.DebugLog("Triggering story dialog for chapter: " + currentProfile.currentChapter);
                yield return StartCoroutine(story.TriggerOnStartLevelDialogForChapter(currentProfile.currentChapter));
                yield break;
            }
        }

        if (onStartDialog != null)
        {
            yield return StartCoroutine(onStartDialog.TriggerDialogCoroutine());
        }
    }

	/// <summary>
	/// The black-and-white effect is started without waiting. Only the tutorial itself is awaited
	/// before the effect is turned off.
	/// </summary>
	public IEnumerator TriggerTutorial( int phase )
	{
		Phase p = phases[phase];
		TutorialBookController b = p.tutorial;

		if( b != null )
		{
			StartCoroutine( guiController.BlackAndWhite( true ) );
			yield return StartCoroutine( b.ShowTutorialCoroutine() );
			StartCoroutine( guiController.BlackAndWhite( false ) );
		}
	}
	
	/// <summary>
	/// Behaves the same as finding the last item: the level advances to the following phase.
	/// </summary>
	public void CompletePhase()
	{
		SwitchPhase();
	}

	public void FailPhase()
	{
        OnTimesUp();
	}

	/// <summary>
	/// Completes the level directly. It skips the end-phase coroutine and does not raise
	/// levelCompleted.
	/// </summary>
	public void CompleteLevel()
	{
		ProfilesDatabase.instance.OnPhaseEnded();
		levelController.CompleteLevel();
	}

	/// <summary>
	/// OnPhaseEnded is called here, and called again inside EndPhaseCoroutine when a phase is
	/// active.
	/// </summary>
	public void SwitchToPhase(int newPhase)
	{
		ProfilesDatabase.instance.OnPhaseEnded();
		StartCoroutine( SwitchPhaseCoroutine( newPhase ) );
	}

	// Returns number of items still to be found
	public int GetItemListCount()
	{
		// Phase -1 counts as phase 0. For example, 5 items with 2 collected returns 3.
		int p = Mathf.Max( 0, currentPhase );
		if( phases.Length == 0 || p >= phases.Length )
		{
			Debug.LogError( "Invalid phase number!" );
		}

		return phases[p].controllers.Length - collectedCount;
	}
	
	/// <summary>
	/// Expects currentPhase to be a started phase, because it is used below to index phases.
	/// </summary>
	public void CollectPicture( TriggerController triggerController )
	{
		guiController.CollectFotoObject( triggerController.objectName.stringId );

		++collectedCount;
		
		if( phases.Length <= currentPhase )
		{
			Debug.LogError( "CurrentPhase (" + currentPhase + ") is larger than phases count(" + phases.Length + ")!" );
		}
        
		Utilities.DebugLog( "CollectPicture(" + triggerController.name + "); phases.Length = " + phases.Length + "; currentPhase = " + currentPhase );

		ProfilesDatabase.instance.OnItemFound(triggerController.objectId);

		// For example, 2 found of 6 gives 200/6 = 33.3, cast to 33.
		int progressValue = (int)(100f * collectedCount / phases[currentPhase].controllers.Length);

		guiController.SetProgressValue( progressValue );
		
		// The switch happens only when a LevelController was found and the count exactly equals
		// the phase's item total.
		if (levelController && collectedCount == phases[currentPhase].controllers.Length)
		{
            SwitchPhase();
		}
	}

	/// <summary>
	/// Picks the first controller, in name order, that is unfound, has its collider enabled and is
	/// valid for hints, and returns how many transforms it gives. When none qualifies, t stays null
	/// and the result is 0.
	/// </summary>
	public int GetHintCandidateTransform( out Transform[] t )
	{
		t = null;
		for( int i = 0; i < controllers.Count; ++i )
		{
			TriggerController controller = controllers[i];
			if( controller.IsFound() == false && controller.IsColliderEnabled() == true && 
				controller.IsValidForHint() == true )
			{
				Utilities.DebugLog( "Getting hint transforms for (" + controller.name );
				controller.GetHintTransforms( out t );
				return t.Length;
			}
		}
		
		return 0;
	}
	
	public void EnableItemCollider( string itemName, bool enable )
	{
		for( int i = 0; i < controllers.Count; ++i )
		{
			TriggerController controller = controllers[i];
			// Compares using objectName.ToString(), so every controller whose name matches is
			// switched, not just the first.
			if( controller.objectName.ToString() == itemName )
			{
				controller.EnableCollisions( enable );
			}
		}
	}
    
	/// <summary>
	/// Position of the iteration used by NextLocObject. It persists between calls.
	/// </summary>
	private int counter;

	/// <summary>
	/// Returns each phase's objectives in turn, then null once, and then starts over. For example,
	/// with 2 phases the results are A, B, null, A, and so on.
	/// </summary>
	public void NextLocObject( ref LocObject obj )
	{
		if( counter >= phases.Length )
		{
			obj = null;
			counter = 0;
		}
		else
		{
			obj = phases[counter].objectives; 
			++counter;
		}
	}

    /// <summary>
    /// Returns -1 before OnLevelStarted has set the first phase.
    /// </summary>
    public int GetCurrentPhase()
    {
        return currentPhase;
    }

    public int GetTotalPhases()
    {
        return phases.Length;
    }
}
