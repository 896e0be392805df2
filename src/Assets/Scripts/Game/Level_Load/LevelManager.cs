using System;
using UnityEngine;

public static class LevelManager
{
	// The URL of a file under the data folder's StreamingAssets
	public static string GetStreamingAssetsResource(string resourcePath)
	{
		UriBuilder uri = new UriBuilder(new Uri(Application.dataPath));
		uri.Path = System.IO.Path.Combine(uri.Path, "StreamingAssets/" + resourcePath);
		return uri.Uri.AbsoluteUri;
	}
}
