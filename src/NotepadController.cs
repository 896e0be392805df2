/*
 * Shows a tilted notepad at the top of the screen; a click slides it down to reveal the current
 * objective, and it slides back after openDuration. Start subscribes to the level start, phase
 * switch and unload events. Each start or switch enables the notepad only for non-ItemCounter
 * mechanics when the calculator's showGui is set, and stores the upper-cased objective text. OnGUI
 * draws at a vertical offset of moveFactor times moveFactorMultiplier, and the Open and Close
 * coroutines ease moveFactor between 0 and 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NotepadController : InputHandler
{
	public GUISkin skin;
	public float openDuration			= 2.0f;
	public bool openOnStart;
	public Texture2D notepadTexture;
	
	string line;
	string objectives;
	
	bool open;
	bool isEnabled						= true;
	
	float linesHorizontalOffset;
	/// <summary>
	/// This is the slide distance: moveFactor 1 lowers every element by 71 units, for example the
	/// notepad top from -75 to -4.
	/// </summary>
	float moveFactorMultiplier			= 71f;
	
	public int guiDepth					= 20;
	
	Rect r								= new Rect();
	float moveFactor;
	
	#region Level messages
	
	// Message received when a new level has been started
	public void OnLevelStarted(int phaseNumber)
	{
		// Uses the first phase number rather than the phaseNumber argument.
		ObjectsCalculator.eMechanicType mechanicType = LevelTransitionsController.references.calculator.GetMechanicType(LevelTransitionsController.instance.GetFirstPhaseNumber());
		
		Enable(mechanicType != ObjectsCalculator.eMechanicType.ItemCounter && LevelTransitionsController.references.calculator.showGui);
		line = LevelTransitionsController.references.calculator.GetObjectivesString(LevelTransitionsController.instance.GetFirstPhaseNumber()).ToUpper();
	}
	
	// Message received when a new phase has been started (new objective available:
	// you should refresh your GUI if this instantiates any)
	public void OnPhaseSwitched(int newPhase)
	{
		ObjectsCalculator.eMechanicType mechanicType = LevelTransitionsController.references.calculator.GetMechanicType(newPhase);
		
		Enable(mechanicType != ObjectsCalculator.eMechanicType.ItemCounter && LevelTransitionsController.references.calculator.showGui);
		line = LevelTransitionsController.references.calculator.GetObjectivesString(newPhase);
		line = line.ToUpper();
	}
	
	#endregion
	
	void Enable(bool enable)
	{
		isEnabled						= enable;
		
		// Also toggles the collider's GameObject, so the notepad has no active collider while it
		// is disabled.
		collider.gameObject.active		= isEnabled;
	}
    
    void Start() 
    {
		if(LevelTransitionsController.references.guiController == null)
		{
			// Fills the shared reference if it is not set yet, by searching the scene for an
			// InGameGUI.
			LevelTransitionsController.references.guiController					= (InGameGUI)GameObject.FindObjectOfType(typeof(InGameGUI));
		}
		
        LevelTransitionsController.references.LevelStarted						+= OnLevelStarted;
        LevelTransitionsController.references.PhaseSwitched						+= OnPhaseSwitched;
		LevelTransitionsController.references.LevelUnloading					+= OnLevelUnloading;
        
        objectives																= LocManager.GetTextBySTRID((int)STRID.GUI_OBJECTIVES);
    }
    
    void OnLevelUnloading() 
    {
        Enable(false);
    }
    
    void OnGUI() 
    {
		if(!isEnabled)
			return;
		
		ResolutionController.BeginGui();
		
		Color c																	= GUI.color;
		// The alpha follows the global GUI fade.
		c.a																		= FadeController.guiFadeMultiplier;
		GUI.color																= c;
		
		float angle																= 4;
		// Tilts everything by 4 degrees about the screen origin; the matching rotation at the end
		// restores GUI.matrix before EndGui.
		GUIUtility.RotateAroundPivot(-angle, Vector2.zero);
		
		r.x																		= 155;
		r.y																		= -75 + moveFactor * moveFactorMultiplier;
		r.width																	= notepadTexture.width;
		r.height																= notepadTexture.height;
		GUI.DrawTexture(r, notepadTexture);
		
		// Mission description
		if(open)
		{
			r.x																	= 170;
			r.y																	= -44 + moveFactor * moveFactorMultiplier;
			r.width																= 300;
			r.height															= 51;
			GUI.Label(r, line, skin.customStyles[1]);
		}
		
		// Objectives 
		r.x																		= 182;
		r.y																		= 24 + moveFactor * moveFactorMultiplier;
		r.width																	= 70;
		r.height																= 20;
		GUI.Label(r, objectives, skin.customStyles[2]);
		
		GUIUtility.RotateAroundPivot(angle, Vector2.zero);
		ResolutionController.EndGui();
    }

    public override void OnMouseClick()
    {
		// Clicks during an open and close cycle are ignored because open stays true until Close
		// ends.
		if(open)
		{
			return;
		}
		
        StartCoroutine("Open");
    }
    
    IEnumerator Open()
    {
        open																	= true;
        
        float timer;
		
		
		timer																	= 0.0f;
        while(timer < 1.0f)
        {
            timer																+= Time.deltaTime;
            
			// This equals (1 - cos(timer * π)) / 2: 0 at timer 0, 0.5 at 0.5 and 1 at 1, so the
			// slide eases in and out over about one second.
			moveFactor															= 0.5f + Mathf.Sin( (-0.5f * Mathf.PI) + (timer * Mathf.PI) )/ 2.0f;
			
			yield return 0;
        }
		
        // Holds the notepad fully open for openDuration seconds, 2 by default, before closing.
        yield return new WaitForSeconds(openDuration);
        
        StartCoroutine("Close");
    }
	
	IEnumerator OpenWithDelay(float delay)
	{
		// Set before the wait so clicks during the delay do not start a second Open.
		open															= true;
		
		yield return new WaitForSeconds(delay);
		
        StartCoroutine("Open");
	}
    
    IEnumerator Close()
    {
		float timer																= 1.0f;
        while(timer > 0.0f)
        {
            timer																-= Time.deltaTime;
            
            // The same curve runs backwards as timer falls from 1 to 0.
            moveFactor															= 0.5f + Mathf.Sin( (-0.5f * Mathf.PI) + (timer * Mathf.PI) )/ 2.0f;
			
			yield return 0;
        }
		
        // Only after this can a click start another cycle.
        open																	= false;
    }   
}
