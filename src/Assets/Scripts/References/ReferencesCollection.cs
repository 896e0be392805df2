/*
 * Holds references to the controllers and objects of the current level, and relays level, phase,
 * GUI, pause and input events to subscribers. TriggerLevelLoaded looks up the scene objects before
 * it raises LevelLoaded, so listeners can read the fields. TriggerLevelUnloading clears some of
 * those fields before it raises LevelUnloading. Each Trigger method raises its event only when it
 * has subscribers. Pause and input toggles are counted, so nested requests from several callers
 * give one event when the first blockade starts and one when the last ends.
 */
using UnityEngine;

public class ReferencesCollection {

	//DEF Delegates - used to executed calls from interfaces that don't have access to referenced object

	///<summary>This method will get called when GUI (more specifically: the Cover) is finished showing</summary>
	public delegate void PhaseEndedDelegate(int phase);

	///<summary>This method will get called when GUI's Cover is just about to start showing</summary>
	public delegate void PhaseStartedDelegate(int phase);

	public delegate void PhaseSwitchedDelegate(int newPhase);

	public delegate void ShowGuiDelegate(bool showGui);

	public delegate void LevelLoadedDelegate();
	
	public delegate void LevelUnloadingDelegate();

	public delegate void LevelEndedDelegate();

	public delegate void LevelStartedDelegate(int phaseNumber);

	public delegate void LogicPause(bool paused);

	public delegate void InputEnabledDelegate(bool inputEnabled);

	public delegate void ShowObjectivesDelegate(int phase);
	
	/// <summary>
	/// TriggerLevelLoaded does not fill this field, so other code must assign it before
	/// TriggerEnableInput calls into it.
	/// </summary>
	public InGameGUI guiController;
	public LevelTransitionsController levelTransitions;
    public ObjectsCalculator calculator;
	public LevelController levelController;
	public LevelAudioController levelAudioController;
	public LevelMusicController levelMusicController;
	public PictureTakerController cameraController;
	public OneShotAudioController commonAudioController;
	public GameObject jodie;
	/// <summary>
	/// Number of pause requests still open. Above zero means logic is paused.
	/// </summary>
	private int timerBlockadeCounter = 0;
	/// <summary>
	/// Number of input-disable requests still open. Above zero means input is blocked.
	/// </summary>
	private int inputBlockadeCounter = 0;

	//DEF Events
	public event LevelLoadedDelegate LevelLoaded;
	public event LevelStartedDelegate LevelStarted;
	public event LevelEndedDelegate LevelEnded;
	public event LevelUnloadingDelegate LevelUnloading;
	public event PhaseStartedDelegate PhaseStarted;
	public event PhaseSwitchedDelegate PhaseSwitched;
	public event ShowGuiDelegate ShowGui;
	public event PhaseEndedDelegate PhaseEnded;
	public event LogicPause PauseLogic;
	public event InputEnabledDelegate EnableInput;
	public event ShowObjectivesDelegate ShowObjectives;

	//DEF Public methods
	public void TriggerLevelLoaded() {
		// FindObjectOfType searches the loaded scene, so this method only works once the level's
		// objects exist. A type that is not present leaves its field null.
		calculator = (ObjectsCalculator) GameObject.FindObjectOfType(typeof(ObjectsCalculator));
		levelController = (LevelController) GameObject.FindObjectOfType(typeof(LevelController));
		levelAudioController = (LevelAudioController)GameObject.FindObjectOfType(typeof(LevelAudioController));
		levelTransitions = (LevelTransitionsController) GameObject.FindObjectOfType(typeof(LevelTransitionsController));
		cameraController = (PictureTakerController) GameObject.FindObjectOfType(typeof(PictureTakerController));
		levelMusicController = (LevelMusicController) GameObject.FindObjectOfType(typeof(LevelMusicController));
		// These two are found by GameObject name rather than by type, so renaming either scene
		// object breaks the lookup.
		commonAudioController = (OneShotAudioController) GameObject.Find("CommonAudioController").GetComponent(typeof(OneShotAudioController));
		jodie = GameObject.Find("Jodie");

		if (levelMusicController != null) {
			// Moves the music source to the camera's position.
			levelMusicController.transform.position = cameraController.transform.position;
		}

		// Raised last, so every listener sees the references filled in above.
		if ( LevelLoaded != null ) {
			Utilities.DebugLog("Dispatching event LevelLoaded for " + LevelLoaded.GetInvocationList().Length + " listeners");
			LevelLoaded();
		}
	}

	public void TriggerLevelUnloading() {
		// Cleared before LevelUnloading is raised, so listeners already see these four fields as
		// null. The other fields keep their old values.
		calculator = null;
		levelController = null;
		levelAudioController = null;
		levelMusicController = null;

		if (LevelUnloading != null) {
			LevelUnloading();
		}
	}

