/*
 * Modal times-up dialog. Ask loads the texts, registers the box for input, pauses logic, pushes a
 * GUICollider blockade, counts one more active modal and enables the component that Start had
 * disabled. Update fades it in, and OnGUI offers restart or main menu and consumes every event. A
 * choice or Escape records the result and fades out, after which the next Update reverses Ask's
 * steps and passes the result to TimesUpClosed.
 */
using UnityEngine;

public class TimesUpMessageBox : InputHandler
{
    public delegate void TimesUpClosedDelegate(eResult r);

    public enum eControlState
    {
        Invisible,
        FadingIn,
        Visible,
        FadingOut,
    }

    public enum eResult
    {
        Undefined,
        Restart,
        MainMenu
    }

    public static TimesUpMessageBox instance = null;

    public event TimesUpClosedDelegate TimesUpClosed;

    public GUISkin skin;

    private string timesUpText;
    private string restartLevelText;
    private string returnToMenuText;

    /// <summary>
    /// Time the current state began; both fades measure their progress from it.
    /// </summary>
    private float controlEventTime = 0;
    private eControlState state = eControlState.Invisible;

    public eResult result = eResult.Undefined;

    private float guiAlpha = 0;

    /// <summary>
    /// Tooltip seen on the previous repaint, used to play the hover sound only when it changes.
    /// </summary>
    private string oldTooltip = "";
    private void StartState(eControlState s)
    {
        controlEventTime = Time.timeSinceLevelLoad;
        state = s;
    }

    void Awake()
    { 
        instance = this;
    }

    private void Start()
    {
        enabled = false;
    }

    public void Ask()
    {
        result = eResult.Undefined;

        timesUpText = LocManager.GetTextBySTRID(26);
        restartLevelText = LocManager.GetTextBySTRID(73);
        returnToMenuText = LocManager.GetTextBySTRID(75);

        LevelTransitionsController.references.guiController.RegisterInputHandler(this, true);
        LevelTransitionsController.references.TriggerLogicPause(true);
        StartState(eControlState.FadingIn);

        enabled = true;

        GUICollider.instance.PushBlockade();
        ++modalsActive;
    }

    void Update()
    {
        switch (state)
        {
            case eControlState.FadingIn:
                // Factor 3 makes a full fade take a third of a second; the alpha snaps to 1 once
                // above 0.9, about 0.3 s in.
                guiAlpha = Mathf.Lerp(0, 1, (Time.timeSinceLevelLoad - controlEventTime) * 3);
                if (guiAlpha > 0.9f)
                {
                    guiAlpha = 1;
                    StartState(eControlState.Visible);
                }
                break;

            case eControlState.FadingOut:
                guiAlpha = Mathf.Lerp(1, 0, (Time.timeSinceLevelLoad - controlEventTime) * 3);
                if (guiAlpha < 0.1f)
                {
                    guiAlpha = 0;
                    StartState(eControlState.Invisible);
                    // Balances the increment in Ask. Reaching Invisible lets the next Update run
                    // the closing steps, which disable the component and so run once.
                    --modalsActive;
                }
                break;

            case eControlState.Invisible:
                {
                    LevelTransitionsController.references.guiController.UnregisterInputHandler(this);
                    LevelTransitionsController.references.TriggerLogicPause(false);

                    // Subscribers are cleared and result is reset after the call, so each Ask
                    // needs fresh subscriptions and handlers must read the argument rather than
                    // the field.
                    if (TimesUpClosed != null)
                        TimesUpClosed(result);
                    TimesUpClosed = null;
                    result = eResult.Undefined;

                    enabled = false;

                    GUICollider.instance.PopBlockade();

                    break;
                }
        }
    }

    void OnGUI()
    {
        ResolutionController.BeginGui();

        GUI.depth = 1;

        Color oldColor = GUI.color;
        Color newColor = oldColor;
        newColor.a = guiAlpha;
        GUI.color = newColor;

        Rect surfaceRect = new Rect(256, 256, 512, 256);

        GUI.Box(surfaceRect, (timesUpText + "\n\n"), skin.customStyles[39]);

        Rect reloadRect = new Rect(266, 350, 488, 40);
        // The non-empty tooltips make GUI.tooltip change on hover, which drives the sounds below.
        if (GUI.Button(reloadRect, new GUIContent(restartLevelText, "yes"), skin.customStyles[17]))
        {
            result = eResult.Restart;
            StartState(eControlState.FadingOut);
        }

        Rect mainMenuRect = new Rect(266, 400, 488, 40);
        if (GUI.Button(mainMenuRect, new GUIContent(returnToMenuText, "no"), skin.customStyles[17]))
        {
            result = eResult.MainMenu;
            StartState(eControlState.FadingOut);
        }

        // The full-screen background button's result is ignored, so clicks landing outside the two
        // buttons do nothing.
        Rect bgRect = new Rect(0, 0, Constants.screenWidth, Constants.screenHeight);
        GUI.Button(bgRect, "", skin.customStyles[(int)GUICustomStyles.BG_BTN]);

        GUI.color = oldColor;

        if (Event.current.type == EventType.Repaint && oldTooltip != GUI.tooltip && GUI.tooltip != "")
            LevelTransitionsController.references.commonAudioController.TriggerEvent("ButtonHover");

        // A Used event while a button was hovered counts as a click on it.
        if (Event.current.type == EventType.Used && oldTooltip != "")
            LevelTransitionsController.references.commonAudioController.TriggerEvent("ButtonClick");

        if (Event.current.type == EventType.Repaint)
            oldTooltip = GUI.tooltip;

        // Consuming every event keeps input from reaching other GUI. It must come after the checks
        // above, which read the event type.
        Event.current.Use();
        ResolutionController.EndGui();
    }

    public override bool OnKeyPressed(KeyCode key)
    {
        if (key == KeyCode.Escape)
        {
            result = eResult.MainMenu;
            StartState(eControlState.FadingOut);
            return true;
        }

        return false;
    }
}
