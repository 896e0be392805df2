using UnityEngine;

// An item of a phase that ObjectsCalculator counts: a hidden object, a puzzle piece, a pair, a difference
public class TriggerController : InputHandler
{
	public LocObject objectName;
	// Bit of the item in the profile's itemsFound (0 to 63)
	public int objectId;
	public bool dontUseInRelaxedMode;
	public GUIShapeController guiShape;

	// Removes an item of a phase already completed when a level is resumed
	public virtual bool DestroyMe()
	{
		return false;
	}

	// Shows the item as collected when a level is resumed
	public virtual bool TreatAsFound()
	{
		return true;
	}

	public virtual void EnableCollisions(bool enable)
	{
	}

	public virtual void OnMyPhaseStarted()
	{
	}

	public virtual void OnMyPhaseCompleted()
	{
	}

	public virtual bool IsFound()
	{
		return false;
	}

	public virtual bool IsColliderEnabled()
	{
		return true;
	}

	public virtual bool IsValidForHint()
	{
		return true;
	}

	// Where the hint particles go
	public virtual void GetHintTransforms(out Transform[] hintTransforms)
	{
		hintTransforms = new Transform[] { transform };
	}

	public virtual void ShowHint()
	{
	}
}
