using UnityEngine;

// A mirror of the light puzzle (layer 23): it joins two sides, and light entering by one of them
// leaves by the other. A click turns it a quarter clockwise and lights the beam again.
public class MirrorElementController : InputHandler
{
	public enum eDir
	{
		East,
		West,
		North,
		South
	}

	public eDir[] sides = new eDir[] { eDir.West, eDir.North };
	public bool victoryElement = false;

	public static Vector3 TranslateOutputDirToVector(eDir dir)
	{
		switch (dir)
		{
			case eDir.East: return Vector3.right;
			case eDir.West: return Vector3.left;
			case eDir.North: return Vector3.forward;
			default: return Vector3.back;
		}
	}

	// Light leaving a mirror eastwards enters the next one by its west side
	public static eDir TranslateOutputDirToInputDir(eDir dir)
	{
		switch (dir)
		{
			case eDir.East: return eDir.West;
			case eDir.West: return eDir.East;
			case eDir.North: return eDir.South;
			default: return eDir.North;
		}
	}

	static eDir Clockwise(eDir dir)
	{
		switch (dir)
		{
			case eDir.North: return eDir.East;
			case eDir.East: return eDir.South;
			case eDir.South: return eDir.West;
			default: return eDir.North;
		}
	}

	public bool IsVictoryElement()
	{
		return victoryElement;
	}

	public bool HitWithLight(eDir inputDir, out eDir outputDir)
	{
		outputDir = inputDir;
		if (sides[0] == inputDir)
		{
			outputDir = sides[1];
		}
		else if (sides[1] == inputDir)
		{
			outputDir = sides[0];
		}
		else
		{
			return false;
		}
		return true;
	}

	public override void OnMouseClick()
	{
		if (victoryElement)
		{
			return;
		}
		sides[0] = Clockwise(sides[0]);
		sides[1] = Clockwise(sides[1]);
		Vector3 angles = transform.localEulerAngles;
		angles.y += 90f;
		transform.localEulerAngles = angles;
		LevelTransitionsController.references.levelAudioController.TriggerEvent("Click");
		LightController.instance.Resolve();
	}
}
