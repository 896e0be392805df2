using UnityEngine;

// What a book page draws over the book: DoOverlay returns BookOverlayFlags
public interface IBookOverlay
{
	int DoOverlay();
	/// <summary>
	/// Object that goes with the command flags from DoOverlay, such as the panel to switch to.
	/// </summary>
	object FetchCommandArgument();
	void OnShow();
	bool OnKeyPressed(KeyCode key);
}
