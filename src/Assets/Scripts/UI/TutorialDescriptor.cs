/*
 * Base for tutorial pages. It holds the book textures, draws the shared localized header at (130,
 * 210), and supplies the textures the book shows full screen.
 */
using UnityEngine;

public class TutorialDescriptor : MonoBehaviour, IBookTextureContainer {

	public Texture2D bookContents;
	public Texture2D relaxedBookContents;
	public Texture2D overTheBookContents;
	
	/// <summary>
	/// Set once during static initialization of the class, not per instance.
	/// </summary>
	public static string JodieNotes = LocManager.GetTextBySTRID(4);

	protected void DrawHeader(GUIStyle style) {
		Rect rect = 		new Rect(130, 210, 370, 20);
		GUI.Label(rect, JodieNotes, style);
	}
	
	/// <summary>
	/// With an overlay texture assigned, the result has two entries: the base page first (the
	/// relaxed page only when assigned and in Relaxed mode), then the overlay. Without an overlay,
	/// only bookContents is returned.
	/// </summary>
	public void FetchFullScreenTextures(out Texture2D[] bookTextures) {
		if(overTheBookContents) {
			bookTextures = new Texture2D[2];
			bookTextures[0] = relaxedBookContents != null && ProfilesDatabase.instance.GetActiveProfile().mode == ProfileDesc.GameMode.Relaxed
				? relaxedBookContents : bookContents;
			bookTextures[1] = overTheBookContents;
		}
		else {
			bookTextures = new Texture2D[1];
			bookTextures[0] = bookContents;
		}
	}
}
