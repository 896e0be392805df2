using System.IO;
using UnityEngine;
using Xunit;

// Story and media: comics, the world map, music and ambience, credits, and the start at a named scene
public class StoryTests
{
	/// A comic: a calculator with one phase a shot, and the IntroController that plays them
	static IntroController Comic(GameObject root, string next, params GameObject[] shots)
	{
		// One phase per shot, so the calculator's phase count always matches the number of comic
		// shots.
		var calculator = TestLevels.Calculator(root, System.Array.ConvertAll(shots, s => TestLevels.Phase(ObjectsCalculator.eMechanicType.Other, 0)));
		calculator.showGui = false;
		// The intro is created after the calculator and shots, and is handed the shots in playing
		// order.
		var intro = Scenes.Add<IntroController>(Scenes.Go("IntroController", root.transform));
		intro.skin = Scenes.Skin("comicSkin");
		intro.comicShots = shots;
		intro.levelToLoadOnCompletion = next;
		return intro;
	}

	static ComicShotController Shot(GameObject root, string name, bool interactive)
	{
		var shot = Scenes.Add<ComicShotController>(Scenes.Go(name, root.transform));
		shot.isInteractive = interactive;
		// An empty music event and a non-null ambient description are the defaults: no music
		// change and no ambience unless a builder sets them.
		shot.musicEvent = "";
		shot.ambientEvent = new ComicShotController.AmbientEventDesc();
		shot.fadeTime = 0.5f;
		return shot;
	}

	static ComicDialogController dialog;

	// a dialog shot with its music, then a caption
	static void BuildComic(bool theEnd)
	{
		var root = Scenes.Go("Comic 1");
		var first = Shot(root, "Shot1", false);
		first.musicEvent = "Theme";
		// The shot's music event "Theme" is resolved through this track list, so the test expects
		// the "Greece" clip to be playing.
		Scenes.Add<ComicMusicController>(Scenes.Go("ComicMusic", root.transform)).musicTracks = new[] { new ComicMusicController.MusicSample { name = "Theme", clipName = "Greece" } };
		dialog = Scenes.Add<ComicDialogController>(Scenes.Go("Dialog", first.transform));
		dialog.skin = Scenes.Skin("dialogSkin");
		dialog.dialogEntries = new[]
		{
			new ComicDialogController.DialogEntry { speakerName = ComicDialogController.eActorName.drBergen, text = Scenes.Loc(1510), audioEventOnEndEntry = "" },
			new ComicDialogController.DialogEntry { speakerName = ComicDialogController.eActorName.Jodie, text = Scenes.Loc(1511), audioEventOnEndEntry = "" },
		};
		if (theEnd)
		{
			var end = Scenes.Go("TheEnd", root.transform);
			Scenes.Renderer(end, "theEnd");
			var fireworks = Scenes.Add<TheEndAnimation>(end);
			// One emitter fills the main emitter and all four firework fields, so the animation
			// has no unset emitter.
			fireworks.myEmitter = fireworks.fireWorks1 = fireworks.fireWorks2 = fireworks.fireWorks3 = fireworks.fireWorks4 = Scenes.Add<ParticleEmitter>(end);
			// The fireworks hang on the second entry, so "The end" plays only after the player
			// skips past the first line.
			dialog.dialogEntries[1].animation = fireworks;
		}
		var second = Shot(root, "Shot2", false);
		var caption = Scenes.Add<TextShot>(second.gameObject);
		caption.text = Scenes.Loc(9);
		caption.myShotController = second;
		caption.duration = 1f;
		// Shots are passed first to last; the caption shot runs for one second before the comic
		// loads "GreekPathEntrance".
		Comic(root, "GreekPathEntrance", first.gameObject, second.gameObject);
	}

	static void Skip()
	{
		// This click advances the current dialog entry or shot; the 1.5 s run lets the fade to the
		// next one finish before the test asserts.
		Host.Click(912, 736);
		Host.Run(1.5f);
	}

