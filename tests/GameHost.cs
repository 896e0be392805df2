// Starts the game as the player does, in a profile folder of its own.
using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class GameHost
{
	public static string ConfigDir;

	/// A new machine: empty profile and preferences folders
	public static void NewMachine()
	{
		// A fresh folder on each call. The "N" format gives the Guid without dashes.
		ConfigDir = Path.Combine(Path.GetTempPath(), "jodie-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(ConfigDir);
		// The profile and preferences folders lie under this variable (see ProfileFolder).
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", ConfigDir);
	}

	/// Starts the game (again) on the current machine, with the engine and the game's statics as at launch
	public static void Start()
	{
		Host.Reset();
		LevelTransitionsController.references = new ReferencesCollection();
		// These statics live on across starts in one process, so counts left by an earlier test
		// are cleared here.
		InputHandler.modalsActive = 0;
		InGameGUI.modalPanelsActive = 0;
		LevelTransitionsController.cheatsEnabled = false;
		Scenes.Register();
		Host.LoadScene("StartingScene");
	}

	public static string ProfileFolder
	{
		get { return Path.Combine(ConfigDir, "Example Studio", "Jodie Drake and The World in Peril"); }
	}

	public static ProfileDesc Profile { get { return ProfilesDatabase.instance.GetActiveProfile(); } }

	public static bool Shows(string text)
	{
		return Host.Screen.Exists(d => d.text != null && d.text.Contains(text));
	}

	public static bool ShowsTexture(string name)
	{
		return Host.Screen.Exists(d => d.texture == name);
	}

	/// Boots a new machine and creates the first profile through the name box
	public static void BootWithProfile(string name)
	{
		NewMachine();
		Start();
		// By 4 s the logo is gone and the name box is up.
		Host.Run(4f);
		Host.Type(name);
		Host.Key(KeyCode.Return, '\n');
		Host.Run(2f);
	}
}
