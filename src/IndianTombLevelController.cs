/*
 * Sets the next level and activates the fireplace stub once phase 1 is reached, whether the level
 * starts in phase 1 or switches to it later.
 */
using UnityEngine;

public class IndianTombLevelController : LevelController
{
	public GameObject fireplaceStub;
	
	void Start()
	{
		levelToLoadOnCompletion = "IndianLabirynth";
	
  	LevelTransitionsController.references.LevelStarted += OnLevelStarted;
  	LevelTransitionsController.references.PhaseSwitched += OnPhaseSwitched;
  	LevelTransitionsController.references.LevelUnloading += OnLevelUnloading;
  }
	
	private void OnPhaseSwitched(int newPhase)
	{
		if (newPhase == 1)
		{
			fireplaceStub.SetActiveRecursively(true);
		}
	}
	
	private void OnLevelStarted(int phaseNumber)
	{
		if (phaseNumber == 1)
		{
			fireplaceStub.SetActiveRecursively(true);
		}
	}
	
	private void OnLevelUnloading()
  {
    // Removes all three handlers added in Start, so the shared controller stops calling into this
    // object after unloading.
    LevelTransitionsController.references.LevelStarted -= OnLevelStarted;
    LevelTransitionsController.references.PhaseSwitched -= OnPhaseSwitched;
    LevelTransitionsController.references.LevelUnloading -= OnLevelUnloading;
  }
}
