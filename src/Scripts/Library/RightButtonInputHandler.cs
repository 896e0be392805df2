using UnityEngine;

// Gets every click of a button other than the left one (PictureTakerController)
public class RightButtonInputHandler : InputHandler
{
	public virtual void OnMouseRButtonClick()
	{
	}
}