	public void TriggerLevelStarted(int phaseNumber) {
		if ( LevelStarted != null ) {
			Utilities.DebugLog("Dispatching event LevelStarted for " + LevelStarted.GetInvocationList().Length + " listeners");
			LevelStarted(phaseNumber);
		}
	}

	public void TriggerLevelEnded() {
		if ( LevelEnded != null ) {
			Utilities.DebugLog("Dispatching event LevelEnded for " + LevelEnded.GetInvocationList().Length + " listeners");
			LevelEnded();
		}
	}

	public void TriggerShowGui(bool show) {
		if ( ShowGui != null ) {
			Utilities.DebugLog("Dispatching event ShowGui for " + ShowGui.GetInvocationList().Length + " listeners.");
			ShowGui(show);
		}
	}

	public void TriggerPhaseStarted(int phase) {
		if ( PhaseStarted != null ) {
			Utilities.DebugLog("Dispatching event PhaseStarted for " + PhaseStarted.GetInvocationList().Length + " listeners");
			PhaseStarted(phase);
		}
	}

	public void TriggerPhaseSwitched(int newPhase) {
		if ( PhaseSwitched != null ) {
			Utilities.DebugLog("Dispatching event PhaseSwitched for " + PhaseSwitched.GetInvocationList().Length + " listeners");
			PhaseSwitched(newPhase);
		}
	}

	public void TriggerPhaseEnded(int phase) {
		if ( PhaseEnded != null ) {
			Utilities.DebugLog("Dispatching event PhaseEnded for " + PhaseEnded.GetInvocationList().Length + " listeners");
			PhaseEnded(phase);
		}
	}

	/// <summary>
	/// True increments timerBlockadeCounter and false decrements it. PauseLogic fires only when the
	/// count goes from 0 to 1 or from 1 to 0. Example: pause, pause, unpause moves the count to 1,
	/// 2, 1 and sends only PauseLogic(true). A second unpause brings it to 0 and sends
	/// PauseLogic(false).
	/// </summary>
	public void TriggerLogicPause(bool paused) {
		bool shouldSendEvent = false;
		if (!paused) {
			if (--timerBlockadeCounter == 0) {
				shouldSendEvent = true;
			}
		} else  {
			if (++timerBlockadeCounter == 1) {
				shouldSendEvent = true;
			}
		}

		// A negative count means there were more unpauses than pauses. It is logged but not
		// clamped, so a later pause at -1 only reaches 0 and sends no event.
		if (timerBlockadeCounter < 0 ) {
			Utilities.DebugLogError("LevelTransitionController::ReferencesCollection::TriggerPauseLogic(" + paused + "); blockadeCounter == " + timerBlockadeCounter);
		}

		if (PauseLogic != null) {
			if (shouldSendEvent) {
				Utilities.DebugLog("Dispatching event PauseLogic(" + paused + ") for " + PauseLogic.GetInvocationList().Length + " listeners");
				PauseLogic(paused);
			}
		}
	}

	/// <summary>
	/// Counts the same way as TriggerLogicPause, with the flag reversed: false adds a blockade and
	/// true removes one.
	/// </summary>
	public void TriggerEnableInput(bool inputEnabled) {
		bool shouldSendEvent = false;

		if (inputEnabled) {
			if (--inputBlockadeCounter == 0) {
				shouldSendEvent = true;
				// LevelTransitionsController.instance is registered as a GUI input handler at the
				// first blockade and unregistered at the last release, so it stays registered for
				// the whole blocked period.
				guiController.UnregisterInputHandler(LevelTransitionsController.instance);
			}
		} else {
			if (++inputBlockadeCounter == 1) {
				shouldSendEvent = true;
				guiController.RegisterInputHandler(LevelTransitionsController.instance, true);
			}
		}

		if (inputBlockadeCounter < 0) {
			Utilities.DebugLogError("LevelTransitionController::ReferencesCollection::TriggerEnableInput(" + inputEnabled + "); blockadeCounter == " + inputBlockadeCounter);
		}

		if (EnableInput != null) {
			if (shouldSendEvent) {
				Utilities.DebugLog("Dispatching event EnableInput(" + inputEnabled + ") for " + EnableInput.GetInvocationList().Length + " listeners");
				EnableInput(inputEnabled);
			}
		}
	}

	/// <summary>
	/// Unlike the other triggers, this one dispatches without a debug log.
	/// </summary>
	public void TriggerShowObjectives(int phase) {
		if ( ShowObjectives != null ) {
			ShowObjectives(phase);
		}
	}
}
