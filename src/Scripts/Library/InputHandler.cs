using UnityEngine;

// Base of everything that takes keys (through InGameGUI's registered handlers) or clicks
// (through PictureTakerController's raycast).
public class InputHandler : MonoBehaviour
{
	// Number of modal boxes open
	public static int modalsActive = 0;

	// Returns true when the key was consumed
	public virtual bool OnKeyPressed(KeyCode key)
	{
		return false;
	}

	public virtual bool OnKeyReleased(KeyCode key)
	{
		return false;
	}

	public virtual void OnMouseClick()
	{
	}

	public virtual void OnMouseClick(Vector3 hitPoint)
	{
		OnMouseClick();
	}

	public virtual IDragHandler GetDragHandler()
	{
		return null;
	}

	public virtual void OnMouseRelease()
	{
	}

	public virtual void OnStartDragging()
	{
	}

	public virtual void OnStopDragging()
	{
	}
}
