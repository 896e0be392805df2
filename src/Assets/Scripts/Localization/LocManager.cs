using UnityEngine;
using System.Collections.Generic;
using System.IO;

// Localisation tables: Localization/strings.txt (id, text and voice clip, tab separated; \n for a new line)
// and Localization/textures.txt (a texture path a line, relative to the data folder, without .png).
public static class LocManager
{
	private static Dictionary<int, string> texts;
	private static Dictionary<int, string> audio;
	private static List<string> texturePaths;

	private static void Load()
	{
		if (texts != null)
			return;

		texts = new Dictionary<int, string>();
		audio = new Dictionary<int, string>();
		string file = Application.dataPath + "/Localization/strings.txt";

		if (!File.Exists(file))
		{
			Debug.LogError("Cannot find the string table: " + file);
			return;
		}

		foreach (string line in File.ReadAllLines(file))
		{
			string[] columns = line.Split('\t');
			int id;
			if (columns.Length < 2 || !int.TryParse(columns[0], out id))
				continue;

			texts[id] = columns[1].Replace("\\n", "\n");
			if (columns.Length > 2 && columns[2] != "")
				audio[id] = columns[2];
		}
	}

	public static string GetTextBySTRID(int id)
	{
		Load();
		string text;
		if (texts.TryGetValue(id, out text))
			return text;

		Debug.LogWarning("Missing string " + id);
		return "#" + id;
	}

	// The voice clip of a string, under Resources/Audio/Vocalisation, or "" when it has none
	public static string GetAudioBySTRID(int id)
	{
		Load();
		string clip;
		return audio.TryGetValue(id, out clip) ? clip : "";
	}

	public static int LoadTexturePaths()
	{
		texturePaths = new List<string>();
		string file = Application.dataPath + "/Localization/textures.txt";

		if (File.Exists(file))
		{
			foreach (string line in File.ReadAllLines(file))
			{
				if (line.Trim() != "")
					texturePaths.Add(line.Trim());
			}
		}

		return texturePaths.Count;
	}

	public static string GetTexturePathByID(int id)
	{
		return texturePaths[id];
	}
}
