using UnityEngine;

// Gives the book the full-screen textures of its pages
public interface IBookTextureContainer
{
	/// <summary>
	/// HelpPanelDescriptor sets the array to null, so callers must handle no textures.
	/// </summary>
	void FetchFullScreenTextures(out Texture2D[] bookTextures);
}
