using UnityEngine;

// An object that PictureTakerController drags with the mouse
public interface IDragHandler
{
	void SetDraggingPosition(Vector3 position);
	Transform GetDraggableTransform();
}
