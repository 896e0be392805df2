/*
 * Drives the level clock. In challenge mode, timePassed grows by frame time times a multiplier
 * while logic is unpaused, and the first pointer makes one full turn over the limit. Past the
 * limit, the TimesUp event fires once and the saved time is restored. Quick repeated OnFailed
 * calls start CoverScreenCoroutine, which fades to black, runs AccelerateClock and fades back. In
 * relaxed mode the pointers show wall-clock time.
 */
using UnityEngine;
using System.Collections;
using System;

[RequireComponent(typeof(AudioSource))]
public class TimerController : MonoBehaviour
{
    #region Fields
    public delegate void TimesUpDelegate();

    /// <summary>
    /// Two failed clicks closer together than this many seconds count as a streak; see OnFailed.
    /// </summary>
    public float failInterval = .5f;
    //how many miss clicks lead to time acceleration
    public int failAttemptsToAccelerateTimer = 3;
    public float timerAccelerationMultiplier = 5;
    public float timerAccelerationDuration = 1;
    //how long ago failed clicks are remembered. if failed clicks expire - the fail counter is decremented
    public float removeFailedClicksAfter = 5;
    public float coverScreenDuration = 3.0f;

    /// <summary>
    /// This is 1 normally and timerAccelerationMultiplier while AccelerateClock runs, scaling how
    /// fast timePassed and the static timeSinceLevelLoad grow.
    /// </summary>
    private float currentAcceleratorMultiplier = 1;
    /// <summary>
    /// Degrees of pointer turn per second of level time, 360 / totalTime: a 120 s limit gives 3
    /// degrees per second.
    /// </summary>
    private float anglePerSecond = 0;

    private Transform pointer1Transform;
    private Transform pointer2Transform;

    public bool relaxed = false;

    public Material relaxedBackground;
    public Material challangeBackground;

    public Material relaxedBigPointerTexture;
    public Material relaxedSmallPointerTexture;
    public Material challangePointerTexture;
    public MeshRenderer backgroundRenderer;
    public MeshRenderer pointer1Renderer;
    public MeshRenderer pointer2Renderer;
    public GameObject guiClockGlowPrefab;
    public MeshRenderer blackBlendingPlaneRenderer;

    private TutorialBookController penalityTutorialController;

    private int numOfFailAttempts = 0;

    private float oneMinuteFactor = 1f / 60f;
    private float oneHourFactor = 1f / 12f;

    private float timePassed = 0;
    private float timeOfLastFailedClick = 0;

    public Transform bigPointer = null;
    public Transform smallPointer = null;

    private OneShotAudioController oneShotAudio = null;

    /// <summary>
    /// The game-time step of the current frame stays zero whenever Update returns early, when logic
    /// is paused or time is up, so anything summing it stalls meanwhile.
    /// </summary>
    public static float deltaTime = 0;
    public static float timeSinceLevelLoad = 0;

    public static TimerController instance;

    private bool timeFlowEnabled = false;
    private float totalTime = 0;
    private bool timesUp = false;
    /// <summary>
    /// Together with coverScreenGuard, this stops OnFailed from starting a second penalty sequence
    /// while one runs. coverScreenGuard also holds off the times-up handling.
    /// </summary>
    private bool acceleratorGuard = false;
    private GameObject clockGlowInstance = null;

    private bool coverScreenGuard = false;
    #endregion


    #region Events
    public static event TimesUpDelegate TimesUp;
    #endregion


    #region Coroutines
    /// <summary>
    /// Waits until the summed static deltaTime reaches the given seconds, so paused or expired
    /// frames add nothing and the wait stretches. The accelerator multiplier is not applied here.
    /// </summary>
    public static IEnumerator WaitForSeconds(float seconds)
    {
        float countdown = 0;
        while (countdown < seconds)
        {
            countdown += TimerController.deltaTime;
            yield return new WaitForSeconds(deltaTime);
        }
    }
    #endregion


    #region Unity Methods
    void Awake()
    {
        instance = this;
        // The one-shot audio used by CoverScreenCoroutine is looked up only if the inspector value
        // marks challenge mode at Awake.
        if (!relaxed)
            oneShotAudio = (OneShotAudioController)GetComponent(typeof(OneShotAudioController));
    }

    public void SetRelaxed(bool relaxedMode)
    {
        if (relaxedMode)
        {
            backgroundRenderer.material = relaxedBackground;
            pointer1Renderer.material = relaxedBigPointerTexture;
            pointer2Renderer.material = relaxedSmallPointerTexture;
            pointer2Renderer.transform.localPosition = Vector3.up * 0.04f;
        }
        else
        {
            backgroundRenderer.material = challangeBackground;
            pointer1Renderer.material = challangePointerTexture;
            pointer2Renderer.transform.localPosition = Vector3.down;
        }
    }

