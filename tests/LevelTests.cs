/*
 * Each test builds the level in a callback given to TestLevels.Play or Host.RegisterScene, so the
 * temple is rebuilt each time "GreekTemple" loads. The static fields keep what the last build
 * made, so helpers and assertions can reach those objects; every build overwrites them, which
 * relies on GameHost's assembly attribute turning off parallel tests. The tests then click fixed
 * GUI positions, advance time with Host.Run and check texts, textures, the log and the profile.
 */
using UnityEngine;
using Xunit;

// Playing a hidden-object level: a small GreekTemple built in code, started from the main menu
public class LevelTests
{
	/// <summary>
	/// items 0 and 1 form the first phase and item 2 the second; FiveQuickFindsShowTheCombo
	/// replaces the array with five items of one phase.
	/// </summary>
	static FotoTriggerController[] items;
	static ParticleEmitter[] flows;

	// particles sent along two waypoints for the level's first five seconds
	static ParticleEmitter Flow(GameObject root, float energy)
	{
		// maxEnergy is the particles' lifetime, so energy 2 gives particles that die within the
		// five seconds and energy 20 gives ones still alive when the flows stop; the count check
		// covers both cases.
		var go = Scenes.Go("Flow", root.transform);
		var emitter = Scenes.Add<ParticleEmitter>(go);
		emitter.emit = false;
		emitter.maxEnergy = energy;
		var flow = Scenes.Add<ParticleFlow>(go);
		flow.singleEmitCount = 10;
		// the path runs from the flow's own object to a child moved to one unit right.
		flow.waypoints = new[] { go.transform, Scenes.Go("Waypoint", go.transform).transform };
		flow.waypoints[1].position = Vector3.right;
		return emitter;
	}

	// two phases: two items, then one; a tutorial book at the start
	static void BuildTemple(ObjectsCalculator.eMechanicType hud, float timeLimit)
	{
		var root = Scenes.Go("GreekTemple");
		items = new[] { TestLevels.Item(root, 61, 0, 200, 300), TestLevels.Item(root, 62, 1, 600, 500), TestLevels.Item(root, 63, 2, 400, 200) };
		var first = TestLevels.Phase(hud, 29, items[0], items[1]);
		first.tutorial = Scenes.TutorialBook<ItemListTutorial>("TutorialBook", root.transform);
		var calculator = TestLevels.Calculator(root, first, TestLevels.Phase(hud, 34, items[2]));
		calculator.levelTimeLimit = timeLimit;
		// only the Shapes HUD gets a container holding a GUI shape for each item.
		if (hud == ObjectsCalculator.eMechanicType.Shapes)
		{
			var container = Scenes.Go("Shapes", root.transform);
			Scenes.Add<GuiShapesContainerController>(container);
			foreach (var item in items) TestLevels.Shape(container, item);
		}
		var level = Scenes.Add<GreekTempleLevelController>(Scenes.Go("LevelController", root.transform));
		// the "templeCompleted" texture is what the test looks for once the last phase is done.
		level.onStageCompletedPicture = Scenes.Tex("templeCompleted", 512, 384);
		flows = new[] { Flow(root, 2f), Flow(root, 20f) };
	}

	static void Find(FotoTriggerController item)
	{
		// the 3 s after the click let what the find starts play out before the next check.
		TestLevels.Click(item);
		Host.Run(3f);
	}

	// the tutorial book shows at the level's start and closes on a click or on Escape
	static void CloseTutorial(bool escape = false)
	{
		Host.Run(3f);
		Assert.True(GameHost.ShowsTexture("ItemListTutorialBook"));
		// OtherHudsCollectTheirItems closes the book with Escape, the others with a click in the
		// screen centre.
		if (escape) Host.Key(KeyCode.Escape);
		else Host.Click(512, 384);
		Host.Run(2f);
		Assert.False(GameHost.ShowsTexture("ItemListTutorialBook"));
	}