	[Fact]
	public void ComicPlaysItsDialogsStoresProgressAndLoadsTheNextScene()
	{
		TestLevels.Play("Comic 1", () => BuildComic(false), false);
		Assert.True(GameHost.Shows("Dr. Bergen: The world is in peril, Jodie."));
		Assert.Equal("15_1_bergen02", ((AudioSource)dialog.GetComponent(typeof(AudioSource))).clip.name);
		Assert.True(System.Array.Exists((AudioSource[])Object.FindObjectsOfType(typeof(AudioSource)), a => a.isPlaying && a.clip != null && a.clip.name == "Greece"));
		Skip();
		Assert.True(GameHost.Shows("Jodie: Then there is no time to lose."));
		Skip();
		Assert.True(GameHost.Shows("How it all began"));
		// Six seconds covers the caption's one second, its fade and the scene load that stores
		// progress in the profile.
		Host.Run(6f);
		Assert.Contains("comic 1", GameHost.Profile.comicsSeen);
		Assert.Equal(1, GameHost.Profile.currentChapter);
		// The profile keeps scene names in lower case, while the log shows the level name as
		// registered.
		Assert.Equal("greekpathentrance", GameHost.Profile.currentScene);
		Assert.Contains(Host.Log, l => l.Contains("Level 'GreekPathEntrance'"));
	}

	[Fact]
	public void TheEndShowsTheCongratulationsThenTheComicGoesOn()
	{
		TestLevels.Play("Comic 1", () => BuildComic(true), false);
		Skip();
		Host.Run(1f);
		Skip();
		Host.Run(9f);
		Assert.True(GameHost.Shows("You have saved the world!"));
		// Any click dismisses the congratulations, after which the comic goes on to its caption
		// shot.
		Host.Click(512, 100);
		Host.Run(3f);
		Assert.False(GameHost.Shows("You have saved the world!"));
		Assert.True(GameHost.Shows("How it all began"));
	}

	[Fact]
	public void EscapeSkipsTheComic()
	{
		TestLevels.Play("Comic 1", () => BuildComic(false), false);
		Host.Key(KeyCode.Escape);
		Host.Run(4f);
		// Escape skips the rest of the comic, caption included, yet the next scene is still
		// stored.
		Assert.False(GameHost.Shows("How it all began"));
		Assert.Equal("greekpathentrance", GameHost.Profile.currentScene);
	}

	// five plain shots, each with its own music and ambience, clicked through quickly with their Skip buttons
	static void BuildQuickComic()
	{
		var root = Scenes.Go("Comic 1");
		var shots = new GameObject[5];
		for (int i = 0; i < shots.Length; i++)
		{
			var shot = Shot(root, "Shot" + i, false);
			// Even shots use Theme with Wind and odd shots Chase with Rain, so each click changes
			// both the music and the ambience.
			shot.musicEvent = i % 2 == 0 ? "Theme" : "Chase";
			shot.ambientEvent.ambientPresent = true;
			shot.ambientEvent.ambientEventName = i % 2 == 0 ? "Wind" : "Rain";
			// A fade of 0.1 s is shorter than the 0.2 s between clicks, so cross-fades start while
			// earlier ones may still be running.
			shot.fadeTime = 0.1f;
			shots[i] = shot.gameObject;
		}
		Scenes.Add<ComicMusicController>(Scenes.Go("ComicMusic", root.transform)).musicTracks = new[]
		{
			new ComicMusicController.MusicSample { name = "Theme", clip = AudioClip.Create("Greece", 60f) },
			new ComicMusicController.MusicSample { name = "Chase", clip = AudioClip.Create("Egypt", 60f) },
		};
		Scenes.Add<ComicAmbientController>(Scenes.Go("ComicAmbient", root.transform)).ambientTracks = new[]
		{
			new ComicAmbientController.AmbientSample { name = "Wind", clip = AudioClip.Create("Wind", 60f) },
			new ComicAmbientController.AmbientSample { name = "Rain", clip = AudioClip.Create("Rain", 60f) },
		};
		Comic(root, "GreekPathEntrance", shots);
	}

