/*
 * Base for book panels: it holds the page textures, draws a shared header, and by default offers
 * no overlay for a master panel.
 */
using UnityEngine;

public class PanelDescriptor : MonoBehaviour, IBookTextureContainer
{
	/// <summary>
	/// Static, so the localized text is looked up once when the type is first used and shared by
	/// every panel.
	/// </summary>
	public static string JodieNotes = LocManager.GetTextBySTRID(4);
	public Texture2D bookContents;
	public Texture2D overTheBookContents;
	public bool masterOverlay;

	protected void DrawHeader(GUIStyle style)
	{
		GUI.Label(new Rect(130f, 210f, 370f, 20f), PanelDescriptor.JodieNotes, style);
	}

	public virtual IBookOverlay FetchOverlayForMasterPanel()
	{
		return null;
	}

	/// <summary>
	/// Returns two textures when an overlay texture is set (contents first, then the overlay), and
	/// otherwise just the contents.
	/// </summary>
	public virtual void FetchFullScreenTextures(out Texture2D[] bookTextures)
	{
		if (this.overTheBookContents != null)
		{
			bookTextures = new Texture2D[2];
			bookTextures[0] = this.bookContents;
			bookTextures[1] = this.overTheBookContents;
		}
		else
		{
			bookTextures = new Texture2D[1];
			bookTextures[0] = this.bookContents;
		}
	}
}
