/*
 * Shows a book prefab as a modal panel stack. ShowBook runs one coroutine chain: it slides the
 * book in and opens it, loops on panel changes until a close is demanded, then closes the book,
 * slides it away and destroys it. While the book is open, game logic is paused and this controller
 * receives input. OnGUI and OnKeyPressed only record requests in switchToPanelIndex, closeDemand
 * and switchToBehaviour. UpdateBookContents applies those requests with a cross-fade. textureAlpha
 * is shared between the coroutines and OnGUI.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ShowBookCoroutine fetches this component, and the arrival, departure and click sounds are played
/// through it.
/// </summary>
[RequireComponent(typeof(OneShotAudioController))]
public class BookController : InputHandler
{

    /// <summary>
    /// Assigned to GUI.depth on every OnGUI call, to order this GUI against other OnGUI scripts.
    /// </summary>
    public int guiDepth = 1;
	
	public delegate void BookClosedDelegate();
 
	/// <summary>
	/// Raised at the very end of CloseBookCoroutine, after input and game logic are restored.
	/// </summary>
	public static event BookClosedDelegate BookClosed;
	
	public GameObject bookPrefab;
    
    /// <summary>
    /// Textures drawn centred behind the overlays; replaced from the new active overlay whenever
    /// UpdateBookContents switches panels.
    /// </summary>
    protected Texture2D[] fullScreenTextures;
	
	/// <summary>
	/// Stack of open overlays. Index 0 must be filled before ShowBook, a forward switch appends the
	/// target, and a backward switch removes the top entry.
	/// </summary>
	protected List<IBookOverlay> bookOverlays = new List<IBookOverlay>();
    
	/// <summary>
	/// Optional overlay that is drawn and receives keys on every panel. OnGUI checks it after the
	/// active overlay; OnKeyPressed checks it before.
	/// </summary>
	protected IBookOverlay masterOverlay;
	
    /// <summary>
    /// Behaviours of the panels below the top one, pushed on a forward switch from the active
    /// overlay and popped by CloseThePanel.
    /// </summary>
    protected List<Behaviour> behaviourStack = new List<Behaviour>();
    
    protected Behaviour behaviour;
    
    /// <summary>
    /// Behaviour the next panel switch applies; UpdateBookContents copies it into behaviour at the
    /// moment of the swap.
    /// </summary>
    protected Behaviour switchToBehaviour;
    
    private Animation animationComponent;
    
    private GameObject bookInstance;
	
	private float textureAlpha;
	
    private float open2closedLength;
	
	private float closed2openLength;
	
    /// <summary>
    /// Resting position of the book, 500 units above the origin; the slide-in starts 7 units to its
    /// left and the slide-out ends 7 units to its right.
    /// </summary>
    private Vector3 centerPosition = Vector3.up*500f + Vector3.forward* 0.4624264f;
	
    private Vector3 initialPosition;
	
    /// <summary>
    /// Setting this ends the loop in UpdateBookContents, which starts the closing sequence.
    /// </summary>
    private bool closeDemand;
    
    private string buttonText;
        
    private GUIStyle style;
    
    private bool doGui;
	
	private OneShotAudioController audioController; 
    
	/// <summary>
	/// A panel change is pending whenever this differs from activeOverlayIndex.
	/// </summary>
	private int switchToPanelIndex;
	
    private int activeOverlayIndex;
    
	/// <summary>
	/// CloseOnClick makes OnGUI add a full-screen button that closes the top panel; DontClose
	/// leaves closing to the overlays and the Escape key.
	/// </summary>
	public enum Behaviour
	{    
		CloseOnClick,
		DontClose
	}
    
    protected virtual void Start ()
    {
        
    }
    
    /// <summary>
    /// Puts the book at its left start position in the closed pose and turns the GUI off. Used
    /// before the slide-in and again just before the instance is destroyed.
    /// </summary>
    private void ResetPositionAndAnimation()
    {
        bookInstance.transform.position = initialPosition;
        animationComponent.Play("closed", PlayMode.StopAll);
        closeDemand = false;
        doGui = false;        
    }
    
    public void ShowBook()
    {
        StartCoroutine(ShowUpdateAndCloseBookCoroutine());
    }
    
    private IEnumerator ShowUpdateAndCloseBookCoroutine()
    {
        // Each step is yielded, so the next one starts only after the previous one finishes.
        yield return StartCoroutine(ShowBookCoroutine());
        yield return StartCoroutine(UpdateBookContents());
        yield return StartCoroutine(CloseBookCoroutine());
    }
    
    protected IEnumerator ShowBookCoroutine()
    {
		// Game logic and normal input stay off for as long as the book is shown;
		// CloseBookCoroutine restores them in reverse order.
		LevelTransitionsController.references.TriggerLogicPause(true);
		LevelTransitionsController.references.TriggerEnableInput(false);
		
		LevelTransitionsController.references.guiController.RegisterInputHandler(this, true);
        bookInstance = (GameObject)Instantiate(bookPrefab);
        initialPosition = -Vector3.right*7f + centerPosition;
        bookInstance.layer = 20;
        animationComponent = (Animation)bookInstance.GetComponentInChildren(typeof(Animation));
        style = LevelTransitionsController.references.guiController.inGameGUISkin.customStyles[7];
        buttonText = LocManager.GetTextBySTRID(2);
        open2closedLength = animationComponent.GetClip("open2closed").length;
        closed2openLength = animationComponent.GetClip("closed2open").length;        
        // Both clips play at speed 1.2, while the waits below use the clips' unscaled lengths.
        animationComponent["open2closed"].speed = 1.2f;
        animationComponent["closed2open"].speed = 1.2f;
        audioController = (OneShotAudioController)this.GetComponent(typeof(OneShotAudioController));
        ResetPositionAndAnimation();
        
        audioController.TriggerEvent("BookArrives");
        FactorComponent factor = new FactorComponent(0.3f);
        while(factor.DoLoop(Time.deltaTime))
        {
            
            // The interpolation weight is (1 - f)^2, so the book eases out from initialPosition
            // toward centerPosition. At f = 0.5 the weight is 0.25, which leaves the book 1.75
            // units left of centre.
            bookInstance.transform.position = Vector3.Lerp(centerPosition, initialPosition, (1f - factor.GetFactorValue())*(1f - factor.GetFactorValue()));
            yield return 0;
        }
        // Snaps to the exact centre whatever factor value the loop last reached.
        bookInstance.transform.position = centerPosition;
        animationComponent.Play("closed2open");
        yield return new WaitForSeconds(closed2openLength);
        // The GUI appears only after the open animation's wait, and its alpha then fades in with
        // the factor.
        doGui = true;
        factor.Reset(0.1f);
        while(factor.DoLoop(Time.deltaTime))
        {
            textureAlpha = factor.GetFactorValue();
            yield return 0;
        }
        textureAlpha = 1f;
        closeDemand = false;
        // bookOverlays must already hold an overlay at index 0.
        bookOverlays[0].OnShow();
        
        if (masterOverlay != null) {
            masterOverlay.OnShow();
        }

    }
    
    /// <summary>
    /// Checks once per frame until closeDemand is set. A differing switchToPanelIndex becomes a
    /// one-second transition: alpha fades from 1 to 0 over the first half, the overlay is swapped
    /// on the first frame after that, and alpha fades back in over the rest.
    /// </summary>
    protected IEnumerator UpdateBookContents()
    {
        bool overlayChangeContinue = false;
        float startedOverlayChangeTime = 0;
        while(!closeDemand)
        {
            if (overlayChangeContinue) {
                // Total transition length in seconds; half is spent fading out and half fading in.
                float quarterDuration = 1f;
                if (Time.time - startedOverlayChangeTime < quarterDuration * 0.5f) {
                    textureAlpha = Mathf.Lerp(1f, 0f, (Time.time - startedOverlayChangeTime)/(0.5f*quarterDuration));    
                }
                else if (activeOverlayIndex != switchToPanelIndex ) {
                    textureAlpha = 0f;
                    Utilities.DebugLog("BookController: Changing activeOverlayIndex from " + activeOverlayIndex + " to " + switchToPanelIndex);
                    // Going back discards the overlay being left. Going forward keeps it, because
                    // OnGUI has already appended the target.
                    if (switchToPanelIndex < activeOverlayIndex) {
                        bookOverlays.RemoveAt(activeOverlayIndex);
                    }
                    activeOverlayIndex = switchToPanelIndex;
                    bookOverlays[activeOverlayIndex].OnShow();
                    
                    IBookTextureContainer textureContainer = bookOverlays[activeOverlayIndex] as IBookTextureContainer;
                    // The stored behaviour and the new overlay's textures take effect together
                    // with the new panel.
                    behaviour = switchToBehaviour;
                    textureContainer.FetchFullScreenTextures(out fullScreenTextures);
                    
                }
                else {
                    if (Time.time - startedOverlayChangeTime < quarterDuration) {
                        // The weight is 2·(elapsed − 0.5): at 0.75 s alpha is 0.5, and at 1 s it
                        // reaches 1.
                        textureAlpha = Mathf.Lerp(0f, 1f, 2f*(Time.time - startedOverlayChangeTime - quarterDuration*0.5f));
                    }
                    else {
                        textureAlpha = 1f;
                        overlayChangeContinue = false;
                    }
                }
            }
            else if (activeOverlayIndex != switchToPanelIndex ) {
                // Begins a transition; the following frames drive the fade.
                overlayChangeContinue = true;
                startedOverlayChangeTime = Time.time;
            }
            yield return 0;
        }
    }
    
    /// <summary>
    /// Reverses the show sequence. It fades the GUI from its current alpha, plays the closing
    /// animation and slides the book right with an ease-in (weight f^2). It then destroys the
    /// instance, hands input back, unpauses logic and raises BookClosed.
    /// </summary>
    protected IEnumerator CloseBookCoroutine()
    {
        float oldTextureAlpha = textureAlpha;
        FactorComponent factor = new FactorComponent(0.1f);
        while(factor.DoLoop(Time.deltaTime)) 
        {
            textureAlpha = Mathf.Lerp(oldTextureAlpha, 0f, factor.GetFactorValue());
            yield return 0;
        }
        textureAlpha = 0f;
        doGui = false;
        audioController.TriggerEvent("BookDeparts");
        animationComponent.Play("open2closed");
        yield return new WaitForSeconds(open2closedLength);
        Vector3 endPosition = centerPosition + 7f * Vector3.right;
        factor.Reset(0.2f);
        while(factor.DoLoop(Time.deltaTime))
        {
            bookInstance.transform.position = Vector3.Lerp(centerPosition, endPosition, factor.GetFactorValue()*factor.GetFactorValue());
            yield return 0;
        }
        bookInstance.transform.position = endPosition;
        // Resetting also clears closeDemand and doGui before the next ShowBook.
        ResetPositionAndAnimation();
        DestroyObject(bookInstance);
		
		LevelTransitionsController.references.guiController.UnregisterInputHandler(this);
		
		LevelTransitionsController.references.TriggerEnableInput(true);
		LevelTransitionsController.references.TriggerLogicPause(false);
        if (BookClosed != null)
			BookClosed();
    }
    
    /// <summary>
    /// Draws the full-screen textures, the active overlay, the master overlay and the
    /// close-on-click button, all tinted by textureAlpha. The overlays' result flags only record
    /// requests.
    /// </summary>
    protected virtual void OnGUI()
    {
        if (!doGui) return;
        ResolutionController.BeginGui();
        GUI.depth = guiDepth;
        Color oldColor = GUI.color;
        Color textureColor = oldColor;
        textureColor.a = textureAlpha;
        GUI.color = textureColor;
        
        // The alpha test comes first, so fullScreenTextures is not read at zero alpha. Each
        // texture is centred: a 512-wide texture on a 1024-wide screen gets x = 256.
        for (int i = 0; textureAlpha > 0f && i < fullScreenTextures.Length; i++) {
            Texture2D curTexture = fullScreenTextures[i];
            float xTexture = Constants.screenWidth/2f - curTexture.width/2f;
            float yTexture = Constants.screenHeight/2f - curTexture.height/2f;
            Rect textureRect = new Rect(xTexture, yTexture, curTexture.width, curTexture.height);
            GUI.DrawTexture(textureRect, curTexture); 
        }
        int overlayResult = 0;
        if (activeOverlayIndex >= 0 ) {
            IBookOverlay bookOverlay = bookOverlays[activeOverlayIndex];
            if (bookOverlay != null) {
                overlayResult |= bookOverlay.DoOverlay();
            }
            if ((overlayResult & BookOverlayFlags.Command_CloseThePanel) != 0) {
                CloseThePanel();
            }
            // A forward switch appends the overlay from FetchCommandArgument and saves the current
            // behaviour, so that CloseThePanel can restore it.
            if ((overlayResult & BookOverlayFlags.Command_SwitchToPanel) != 0) {
                bookOverlays.Add(bookOverlay.FetchCommandArgument() as IBookOverlay);
                behaviourStack.Add(behaviour);
                Utilities.DebugLog("BookController: Adding behaviour: " + behaviour.ToString());
                if ((overlayResult & BookOverlayFlags.Command_ChangeBehavior) != 0) {
                    // The masked bits must equal one of the two values exactly; otherwise the
                    // previous switchToBehaviour is kept.
                    if ((overlayResult & BookOverlayFlags.Command_ChangeBehavior) == BookOverlayFlags.Command_ChangeBehavior_DontClose)  {
                        switchToBehaviour = Behaviour.DontClose;
                    }
                    else if ((overlayResult & BookOverlayFlags.Command_ChangeBehavior) == BookOverlayFlags.Command_ChangeBehavior_CloseOnClick)  {
                        switchToBehaviour = Behaviour.CloseOnClick;
                    }
                }
                switchToPanelIndex = activeOverlayIndex + 1;
            }
        }
        
        if (masterOverlay != null) {
            int masterOverlayResult = masterOverlay.DoOverlay();
            // Master commands are exclusive: close-all wins over close-one, which wins over
            // switch.
            if ((masterOverlayResult & BookOverlayFlags.MasterCommand_CloseAllPanels) != 0) {
                CloseAllPanels();
            }else if ((masterOverlayResult & BookOverlayFlags.Command_CloseThePanel) != 0) {
                CloseThePanel();
            }
            else if ((masterOverlayResult & BookOverlayFlags.Command_SwitchToPanel) != 0) {
                // Unlike a switch from the active overlay, this pushes no behaviour onto
                // behaviourStack and leaves switchToBehaviour as it was.
                bookOverlays.Add(masterOverlay.FetchCommandArgument() as IBookOverlay);
                switchToPanelIndex = activeOverlayIndex + 1;
            }
        }
        
        if (behaviour == Behaviour.CloseOnClick) {            
            Rect textRect = new Rect(120f, 200f, 780f, 480f);
            GUI.Label(textRect, buttonText, style);
            Rect closeBtnRect = new Rect(0f, 0f, Constants.screenWidth, Constants.screenHeight);
            if (GUI.Button(closeBtnRect, "", style)) {
                audioController.TriggerEvent("Click");
                CloseThePanel();
            }
        }
        // Restores the caller's colour so that GUI drawn later is not tinted.
        GUI.color = oldColor;
        ResolutionController.EndGui();        
    }
    
    /// <summary>
    /// Requests the panel below the current one and restores its saved behaviour. From panel 0 the
    /// target would be -1, so it demands closing instead and keeps the indices equal so that no
    /// transition starts.
    /// </summary>
    private void CloseThePanel() {
        switchToPanelIndex = activeOverlayIndex - 1;
        if (behaviourStack.Count > 0) {
            switchToBehaviour = behaviourStack[behaviourStack.Count - 1];
            behaviourStack.RemoveAt(behaviourStack.Count - 1);
        }
        if (switchToPanelIndex == -1) {
            closeDemand = true;
            switchToPanelIndex = activeOverlayIndex;
        }
    }
    
    /// <summary>
    /// Keeping the indices equal skips the per-panel cross-fade and closes the book directly.
    /// </summary>
    private void CloseAllPanels() {
        closeDemand = true;
        switchToPanelIndex = activeOverlayIndex;
    }
    
    /// <summary>
    /// Offers the key first to the master overlay, then to the active overlay; an Escape that
    /// neither consumes closes the top panel. Returns true when the key was handled.
    /// </summary>
    public override bool OnKeyPressed(KeyCode key)
    {
        if (masterOverlay != null && masterOverlay.OnKeyPressed(key)) return true;
        if (bookOverlays[activeOverlayIndex].OnKeyPressed(key)) return true;
        if (key == KeyCode.Escape) {
            CloseThePanel();
            return true;
        }        
        return false;
    }
}