    void Start()
    {
        pointer1Transform = transform.FindChild("ClockPointer1");
        pointer2Transform = transform.FindChild("ClockPointer2");

        LevelTransitionsController.references.LevelStarted += OnLevelStarted;
        LevelTransitionsController.references.PauseLogic     += PauseTimer;
        LevelTransitionsController.references.PhaseSwitched  += OnPhaseSwitched;
        LevelTransitionsController.references.ShowGui        += ShowGui;
        
        if (!this.relaxed)
        {
            penalityTutorialController = (TutorialBookController)GetComponentInChildren(typeof(TutorialBookController));
            DontDestroyOnLoad(blackBlendingPlaneRenderer.material);
        }
    }
    #endregion

    private void ShowGui(bool showGui)
    {
        this.gameObject.SetActiveRecursively(showGui);
    }

    public void PauseTimer(bool paused)
    {
        Utilities.DebugLog("TimerController::PauseLogic(" + paused + ")");
        timeFlowEnabled = !paused;
        if (ProfilesDatabase.instance.GetActiveProfile() != null)
        {
            if (paused) ProfilesDatabase.instance.ActiveProfileStopTimer();
            else ProfilesDatabase.instance.ActiveProfileStartTimer();
        }
    }

    public void OnLevelStarted(int phaseNumber)
    {
        totalTime = LevelTransitionsController.references.calculator.levelTimeLimit;
        anglePerSecond = 360.0f / totalTime;
        // Reset zeroes timePassed, so the saved progress is applied after it. With a 120 s limit
        // and 90 s left, timePassed is 30 and the pointer starts at 30 * 3 = 90 degrees.
        Reset();

        timePassed = totalTime - ProfilesDatabase.instance.GetActiveProfile().timeLeft;
        pointer1Transform.localEulerAngles = Vector3.up * timePassed * anglePerSecond;
    }

    public void OnPhaseSwitched(int newPhase)
    {
        Reset();
    }

    private void Reset()
    {
        // The mode is re-read from the active profile on every level start and phase switch.
        // Relaxed mode returns early and leaves the challenge counters and the cover plane
        // untouched.
        relaxed = (ProfilesDatabase.instance.GetActiveProfile().mode == ProfileDesc.GameMode.Relaxed);
        SetRelaxed(relaxed);

        if (relaxed)
            return;

        deltaTime = 0;
        timeSinceLevelLoad = 0;
        timePassed = 0;
        numOfFailAttempts = 0;
        pointer1Transform.rotation = Quaternion.identity;
        pointer2Transform.rotation = Quaternion.identity;
        blackBlendingPlaneRenderer.material.SetFloat("_Alpha", 0);
        timesUp = false;

        SetRelaxed(relaxed);
    }

    void Update()
    {
        // Cleared first so every early return below leaves the static step at zero.
        deltaTime = 0;

        if (relaxed)
        {
            // At 3:30:00 the minute hand sits at 180 degrees and the hour hand at 90 + 180 / 12 =
            // 105. Hours 13 to 23 give angles past 360, which point the same way.
            System.DateTime currentTime = System.DateTime.Now;

            int Hour = currentTime.Hour;
            int Minute = currentTime.Minute;
            int Second = currentTime.Second;

            float secondsRotation = Second * 360.0f / 60.0f;
            float minutesRotation = Minute * 360.0f / 60.0f + secondsRotation * oneMinuteFactor;
            float hoursRotation = Hour * 360.0f / 12.0f + minutesRotation * oneHourFactor;

            pointer1Transform.localEulerAngles = Vector3.up * minutesRotation;
            pointer2Transform.localEulerAngles = Vector3.up * hoursRotation;
        }

        if (!timeFlowEnabled)
            return;

        if (relaxed)
        {
            timePassed += Time.deltaTime * currentAcceleratorMultiplier;
        }

        if (!relaxed)
        {
            if (timePassed > totalTime)
            {
                // Times up is handled at most once per Reset and never while the cover screen
                // runs. The saved time is put back to the full limit, and returning on every frame
                // keeps deltaTime at zero.
                if (!coverScreenGuard)
                    if (!timesUp)
                    {
                        if (TimesUp != null)
                            TimesUp();

                        ProfilesDatabase.instance.GetActiveProfile().timeLeft = LevelTransitionsController.references.calculator.levelTimeLimit;
                        ProfilesDatabase.instance.SaveActiveProfile();
                        timesUp = true;
                    }

                return;
            }
            else
            {
                pointer1Transform.localEulerAngles = Vector3.up * timePassed * anglePerSecond;
                timePassed += Time.deltaTime * currentAcceleratorMultiplier;

                // Once removeFailedClicksAfter seconds pass without a failed click, the counter
                // drops by one every frame until zero, so a stale streak clears within a few
                // frames.
                if (Time.timeSinceLevelLoad - timeOfLastFailedClick > removeFailedClicksAfter)
                {
                    if (numOfFailAttempts > 0)
                        numOfFailAttempts--;
                }
            }
        }

        deltaTime = Time.deltaTime;
        timeSinceLevelLoad += deltaTime * currentAcceleratorMultiplier;
    }
    #region AcceleratorCoroutines
    /// <summary>
    /// Spawns the glow under the clock and plays this object's audio with no distance falloff. It
    /// then speeds time for timerAccelerationDuration of real frame time, and finally pauses logic
    /// and input while the penalty tutorial plays.
    /// </summary>
    IEnumerator AccelerateClock()
    {
        clockGlowInstance = (GameObject)Instantiate(guiClockGlowPrefab);
        Material glowMaterial = clockGlowInstance.renderer.material;
        Vector3 localPosition = Vector2.zero;
        localPosition.y += 0.045f;
        glowMaterial.SetFloat("_Alpha", 0);

        clockGlowInstance.layer = 20;
        clockGlowInstance.transform.parent = transform;
        clockGlowInstance.transform.localPosition = localPosition;
        clockGlowInstance.transform.rotation = Quaternion.identity;

        audio.rolloffFactor = 0f;
        audio.Play();

        acceleratorGuard = true;
        currentAcceleratorMultiplier = timerAccelerationMultiplier;

        float elapsed = 0;

        // The glow pulses twice over four equal quarters. With a 1 s duration, fadeDuration is
        // 0.25 and speed is 4, so alpha reaches 1 at 0.25 s, 0 at 0.5 s, 1 at 0.75 s and falls by
        // 1 s.
        float fadeDuration = timerAccelerationDuration * 0.25f;
        float glowAlpha = 0;

        float speed = 1.0f / fadeDuration;

        while (elapsed < timerAccelerationDuration)
        {
            elapsed += Time.deltaTime;
            glowAlpha = 0;

            if (elapsed < fadeDuration)
                glowAlpha = speed * elapsed;
            else if (elapsed < fadeDuration * 2)
                glowAlpha = 1.0f - speed * (elapsed - fadeDuration);
            else if (elapsed < fadeDuration * 3)
                glowAlpha = speed * (elapsed - 2f * fadeDuration);
            else
                glowAlpha = 1.0f - speed * (elapsed - 3f * fadeDuration); ;

            glowMaterial.SetFloat("_Alpha", glowAlpha);
            yield return 0;
        }

        currentAcceleratorMultiplier = 1;
        acceleratorGuard = false;
        DestroyObject(clockGlowInstance);

        audio.Stop();

        LevelTransitionsController.references.TriggerLogicPause(true);
        LevelTransitionsController.references.TriggerEnableInput(false);
        yield return StartCoroutine(penalityTutorialController.ShowTutorialCoroutine());

        LevelTransitionsController.references.TriggerLogicPause(false);
        LevelTransitionsController.references.TriggerEnableInput(true);
        yield return 0;
    }

