/*
 * Replaces the system cursor with a texture drawn centred on the mouse position each GUI frame,
 * and ShowCursor can switch the drawing on or off.
 */
using UnityEngine;

public class StandardCursorController : MonoBehaviour
{
	float pixelHeight=0.0f;
	bool showCursor=true;
	public Texture2D cursorTexture=null;

    void Start()
    {
		// Captured once, so a later change in camera height is not reflected in the cursor's
		// position.
		pixelHeight=Camera.mainCamera.pixelHeight;
		if (cursorTexture == null) 
		{
			Debug.LogWarning("No cursor texture set for StandardCursorController in "+name);
		}
        Screen.showCursor=false;
    }

    void OnGUI()
    {
		if (!showCursor) 
		{
			return;
		}

        float x=Input.mousePosition.x;
        float y=Input.mousePosition.y;

        // Input uses a bottom-left origin while GUI uses top-left, so y is flipped against
        // pixelHeight and the texture is centred on the pointer.
        Rect cursorRect=new Rect(x-cursorTexture.width*0.5f, pixelHeight-y-cursorTexture.height*0.5f, cursorTexture.width, cursorTexture.height);
        
        GUI.DrawTexture(cursorRect, cursorTexture);
    }

	public void ShowCursor(bool show)
	{
		showCursor=show;
	}
}
