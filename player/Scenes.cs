// The host's part: the objects of the game's scenes, built in code as the Unity editor's scenes
// and prefabs held them, with blank placeholder art. Tests reuse these builders.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds each scene's objects in code when Host asks for them by name. The helpers create
/// GameObjects, attach components by type and set their fields. Placeholder textures are cached by
/// name in a static dictionary, so every builder that asks for the same name gets one shared
/// texture.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Program calls this before it loads "StartingScene", so every name here is known before the
	/// first scene loads.
	/// </summary>
	public static void Register()
	{
		Host.RegisterScene("StartingScene", BuildStartingScene);
		Host.RegisterScene("MainMenu", BuildMainMenu);
		Host.RegisterScene("Credits", BuildCredits);
	}

	// ---- helpers ----

	static Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

	/// A blank placeholder texture
	public static Texture2D Tex(string name, int width = 64, int height = 64)
	{
		Texture2D t;
		// Width and height count only when the texture is first made, or when the cached one
		// compares equal to null; a later call with other sizes returns the first texture
		// unchanged.
		if (!textures.TryGetValue(name, out t) || t == null)
		{
			t = new Texture2D(width, height) { name = name };
			// Storing the texture under its name lets later calls from any builder share it;
			// "black" is one texture for the transitions controller, the fade and the clock's
			// blending plane.
			textures[name] = t;
		}
		return t;
	}

	public static GUISkin Skin(string name)
	{
		var skin = new GUISkin(64) { name = name };
		return skin;
	}

	public static GameObject Go(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		// With worldPositionStays false the child keeps its local position, which is the origin
		// for a new object, so a child sits on its parent until it is moved.
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component
	{
		return (T)go.AddComponent(typeof(T));
	}

	/// <summary>
	/// 1024 GUI pixels over 10 world units. With the camera's orthographic size of 3.75 the view is
	/// 7.5 units tall, which is 768 pixels at this rate, so the GUI and world scales match.
	/// </summary>
	const float PixelsPerUnit = 102.4f;

	/// The point of the ground (y = 0) under a GUI point (origin top left), seen by the game's camera
	public static Vector3 Ground(float guiX, float guiY)
	{
		// GUI x grows right like world x, but GUI y grows down while world z grows up the screen,
		// so y is flipped: (0, 0) maps to (-5, 0, 3.75), (512, 384) to the origin and (1024, 768)
		// to (5, 0, -3.75).
		return new Vector3((guiX - 512f) / PixelsPerUnit, 0f, (384f - guiY) / PixelsPerUnit);
	}

	/// A box collider covering a GUI rect on the ground
	public static BoxCollider Clickable(GameObject go, float guiX, float guiY, float width, float height)
	{
		// The object is centred on the rect: the start button's rect (362, 250, 300, 60) has its
		// centre at (512, 280), which gives the ground point (0, 0, 1.015625).
		go.transform.position = Ground(guiX + width / 2, guiY + height / 2);
		var box = Add<BoxCollider>(go);
		// The box has the rect's size in world units, so 300 x 60 pixels becomes about 2.93 x
		// 0.59, and its 0.2 of height keeps it flat on the ground.
		box.size = new Vector3(width / PixelsPerUnit, 0.2f, height / PixelsPerUnit);
		return box;
	}

	public static MeshRenderer Renderer(GameObject go, string texture = null)
	{
		var r = Add<MeshRenderer>(go);
		// Each renderer gets a material of its own, named after the object, so changing one
		// object's _Alpha or texture leaves the others alone even when they share a texture.
		r.sharedMaterial = new Material() { name = go.name };
		if (texture != null) r.sharedMaterial.mainTexture = Tex(texture);
		// The material starts fully visible; the credits logo sets it to 0 right after this.
		r.sharedMaterial.SetFloat("_Alpha", 1f);
		return r;
	}

	/// Shows a localised texture: its slot in Localization/textures.txt
	static void Localized(GameObject go, int slot)
	{
		// An existing renderer is kept along with any texture already on it; otherwise a renderer
		// without a texture is added for UseLocalizedTexture.
		if (go.GetComponent(typeof(Renderer)) == null) Renderer(go);
		Add<UseLocalizedTexture>(go).textureId = slot;
	}

	public static OneShotAudioController Audio(GameObject go, params string[] events)
	{
		// Reusing a controller already on the object lets several Audio calls add to one table
		// instead of adding a second controller.
		var audio = (OneShotAudioController)go.GetComponent(typeof(OneShotAudioController)) ?? Add<OneShotAudioController>(go);
		// The old table is copied and extended, not replaced, so earlier events stay, and a name
		// passed twice ends up in two entries.
		var table = new List<OneShotAudioController.AudioEvent>(audio.eventsTable);
		foreach (string e in events)
			table.Add(new OneShotAudioController.AudioEvent { eventName = e, audioClips = new[] { AudioClip.Create(e, 0.5f) } });
		audio.eventsTable = table.ToArray();
		return audio;
	}

	// the eleventh is the dialogs' typing loop (InGameDialogController)
	static readonly string[] CommonEvents = { "EnterNameShow", "ButtonClick", "ButtonHover", "ObjectPhotographed", "ObjectCollected", "Failed", "ListDing", "Pencil",
		"BookArrives", "BookDeparts", "DialogLoop", "Hover", "HintReady", "UseHint", "FadeIn", "FadeOut", "Click", "LevelCompleted", "PhoneCall" };

	/// A book whose animation has the clips BookController plays
	public static GameObject BookPrefab()
	{
		var book = Go("Book");
		Renderer(book, "book");
		var anim = Add<Animation>(book);
		// These are the three clips BookController plays: a short 0.1 s closed pose, then the 0.5
		// s opening and the 0.5 s closing.
		anim.AddClip(new AnimationClip { name = "closed", length = 0.1f }, "closed");
		anim.AddClip(new AnimationClip { name = "closed2open", length = 0.5f }, "closed2open");
		anim.AddClip(new AnimationClip { name = "open2closed", length = 0.5f }, "open2closed");
		// The book is built anew on every call, so each panel and each tutorial book gets its own
		// book.
		return Host.Prefab(book);
	}

	/// A modal panel: a book that shows the descriptor's pages
	public static GameObject BookPanel(string name, PanelDescriptor descriptor)
	{
		var panel = Go(name);
		var controller = Add<BookPanelController>(panel);
		// The panel has its own audio table, separate from the common controller's.
		Audio(panel, "ButtonHover", "ButtonClick", "BookArrives", "BookDeparts", "Click");
		controller.bookPrefab = BookPrefab();
		controller.panelDescriptor = descriptor;
		controller.guiDepth = 1;
		return Host.Prefab(panel);
	}

	public static T Descriptor<T>(string name) where T : PanelDescriptor
	{
		var go = Go(name);
		var d = Add<T>(go);
		// The page texture is full screen (1024x768) and cached as the name plus "Book"; the
		// options panel is built for both the pause panel and the main menu, and both copies share
		// "OptionsPanelBook".
		d.bookContents = Tex(name + "Book", 1024, 768);
		// The prefab call's result is not used here; the component is returned so that callers can
		// set the descriptor's own fields.
		Host.Prefab(go);
		return d;
	}

	static OptionsPanelDescriptor OptionsDescriptor()
	{
		var options = Descriptor<OptionsPanelDescriptor>("OptionsPanel");
		options.gear = Tex("gear");
		return options;
	}

	public static T Tutorial<T>(string name) where T : TutorialDescriptor
	{
		var go = Go(name);
		var d = Add<T>(go);
		// This works the same way as Descriptor, for tutorial pages; "ItemListTutorial" is built
		// twice, for the pause panel and the help panel, and both share one page texture.
		d.bookContents = Tex(name + "Book", 1024, 768);
		Host.Prefab(go);
		return d;
	}

	/// A tutorial book with one page, shown by the scene's own code
	public static TutorialBookController TutorialBook<T>(string name, Transform parent) where T : TutorialDescriptor
	{
		// Unlike the panels, the tutorial book is a plain child of the given parent rather than a
		// prefab, so it is part of the scene from the start.
		var go = Go(name, parent);
		Audio(go, "BookArrives", "BookDeparts", "Click");
		var book = Add<TutorialBookController>(go);
		book.bookPrefab = BookPrefab();
		// The single tutorial is named after its type, so PenalityTutorial gives the object
		// "PenalityTutorial" and the texture "PenalityTutorialBook".
		book.tutorials = new TutorialDescriptor[] { Tutorial<T>(typeof(T).Name) };
		return book;
	}

	public static LocObject Loc(int id) { return new LocObject { stringId = id }; }

	// ---- StartingScene ----

	public static void BuildStartingScene()
	{
		var ltcGo = Go("LevelTransitionsController");
		var ltc = Add<LevelTransitionsController>(ltcGo);
		// MainMenu is one of the names that Register gives a builder.
		ltc.firstLevelToStart = "MainMenu";
		ltc.blackTexture = Tex("black");
		// The fade object is a child of the transitions controller, not of Persistent.
		var fade = Add<FadeController>(Go("FadeController", ltcGo.transform));
		fade.fadeTexture = Tex("black");
		fade.depth = 2;

		var persistent = Go("Persistent");
		// The databases, camera, GUI, message boxes, common audio and cursor built below are all
		// children of this object with the DontDestroyOnLoad component.
		Add<DontDestroyOnLoad>(persistent);

		Add<ProfilesDatabase>(Go("ProfilesDatabase", persistent.transform));

		var cam = Go("Main Camera", persistent.transform);
		cam.tag = "MainCamera";
		var camera = Add<Camera>(cam);
		camera.orthographic = true;
		// This is half the view height: 3.75 units, or 7.5 in all, which is the 768 GUI pixels at
		// 102.4 per unit.
		camera.orthographicSize = 3.75f;
		// Placed 1000 units up and turned 90 degrees about x, the camera looks straight down with
		// world +z as screen up; everything clickable lies below it: the blockade at 500, the HUD
		// at 100 and the ground at 0.
		cam.transform.localPosition = Vector3.up * 1000;
		cam.transform.localRotation = Quaternion.Euler(90, 0, 0);
		Add<ResolutionController>(cam);
		Add<DynamicScaleAndFocusAnimator>(cam);
		Add<GrayscaleEffect>(cam);
		Add<PictureTakerController>(cam);

		var logo = Add<LogoController>(Go("LogoController", persistent.transform));
		logo.whiteTexture = Tex("white");
		logo.blackTexture = Tex("black");

		var progressGo = Go("ProgressBarController", persistent.transform);
		var progress = Add<ProgressBarController>(progressGo);
		progress.loadingScreenTexture = Tex("loadingScreen", 1024, 768);
		progress.backgroundTexture = Tex("loadingBackground", 1024, 768);
		progress.frameTexture = Tex("loadingFrame", 512, 64);
		progress.barLeftTexture = Tex("barLeft", 16, 32);
		progress.barMiddleTexture = Tex("barMiddle", 16, 32);
		progress.barRightTexture = Tex("barRight", 16, 32);
		progress.maskTexture = Tex("barMask", 16, 32);
		progress.frameTopTexture = Tex("loadingFrameTop", 512, 64);
		progress.notificator = Tex("notificator", 64, 64);
		progress.skin = Skin("progressSkin");

		// a screen-wide collider between the camera and the scene that blocks clicks while a box is open
		var blockade = Go("GUICollider", persistent.transform);
		Add<GUICollider>(blockade);
		// At y 500 the blockade lies above the HUD at 100 and the ground at 0, and its 20 x 20
		// units cover the whole 10 x 7.5 view.
		blockade.transform.position = new Vector3(0, 500, 0);
		Add<BoxCollider>(blockade).size = new Vector3(20, 1, 20);

		var levels = Add<LevelsDatabase>(Go("LevelsDatabase", persistent.transform));
		// the levels in story order, as the level controllers, the comics and the world map lead from one to the next;
		// their place names are strings 200 on, in the same order
		levels.levelOrder = new[]
		{
			"AztecJungle", "AztecLabirynth", "AztecCavern", "AztecArt", "AztecTreasury", "AztecGates", "AztecCliff",
			"GreekPathEntrance", "GreekMatchTwo", "GreekCliff", "GreekTemple", "GreekJigsaw", "GreekAmphitheatre", "GreekBalance", "GreekBaths", "GreekFlow", "GreekPool", "GreekChest", "GreekLabirynth",
			"EgyptianOasis", "EgyptianPyramideEntrance", "EgyptianLabirynth", "EgyptianTombEntrance", "EgyptianBalance", "EgyptianGuardians", "EgyptianMatchTwo", "EgyptianAnubis", "EgyptianLabirynth2", "EgyptianTomb", "EgyptianJigsaw", "EgyptianArt",
			"IndianTempleEntrance", "IndianMechanism", "IndianFlow", "IndianFort", "IndianArt", "IndianTomb", "IndianLabirynth", "IndianUnderground", "IndianMirrors", "IndianStarMap",
			"ChineseRiver", "ChineseJigsaw", "ChineseMansion", "ChineseJungle", "ChineseLabirynth", "ChineseTemple", "ChineseTempleInterior", "ChineseMatchTwo", "ChineseStatue", "ChineseBalance", "ChineseDifferences", "ChineseArt",
		};
		// Entry 0 is the main menu with place name string 7; level i follows with string 200 + i,
		// so AztecJungle gets 200 and ChineseArt, the 53rd level, gets 252.
		var descs = new List<LevelsDatabase.LevelDesc> { new LevelsDatabase.LevelDesc { sceneName = "mainmenu", placeName = Loc(7) } };
		for (int i = 0; i < levels.levelOrder.Length; i++)
			descs.Add(new LevelsDatabase.LevelDesc { sceneName = levels.levelOrder[i].ToLower(), placeName = Loc(200 + i) });
		levels.levels = descs.ToArray();

		var comics = Add<ComicDatabase>(Go("ComicDatabase", persistent.transform));
		// Chapter 0 maps to "comic 1" and chapter 1 to "comic 2"; for any other chapter
		// GetComicSceneNameForChapter logs an error and returns "MainMenu".
		comics.comics = new[]
		{
			new ComicDatabase.ComicDesc { sceneName = "comic 1", chapter = 0, comicName = Loc(8), comicDescription = Loc(9), previewTexture = Tex("comic1Preview") },
			new ComicDatabase.ComicDesc { sceneName = "comic 2", chapter = 1, comicName = Loc(17), comicDescription = Loc(18), previewTexture = Tex("comic2Preview") },
		};

		var gui = Go("InGameGUI", persistent.transform);
		var inGameGui = Add<InGameGUI>(gui);
		inGameGui.inGameGUISkin = Skin("inGameGUISkin");
		inGameGui.guiBackground = Renderer(Go("GuiBackground", gui.transform));
		// This is slot 3 of textures.txt; the HUD buttons use slots 0 to 2 and the stage-completed
		// background uses slot 4.
		Localized(inGameGui.guiBackground.gameObject, 3);
		var needle = Go("Needle");
		Renderer(needle, "needle");
		inGameGui.needlePrefab = Host.Prefab(needle);
		var items = Add<ItemListController>(Go("ItemListController", gui.transform));
		// The item list uses InGameGUI's skin object instead of its own; the progress,
		// stage-completed and combo controllers below do the same.
		items.inGameGUISkin = inGameGui.inGameGUISkin;
		items.deleteTexture = Tex("delete");
		items.itemNotFoundColor = Color.black;
		items.itemFoundColor = Color.gray;
		items.itemTransparentColor = new Color(0, 0, 0, 0);
		var progressBar = Go("ProgressController", gui.transform);
		Renderer(progressBar, "progress");
		var pc = Add<ProgressController>(progressBar);
		pc.guiCamera = camera;
		pc.skin = inGameGui.inGameGUISkin;
		pc.foregroundRenderer = Renderer(Go("ProgressGlow", progressBar.transform), "progressGlow");
		var stage = Add<StageCompletedController>(Go("StageCompletedController", gui.transform));
		stage.skin = inGameGui.inGameGUISkin;
		stage.emptyTex = Tex("emptyPhoto", 128, 96);
		var stageBackground = Go("StageCompletedBackground");
		Localized(stageBackground, 4);
		stage.stageCompletedBackgroundPrefab = Host.Prefab(stageBackground);
		var combo = Go("SuperSnapshotComboController", gui.transform);
		// The emitter is added switched off.
		Add<ParticleEmitter>(combo).emit = false;
		var comboController = Add<SuperSnapshotComboController>(combo);
		comboController.guiSkin = inGameGui.inGameGUISkin;
		comboController.guiCamera = camera;
		BuildHud(gui, inGameGui);

		// Each box gets an object under Persistent and a skin named after the box; the switch maps
		// each name to the component of the same name.
		foreach (var box in new[] { "EnterProfileNameBox", "AreYouSureMessageBox", "ChooseGameModeBox", "CongratulationsBox", "TimesUpMessageBox" })
		{
			var go = Go(box, persistent.transform);
			switch (box)
			{
				case "EnterProfileNameBox": Add<EnterProfileNameBox>(go).skin = Skin(box); break;
				case "AreYouSureMessageBox": Add<AreYouSureMessageBox>(go).skin = Skin(box); break;
				case "ChooseGameModeBox": Add<ChooseGameModeBox>(go).skin = Skin(box); break;
				case "CongratulationsBox": Add<CongratulationsBox>(go).skin = Skin(box); break;
				case "TimesUpMessageBox": Add<TimesUpMessageBox>(go).skin = Skin(box); break;
			}
		}

		// All nineteen shared events go on one controller.
		Audio(Go("CommonAudioController", persistent.transform), CommonEvents);

		var cursor = Add<CursorController>(Go("CursorController", persistent.transform));
		cursor.cursorTexture = Tex("cursor", 32, 32);
		var mirrorCursor = Go("MirrorCursor");
		Renderer(mirrorCursor, "mirrorCursor");
		// Each cursor prefab carries only a renderer with its own texture.
		cursor.mirrorCursorPrefab = Host.Prefab(mirrorCursor);
		var flashlightCursor = Go("FlashlightCursor");
		Renderer(flashlightCursor, "flashlightCursor");
		cursor.flashlightCursorPrefab = Host.Prefab(flashlightCursor);

		// VersionDisplay is a root object, not a child of Persistent.
		Add<VersionDisplay>(Go("VersionDisplay"));
	}

	/// <summary>
	/// HUD buttons sit 100 units up, above the level's objects on the ground and below the blockade
	/// at 500.
	/// </summary>
	const float HudHeight = 100f;

	/// A HUD button: a collider over a GUI rect, above the level's objects
	static GameObject HudButton(string name, Transform parent, float guiX, float guiY, float size)
	{
		var go = Go(name, parent);
		Clickable(go, guiX, guiY, size, size);
		// Clickable first puts the object on the ground; lifting it straight up keeps the same GUI
		// point under it, because the camera looks straight down.
		go.transform.position += Vector3.up * HudHeight;
		return go;
	}

	/// InGameGUI's in-level parts: pause, notepads, hint button, clock
	static void BuildHud(GameObject gui, InGameGUI inGameGui)
	{
		// This is the bottom left corner, x 0 to 60 and y 708 to 768; its centre (30, 738) gives
		// the world point (-4.70703125, 100, -3.45703125).
		var pause = Add<InGamePauseToggler>(HudButton("InGamePauseToggler", gui.transform, 0, 708, 60));
		pause.inGameGui = inGameGui;
		Localized(pause.gameObject, 0);
		var pausePanel = Descriptor<InGamePausePanelDescriptor>("InGamePausePanel");
		pausePanel.gear = Tex("gear");
		pausePanel.smallGear = Tex("smallGear", 44, 44);
		// The pause panel gets its own options descriptor; the main menu builds another.
		pausePanel.optionsPanelDescriptor = OptionsDescriptor();
		pausePanel.tutorialDescriptor = Tutorial<ItemListTutorial>("ItemListTutorial");
		pause.inGamePausePanelPrefab = BookPanel("InGamePausePanelPrefab", pausePanel);

		// This button is at the top of the screen, from x 155 to 215.
		var notepad = Add<NotepadController>(HudButton("NotepadController", gui.transform, 155, 0, 60));
		notepad.skin = inGameGui.inGameGUISkin;
		notepad.notepadTexture = Tex("notepad", 320, 120);
		Localized(notepad.gameObject, 1);
		var staticNotepad = Go("StaticNotepadController", gui.transform);
		Localized(staticNotepad, 2);
		Add<StaticNotepadController>(staticNotepad);

		// This is the bottom right corner: 904 + 120 = 1024 and 648 + 120 = 768.
		var hint = HudButton("HintButtonController", gui.transform, 904, 648, 120);
		Audio(hint, "HintReady", "UseHint");
		// Each part gets a renderer child with the texture of its own name.
		foreach (var part in new[] { "Glow", "ButtonShadow", "Flash", "HintDisplay" }) Renderer(Go(part, hint.transform), part);
		var particles = Go("HintParticles", hint.transform);
		Add<ParticleEmitter>(particles).emit = false;
		Add<ParticleAnimator>(particles);
		Add<ParticleRenderer>(particles);
		Add<HintParticles>(particles);
		Add<HintButtonController>(hint);

		// This is the top right corner, a 120-pixel square.
		var clock = HudButton("TimerController", gui.transform, 904, 0, 120);
		Add<AudioSource>(clock);
		Audio(clock, "FadeIn", "FadeOut");
		var timer = Add<TimerController>(clock);
		timer.backgroundRenderer = Renderer(Go("ClockBackground", clock.transform), "clock");
		timer.pointer1Renderer = Renderer(Go("ClockPointer1", clock.transform), "clockPointer1");
		timer.pointer2Renderer = Renderer(Go("ClockPointer2", clock.transform), "clockPointer2");
		timer.blackBlendingPlaneRenderer = Renderer(Go("BlackBlendingPlane", clock.transform), "black");
		// Both background fields get the same material, and the three pointer fields on the next
		// line all get the first pointer's material.
		timer.relaxedBackground = timer.challangeBackground = timer.backgroundRenderer.sharedMaterial;
		timer.relaxedBigPointerTexture = timer.relaxedSmallPointerTexture = timer.challangePointerTexture = timer.pointer1Renderer.sharedMaterial;
		var glow = Go("ClockGlow");
		Renderer(glow, "clockGlow");
		timer.guiClockGlowPrefab = Host.Prefab(glow);
		// The penalty tutorial book is a child of the clock.
		TutorialBook<PenalityTutorial>("PenalityTutorialBook", clock.transform);
	}

	/// What every scene without gameplay holds: one phase without the HUD, and the level's audio
	static void MenuLevel(GameObject root)
	{
		var calculator = Add<ObjectsCalculator>(Go("ObjectsCalculator", root.transform));
		calculator.showGui = false;
		// There is a single phase with objective string 0, no ambient clip and an empty
		// controllers array; showGui false keeps the calculator's GUI off.
		calculator.phases = new[] { new ObjectsCalculator.Phase { objectives = Loc(0), ambientClipName = "", controllers = new TriggerController[0] } };
		// The scene fades in from black in half a second.
		calculator.transitionParameters.fadeFromBlackDuration = 0.5f;

		var audioGo = Go("LevelAudioController", root.transform);
		// The level audio holds only Hover and Click.
		Audio(audioGo, "Hover", "Click");
		Add<LevelAudioController>(audioGo);
	}

	// ---- Credits ----

	public static void BuildCredits()
	{
		var root = Go("Credits");
		MenuLevel(root);
		var credits = Add<CreditsLevelController>(Go("CreditsLevelController", root.transform));
		// MainMenu is a name with a builder in Register.
		credits.levelToLoadOnCompletion = "MainMenu";
		var line = Go("Outline3dText");
		Renderer(line, "creditsLine");
		// The line prefab's TextMesh is on its "Text" child, not on the object itself.
		Add<TextMesh>(Go("Text", line.transform));
		credits.outline3dTextPrefab = Host.Prefab(line);
		credits.jodieLogoRenderer = Renderer(Go("JodieLogo", root.transform), "jodieLogo");
		// The logo starts at alpha 0, in place of the 1 that Renderer set.
		credits.jodieLogoRenderer.sharedMaterial.SetFloat("_Alpha", 0f);
	}

	// ---- MainMenu ----

	public static void BuildMainMenu()
	{
		var root = Go("MainMenu");

		MenuLevel(root);

		// the start button starts before the menu hides it until the intro ends: it waits for the level's start to take keys
		var start = GlowButton<MainMenuStartTheGameButton>(root, "StartTheGame", MainMenuGUI3dButton.eBehavior.StartGame, new Rect(362, 250, 300, 60));
		var selector = Add<LevelSelector>(Go("LevelSelector", root.transform));
		// The selector starts disabled, and the start button holds the reference to it.
		selector.enabled = false;
		selector.scenes = new[] { "MainMenu", "Credits", "Comic 1" };
		selector.style = Skin("levelSelectorSkin");
		((MainMenuStartTheGameButton)start.GetComponent(typeof(MainMenuStartTheGameButton))).levelSelector = selector;

		var menuGo = Go("MainMenuController", root.transform);
		var menu = Add<MainMenuController>(menuGo);
		// These are empty transforms handed to MainMenuController.
		menu.cliff = Go("Cliff", root.transform).transform;
		menu.city = Go("City", root.transform).transform;
		menu.mountains = Go("Mountains", root.transform).transform;
		menu.sky = Go("Sky", root.transform).transform;
		menu.logoRenderer = Renderer(Go("Logo", root.transform), "logo");
		menu.roadSign = Go("RoadSign", root.transform).transform;
		// the signs that blink at the end of the first player's intro
		foreach (string sign in new[] { "SELECT00", "SELECT01" })
			Renderer(Go("Glow", Go(sign, root.transform).transform), sign);

		// clouds drifting left over the sky: each fades in at x 3 to 2 and out at -12 to -13
		var clouds = Add<MainMenuCloudsAnimation>(Go("Clouds", menu.sky));
		clouds.backgroundClouds = new MeshRenderer[3];
		for (int i = 0; i < clouds.backgroundClouds.Length; i++)
		{
			clouds.backgroundClouds[i] = Renderer(Go("Cloud" + i, clouds.transform), "cloud");
			// The three clouds sit at local x 2, -3 and -8, five units apart, under the Clouds
			// object on the sky.
			clouds.backgroundClouds[i].transform.localPosition = new Vector3(2f - 5f * i, 0f, 0f);
		}

		// The start button leads this list of six buttons given to enableOnCutsceneEnd.
		var buttons = new List<GameObject>();
		buttons.Add(start);
		// The quit rect is centred at GUI (512, 635), on the screen's middle column.
		buttons.Add(GlowButton<MainMenuQuitButton>(root, "Quit", MainMenuGUI3dButton.eBehavior.Exit, new Rect(412, 610, 200, 50)));
		// Text buttons are 200 wide at x 412, which centres them at GUI x 512 (world x 0); their
		// rows are at y 340, 410, 480 and 540, with string ids 80, 16, 14 and 15.
		buttons.Add(TextButton<MainMenuOptionsButton>(root, "Options", 80, 412, 340));
		buttons.Add(TextButton<MainMenuHelpButton>(root, "Help", 16, 412, 410));
		buttons.Add(TextButton<MainMenuComicBrowserButton>(root, "Comics", 14, 412, 480));
		buttons.Add(TextButton<MainMenuClickToChangeProfileButton>(root, "ChangeProfile", 15, 412, 540));
		menu.enableOnCutsceneEnd = buttons.ToArray();

		var profiles = Add<MainMenuProfilesButton>(Go("ProfilesButton", root.transform));
		profiles.skin = Skin("profilesButtonSkin");

		// This is a second options descriptor and page object, separate from the pause panel's but
		// sharing its cached textures.
		var options = OptionsDescriptor();
		var profilesPanel = Descriptor<ProfilesPanelDescriptor>("ProfilesPanel");
		profilesPanel.selectionTexture = Tex("selection");
		profilesPanel.selectionColorTexture = Tex("selectionColor");
		var comicsPanel = Descriptor<ComicBrowserPanelDescriptor>("ComicBrowserPanel");
		comicsPanel.selectionTexture = Tex("selection");
		comicsPanel.playNormal = Tex("playNormal", 32, 32);
		comicsPanel.playHilight = Tex("playHilight", 32, 32);
		var help = Descriptor<HelpPanelDescriptor>("HelpPanel");
		// masterOverlay is set only on the help panel.
		help.masterOverlay = true;
		help.tutorialPrefabs = new TutorialDescriptor[] { Tutorial<ItemListTutorial>("ItemListTutorial"), Tutorial<ShapeListTutorial>("ShapeListTutorial"), Tutorial<PenalityTutorial>("PenalityTutorial") };

		// Each BookPanel call builds its own book prefab and audio table.
		menu.optionsPanelPrefab = BookPanel("OptionsPanelPrefab", options);
		menu.profilePanelPrefab = BookPanel("ProfilesPanelPrefab", profilesPanel);
		menu.comicBrowserPanelPrefab = BookPanel("ComicBrowserPanelPrefab", comicsPanel);
		menu.helpPanelPrefab = BookPanel("HelpPanelPrefab", help);
	}

	/// <summary>
	/// Makes a clickable object with the button on it and a "Glow" child whose texture is the name
	/// plus "Glow", e.g. "StartTheGameGlow".
	/// </summary>
	static GameObject GlowButton<T>(GameObject root, string name, MainMenuGUI3dButton.eBehavior behavior, Rect rect) where T : MainMenuGUI3dButton
	{
		var go = Go(name, root.transform);
		Clickable(go, rect.x, rect.y, rect.width, rect.height);
		var button = Add<T>(go);
		button.glowRenderer = Renderer(Go("Glow", go.transform), name + "Glow");
		button.behavior = behavior;
		return go;
	}

	static GameObject TextButton<T>(GameObject root, string name, int textId, float x, float y) where T : MainMenuGUIButton
	{
		var go = Go(name, root.transform);
		// Every text button has a fixed 200 x 40 pixel rect measured from its top-left corner.
		Clickable(go, x, y, 200, 40);
		var button = Add<T>(go);
		button.text = Loc(textId);
		var text = Go("Text", go.transform);
		// The text child's renderer has no texture, and its TextMesh becomes the button's; the
		// TextMesh on the "Shadow" grandchild is assigned to no field.
		button.textRenderer = Renderer(text);
		button.textMesh = Add<TextMesh>(text);
		Add<TextMesh>(Go("Shadow", text.transform));
		button.textSelected = Color.white;
		button.textNotSelected = Color.gray;
		return go;
	}
}
