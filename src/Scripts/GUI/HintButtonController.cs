/*
 * Drives a hint button that recharges over a per-level interval, pulses a glow when ready and, on
 * click, either completes the current phase or broadcasts hint targets to child components. Setup
 * runs on level start and on phase switch; it derives the interval from the calculator with mode
 * and scene multipliers and restores the saved charge from the active profile. Update advances the
 * charge each frame unless paused, mirrors it into the profile's hintLevel and the scrolled mask
 * texture, and calls HintReady(true) once the interval has passed. A click while ready resets
 * lastHintUsedTime and calls HintReady(false), restarting the cycle.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(OneShotAudioController))]
public class HintButtonController : InputHandler  {
	public bool hintReadyOnPhaseStart=false;
	
	/// <summary>
	/// Seconds one full recharge takes; it is assigned only in Setup, which feeds every
	/// elapsed/interval ratio below.
	/// </summary>
	private float hintInterval;
	
	private Material glowMaterial;
	private Material buttonShadowMaterial;
	private Material flashMaterial;
	private MeshRenderer hintDisplayRenderer;
	
	private float glowAlpha=0;
	private float shadowAlpha=1;
	/// <summary>
	/// Mask texture y offset that shows a full charge; an offset of 0 shows an empty one, and the
	/// charge maps linearly between the two.
	/// </summary>
	private float magicHintPositionOnTexture = -0.49f;

	private OneShotAudioController audioController;
	
	private bool timeFlowEnabled=true;

    /// <summary>
    /// Level-relative time (Time.timeSinceLevelLoad) from which the current recharge is measured;
    /// SetHintLevel back-dates it so a partial charge carries over, and Update treats 0 as "no hint
    /// used yet".
    /// </summary>
    private float lastHintUsedTime = 0;

	private bool hintReady=false;

	private Vector2 texPos=Vector2.zero;
	private bool hintWorksAsSkip;
	private string texName = "_Mask";

	public Vector2 hintRechargeSpeed;
	private Vector2 hintDisplayTexOffset;
	
    void Start(){
		
		Transform glow = transform.FindChild("Glow");
		if (glow==null||glow.renderer==null||glow.renderer.material==null){
			Debug.LogError("No Glow object with renderer component found in " + this.gameObject.name + " hierarchy.");
		}
		glowMaterial = glow.renderer.material;
		// Reading renderer.material gives this renderer its own material instance, which is kept
		// alive across scene loads.
		DontDestroyOnLoad(glowMaterial);
		
		Transform shadow = transform.FindChild("ButtonShadow");
		if (shadow==null||shadow.renderer==null||shadow.renderer.material==null){
			Debug.LogError("No ButtonShadow object with renderer component found in " + this.gameObject.name + " hierarchy.");
		}
		buttonShadowMaterial = shadow.renderer.material;
		DontDestroyOnLoad(buttonShadowMaterial);



		Transform flash = transform.FindChild("Flash");
		if (flash==null||flash.renderer==null||flash.renderer.material==null){
			Debug.LogError("No Flash object with renderer component found in " + this.gameObject.name + " hierarchy.");
		}
		flashMaterial = flash.renderer.material;
		DontDestroyOnLoad(flashMaterial);

		hintDisplayRenderer = (MeshRenderer)transform.FindChild("HintDisplay").GetComponent(typeof(MeshRenderer));
        DontDestroyOnLoad(hintDisplayRenderer.renderer.material);
		
		
		audioController = (OneShotAudioController)this.GetComponent(typeof(OneShotAudioController));
		
		LevelTransitionsController.references.LevelLoaded += OnLevelLoaded;
		LevelTransitionsController.references.LevelStarted += OnLevelStarted;
		LevelTransitionsController.references.LevelUnloading += OnLevelUnloading;
		LevelTransitionsController.references.PauseLogic += PauseHint;
		LevelTransitionsController.references.PhaseSwitched += OnPhaseSwitched;
        LevelTransitionsController.references.ShowGui += ShowGui;

        // The button starts hidden until a ShowGui event activates it.
        ShowGui(false);
	}

    private void ShowGui(bool showGui) {
        this.gameObject.SetActiveRecursively(showGui);
    }
	
    public void PauseHint(bool paused) {
        timeFlowEnabled = !paused;
    }

	/// <summary>
	/// hintReady = <code>ready</code> !!!
	/// </summary>
	/// <param name="ready"></param>
	void HintReady(bool ready) {
		HintReady(ready, true);
	}

	/// <summary>
	/// hintReady = <code>ready</code> !!!
	/// </summary>
	/// <param name="ready"></param>
	void HintReady(bool ready, bool withSound) {
		Utilities.DebugLog("HintReady("+ready+")");
		
		if (ready) {
			SetHintDisplayOffset(magicHintPositionOnTexture); //as the texture is overmaked.
			hintDisplayTexOffset.y = magicHintPositionOnTexture;

			if (withSound) {
				audioController.TriggerEvent("HintReady");
			}

			// Storing a full charge in the profile lets it be restored by SetHintLevel on the next
			// Setup.
			ProfilesDatabase.instance.GetActiveProfile().hintLevel = 1.0f;
		}else {
			// Despite its name this is the time remaining, e.g. interval 60, used at 10, now 25
			// gives 45, so the offset is Lerp(-0.49, 0, 0.75) = -0.1225.
			float elapsedTime = hintInterval - (Time.timeSinceLevelLoad-lastHintUsedTime);
			float texOffset = Mathf.Lerp(magicHintPositionOnTexture,0,elapsedTime/hintInterval);
			SetHintDisplayOffset( texOffset );
			hintDisplayTexOffset.y = texOffset;

			ProfilesDatabase.instance.GetActiveProfile().hintLevel = 0;
		}
		hintReady = ready;
	}
	
	public void Update () {
		if (!timeFlowEnabled) {
			return;
		}
		
		if (hintReady){
			// Pulses between 0 and 1 with a period of pi seconds of time since the last use.
			float energy = Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad-lastHintUsedTime));
			// After a use the factor is the time past the recharge end, so the glow eases in over
			// about a second (Lerp clamps at 1), e.g. interval 60, used at 10, at 70.5 the factor
			// is 0.5; before any use it is 1 and the glow snaps to the pulse.
			glowAlpha = Mathf.Lerp(glowAlpha, energy, lastHintUsedTime!=0?Time.timeSinceLevelLoad-lastHintUsedTime-hintInterval:1);
			shadowAlpha = Mathf.Lerp(shadowAlpha, 0, lastHintUsedTime!=0?Time.timeSinceLevelLoad-lastHintUsedTime-hintInterval:1);

			ProfilesDatabase.instance.GetActiveProfile().hintLevel = 1.0f;
		}else {
			// The factor is the time since use, so one second after a click the glow is fully off
			// and the shadow fully back.
			glowAlpha = Mathf.Lerp(glowAlpha, 0, Time.timeSinceLevelLoad-lastHintUsedTime);
			shadowAlpha = Mathf.Lerp(shadowAlpha, 1, Time.timeSinceLevelLoad-lastHintUsedTime);

            // Charge as a fraction of the interval, e.g. interval 60, used at 10, now 40 gives 0.5
            // and an offset of -0.245.
            ProfilesDatabase.instance.GetActiveProfile().hintLevel = (Time.timeSinceLevelLoad - lastHintUsedTime) / hintInterval;
			hintDisplayTexOffset.y = Mathf.Lerp(magicHintPositionOnTexture,0,1-ProfilesDatabase.instance.GetActiveProfile().hintLevel);
			SetHintDisplayOffset( hintDisplayTexOffset.y );

			// Fires once, because HintReady(true) sets hintReady and the next frame takes the
			// other branch.
			if (Time.timeSinceLevelLoad-lastHintUsedTime>hintInterval) {
				Utilities.DebugLog("Timesincelevelload is: " + Time.timeSinceLevelLoad);
				Utilities.DebugLog("Lasttimehintused is: " + lastHintUsedTime);
				Utilities.DebugLog("hintInterval is: " + hintInterval);
				HintReady( true );
			}
		}
		
		glowMaterial.SetFloat("_Alpha", glowAlpha);
		buttonShadowMaterial.SetFloat("_Alpha", shadowAlpha);
	}
	
	/// <summary>
	/// Fades the flash in over 0.2 s and out over 1 s, one step per frame, ending exactly at 0.
	/// </summary>
	IEnumerator FlashCoroutine(){
		float flashInTime = 0.2f;
		float speed = 1.0f/flashInTime;
		float alpha = 0;
		while (alpha < 1.0f) {
			alpha += Time.deltaTime*speed;
			flashMaterial.SetFloat("_Alpha", alpha);
			yield return 0;
		}
		alpha = 1.0f;
		float flashOutTime = 1.0f;
		float fadeSpeed = 1.0f/flashOutTime;
		while (alpha >= 0) {
			alpha -= Time.deltaTime*fadeSpeed;
			flashMaterial.SetFloat("_Alpha", alpha);
			yield return 0;
		}
		flashMaterial.SetFloat("_Alpha", 0);
	}
	
    public override void OnMouseClick() {
		if (!hintReady) {
			Utilities.DebugLog("Cannot use hint, " + ( hintInterval-(Time.timeSinceLevelLoad-lastHintUsedTime) ) + " seconds remaining.");
			return;
		}else {
			audioController.TriggerEvent("UseHint");
			this.StartCoroutine( "FlashCoroutine" );
			
			// In skip mode the phase is completed instead of pointing at targets.
			if (hintWorksAsSkip) {
				LevelTransitionsController.references.calculator.CompletePhase();
			}else {
				Transform[] targets;
				// BroadcastMessage reaches ShowHint on this object and its children, such as
				// HintParticles, and only when the calculator returned a nonzero result.
				if (LevelTransitionsController.references.calculator.GetHintCandidateTransform(out targets)!=0)
				    this.BroadcastMessage("ShowHint", targets);
				LevelTransitionsController.references.levelController.PerformHint();
			}
			
			// Restarting the cycle from the click time makes Update count the recharge from here.
			lastHintUsedTime = Time.timeSinceLevelLoad;
			HintReady(false);
		}
	}
	
	void Setup() {
		hintInterval = LevelTransitionsController.references.calculator.hintInterval;
        if (ProfilesDatabase.instance.GetActiveProfile().mode == ProfileDesc.GameMode.Relaxed) {
            // E.g. a 100 s interval becomes 65 s in Relaxed mode, and 55.25 s if the scene is also
            // AztecJungle.
            hintInterval *= 0.65f;
        }
			
		// Nerf do Aztec Jungle, ponieważ rzadko używa się odpowiednio husto podpowiedzi
        if (Application.loadedLevelName == "AztecJungle") {
            hintInterval *= 0.85f;
        }

        if (Application.loadedLevelName == "AztecLabirynth") {
            hintInterval *= 0.9f;
        }

        if (Application.loadedLevelName == "AztecCavern") {
            hintInterval *= 0.95f;
        }
		
		hintWorksAsSkip = LevelTransitionsController.references.calculator.hintWorksAsSkip;
		
		// Offset gained per second, e.g. an interval of 49 s gives 0.01 per second upward.
		hintRechargeSpeed = - magicHintPositionOnTexture * Vector2.up / hintInterval;

		lastHintUsedTime = 0;
		hintDisplayRenderer.renderer.material.SetTexture("_SecondTex", hintWorksAsSkip ? LevelTransitionsController.instance.localizedTextures[6] : LevelTransitionsController.instance.localizedTextures[5]);

		// New hint system:
		if (ProfilesDatabase.instance.GetNeverBeenHereBefore()) {
			if (hintWorksAsSkip)
				SetHintLevel(0);
			else
			    SetHintLevel(1);
		}else {
            SetHintLevel(ProfilesDatabase.instance.GetActiveProfile().hintLevel);
		}
	}

	
	
	private void SetHintLevel(float level) {
		// Outside gameplay levels neither the display nor the profile's hintLevel changes.
		if (!LevelTransitionsController.IsGameplayLevel(Application.loadedLevelName))
			return;

		Utilities.DebugLog("SetHintLevel(" + level + ")");

		// Only exactly 1.0 counts as ready, and it is set silently; anything less resumes a
		// partial recharge.
		if (level == 1.0f) {
			HintReady(true, false);
		}else {
			// Back-dating keeps Update's ratio consistent, e.g. level 0.25, interval 60, now 5
			// gives -10, so Update computes (5+10)/60 = 0.25.
			lastHintUsedTime = Time.timeSinceLevelLoad - ((level) * hintInterval);
			Utilities.DebugLog("Setting lastHintUsedTime to " + lastHintUsedTime);
			Utilities.DebugLog("TimeSincLevelLoad = " + Time.timeSinceLevelLoad);

			float texOffset = Mathf.Lerp(magicHintPositionOnTexture,0,1-level);
			SetHintDisplayOffset( texOffset );
			hintDisplayTexOffset.y = texOffset;
			hintReady = false;
		}

        ProfilesDatabase.instance.GetActiveProfile().hintLevel = level;
	}

	/// <summary>
	/// Only the y offset of the _Mask texture moves; x stays 0.
	/// </summary>
	private void SetHintDisplayOffset(float offset) {
		Material mat = hintDisplayRenderer.material;
		string texName = this.texName;
		Vector2 texOffset = new Vector2(0, offset);
		mat.SetTextureOffset(texName, texOffset);
	}

	public void OnLevelLoaded() {}
	
	public void OnLevelStarted(int phaseNumber) {
		Setup();

        // Registration routes clicks and keys to this handler; OnLevelUnloading removes it again.
        LevelTransitionsController.references.guiController.RegisterInputHandler(this, false);
	}
	
	public void OnLevelUnloading() {
        LevelTransitionsController.references.guiController.UnregisterInputHandler(this);
	}

    public void OnPhaseSwitched(int newPhase) {
		Setup();
	}
	
	
	/// <summary>
	/// Returns true only when the key was consumed.
	/// </summary>
	public override bool OnKeyPressed(KeyCode key) {
		// Tylko Tab i tylko, gdy włączone są cheaty.
		if (key == KeyCode.Tab && LevelTransitionsController.cheatsEnabled) {
            HintReady(true);
			return true;
		}
		return false;
	}
}