	[Fact]
	public void ItemsPhasesHintPauseResumeAndCompletion()
	{
		TestLevels.Play("GreekTemple", () => BuildTemple(ObjectsCalculator.eMechanicType.ItemList, 120f));
		Assert.Equal("GreekTemple", Application.loadedLevelName);
		CloseTutorial();
		// the item list shows the first phase's two item names.
		Assert.True(GameHost.Shows("GAME DESIGN") && GameHost.Shows("PROGRAMMING"));

		// the flows stop after five seconds: particles that died earlier and those still alive then
		Assert.True(Time.timeSinceLevelLoad > 5.5f);
		Assert.Equal(0, flows[0].particleCount + flows[1].particleCount);
		Assert.DoesNotContain(Host.Log, l => l.Contains("IndexOutOfRange"));

		// the notepad opens with the phase's objectives
		Host.Click(185, 30);
		Host.Run(1.5f);
		Assert.True(GameHost.Shows("FIND THE OBJECTS ON THE LIST HIDDEN IN THE PICTURE."));

		Find(items[0]);
		Assert.True(GameHost.ShowsTexture("delete"));
		Assert.True(ProfilesDatabase.instance.IsItemFound(0));
		Find(items[1]);
		Host.Run(3f);
		// both first-phase items found moves the profile to phase 1, whose item "ART" is then
		// listed.
		Assert.Equal(1, GameHost.Profile.currentPhase);
		Assert.True(GameHost.Shows("ART"));

		// three quick miss-clicks speed up the clock and show the penalty tutorial
		float before = TimerController.instance.GetTimeLeft();
		// three clicks at once, where no item lies.
		for (int i = 0; i < 3; i++) Host.Click(900, 400);
		Host.Run(3f);
		Assert.True(GameHost.ShowsTexture("PenalityTutorialBook"));
		Host.Click(512, 384);
		Host.Run(3f);
		// the two runs take 6 s, so a drop of more than 6 s needs the penalty on top of normal
		// ticking.
		Assert.True(before - TimerController.instance.GetTimeLeft() > 6f);

		// the hint points at the item that is left
		var particles = (ParticleEmitter)((Component)Object.FindObjectOfType(typeof(HintParticles))).GetComponent(typeof(ParticleEmitter));
		// (964, 708) is the hint button; using it leaves the profile's hintLevel under 0.1.
		Host.Click(964, 708);
		Host.Run(0.5f);
		Assert.True(particles.particleCount > 0);
		Assert.True(GameHost.Profile.hintLevel < 0.1f);

		// pause: resume, then options and help, then exit to the main menu after confirming
		Host.Key(KeyCode.Escape);
		Host.Run(2f);
		Assert.True(GameHost.Shows("Resume game"));
		// the pause menu's buttons sit at x 310: resume at 280, options at 350, help at 420, exit
		// at 490; (440, 452) confirms the exit.
		Host.Click(310, 280);
		Host.Run(2f);
		Assert.False(GameHost.Shows("Resume game"));
		Host.Key(KeyCode.Escape);
		Host.Run(2f);
		Host.Click(310, 350);
		Host.Run(2f);
		Assert.True(GameHost.Shows("Music volume"));
		Host.Click(307, 646);
		Host.Run(2f);
		Host.Click(310, 420);
		Host.Run(2f);
		Assert.True(GameHost.ShowsTexture("ItemListTutorialBook"));
		Host.Click(512, 384);
		Host.Run(2f);
		Host.Click(310, 490);
		Host.Run(1f);
		Host.Click(440, 452);
		Host.Run(6f);
		Assert.Equal("MainMenu", Application.loadedLevelName);

		// the next start continues from the saved profile: phase 2 with its item, the found ones gone
		GameHost.Start();
		// registered again after GameHost.Start so that loading GreekTemple builds the test's
		// temple.
		Host.RegisterScene("GreekTemple", () => BuildTemple(ObjectsCalculator.eMechanicType.ItemList, 120f));
		Host.Run(4f);
		// the main menu's button at (512, 280) continues the active profile.
		Host.Click(512, 280);
		Host.Run(6f);
		Assert.Equal("GreekTemple", Application.loadedLevelName);
		Assert.True(GameHost.Shows("ART"));
		Assert.False(GameHost.Shows("GAME DESIGN"));
		Host.Click(185, 30);
		Host.Run(1.5f);
		Assert.True(GameHost.Shows("FIND THE OBJECTS WHOSE SHAPES ARE SHOWN."));
		Find(items[2]);
		Host.Run(2f);
		Assert.True(GameHost.ShowsTexture("templeCompleted"));
		Host.Run(6f);
		// completing the last phase loads the next level and stores its scene name in lower case.
		Assert.Contains(Host.Log, l => l.Contains("Level 'GreekJigsaw'"));
		Assert.Equal("greekjigsaw", GameHost.Profile.currentScene);
	}

	[Fact]
	public void TimeRunsOutAndRestartReloads()
	{
		// with 8 s allowed, the tutorial, one find and the 8 s wait run past the limit with an
		// item left.
		TestLevels.Play("GreekTemple", () => BuildTemple(ObjectsCalculator.eMechanicType.ItemList, 8f));
		CloseTutorial();
		Find(items[0]);
		Host.Run(8f);
		Assert.True(GameHost.Shows("Time's up!"));
		// (512, 370) restarts; the reloaded level has its clock back above 6 s.
		Host.Click(512, 370);
		Host.Run(6f);
		Assert.Equal("GreekTemple", Application.loadedLevelName);
		Assert.False(GameHost.Shows("Time's up!"));
		Assert.True(TimerController.instance.GetTimeLeft() > 6f);
	}

	[Theory]
	[InlineData(ObjectsCalculator.eMechanicType.Shapes)]
	[InlineData(ObjectsCalculator.eMechanicType.ItemCounter)]
	public void OtherHudsCollectTheirItems(ObjectsCalculator.eMechanicType type)
	{
		TestLevels.Play("GreekTemple", () => BuildTemple(type, 120f));
		CloseTutorial(true);
		// the counter shows the first phase's two items.
		if (type == ObjectsCalculator.eMechanicType.ItemCounter) Assert.True(GameHost.Shows("2"));
		Find(items[0]);
		Find(items[1]);
		Host.Run(3f);
		Assert.Equal(1, GameHost.Profile.currentPhase);
	}

	[Fact]
	public void FiveQuickFindsShowTheCombo()
	{
		TestLevels.Play("GreekTemple", () =>
		{
			var root = Scenes.Go("GreekTemple");
			items = new FotoTriggerController[5];
			for (int i = 0; i < 5; i++) items[i] = TestLevels.Item(root, 61 + i, i, 100 + 150 * i, 400);
			TestLevels.Calculator(root, TestLevels.Phase(ObjectsCalculator.eMechanicType.ItemList, 29, items));
			Scenes.Add<GreekTempleLevelController>(Scenes.Go("LevelController", root.transform));
		});
		foreach (var item in items)
		{
			TestLevels.Click(item);
			// five finds half a second apart bring up the combo message.
			Host.Run(0.5f);
		}
		Assert.True(GameHost.Shows("Super snapshot combo!"));
	}
}
