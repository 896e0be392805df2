/*
 * Draws a rotated notepad label, and for item-counter levels an item count, faded in by a
 * coroutine. It subscribes to level-transition events in Start: level start and phase switches
 * call Setup, a phase start of the ItemCounter mechanic begins the fade, and level unload disables
 * drawing. Enable also drives the renderer material's "_Alpha" between 0 and 1.
 */
using UnityEngine;
using System.Collections;

public partial class StaticNotepadController : MonoBehaviour
{
	string line="";
	
	Material material;
	
	float fadeInMultiplier=0.0f;

	bool isEnabled=false;

	float width=0.0f;

	public int guiDepth=6;

    Rect r;
    Rect r2;
	
	void Start()
	{
		material=renderer.material;
		// The material is kept across scene loads, matching the handlers that stay registered on
		// the transition events.
		GameObject.DontDestroyOnLoad(material);
		LevelTransitionsController.references.LevelStarted+=OnLevelStarted;
		LevelTransitionsController.references.PhaseSwitched+=OnPhaseSwitched;
		LevelTransitionsController.references.PhaseStarted+=OnPhaseStarted;
		LevelTransitionsController.references.LevelUnloading+=OnLevelUnloading;
	}
	
	void OnLevelUnloading()
	{
		Enable(false);
	}
	
	void OnPhaseStarted(int newPhase)
	{
		ObjectsCalculator.eMechanicType type=LevelTransitionsController.references.calculator.GetMechanicType();
		if (type == ObjectsCalculator.eMechanicType.ItemCounter) 
		{
			StartCoroutine("Appear");
	    }
	}
	
	/// <summary>
	/// Ramps fadeInMultiplier from 0 to 1 over about one second and then pins it at 1. The outer
	/// loop runs once, because yield break ends the coroutine.
	/// </summary>
	IEnumerator Appear()
	{
		float time=0.0f;
		
		while (time<1.0f)
		{
			time=0.0f;
			
			while (time<1.0f)
			{
				time+=Time.deltaTime;
				fadeInMultiplier=time;
				yield return null;				
			}
			
			fadeInMultiplier=1.0f;
			
			yield break;			
		}
	}
		
	public void Enable(bool enable)
	{
		isEnabled=enable;
		material.SetFloat("_Alpha", isEnabled?1.0f:0.0f);
	}

	public void OnLevelStarted(int phaseNumber)
	{
        // The phase number passed in is ignored, and the first phase reported by
        // LevelTransitionsController is set up instead.
        Setup(LevelTransitionsController.instance.GetFirstPhaseNumber());
	}

	public void OnPhaseSwitched(int newPhase)
	{
		Setup(newPhase);
	}

    void OnGUI()
    {
		if (!isEnabled) 
		{
			return;
		}

		ResolutionController.BeginGui();

		GUI.depth=guiDepth;

        float degrees=3.35f;
        // Tilts all of the notepad text 3.35 degrees about the GUI origin.
        GUIUtility.RotateAroundPivot(-degrees, Vector2.zero);

        Color prevColor=GUI.color;
        // Multiplying the colour scales its alpha as well, so the text is invisible until Appear
        // runs.
        GUI.color=Color.black*fadeInMultiplier;
        GUI.Label(r, line, LevelTransitionsController.references.guiController.inGameGUISkin.customStyles[22]);
		if (LevelTransitionsController.references.calculator && LevelTransitionsController.references.calculator.GetMechanicType()==ObjectsCalculator.eMechanicType.ItemCounter) 
		{
            GUI.Label(r2, LevelTransitionsController.references.calculator.GetItemListCount().ToString(), LevelTransitionsController.references.guiController.inGameGUISkin.customStyles[22]);			
		}
        GUI.color=prevColor;
		
		ResolutionController.EndGui();
    }
}
