using UnityEngine;

// The comics of the story, each with the chapter it opens
public class ComicDatabase : MonoBehaviour
{
	[System.Serializable]
	public class ComicDesc
	{
		public string sceneName;
		public int chapter;
		public LocObject comicName;
		public LocObject comicDescription;
		public Texture2D previewTexture;
	}

	public static ComicDatabase instance;

	public ComicDesc[] comics = new ComicDesc[0];

	void Awake()
	{
		instance = this;
	}

	// The comic that tells the given chapter
	public string GetComicSceneNameForChapter(int chapter)
	{
		foreach (ComicDesc comic in comics)
		{
			if (comic.chapter == chapter)
				return comic.sceneName;
		}

		Debug.LogError("No comic for chapter " + chapter);
		return "MainMenu";
	}
}