	[Fact]
	public void ShotsClickedThroughQuicklyCrossFadeTheirMusicAndAmbience()
	{
		TestLevels.Play("Comic 1", BuildQuickComic, false);
		// Twelve clicks for five shots: the extra clicks land once the last shot is showing and
		// must not index past the shot array.
		for (int i = 0; i < 12; i++)
		{
			Host.Click(350, 25);
			Host.Run(0.2f);
		}
		Host.Run(2f);
		Assert.DoesNotContain(Host.Log, l => l.Contains("IndexOutOfRange"));
		var playing = System.Array.FindAll((AudioSource[])Object.FindObjectsOfType(typeof(AudioSource)), a => a.isPlaying && a.volume > 0.5f);
		// Shot 4 is the last and its index is even, so only Greece and Wind may stay above half
		// volume.
		Assert.Equal(new[] { "Greece", "Wind" }, System.Array.ConvertAll(playing, a => a.clip.name));
	}

	// ---- dialogs in levels ----

	static FotoTriggerController item;

	static InGameDialogController.DialogEntry Line(int text, InGameDialogController.eActorName speaker, string left, string right)
	{
		return new InGameDialogController.DialogEntry
		{
			text = Scenes.Loc(text), speakerName = speaker,
			leftActor = new InGameDialogController.Actor { image = left == null ? null : Scenes.Tex(left, 200, 300) },
			rightActor = new InGameDialogController.Actor { image = right == null ? null : Scenes.Tex(right, 200, 300) },
		};
	}

	static InGameDialogController Dialog(GameObject root, string name, params InGameDialogController.DialogEntry[] lines)
	{
		var dialog = Scenes.Add<InGameDialogController>(Scenes.Go(name, root.transform));
		// Four empty animation slots, so the dialog has none to play.
		dialog.animations = new InGameDialogController.Animation[4];
		dialog.dialogEntries = lines;
		return dialog;
	}

	static void BuildDialogLevel()
	{
		var root = Scenes.Go("GreekTemple");
		item = TestLevels.Item(root, 61, 0, 300, 300);
		var phase = TestLevels.Phase(ObjectsCalculator.eMechanicType.ItemList, 29, item);
		phase.onStartDialog = Dialog(root, "StartDialog",
			Line(1511, InGameDialogController.eActorName.Jodie, "jodie", null),
			Line(1510, InGameDialogController.eActorName.Robin, "jodie", "robin"));
		TestLevels.Calculator(root, phase);
		Scenes.Add<GreekTempleLevelController>(Scenes.Go("LevelController", root.transform));
	}

	static Rect Drawn(string texture)
	{
		return Host.Screen.Find(d => d.texture == texture).rect;
	}

	[Fact]
	public void LevelDialogShowsItsAvatarsAndAdvances()
	{
		TestLevels.Play("GreekTemple", BuildDialogLevel);
		Host.Run(2f);
		Assert.True(GameHost.Shows("Jodie: Then there is no time to lose."));
		Assert.Equal(0f, Drawn("jodie").x);
		Skip();
		Assert.True(GameHost.Shows("Robin: The world is in peril, Jodie."));
		// The right avatar is drawn flush with the right edge: 1024 minus its 200-pixel width
		// gives x = 824.
		Assert.Equal(1024f - 200f, Drawn("robin").x);
		Skip();
		Host.Run(2f);
		// Once the last entry is skipped the dialog closes and its avatars are no longer drawn.
		Assert.False(GameHost.ShowsTexture("jodie"));
		TestLevels.Click(item);
		Host.Run(3f);
		Assert.True(item.IsFound());
	}

	// ---- the Aztec treasury's outro ----

