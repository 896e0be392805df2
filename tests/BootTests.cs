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
		Assert.True(File.Exists(Path.Combine(GameHost.ProfileFolder, "Profile0")));
		Assert.True(GameHost.Shows("Welcome"));
		Assert.True(GameHost.Shows("Bob"));

		GameHost.Start();
		Host.Run(4f);
		Assert.False(GameHost.Shows("Enter your name:"));
		Assert.Equal("Bob", ProfilesDatabase.instance.GetActiveProfile().name);
		Assert.True(GameHost.Shows("Bob"));
	}
}
