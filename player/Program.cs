// The start: boots the starting scene as Unity would, then runs the frame loop on the commands
// typed on standard input, one a line. Coordinates are GUI pixels of the 1024x768 screen, origin top left.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	const string Help = "commands: click X Y | rclick X Y | drag X1 Y1 X2 Y2 | key NAME | type TEXT | wait SECONDS | screen | quit";

	public static int Main(string[] args)
	{
		// the application-data folder that the profiles go in exists on a machine where the game is installed
		Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create);
		Host.Reset();
		Scenes.Register();
		Host.LoadScene("StartingScene");
		Host.Run(1.5f);
		Console.WriteLine(Help);

		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] w = line.Trim().Split(new[] { ' ' }, 2);
			string rest = w.Length > 1 ? w[1] : "";
			float[] n = Numbers(rest);
			switch (w[0])
			{
				case "": continue;
				case "click": if (n.Length == 2) Host.Click(n[0], n[1]); break;
				case "rclick": if (n.Length == 2) Host.Click(n[0], n[1], 1); break;
				case "drag": if (n.Length == 4) Host.Drag(n[0], n[1], n[2], n[3]); break;
				case "key":
					KeyCode key;
					if (Enum.TryParse(rest, true, out key)) Host.Key(key, key == KeyCode.Return ? '\n' : '\0');
					else Console.WriteLine("unknown key " + rest);
					break;
				case "type": Host.Type(rest); break;
				case "wait": if (n.Length == 1) Host.Run(n[0]); break;
				case "screen": Console.Write(Host.ScreenText()); continue;
				case "quit": Application.Quit(); break;
				default: Console.WriteLine(Help); continue;
			}
			Host.Run(0.5f);
		}
		return 0;
	}

	static float[] Numbers(string s)
	{
		string[] parts = s.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		var result = new float[parts.Length];
		for (int i = 0; i < parts.Length; i++)
			if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out result[i])) return new float[0];
		return result;
	}
}