    /// <summary>
    /// Blocks input and sets the guard, then fades the black plane in with a FactorComponent
    /// created with 1. AccelerateClock runs fully covered, after which the plane fades out with the
    /// factor reset to 1.5 and input returns.
    /// </summary>
    IEnumerator CoverScreenCoroutine()
    {
        LevelTransitionsController.references.TriggerEnableInput(false);
        coverScreenGuard = true;

        oneShotAudio.TriggerEvent("FadeIn");

        Material blackMaterial = blackBlendingPlaneRenderer.material;
        FactorComponent blackAlphaTime = new FactorComponent(1f);
        
        while (blackAlphaTime.DoLoop(Time.deltaTime))
        {
            blackMaterial.SetFloat("_Alpha", blackAlphaTime.GetFactorValue());
            yield return 0;
        }

        // Forced so the plane ends fully opaque whatever the last factor value was.
        blackMaterial.SetFloat("_Alpha", 1);
        yield return StartCoroutine(AccelerateClock());

        oneShotAudio.TriggerEvent("FadeOut");
        blackAlphaTime.Reset(1.5f);

        while (blackAlphaTime.DoLoop(Time.deltaTime))
        {
            blackMaterial.SetFloat("_Alpha", 1 - blackAlphaTime.GetFactorValue());
            yield return 0;
        }

        blackMaterial.SetFloat("_Alpha", 0);

        coverScreenGuard = false;
        LevelTransitionsController.references.TriggerEnableInput(true);
    }
    #endregion

    #region Other Methods
    /// <summary>
    /// A failed click extends the streak only if it comes within failInterval of the previous one
    /// or the counter is zero. With 0.5 s and a threshold of 3, fails at 10.0, 10.3 and 10.6 s
    /// start the penalty, while fails a second apart stay at 1.
    /// </summary>
    public void OnFailed()
    {
        if (relaxed)
            return;

        if (Time.timeSinceLevelLoad - timeOfLastFailedClick < failInterval || numOfFailAttempts == 0)
            numOfFailAttempts++;

        if (numOfFailAttempts >= failAttemptsToAccelerateTimer)
        {
            // If a penalty is already running, the counter is not cleared, so a later fail can
            // still start one while the counter stays at the threshold.
            if (!acceleratorGuard && !coverScreenGuard)
            {
                StartCoroutine(CoverScreenCoroutine());

                numOfFailAttempts = 0;
            }
        }


        // Updated on every call, even when the counter did not change.
        timeOfLastFailedClick = Time.timeSinceLevelLoad;
    }

    public float GetTimeLeft()
    {
        return totalTime - timePassed;
    }
    #endregion
}
