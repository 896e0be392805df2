/*
 * Drives the game from boot through GameHost and Host, moving simulated time forward with Host.Run
 * and checking what is on screen and in ProfilesDatabase after each step. The times split the
 * boot: at 1.5 s only the logo shows, and by 4 s the main menu is loaded with the name box.
 * GameHost.Start without NewMachine keeps the same ConfigDir, so a second start reads the profile
 * saved by the first.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void BootShowsTheLogoThenAsksForAName()
	{
		GameHost.NewMachine();
		GameHost.Start();
		Host.Run(1.5f);
		Assert.True(GameHost.ShowsTexture("logo"));
		Assert.False(GameHost.Shows("Enter your name:"));

		Host.Run(2.5f);
		Assert.False(GameHost.ShowsTexture("logo"));
		Assert.True(GameHost.Shows("Enter your name:"));
		Assert.Equal("MainMenu", Application.loadedLevelName);

		// the HUD shows the localised textures loaded at boot
		var textures = LevelTransitionsController.instance.localizedTextures;
		var hud = ((Component)Object.FindObjectOfType(typeof(InGameGUI))).transform;
		Assert.Same(textures[0], hud.Find("InGamePauseToggler").renderer.material.mainTexture);
		Assert.Same(textures[1], hud.Find("NotepadController").renderer.material.mainTexture);
	}

	[Fact]
	public void PlayerOnesIntroEndsByNamingTheNextProfile()
	{
		// BootWithProfile has already created "Player 1" and run 6 s, and the name box is still
		// absent after 8 more seconds but shows 3 s later.
		GameHost.BootWithProfile("Player 1");
		Host.Run(8f);
		Assert.False(GameHost.Shows("Enter your name:"));
		Host.Run(3f);
		Assert.True(GameHost.Shows("Enter your name:"));
		Host.Type("Ann");
		Host.Key(KeyCode.Return, '\n');
		Host.Run(2f);
		// the profile from BootWithProfile plus the one named here, which becomes the active
		// profile.
		Assert.Equal(2, ProfilesDatabase.instance.profiles.Count);
		Assert.Equal("Ann", GameHost.Profile.name);
	}

	[Fact]
	public void FirstProfileIsCreatedFromTheNameBoxAndKeptForTheNextStart()
	{
		GameHost.NewMachine();
		GameHost.Start();
		Host.Run(4f);

		// an empty name is refused
		Host.Key(KeyCode.Return, '\n');
		Host.Run(1f);
		Assert.True(GameHost.Shows("Enter your name:"));
		Assert.Null(ProfilesDatabase.instance.GetActiveProfile());

		Host.Type("Bob");
		Host.Key(KeyCode.Return, '\n');
		Host.Run(2f);
		Assert.False(GameHost.Shows("Enter your name:"));
		// the first profile is written as Profile0 in the game's folder under ConfigDir.
		Assert.True(File.Exists(Path.Combine(GameHost.ProfileFolder, "Profile0")));
		Assert.True(GameHost.Shows("Welcome"));
		Assert.True(GameHost.Shows("Bob"));

		// same machine, so no name box is asked and the saved profile is active again.
		GameHost.Start();
		Host.Run(4f);
		Assert.False(GameHost.Shows("Enter your name:"));
		Assert.Equal("Bob", ProfilesDatabase.instance.GetActiveProfile().name);
		Assert.True(GameHost.Shows("Bob"));
	}
}
