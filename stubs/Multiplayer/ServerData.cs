// Stand-in for the multiplayer game server's data and network controller that LogoController
// reads (remnants of another project): this game is single player, so no server ever fills them.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class Participant
{
	public bool isBot;
	public bool isLocal;
	public int colorIndex;
	public string userSkin = "";

	public string GetUserCurrentSkin()
	{
		return userSkin;
	}
}

public class ServerData
{
	public List<Participant> serverParticipants = new List<Participant>();

	public Participant GetLocalParticipant()
	{
		return serverParticipants.Find(p => p.isLocal);
	}

	// The resources of a skin: StreamingAssets/Skins/<skin>/<key>.png, by key
	public Dictionary<string, string> CreateSkinChoices(string skin)
	{
		var choices = new Dictionary<string, string>();
		string dir = Path.Combine(Application.dataPath, "StreamingAssets", "Skins", skin);
		if (Directory.Exists(dir))
			foreach (string file in Directory.GetFiles(dir))
				choices[Path.GetFileNameWithoutExtension(file)] = "Skins/" + skin + "/" + Path.GetFileName(file);
		return choices;
	}
}

public class NetworkController : MonoBehaviour
{
	public static NetworkController instance;
	public int networkMode;

	void Awake()
	{
		instance = this;
	}
}
