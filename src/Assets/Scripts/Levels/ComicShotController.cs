/*
 * Runs one shot of a comic sequence. When a phase starts it switches music and ambient sound,
 * then, if the shot is not interactive, plays its child dialog. Without a dialog it fades in a
 * skip button and waits for a click before fading out. When the shot finishes it asks
 * IntroController to advance one phase. Escape instead stops and destroys the child dialog and
 * calls IntroController.Skip. Key input is registered in Start and unregistered in OnDisable.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ComicShotController : InputHandler {
	
	public GUISkin skin;
	public bool isInteractive;
	public string musicEvent;
	
	[Serializable]
	public class AmbientEventDesc
	{
		public bool ambientPresent;
		public string ambientEventName;
	}
	
	public AmbientEventDesc ambientEvent;
	public float fadeTime;
	
	public bool progressChapter; // if this shot finishes chapter or not
	
	
	void Awake() {
        // The shot deactivates itself as soon as it is created, so Start and its subscriptions run
        // only once something activates it again.
        gameObject.SetActiveRecursively(false);		
	}
		
	void Start() {
		LevelTransitionsController.references.PhaseStarted += OnPhaseStarted;
		LevelTransitionsController.references.guiController.RegisterInputHandler(this, true);
	}
	
	void OnDisable() {
		LevelTransitionsController.references.guiController.UnregisterInputHandler(this);
		LevelTransitionsController.references.PhaseStarted -= OnPhaseStarted;
	}
	
    void OnPhaseStarted(int phase) {
		// An empty musicEvent leaves the current music playing.
		if (musicEvent != "") {
			ComicMusicController mc = (ComicMusicController) GameObject.FindObjectOfType(typeof(ComicMusicController));
			mc.CrossFade(musicEvent);
		}
		
		if (ambientEvent.ambientPresent) {
			ComicAmbientController ambientController = (ComicAmbientController) FindObjectOfType(typeof(ComicAmbientController));
			if (ambientController != null) ambientController.CrossFade(ambientEvent.ambientEventName);
		} else {
			// When this shot has no ambient, whatever ambient is playing is stopped.
			ComicAmbientController ambientController = (ComicAmbientController) FindObjectOfType(typeof(ComicAmbientController));
			if (ambientController != null) ambientController.Stop();
		}
		
		// Interactive shots are not advanced from here.
		if (!isInteractive) StartCoroutine(TriggerShot());
    }
	
    private float shotStartedTime;
    private float textAlpha;

	public IEnumerator TriggerShot() {
		shotStartedTime = Time.timeSinceLevelLoad;
		ComicDialogController dialog = (ComicDialogController) GetComponentInChildren(typeof(ComicDialogController));
		Utilities.DebugLog("Trigger shot, dialog = " + dialog);
		if (dialog != null) {
			yield return StartCoroutine(dialog.TriggerDialogCoroutine());	
		} else {
			// With no dialog, skipRequest is reset, and handleSkipRequestManually makes OnGUI draw
			// the skip button.
			skipRequest = false;
			handleSkipRequestManually = true;
			while (!skipRequest) {
				// textAlpha rises linearly from 0 to 1 over fadeTime seconds since the shot
				// started; e.g. fadeTime 2 gives 0.5 after one second.
				if (textAlpha < 1.0f) textAlpha = Mathf.Min(1.0f, (Time.timeSinceLevelLoad - shotStartedTime) / fadeTime);
				yield return 0;
			}
			
			// Fades out at the same rate; the last frame can leave textAlpha slightly below zero.
			while (textAlpha > 0.0f) {
				textAlpha -= Time.deltaTime / fadeTime;
				yield return 0.0f;
			}
		}
		// Reached after either the dialog coroutine or the fade-out ends.
		IntroController.instance.SkipOnePhase();
	}
	
    private bool handleSkipRequestManually = false;
    private bool skipRequest = false;
    private Rect r = new Rect(300f, 0.0f, 100.0f, 50.0f);
    void OnGUI() {
		ResolutionController.BeginGui();
        Color oldGUIColor = GUI.color;
        
        // The alpha of GUI.color is scaled by textAlpha so the skip button fades with it, and the
        // old color is restored afterwards.
        Color gc = GUI.color;   // This shot use alpha to fade text in and out
        gc.a = textAlpha;
        GUI.color = gc;

		if (handleSkipRequestManually)
        if (GUI.Button(r, LocManager.GetTextBySTRID(ComicDialogController.STRID_LABEL_SKIP), skin.customStyles[(int) CS.SKIP])) {
			skipRequest = true;
		}
        

        GUI.color = oldGUIColor;
        
        ResolutionController.EndGui();
    }	
	
	/// <summary>
	/// Ends the no-dialog wait as if the skip button had been clicked.
	/// </summary>
	public void ForceSkip() {
		skipRequest = true;
	}
	
	/// <summary>
	/// Escape returns true to mark the key as handled; every other key returns false.
	/// </summary>
	public override bool OnKeyPressed(KeyCode key)
	{
		if (key == KeyCode.Escape)
		{
			ComicDialogController dialogController = (ComicDialogController) GetComponentInChildren(typeof(ComicDialogController));
			if (dialogController != null)
			{
				dialogController.StopAllCoroutines();
				DestroyObject(dialogController);
			}
			IntroController.instance.Skip();
			return true;
		}
		return false;
	}
}