	static ParticleEmitter butterfly, flown;


	static void BuildTreasury()
	{
		var root = Scenes.Go("AztecTreasury");
		item = TestLevels.Item(root, 61, 0, 300, 300);
		TestLevels.Calculator(root, TestLevels.Phase(ObjectsCalculator.eMechanicType.ItemList, 29, item));
		// The "Background" child comes from Calculator above, so this lookup depends on Calculator
		// running first.
		var background = root.transform.Find("Background").gameObject;
		background.tag = "Background";
		Scenes.Renderer(background, "treasury");
		Scenes.Add<SpriteTrigonometryMover>(background);
		Scenes.Renderer(Scenes.Go("RocksBlockingGates", root.transform), "rocks");
		var collapse = Scenes.Add<ParticleCutscene>(Scenes.Go("Collapse", root.transform));
		Scenes.Add<ParticleEmitter>(Scenes.Go("Dust", collapse.transform)).emit = false;
		butterfly = Scenes.Add<ParticleEmitter>(Scenes.Go("Butterfly", root.transform));
		Scenes.Add<ButterflyController>(butterfly.gameObject);
		// butterflies that have all flown off: an empty emitter
		flown = Scenes.Add<ParticleEmitter>(Scenes.Go("Flown", root.transform));
		flown.emit = false;
		Scenes.Add<ButterflyController>(flown.gameObject);
		var level = Scenes.Add<AztecTreasury>(Scenes.Go("LevelController", root.transform));
		level.whatsHappeningDialog = Dialog(root, "WhatsHappening", Line(1511, InGameDialogController.eActorName.Jodie, "jodie", null));
		level.theresThePassage = Dialog(root, "TheresThePassage", Line(1510, InGameDialogController.eActorName.Robin, null, "robin"));
	}

	[Fact]
	public void TreasuryOutroShakesTheCaveFadesTheButterfliesAndOpensTheGates()
	{
		TestLevels.Play("AztecTreasury", BuildTreasury);
		TestLevels.Click(item);
		Host.Run(8f);
		Assert.True(GameHost.Shows("Jodie: Then there is no time to lose."));
		Skip();
		Host.Run(6f);
		// Both emitters, the emitting one and the empty one, must end up disabled after the
		// butterflies fade.
		Assert.False(butterfly.enabled);
		Assert.False(flown.enabled);
		Host.Run(10f);
		Assert.True(GameHost.Shows("Robin: The world is in peril, Jodie."));
		// By the second dialog the rocks have faded to zero alpha, which shows the gates are open.
		Assert.Equal(0f, GameObject.Find("RocksBlockingGates").renderer.material.GetFloat("_Alpha"));
		Skip();
		Host.Run(6f);
		Assert.Equal("aztecgates", GameHost.Profile.currentScene);
		Assert.Contains(Host.Log, l => l.Contains("Level 'AztecGates'"));
	}

	// ---- world map ----

	static WorldMapTravelTargetController target;
	static Transform avatar, destination;

	static Transform Place(GameObject root, string name, float guiX, float guiY)
	{
		var go = Scenes.Go(name, root.transform);
		go.transform.position = Scenes.Ground(guiX, guiY);
		return go.transform;
	}

