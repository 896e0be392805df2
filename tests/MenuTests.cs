/*
 * Drives the main menu end to end through simulated input. Each test boots the game with one
 * profile, clicks fixed GUI coordinates and uses Host.Run to let panels open, close and animate.
 * It then checks the text and textures on screen, the profiles database and the static volume
 * fields. The small helpers wrap the clicks that open the profiles and options panels or answer a
 * confirmation, and each waits afterwards so that the next click lands on the opened panel. Some
 * tests call GameHost.Start again to check that what the menu saved is what the next start reads.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The main menu's jobs, clicked as a player would (GUI pixels, origin top left)
public class MenuTests
{
	static void OpenProfiles() { Host.Click(512, 560); Host.Run(2f); }
	static void OpenOptions() { Host.Click(512, 360); Host.Run(2f); }
	static void Yes() { Host.Click(440, 452); Host.Run(1f); }
	static void No() { Host.Click(584, 452); Host.Run(1f); }
	/// replaces the three letters in the name box with another name, and confirms it
	static void Retype(string name) { for (int i = 0; i < 3; i++) Host.Key(KeyCode.Backspace); Host.Type(name); Host.Key(KeyCode.Return, '\n'); }

	[Fact]
	public void ProfilesAreCreatedSelectedAndDeleted()
	{
		GameHost.BootWithProfile("Bob");
		// The first profile's music volume is set to 0.25 and applied before any profile is added.
		// This gives it a value that differs from a new profile's, so a later check can show that
		// choosing a profile loads its own settings.
		OpenOptions();
		// The slider is clicked at a fraction of its track, which starts at x 130 and is 370
		// pixels wide: 130 + 370 * 0.25 = 222.5 gives 0.25.
		Host.Click(130 + 370 * 0.25f, 325);
		Host.Click(704, 646);
		Host.Run(2f);
		OpenProfiles();
		Assert.True(GameHost.Shows("Profiles"));

		// a name already taken is refused, another one is created and becomes active
		Host.Click(700, 566);
		Host.Run(1f);
		Host.Type("Bob");
		Host.Key(KeyCode.Return, '\n');
		Host.Run(1f);
		Assert.True(GameHost.Shows("Enter your name:"));
		// Retype erases three characters, which is exactly the length of the refused name, before
		// it types the new one.
		Retype("Ann");
		Host.Run(2f);
		Assert.Equal(2, ProfilesDatabase.instance.profiles.Count);
		Assert.Equal("Ann", ProfilesDatabase.instance.GetActiveProfile().name);
		// A new profile is expected to start at 0.8, not the 0.25 that was set on the first
		// profile.
		Assert.Equal(0.8f, LevelMusicController.profileVolume, 2);

		// select Bob (second row) and choose him: he moves to the front and the panel closes
		Host.Click(300, 290);
		Host.Run(0.5f);
		Host.Click(700, 646);
		Host.Run(2f);
		Assert.Equal("Bob", ProfilesDatabase.instance.GetActiveProfile().name);
		Assert.Equal(0.25f, LevelMusicController.profileVolume, 2);
		Assert.False(GameHost.Shows("Profiles"));

		// rename Bob: his profile, with his settings, under the new name
		OpenProfiles();
		Host.Click(612, 606);
		Host.Run(1f);
		Retype("Rob");
		Host.Run(2f);
		// The chosen profile is renamed in place and stays first in the stored list. Its 0.25
		// volume carries over to the new name.
		Assert.Equal(new[] { "Rob", "Ann" }, ProfilesDatabase.instance.profiles.ConvertAll(p => p.name));
		Assert.Equal(0.25f, GameHost.Profile.musicVolume, 2);

		// delete Ann (the list is sorted by name) after confirming
		Host.Click(300, 250);
		// Deleting asks for confirmation first. The row at y 250 is the first row of the
		// name-sorted list, and y 290 is the second.
		Host.Click(796, 606);
		Host.Run(1f);
		Assert.True(GameHost.Shows("Are you sure?"));
		Yes();
		Assert.Single(ProfilesDatabase.instance.profiles);
		Assert.Equal("Rob", ProfilesDatabase.instance.GetActiveProfile().name);

		// the saved profiles are what the next start finds
		GameHost.Start();
		Host.Run(4f);
		Assert.Single(ProfilesDatabase.instance.profiles);
		Assert.Equal("Rob", ProfilesDatabase.instance.GetActiveProfile().name);
	}

	[Fact]
	public void OptionsApplySavesAndCancelRestores()
	{
		GameHost.BootWithProfile("Bob");
		OpenOptions();
		Assert.True(GameHost.Shows("Music volume"));

		// The music slider at y 325 goes to 0.8 and the sound slider at y 515 goes to 0.25. The
		// click at 700,426 switches full screen, which the test expects to be stored as 0. The
		// click at 704,646 applies the changes.
		Host.Click(130 + 370 * 0.8f, 325);
		Host.Click(130 + 370 * 0.25f, 515);
		Host.Click(700, 426);
		Host.Click(704, 646);
		Host.Run(2f);
		Assert.Equal(0.8f, ProfilesDatabase.instance.GetActiveProfile().musicVolume, 2);
		Assert.Equal(0.8f, LevelMusicController.profileVolume, 2);
		Assert.Equal(0.25f, OneShotAudioController.profileVolume, 2);
		Assert.Equal(0, PlayerPrefs.GetInt("FullScreen"));

		OpenOptions();
		Host.Click(130 + 370 * 0.1f, 325);
		// A slider change reaches the active profile at once, before anything is applied. The
		// click at 307,646 then cancels and puts back the applied 0.8.
		Assert.Equal(0.1f, ProfilesDatabase.instance.GetActiveProfile().musicVolume, 2);
		Host.Click(307, 646);
		Host.Run(2f);
		Assert.Equal(0.8f, ProfilesDatabase.instance.GetActiveProfile().musicVolume, 2);

		// After a restart the value is still the applied 0.8, not the cancelled 0.1, and full
		// screen is still off.
		GameHost.Start();
		Host.Run(4f);
		Assert.Equal(0.8f, ProfilesDatabase.instance.GetActiveProfile().musicVolume, 2);
		Assert.False(ProfilesDatabase.instance.fullScreen);
	}

	[Fact]
	public void HelpBookPagesForwardBackAndCloses()
	{
		GameHost.BootWithProfile("Bob");
		// The book opens on the item-list page. The click at 877,652 turns to the next page,
		// 147,652 turns back, and 877,202 closes the book.
		Host.Click(512, 430);
		Host.Run(2f);
		Assert.True(GameHost.ShowsTexture("ItemListTutorialBook"));
		Host.Click(877, 652);
		Host.Run(1f);
		Assert.True(GameHost.ShowsTexture("ShapeListTutorialBook"));
		Host.Click(147, 652);
		Host.Run(1f);
		Assert.True(GameHost.ShowsTexture("ItemListTutorialBook"));
		Host.Click(877, 202);
		Host.Run(2f);
		Assert.False(GameHost.Shows("Jodie's notes"));
		Assert.True(GameHost.Shows("Welcome"));
	}

	[Fact]
	public void ComicBrowserOpens()
	{
		GameHost.BootWithProfile("Bob");
		// The profile is marked as having seen one comic, so the browser has an entry to list.
		// Clicking its row then shows the play button texture.
		GameHost.Profile.comicsSeen.Add("comic 1");
		Host.Click(512, 500);
		Host.Run(2f);
		Assert.True(GameHost.ShowsTexture("ComicBrowserPanelBook"));
		Assert.True(GameHost.Shows("Comics"));
		Host.Click(300, 250);
		Host.Run(0.5f);
		Assert.True(GameHost.ShowsTexture("playNormal"));
	}

	[Fact]
	public void StartAsksForTheModeThenLoadsTheProfilesScene()
	{
		GameHost.BootWithProfile("Bob");
		Host.Click(512, 280);
		Host.Run(1f);
		Assert.True(GameHost.Shows("Choose the game mode"));

		// Escape cancels
		Host.Key(KeyCode.Escape);
		Host.Run(1f);
		Assert.False(GameHost.Shows("Choose the game mode"));
		Assert.Equal(ProfileDesc.GameMode.Unknown, ProfilesDatabase.instance.GetActiveProfile().mode);

		Host.Click(512, 280);
		Host.Run(1f);
		// The click at 340,430 picks the relaxed mode (TestLevels uses 570 for challenge). The log
		// is lower-cased before the match, so the level name is compared without regard to case.
		Host.Click(340, 430);
		Host.Run(4f);
		Assert.Equal(ProfileDesc.GameMode.Relaxed, ProfilesDatabase.instance.GetActiveProfile().mode);
		Assert.Contains(Host.Log, l => l.ToLower().Contains("level 'comic 1'"));
	}

	[Fact]
	public void CloudsFadeOutAsTheyLeaveTheMenu()
	{
		GameHost.BootWithProfile("Bob");
		// The first background cloud is moved out to x -11.9. After 2.5 seconds its shader _Alpha
		// is expected to have faded to about 0.6, compared to one decimal place.
		var cloud = ((MainMenuCloudsAnimation)Object.FindObjectOfType(typeof(MainMenuCloudsAnimation))).backgroundClouds[0];
		cloud.transform.localPosition = new Vector3(-11.9f, 0f, 0f);
		Host.Run(2.5f);
		Assert.Equal(0.6f, cloud.material.GetFloat("_Alpha"), 1);
	}

	[Fact]
	public void QuitAsksAndNoStays()
	{
		GameHost.BootWithProfile("Bob");
		Host.Click(512, 635);
		Host.Run(1f);
		Assert.True(GameHost.Shows("Are you sure?"));
		No();
		Assert.False(Host.QuitRequested);
		Assert.False(GameHost.Shows("Are you sure?"));

		Host.Click(512, 635);
		Host.Run(1f);
		Yes();
		Assert.True(Host.QuitRequested);
	}
}
