using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Persistent in-game HUD. It forwards fades, item list, progress and grayscale calls to child
/// controllers, and passes key events to the registered input handlers in priority order.
/// </summary>
public class InGameGUI : MonoBehaviour {

	// -----------------------------------------------------|
  // PUBLIC INTERFACE
  // -----------------------------------------------------|

	// Editor shortcuts
	public GUISkin inGameGUISkin;
	public MeshRenderer guiBackground;
	public Object needlePrefab;

	private ItemListController itemList;
	private FadeController fadeController;
	private ProgressController progressController;
	private GrayscaleEffect grayscaleEffect;
	private MeshRenderer[] inGameGuiRenderers;
	public static int modalPanelsActive;

	/// <summary>
	/// Order is dispatch priority. Index 0 sees each key event first, and the first handler that
	/// returns true stops the rest from seeing it.
	/// </summary>
	private List<InputHandler> registeredInputHandlers = new List<InputHandler>();

	// Interface exposed to outside classes:
	// --------------------------------------

	// Method called when application starts, before all other classes Start
	public void Start () {
		// Kept alive across level loads. The level events below are subscribed once here and stay
		// attached for every later level.
		DontDestroyOnLoad(this);

		itemList = (ItemListController) GetComponentInChildren(typeof(ItemListController));
		progressController = (ProgressController) GetComponentInChildren(typeof(ProgressController));
		
		Component[] r = GetComponentsInChildren(typeof(MeshRenderer));
		inGameGuiRenderers = new MeshRenderer[r.Length];
		for (int i = 0; i < r.Length; i++)
		{
			inGameGuiRenderers[i] = r[i] as MeshRenderer;
		}
		
		LevelTransitionsController.references.LevelStarted	+= OnLevelStarted;
		LevelTransitionsController.references.LevelLoaded 	+= OnLevelLoaded;
    LevelTransitionsController.references.ShowGui 			+= OnShowGui;
    
		// Add profile changer callback to the profiles database
		ProfilesDatabase.instance.ActiveProfileChanged += OnProfileChanged;
	}

  private void OnShowGui(bool showGui)
  {
    guiBackground.enabled = showGui;
  }

	private void OnProfileChanged(string newProfile)
	{
		ProfilesDatabase.instance.ActiveProfileApplySettings();
	}
	
	// When the level is loaded, find the fade controller and the full screen grayscale effect controller
	private void OnLevelLoaded()
	{
		// Re-fetched on every load, because the fade controller belongs to the new level. The Fade
		// and IsFading methods rely on this having run at least once.
		fadeController = LevelTransitionsController.references.levelTransitions.GetTopLevelFadeController();
		
		if(Utilities.HasShaders())
		{		
			grayscaleEffect = (GrayscaleEffect)LevelTransitionsController.references.cameraController.GetComponent(typeof(GrayscaleEffect));
			
			// The grayscale component is on the new level's camera, so each level starts fully in
			// colour.
			grayscaleEffect.factor = 0.0f;
		}
		
		LevelTransitionsController.references.TriggerShowGui(LevelTransitionsController.references.calculator.showGui);
	}
	
	private void OnLevelStarted(int phaseNumber)
	{
	}

	public void FadeFromBlack()
	{
		fadeController.FadeFromBlack();
	}
	
	public void FadeFromBlack(float seconds)
	{
		fadeController.FadeFromBlack(seconds);
	}
	
	public void FadeToBlack()
	{
		fadeController.FadeToBlack();
	}

	public void FadeToBlack(float seconds)
	{
		fadeController.FadeToBlack(seconds);
	}

	public bool IsFading()
	{
		return fadeController.GetIsFading();
	}
	
	public void SetFade(float fadeLevel)
	{
		fadeController.SetFade(fadeLevel);
	}

	public void AddFotoObject(int stringId)
	{
	  ObjectsCalculator.eMechanicType mechanicType = LevelTransitionsController.references.calculator.GetMechanicType();
		
		// so, do not use this list when playing shapes:
		if(mechanicType != ObjectsCalculator.eMechanicType.Shapes)
		{
			// The Shapes mechanic doesn't use the item list, so names are not added there.
			itemList.AddItemName(stringId, false);
		}
	}

	// Adds an item to the HUD list as if it where found allready
	public void AddFoundFotoObject(int stringId)
	{
	  ObjectsCalculator.eMechanicType mechanicType = LevelTransitionsController.references.calculator.GetMechanicType();

		// so, do not use this list when playing shapes:
		if(mechanicType != ObjectsCalculator.eMechanicType.Shapes)
		{
			itemList.AddItemName(stringId, true);
		}
	}
	
	public void CalculateLayout()
	{
		itemList.CalculateLayout();
	}
	
	public void CollectFotoObject(int stringId)
	{
		itemList.CollectFotoObject(stringId);
	}
	
	public void FotoObjectAboutToBeCollected(int stringId)
	{
		itemList.OnAboutToCollectFotoObject(stringId);
	}

	public bool IsItemActive(int stringId)
	{
		return itemList.IsItemActive(stringId);
	}

	// Shows the reward screen
	public IEnumerator ShowStageCompletedCoroutine(bool stage)
	{
		// Disable IO during the animation
		LevelTransitionsController.references.TriggerEnableInput(false);
		
		// Add the black and white effect
		StartCoroutine(BlackAndWhite(true));
		
		// Start the reward screen animation. When it is done, teardown the menu and turn the IO on again:
		StageCompletedController stageCompletedController = (StageCompletedController)GetComponentInChildren(typeof(StageCompletedController));
		// Input stays disabled until the reward animation coroutine finishes. The grayscale fade
		// started above runs alongside it and is not awaited.
		yield return StartCoroutine(stageCompletedController.StageCompletedCoroutine(stage));
    
    LevelTransitionsController.references.TriggerEnableInput(true);
	}

