using UnityEngine;

// The places of the game: the loading screen's place name, the profiles panel's scene names and
// previews, and the order of the levels (StageCompletedController)
public class LevelsDatabase : MonoBehaviour
{
	[System.Serializable]
	public class LevelDesc
	{
		public string sceneName;
		public LocObject placeName;
		public Texture2D previewTexture;
	}

	public static LevelsDatabase instance;

	public LevelDesc[] levels = new LevelDesc[0];
	public string[] levelOrder = new string[0];

	void Awake()
	{
		instance = this;
	}

	public void GetSceneProperties(string sceneFileName, out string sceneFullName, out Texture2D scenePreviewTexture)
	{
		foreach (LevelDesc level in levels)
		{
			if (level.sceneName == sceneFileName.ToLower())
			{
				sceneFullName = level.placeName.GetString();
				scenePreviewTexture = level.previewTexture;
				return;
			}
		}

		sceneFullName = sceneFileName;
		scenePreviewTexture = null;
	}
}
