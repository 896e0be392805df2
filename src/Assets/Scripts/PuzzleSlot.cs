/*
 * Marks one edge of a puzzle piece and holds the partner slot it must meet. It hides its renderer
 * at start and, when a level starts, destroys itself if it has no partner.
 */
using UnityEngine;

public class PuzzleSlot : MonoBehaviour
{
	public PuzzleSlot validSlot;
	// Use this for initialization
	void Start ()
	{	
		LevelTransitionsController.references.LevelStarted += OnLevelStarted;
		LevelTransitionsController.references.LevelUnloading += OnLevelUnloading;
		
		if (renderer != null) renderer.enabled = false;
	}
	
	private void OnLevelUnloading()
	{
		LevelTransitionsController.references.LevelStarted -= OnLevelStarted;
		LevelTransitionsController.references.LevelUnloading -= OnLevelUnloading;
         
	}
		
	private void OnLevelStarted(int phaseNumber)
	{
		// we're being reset, but validSlot hasn't been found, destroy!
		if (validSlot == null)
		{
			DestroyObject(this.gameObject);
         
		}
	}
	
	/// <summary>
	/// Only horizontal distance counts, so slots 0.05 apart in x pass a 0.1 tolerance even at
	/// different heights. validSlot must be set.
	/// </summary>
	public bool CheckAcceptanceProximity(float distanceTolerance)
	{
		Vector3 myPosition = transform.position;
		myPosition.y = 0;
		Vector3 optionPosition = validSlot.transform.position;
		optionPosition.y = 0;
		
		float distanceToOption = Vector3.Distance(myPosition, optionPosition);
		bool inBounds  =  distanceToOption < distanceTolerance;
	
		return inBounds;
	}
}