	public void ShowSuperSnapshotComboAtPoint(Vector3 position)
	{		
		// Make sure we use the first instance of the controller (in case we have one from a previous level that overlaps it)
		SuperSnapshotComboController controller = (SuperSnapshotComboController)GetComponentInChildren(typeof(SuperSnapshotComboController));
		
		controller.TriggerComboEffect(position);
	}
	
	public void SetProgressValue(int progressValue)
	{
		progressController.SetValue(progressValue);
	}
	
	public float GetProgressValue()
	{
		return progressController.GetValue();
	}

  // Show an arbitrary modal panel on top of the in-game scene.
  // The panel prefab should handle unpausing and its own destruction when it's
  // dismissed.
	public void ShowModalPanel(Object panelPrefab) {
    StartCoroutine(ShowModalPanelCoroutine(panelPrefab));
  }

  private void OnModalPanelClosed()
  {
  }

  // Enable or disable the black and white effect immediately

	public void BlackAndWhiteImmediately(bool _enabled) {
		if (Utilities.HasShaders()) {			
			grayscaleEffect.enabled = true;
			grayscaleEffect.factor = (_enabled == false) ? 0.0f : 1.0f;
		}
	}

  // Smoothly enable or disable the black and white effect

	public IEnumerator BlackAndWhite(bool _enabled) {
		if (Utilities.HasShaders()) {
			// Starts from the current factor, so reversing mid-transition doesn't jump. For
			// example, going from 0.4 to 0 gives 0.2 at a factor value of 0.5.
			float initialValue = grayscaleEffect.factor;
			float targetValue = (_enabled == false) ? 0.0f : 1.0f;
			grayscaleEffect.enabled = true;
			
			FactorComponent factorComponent = new FactorComponent(1.0f);			
			
			while (factorComponent.DoLoop(Time.deltaTime)) {
				grayscaleEffect.factor = Mathf.Lerp(initialValue, targetValue, factorComponent.GetFactorValue());
				yield return 0;
			}
		}
	}
	
	// When the panel is shown, pause the game
	private void ModalPanelOpened() {		
		LevelTransitionsController.references.TriggerLogicPause(true);
	}

	// When the panel is closed, unpause the game
	private void ModalPanelClosed() {
		LevelTransitionsController.references.TriggerLogicPause(false);
	}

  // Show a modal panel that pauses the game and adds black and white effect
  // behind it. This is an example implementation of ShowModalPanel to do
  // stuff when the panel is open and closed.

	private IEnumerator ShowModalPanelCoroutine(Object panelPrefab) {
	  ModalPanelOpened(); 
		
		// Static count of open modal panels. It rises before the panel is shown and falls only
		// after its ShowPanel coroutine ends, so overlapping panels are each counted.
		InGameGUI.modalPanelsActive++;
		StartCoroutine(BlackAndWhite(true));
		GameObject gameObject = (GameObject)Instantiate(panelPrefab);
	
		// The prefab must instantiate as a GameObject that carries a BookPanelController.
		BookPanelController panelController = (BookPanelController) gameObject.GetComponent(typeof(BookPanelController));
    LevelTransitionsController.references.TriggerLogicPause(true);

		// Logic stays paused for as long as the panel's own coroutine runs.
		yield return StartCoroutine(panelController.ShowPanel());
		
		LevelTransitionsController.references.TriggerLogicPause(false);
		
		StartCoroutine(BlackAndWhite(false));
		InGameGUI.modalPanelsActive--;
	  ModalPanelClosed();
		yield return 0;
	}
	
	public void RegisterInputHandler(InputHandler handler, bool onTop) {
    Utilities.DebugLog("Registering input handler: " + handler.name);
    if (onTop)
    {
		  // onTop handlers go first, so they get key events before anything registered earlier.
		  registeredInputHandlers.Insert(0, handler);
    }
    else
    {
		  registeredInputHandlers.Add(handler);
    }
  }

	public void UnregisterInputHandler(InputHandler handler) {
    Utilities.DebugLog("Unregistering input handler: " + handler.name);
		registeredInputHandlers.Remove(handler);
	}

  private void KeyPressed(KeyCode key)
  {
    for (int i=0; i < registeredInputHandlers.Count; i++)
    {
      Utilities.DebugLog("Sending KeyPressed event ("+key+") to handler: " + registeredInputHandlers[i].name);
		  if (registeredInputHandlers[i].OnKeyPressed(key))
      {
		    break;
      }
	  }
  }

  private void KeyReleased(KeyCode key)
  {
	  for (int i=0; i < registeredInputHandlers.Count; i++)
    {
      Utilities.DebugLog("Sending KeyReleased event ("+key+") to handler: " + registeredInputHandlers[i].name);
		  if (registeredInputHandlers[i].OnKeyReleased(key))
      {
		    break;
      }
	  }
  }
  
  // This seems like the prefered way to set up a "global key handler".
  // Learn more: http://docs.unity3d.com/Documentation/ScriptReference/MonoBehaviour.OnGUI.html
  public void OnGUI()
  {
    // OnGUI runs once per GUI event, so each key down or up is dispatched once. Every other event
    // type is ignored.
    switch (Event.current.type)
    {
      case EventType.keyDown:
        Utilities.DebugLog("KeyPressed " + Event.current.keyCode);
        KeyPressed(Event.current.keyCode);
        break;
      case EventType.keyUp:
        Utilities.DebugLog("KeyPressed " + Event.current.keyCode);
        KeyReleased(Event.current.keyCode);
        break;
    }
  }
}