	// the map where the player picks a destination, then the journey there
	static void BuildMap()
	{
		var root = Scenes.Go("Travel to Nepal");
		var choose = Shot(root, "Choose", true);
		var travel = Shot(root, "Travel", false);
		var map = Scenes.Add<WorldMapTravelController>(choose.gameObject);
		var journey = Scenes.Add<WorldMapTravelController>(travel.gameObject);
		foreach (var c in new[] { map, journey })
		{
			c.skin = Scenes.Skin("mapSkin");
			// Empty arrays rather than unset ones, so both controllers start with nothing
			// attached, no waypoints, no overlays and no targets.
			c.cameraAttachedObjects = new Transform[0];
			c.waypoints = new WorldMapTravelController.Waypoint[0];
			c.overlayTexts = new LocObject[0];
			c.targets = new WorldMapTravelTargetController[0];
		}
		map.myShotController = choose;
		journey.myShotController = travel;
		journey.avatarSpeed = 2f;
		avatar = Place(root, "Avatar", 100, 100);
		journey.avatarTransform = avatar;
		journey.cityMarkerPrefab = Host.Prefab(Scenes.Go("CityMarker"));

		var lockerGo = Place(choose.gameObject, "Locked", 300, 600).gameObject;
		Scenes.Add<MapLocker>(lockerGo).tooltip = Scenes.Loc(1099998);
		// The target and the destination share GUI point (700, 300), so the avatar's journey ends
		// where the player clicked.
		var targetGo = Place(choose.gameObject, "Tibet", 700, 300).gameObject;
		// 0.5 world units is 51.2 GUI pixels at 102.4 pixels per unit.
		Scenes.Add<BoxCollider>(targetGo).size = new Vector3(0.5f, 0.2f, 0.5f);
		target = Scenes.Add<WorldMapTravelTargetController>(targetGo);
		target.placeName = Scenes.Loc(1099997);
		target.levelToLoad = "IndianTomb";
		target.travelController = journey;
		destination = Place(root, "Lhasa", 700, 300);
		target.waypoints = new[]
		{
			new WorldMapTravelController.Waypoint { transform = Place(root, "Delhi", 300, 300), name = Scenes.Loc(1099996) },
			new WorldMapTravelController.Waypoint { transform = destination, name = Scenes.Loc(1099997) },
		};
		map.targets = new[] { target };
		// An empty next level: the scene to load comes from the clicked target's levelToLoad.
		Comic(root, "", choose.gameObject, travel.gameObject);
	}

	static Vector2 OnScreen(Transform t)
	{
		Vector3 s = Camera.main.WorldToScreenPoint(t.position);
		// Screen y grows upward and GUI y downward, so y is flipped against the 768-pixel height.
		return new Vector2(s.x, 768 - s.y);
	}

	[Fact]
	public void TheAvatarTravelsToTheClickedDestination()
	{
		TestLevels.Play("Travel to Nepal", BuildMap, false);
		Assert.True(Host.Screen.Exists(d => d.text == "Select your destination" && d.rect.width > 0 && d.rect.height > 0));
		Vector2 locker = OnScreen(((MapLocker)Object.FindObjectOfType(typeof(MapLocker))).transform);
		Host.MouseMove(locker.x, locker.y);
		Host.Run(0.5f);
		Assert.True(GameHost.Shows("The sandy steppe"));

		Vector2 p = OnScreen(target.transform);
		Host.Click(p.x, p.y);
		Host.Run(1f);
		// One second into the journey the avatar must still be on the way, more than a unit short
		// of Lhasa.
		Assert.True(Vector3.Distance(avatar.position, destination.position) > 1f);
		Assert.True(Host.Screen.Exists(d => d.text == "Tibet" && d.rect.width == 1024f));
		Host.Run(6f);
		// At speed 2, six more seconds bring the avatar within 0.2 units of the destination.
		Assert.True(Vector3.Distance(avatar.position, destination.position) < 0.2f);
		Assert.Equal("indiantomb", GameHost.Profile.currentScene);
	}

	// ---- music and ambience ----

	static AudioSource music, fountain;

