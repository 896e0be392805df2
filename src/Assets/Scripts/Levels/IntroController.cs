/*
 * Runs a comic intro as a level in which each phase shows one of comicShots. Start records which
 * shots are interactive, deactivates them all and subscribes to the transition controller's
 * events. OnLevelStarted activates the first shot, and OnPhaseSwitched hides the previous shot and
 * shows the new one. SkipOnePhase completes the current phase, while Skip jumps to the next
 * interactive shot or completes the level. Both are guarded by the skipping flag, which each phase
 * switch clears. OnGUI draws a skip button over non-interactive shots.
 */
using UnityEngine;
using System;

public class IntroController : LevelController {
	
	public GameObject[] comicShots;
	public GUISkin skin;
	
	public bool progressChapter;
	
	public Texture2D skipTexture;
	
	string skipCutsceneText;
	Vector2 skipCutscenTextPixelDim;
	
	int[] vitalPhases;
	
	protected int currentPhase;
	
	public static IntroController instance;
	
	void Awake() {
        // Shots call back through this static reference; the last instance to wake replaces it.
        instance = this;
	}
	
	ComicShotController activeComicShot;
	
	protected virtual void Start() {
		skipCutsceneText = LocManager.GetTextBySTRID(25).ToLower();
		// The localized skip text is measured once here and reused each frame to lay out the
		// button.
		skipCutscenTextPixelDim = skin.customStyles[(int) CS.SKIP_CUTSCENE_TEXT].CalcSize(new GUIContent(skipCutsceneText));
		
		vitalPhases = new int[comicShots.Length];
		
		for (int i = 0; i < comicShots.Length; i++) {
			GameObject shotObject = comicShots[i];
			ComicShotController shotController = (ComicShotController) shotObject.GetComponent(typeof(ComicShotController));
			shotController.skin = skin;
			// vitalPhases keeps a shot's index when it is interactive and -1 otherwise; e.g. shots
			// [plain, interactive, plain] give [-1, 1, -1].
			vitalPhases[i] = (!shotController.isInteractive) ? -1 : i;
			shotObject.SetActiveRecursively(false);
		}
		LevelTransitionsController.references.PhaseSwitched += OnPhaseSwitched;
		LevelTransitionsController.references.LevelStarted += OnLevelStarted;
		LevelTransitionsController.references.LevelUnloading += OnLevelUnloading;
		
		// The texture loaded from Resources replaces any value set in the inspector.
		skipTexture = (Texture2D) Resources.Load("Textures/GUI/skip_button", typeof(Texture2D));
	}

	/// <summary>
	/// Removes the same three handlers Start added.
	/// </summary>
	protected virtual void OnLevelUnloading() {
		LevelTransitionsController.references.PhaseSwitched -= OnPhaseSwitched;
		LevelTransitionsController.references.LevelStarted -= OnLevelStarted;
		LevelTransitionsController.references.LevelUnloading -= OnLevelUnloading;
	}
	
	protected virtual void OnLevelStarted(int phaseNumber) {
		comicShots[0].SetActiveRecursively(true);
		activeComicShot = (ComicShotController) comicShots[0].GetComponent(typeof(ComicShotController));
	}
	
	protected virtual void OnPhaseSwitched(int phase) {
		// currentPhase starts at 0, so the first switch hides shot 0, which OnLevelStarted
		// activated.
		if (currentPhase >= 0) comicShots[currentPhase].SetActiveRecursively(false);
		activeComicShot = (ComicShotController) comicShots[phase].GetComponent(typeof(ComicShotController));
		skipping = false;
		currentPhase = phase;
		// Without a profile, interactive shots are never shown: Skip runs, and because useProfile
		// is false it completes the level.
		if (activeComicShot.isInteractive && !LevelTransitionsController.instance.useProfile) {
			Skip();
		} else {
			comicShots[phase].SetActiveRecursively(true);
		}
	}
	
    public virtual void SkipOnePhase()
    {
        // The flag stops repeated clicks or callbacks from completing more than one phase before
        // OnPhaseSwitched clears it.
        if (skipping) return;
        skipping = true;

        LevelTransitionsController.references.calculator.CompletePhase();
    }

	public virtual void Skip() {
		if (skipping) return;
		skipping = true;
		
		int veryBadWayToFindLastOrZero = -1;
		// Finds the first interactive phase at or after currentPhase. If that is the current
		// phase, nothing is skipped; otherwise it becomes the target, e.g. vitalPhases [-1, 1, -1,
		// 3] from phase 2 jumps to 3.
		if (LevelTransitionsController.instance.useProfile) {
			for (int i = 0; i < vitalPhases.Length; i++) {
				if (vitalPhases[i] == currentPhase) return; // is interactive
				if (vitalPhases[i] > currentPhase) {
					veryBadWayToFindLastOrZero = vitalPhases[i];
					break;
				}
			}
		}
		
		// When there is no later interactive shot, or no profile, the level is completed.
		if (veryBadWayToFindLastOrZero == -1) {
			LevelTransitionsController.references.calculator.CompleteLevel();
		} else {
			LevelTransitionsController.references.calculator.SwitchToPhase(veryBadWayToFindLastOrZero);
		}
	}
	
	public override void StoreNewLevelProgress(string levelName) {
		ProfilesDatabase.instance.StoreComicProgress(levelName);
	}
	
	/// <summary>
	/// Phase changes store no progress; only StoreNewLevelProgress records the comic.
	/// </summary>
	public override void StoreProgressOnPhaseChanged(int newPhase, bool levelCompleted, string newLevelName) { }
	
	public int guiDepth = 1;
	
	public bool skipping;
	
	public void OnGUI() {
        ResolutionController.BeginGui();
		GUI.depth = 0;
        Color oldGUIColor = GUI.color;
        
        Color gc = GUI.color;
        // The GUI alpha follows FadeController.guiFadeMultiplier, so the skip button fades with
        // that multiplier.
        gc.a = FadeController.guiFadeMultiplier;
        GUI.color = gc;
        
		if (!skipping && activeComicShot != null) {
			
			if (!activeComicShot.isInteractive) {
				
				// The button sits 10 px from the top, with its right edge 20 px from screenWidth:
				// x = screenWidth − 30 − textWidth − textureWidth and width = textWidth + 10 +
				// textureWidth. Its height is the taller of the text and the texture, plus 10.
				Rect skipTextureRect = new Rect(Constants.screenWidth - 30.0f - skipCutscenTextPixelDim.x - skipTexture.width,
				                    10.0f, 
				                    skipCutscenTextPixelDim.x + 10.0f + skipTexture.width,
				                    Mathf.Max(skipCutscenTextPixelDim.y, skipTexture.height) + 10.0f);
			
				if (GUI.Button(skipTextureRect, new GUIContent(skipCutsceneText, skipTexture), skin.customStyles[(int) CS.SKIP_CUTSCENE_TEXT])) 
				{
					Skip();	
				}	
			}
		}
		
        GUI.color = oldGUIColor;
		
        ResolutionController.EndGui();
	}
}