	static void BuildMusicLevel()
	{
		var root = Scenes.Go("GreekPool");
		item = TestLevels.Item(root, 61, 0, 300, 300);
		var phase = TestLevels.Phase(ObjectsCalculator.eMechanicType.ItemList, 29, item);
		phase.ambientClipName = "Temple";
		TestLevels.Calculator(root, phase);
		var musicGo = Scenes.Go("LevelMusicController", root.transform);
		music = Scenes.Add<AudioSource>(musicGo);
		Scenes.Add<LevelMusicController>(musicGo).musicClips = new[] { new LevelMusicController.MusicTrackProperties { musicTrackClipName = "Greece", afterSilenceDuration = 60f } };
		Scenes.Add<GreekPoolLevelController>(Scenes.Go("LevelController", root.transform)).onStageCompletedPicture = Scenes.Tex("poolCompleted", 512, 384);
		// a sound that plays while its object is enabled
		fountain = Scenes.Add<AudioSource>(Scenes.Go("Fountain", root.transform));
		fountain.clip = AudioClip.Create("fountain", 60f);
		Scenes.Add<PlaySoundOnEnableAndStopOnDisable>(fountain.gameObject);
	}

	static AudioSource Ambience()
	{
		var sources = (AudioSource[])Object.FindObjectsOfType(typeof(AudioSource));
		return System.Array.Find(sources, s => s.clip != null && s.clip.name == "Temple");
	}

	[Fact]
	public void MusicAndAmbienceFollowTheProfilesVolumes()
	{
		TestLevels.Play("GreekPool", BuildMusicLevel);
		Host.Run(4f);
		Assert.Equal("Greece", music.clip.name);
		// 0.8 is the volume the profile starts with, for music and ambience alike.
		Assert.Equal(0.8f, music.volume, 2);
		Assert.Equal(0.8f, Ambience().volume, 2);
		fountain.gameObject.active = false;
		Host.Run(0.5f);
		Assert.False(fountain.isPlaying);
		fountain.gameObject.active = true;
		Host.Run(1.5f);
		Assert.True(fountain.isPlaying);

		// pause, options: lower the music and the ambience, apply, resume
		Host.Key(KeyCode.Escape);
		Host.Run(2f);
		Host.Click(310, 350);
		Host.Run(2f);
		// The sliders start at x = 130 and are 370 pixels wide, so 130 + 370 × 0.3 = 241 sets the
		// music to 0.3.
		Host.Click(130 + 370 * 0.3f, 325);
		Host.Click(130 + 370 * 0.4f, 420);
		// The changes take effect only when applied; resuming alone would keep 0.8.
		Host.Click(704, 646);
		Host.Run(2f);
		Host.Click(310, 280);
		Host.Run(2f);
		Assert.Equal(0.3f, music.volume, 2);
		Assert.Equal(0.4f, Ambience().volume, 2);
	}

	[Fact]
	public void CreditsFromTheOptionsPanelRollAndReturnToTheMenu()
	{
		GameHost.BootWithProfile("Bob");
		Host.Click(512, 360);
		Host.Run(2f);
		Host.Click(700, 286);
		Host.Run(4f);
		Assert.Equal("Credits", Application.loadedLevelName);
		Assert.Equal(0f, ((CreditsLevelController)Object.FindObjectOfType(typeof(CreditsLevelController))).jodieLogoRenderer.material.GetFloat("_Alpha"));
		// A hundred seconds covers the whole roll, after which the game returns to the main menu
		// by itself.
		Host.Run(100f);
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void LevelTxtStartsTheGameAtItsScene()
	{
		GameHost.BootWithProfile("Bob");
		string file = Path.Combine(Application.dataPath, "level.txt");
		// The file has to exist before Start reads it, and finally removes it so later tests boot
		// normally.
		File.WriteAllText(file, "GreekPool\n");
		try
		{
			GameHost.Start();
			// The scene is registered after Start but before Run, because it is loaded only while
			// the host runs.
			Host.RegisterScene("GreekPool", BuildMusicLevel);
			Host.Run(8f);
			Assert.Equal("GreekPool", Application.loadedLevelName);
		}
		finally
		{
			File.Delete(file);
		}
	}

	// the game's own list of levels names the place on the loading screen, counts the progress and shows the visited places
	[Fact]
	public void LevelsDatabaseNamesThePlacesAndCountsTheProgress()
	{
		GameHost.BootWithProfile("Bob");
		TestLevels.Register("GreekPool", BuildMusicLevel);
		Host.RegisterScene("GreekChest", BuildMusicLevel);
		Host.Click(512, 280);
		Host.Run(1f);
		Host.Click(570, 430);
		Host.Run(0.5f);
		var label = Host.Screen.FindLast(d => d.text == "Greek pool");
		Assert.NotNull(label);
		Assert.Equal(1024f, label.rect.width);

		Host.Run(6f);
		TestLevels.Click(item);
		Host.Run(4f);
		// The empty photo is counted at the item's first finding, then counted again on the second
		// level below.
		Assert.Single(Host.Screen.FindAll(d => d.texture == "emptyPhoto"));
		Host.Run(10f);
		Assert.Equal("GreekChest", Application.loadedLevelName);
		Host.Key(KeyCode.Escape);
		Host.Run(2f);
		// One level finished out of the game's list gives 2% progress.
		Assert.True(GameHost.Shows("Game finished: 2%"));
		Host.Click(310, 280);
		Host.Run(2f);
		TestLevels.Click(item);
		Host.Run(4f);
		Assert.Equal(2, Host.Screen.FindAll(d => d.texture == "emptyPhoto").Count);
	}

	// ---- cursor ----

	static void BuildCursorLevel()
	{
		var root = Scenes.Go("ChineseDifferences");
		var first = TestLevels.Phase(ObjectsCalculator.eMechanicType.ItemList, 29, TestLevels.Item(root, 61, 0, 300, 300));
		first.cursorType = CursorController.CursorType.MirrorCursor;
		var second = TestLevels.Phase(ObjectsCalculator.eMechanicType.ItemList, 29, TestLevels.Item(root, 62, 1, 600, 500));
		second.cursorType = CursorController.CursorType.ClonedCursor;
		second.horizontalCursorDivider = 0.2f;
		TestLevels.Calculator(root, first, second);
		Scenes.Add<GreekTempleLevelController>(Scenes.Go("LevelController", root.transform));
	}

	static float[] CursorsX()
	{
		var all = (GameObject[])Object.FindObjectsOfType(typeof(GameObject));
		return System.Array.ConvertAll(System.Array.FindAll(all, g => g.name.StartsWith("MirrorCursor")), g => g.transform.position.x);
	}

	[Fact]
	public void CursorFollowsEachPhasesSetting()
	{
		TestLevels.Play("ChineseDifferences", BuildCursorLevel);
		// The item's corner is at (300, 300), so adding 20 points the mouse at its centre.
		Host.MouseMove(300 + 20, 300 + 20);
		Host.Run(0.5f);
		float x = Scenes.Ground(320, 320).x;
		// The mirror cursor is placed opposite the pointer, at -x in world units.
		Assert.Equal(new[] { -x }, CursorsX());

		Host.Click(320, 320);
		Host.Run(6f);
		Host.MouseMove(320, 320);
		Host.Run(0.5f);
		var xs = CursorsX();
		System.Array.Sort(xs);
		// In the second phase the cloned cursor puts two cursors, 2 units to either side of the
		// pointer.
		Assert.Equal(x - 2f, xs[0], 2);
		Assert.Equal(x + 2f, xs[1], 2);
	}

	[Fact]
	public void CheatKeysOpenTheLevelSelector()
	{
		GameHost.BootWithProfile("Bob");
		// Three presses of 6 switch cheats on; Space then opens the level selector.
		for (int i = 0; i < 3; i++) Host.Key(KeyCode.Alpha6, '6');
		Assert.True(LevelTransitionsController.cheatsEnabled);
		Host.Key(KeyCode.Space, ' ');
		Host.Run(0.5f);
		Assert.True(GameHost.Shows("Jodie Drake and The World in Peril"));
		Host.Click(80, 85);
		Host.Run(4f);
		Assert.Equal("Credits", Application.loadedLevelName);
	}
}
