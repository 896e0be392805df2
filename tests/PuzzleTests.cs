/*
 * Builds a small level in code for each puzzle mechanic, starts it through the main menu with
 * TestLevels.Play, and then solves it with clicks, drags and mouse moves. It converts world
 * positions to GUI pixels at 102.4 pixels per unit, centred on 512,384. Each builder stores the
 * controllers it creates in static fields, which the test reads once the level is running. The
 * builders clear or reassign those fields each time they run. Each puzzle is checked through its
 * controller state, shader alpha values, the log and the profile's currentScene, which is the next
 * scene saved when a level is completed.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The puzzle kinds, each in a small level built in code, solved by the clicks and drags a player makes
public class PuzzleTests
{
	/// <summary>
	/// Every level here uses a single phase of the Other mechanic, with objective text 29 and the
	/// given controllers.
	/// </summary>
	static ObjectsCalculator.Phase Other(params TriggerController[] controllers)
	{
		return TestLevels.Phase(ObjectsCalculator.eMechanicType.Other, 29, controllers);
	}

	/// <summary>
	/// Adds a named child with a renderer whose texture has the same name, and returns that
	/// renderer.
	/// </summary>
	static MeshRenderer Part(GameObject parent, string name)
	{
		return Scenes.Renderer(Scenes.Go(name, parent.transform), name);
	}

	// ---- spot the differences ----

	static List<DifferenceTriggerController> differences = new List<DifferenceTriggerController>();

	/// <summary>
	/// Builds two differences. Each has a Left and a Right half that can be clicked in a 60 by 60
	/// pixel area at y 300. Both halves carry the trigger and renderer helpers. Only the first
	/// difference gets a HUD drawing.
	/// </summary>
	static void BuildGates()
	{
		var root = Scenes.Go("AztecGates");
		differences.Clear();
		for (int d = 0; d < 2; d++)
		{
			var go = Scenes.Go("Difference" + d, root.transform);
			var difference = Scenes.Add<DifferenceTriggerController>(go);
			difference.objectName = Scenes.Loc(61 + d);
			difference.objectId = d;
			if (d == 0) difference.differenceDrawing = Part(root, "Drawing0").gameObject;
			foreach (float x in new[] { 200f, 700f })
			{
				var half = Scenes.Go(x < 512 ? "Left" : "Right", go.transform);
				// Offsetting by 100 * d keeps the halves apart: difference 0 is at x 200 and 700,
				// and difference 1 is at x 300 and 800.
				Scenes.Clickable(half, x + 100 * d, 300, 60, 60);
				Scenes.Add<DifferenceTriggerOnTriggerEnterHelper>(half);
				Scenes.Renderer(half);
				Scenes.Add<DifferenceTriggerRendererHelper>(half);
			}
			differences.Add(difference);
		}
		TestLevels.Calculator(root, Other(differences.ToArray()));
		foreach (var part in new[] { "Background_Left", "Background_Right", "MoonGlow" }) Part(root, part);
		Scenes.Add<AztecGates>(Scenes.Go("LevelController", root.transform));
	}

	/// <summary>
	/// Reads the material's _Alpha, which the fade assertions compare.
	/// </summary>
	static float Alpha(Component c)
	{
		return c.renderer.material.GetFloat("_Alpha");
	}

	[Fact]
	public void DifferencesAreMarkedOnBothHalvesAndTheNextLevelIsSaved()
	{
		TestLevels.Play("AztecGates", BuildGates);
		var first = differences[0].transform;
		TestLevels.Click(first.FindChild("Left"));
		Host.Run(3f);
		// A click on one half should fade in both halves of the same difference.
		Assert.True(Alpha(first.FindChild("Left")) > 0.9f && Alpha(first.FindChild("Right")) > 0.9f);
		Assert.True(differences[0].IsFound());

		// the second one has no drawing on the HUD, and is clicked on its right half
		TestLevels.Click(differences[1].transform.FindChild("Right"));
		Host.Run(4f);
		Assert.True(differences[1].IsFound());
		Assert.Equal("azteccliff", GameHost.Profile.currentScene);
		// Completing a difference that has no HUD drawing must not log a NullReferenceException.
		// After 20 more seconds the log should show the next level being loaded.
		Assert.DoesNotContain(Host.Log, l => l.Contains("NullReferenceException"));
		Host.Run(20f);
		Assert.Contains(Host.Log, l => l.Contains("Level 'AztecCliff'"));
	}

	// ---- match pairs ----

	static List<Match2Switch> switches = new List<Match2Switch>();

	/// <summary>
	/// Places four clickable switches in a row at x 200, 360, 520 and 680. Two symbol textures make
	/// two pairs. The dust emitter is switched off so that it only emits when the level asks it to.
	/// </summary>
	static void BuildMatchTwo()
	{
		var root = Scenes.Go("GreekMatchTwo");
		var collectorGo = Scenes.Go("Switches", root.transform);
		switches.Clear();
		for (int i = 0; i < 4; i++)
		{
			var go = Scenes.Go("Switch" + i, collectorGo.transform);
			Scenes.Clickable(go, 200 + 160 * i, 300, 100, 100);
			var s = Scenes.Add<Match2Switch>(go);
			s.objectName = Scenes.Loc(61 + i);
			s.objectId = i;
			s.switchType = Match2Switch.eSwitchType.Match2;
			s.symbolRenderer = Part(go, "Symbol");
			s.buttonRenderer = Part(go, "Button");
			s.shadowRenderer = Part(go, "Shadow");
			switches.Add(s);
		}
		var collector = Scenes.Add<Match2SwitchCollector>(collectorGo);
		collector.switchTextures = new[] { Scenes.Tex("symbolA"), Scenes.Tex("symbolB") };
		collector.stageCompletedIndicators = new[] { Scenes.Add<StageCompletedIndicator>(Scenes.Go("Indicator", root.transform)) };
		TestLevels.Calculator(root, Other(switches.ToArray()));
		var level = Scenes.Add<GreekMatchTwoLevelController>(Scenes.Go("LevelController", root.transform));
		level.switchCollector = collector;
		level.gateObject = Scenes.Go("Gate", root.transform);
		level.dustEmitter = Scenes.Add<ParticleEmitter>(Scenes.Go("Dust", root.transform));
		level.dustEmitter.emit = false;
	}

	[Fact]
	public void MatchingPairsAreCollectedMismatchesTurnBack()
	{
		TestLevels.Play("GreekMatchTwo", BuildMatchTwo);
		var collector = Match2SwitchCollector.instance;
		var a = switches[0];
		// The builder never sets myPair, so pairs are read once the level is running. other is any
		// switch that is neither a nor its pair.
		var other = switches.Find(s => s != a && s != a.myPair);

		// right click deselects
		TestLevels.Click(a);
		Host.Run(0.5f);
		Assert.Equal(a, collector.firstSwitchSelected);
		Host.Click(512, 700, 1);
		Host.Run(1f);
		Assert.Null(collector.firstSwitchSelected);

		// a mismatch turns both back
		TestLevels.Click(a);
		Host.Run(0.5f);
		TestLevels.Click(other);
		Host.Run(1.5f);
		Assert.Null(collector.firstSwitchSelected);
		Assert.False(a.IsFound() || other.IsFound());

		// a pair is collected, both items recorded
		TestLevels.Click(a);
		Host.Run(0.5f);
		TestLevels.Click(a.myPair);
		Host.Run(2f);
		Assert.True(a.IsFound() && a.myPair.IsFound());
		// Each switch's objectId is recorded as a found item on the profile.
		Assert.True(ProfilesDatabase.instance.IsItemFound(a.objectId) && ProfilesDatabase.instance.IsItemFound(a.myPair.objectId));

		// Collecting the last pair completes the level, which saves greekcliff as the next scene.
		TestLevels.Click(other);
		Host.Run(0.5f);
		TestLevels.Click(other.myPair);
		Host.Run(3f);
		Assert.Equal("greekcliff", GameHost.Profile.currentScene);
	}

	// ---- jigsaw ----

	const float PieceSize = 0.6f;
	static List<PuzzleElementController> pieces = new List<PuzzleElementController>();

	static void BuildJigsaw()
	{
		var root = Scenes.Go("EgyptianJigsaw");
		var organizer = Scenes.Go("Puzzle", root.transform);
		pieces.Clear();
		// The 20 pieces sit in 5 columns and 4 rows, 0.9 units apart. For example, piece 7 has
		// column 7 % 5 = 2 and row 7 / 5 = 1, so it sits at (2.4, 0, 2.1).
		for (int k = 0; k < 20; k++)
		{
			var go = Scenes.Go("Puzzle " + (k + 1), organizer.transform);
			// laid out in a grid on the right, away from where the picture is put together
			go.transform.position = new Vector3(0.6f + 0.9f * (k % 5), 0, 3f - 0.9f * (k / 5));
			Scenes.Renderer(go, "piece" + k);
			Scenes.Add<BoxCollider>(go).size = new Vector3(PieceSize, 0.1f, PieceSize);
			var piece = Scenes.Add<PuzzleElementController>(go);
			piece.objectName = Scenes.Loc(0);
			foreach (var slot in new[] { "SlotN", "SlotS", "SlotE", "SlotW" })
			{
				var s = Scenes.Go(slot, go.transform);
				// Each piece has four slot children, each half a piece size (0.3 units) from its
				// centre towards north, south, east or west.
				s.transform.localPosition = (slot == "SlotN" ? Vector3.forward : slot == "SlotS" ? Vector3.back : slot == "SlotE" ? Vector3.right : Vector3.left) * PieceSize / 2;
				Scenes.Add<PuzzleSlot>(s);
			}
			pieces.Add(piece);
		}
		Scenes.Add<PuzzleOrganizer>(organizer);
		var ground = Scenes.Go("Ground", root.transform);
		Scenes.Add<BoxCollider>(ground).size = new Vector3(20, 0.1f, 20);
		ground.transform.position = Vector3.down;
		TestLevels.Calculator(root, Other());
		Scenes.Add<EgyptianJigsawLevelController>(Scenes.Go("LevelController", root.transform));
	}

	/// Drags a piece by its centre so that it lands at its place in the picture, the first piece's place shifted by the offset
	static void DropPiece(int k, Vector3 offset)
	{
		// Pieces are spaced exactly one piece size apart, so neighbours' edges touch. If piece 0
		// ended at x -3.83, z 2.58, piece 6 (column 1, row 1) aims at (-3.23, 1.98). That becomes
		// GUI (-3.23 * 102.4 + 512, 384 - 1.98 * 102.4), which is about (181, 181).
		Vector3 target = pieces[0].transform.position + new Vector3(PieceSize * (k % 5), 0, -PieceSize * (k / 5)) + offset;
		Vector2 from = TestLevels.GuiPoint(pieces[k]);
		Host.Drag(from.x, from.y, target.x * 102.4f + 512f, 384f - target.z * 102.4f);
		Host.Run(0.3f);
	}

	[Fact]
	public void JigsawPiecesSnapTogetherAndTheSolvedPictureCompletes()
	{
		TestLevels.Play("EgyptianJigsaw", BuildJigsaw);
		// the first piece goes to the left, and a piece dropped off its place joins nothing
		Vector2 first = TestLevels.GuiPoint(pieces[0]);
		Host.Drag(first.x, first.y, 120, 120);
		Host.Run(0.3f);
		// Piece 1 is dropped half a unit (about 51 pixels) off its place. The test expects no
		// group to be created.
		DropPiece(1, new Vector3(0.5f, 0, 0));
		Assert.Null(GameObject.Find("Programatically Created PuzzleGroup"));

		// Piece 1 is dropped again, this time in place. All 20 pieces then end up in one created
		// group, and the completed picture saves egyptianart as the next scene.
		for (int k = 1; k < 20; k++) DropPiece(k, Vector3.zero);
		var group = GameObject.Find("Programatically Created PuzzleGroup");
		Assert.Equal(20, group.transform.GetChildCount());
		Host.Run(2f);
		Assert.Equal("egyptianart", GameHost.Profile.currentScene);
	}

	// ---- pipes ----

	static FlowSlotController[] slots;

	/// <summary>
	/// Places a slot on a grid 1.5 units apart, with column 0 at x -3 and rows going down in z from
	/// 1. For example, C at column 2, row 1 lands at (0, 0, -0.5).
	/// </summary>
	static FlowSlotController Slot<T>(GameObject root, string name, int col, int row) where T : FlowSlotController
	{
		var go = Scenes.Go(name, root.transform);
		go.transform.position = new Vector3(-3f + 1.5f * col, 0, 1f - 1.5f * row);
		return Scenes.Add<T>(go);
	}

	/// <summary>
	/// Gives the pipe two connections, takes the first as inputForward, and links the slot and the
	/// pipe to each other.
	/// </summary>
	static FlowPipeController Pipe(FlowSlotController slot, FlowPipeController.eDirection a, FlowPipeController.eDirection b)
	{
		var go = Scenes.Go("Pipe", slot.transform);
		Scenes.Add<BoxCollider>(go).size = new Vector3(1.4f, 0.2f, 1.4f);
		var pipe = Scenes.Add<FlowPipeController>(go);
		pipe.background = Part(go, "Background");
		pipe.water = Part(go, "Water");
		pipe.foreground = Part(go, "Foreground");
		pipe.connections = new[] { new FlowPipeController.DirectionDescriptor { direction = a, waterTexture = Scenes.Tex("water") }, new FlowPipeController.DirectionDescriptor { direction = b, waterTexture = Scenes.Tex("water") } };
		pipe.inputForward = a;
		pipe.slot = slot;
		slot.myPipe = pipe;
		return pipe;
	}

	// source - A - B - victory in a row, C under B; B's corner and C's straight pipe are to be swapped
	static void BuildFlow()
	{
		var root = Scenes.Go("GreekFlow");
		var source = (FlowStaticPipeController)Slot<FlowStaticPipeController>(root, "Source", 0, 0);
		source.waterRenderer = Part(source.gameObject, "SourceWater");
		var a = Slot<FlowSlotController>(root, "A", 1, 0);
		var b = Slot<FlowSlotController>(root, "B", 2, 0);
		var c = Slot<FlowSlotController>(root, "C", 2, 1);
		var victory = (FlowVictoryPipe)Slot<FlowVictoryPipe>(root, "Victory", 3, 0);
		victory.waterRenderer = Part(victory.gameObject, "VictoryWater");
		// Neighbours are linked in both directions, because water and swaps follow these
		// references.
		source.east = a; a.west = source; a.east = b; b.west = a; b.east = victory; victory.west = b; b.south = c; c.north = b;
		Pipe(a, FlowPipeController.eDirection.West, FlowPipeController.eDirection.East);
		Pipe(b, FlowPipeController.eDirection.West, FlowPipeController.eDirection.North);
		Pipe(c, FlowPipeController.eDirection.West, FlowPipeController.eDirection.East);
		slots = new[] { source, a, b, c, victory };

		var flow = Scenes.Add<FlowController>(Scenes.Go("FlowController", root.transform));
		var selection = Scenes.Go("Selection");
		Scenes.Renderer(selection, "selection");
		flow.selectedSlotVisualizationPrefab = Host.Prefab(selection);
		flow.dropEmitterPrefab = Host.Prefab(Scenes.Go("Drop"));
		var red = Scenes.Go("RedPenality");
		Scenes.Renderer(red, "red");
		flow.redPenalityPrefab = Host.Prefab(red);
		TestLevels.Calculator(root, Other());
		Scenes.Add<GreekFlowLevelController>(Scenes.Go("LevelController", root.transform)).hintRenderer = Part(root, "Hint");
	}

	[Fact]
	public void PipesSwapFrozenOnesRefuseAndTheWaterReachesTheGoal()
	{
		TestLevels.Play("GreekFlow", BuildFlow);
		var flow = (FlowController)Object.FindObjectOfType(typeof(FlowController));
		// the water reaches A, which then refuses to move
		Host.Run(32f);
		Assert.True(slots[1].IsFrozen());
		TestLevels.Click(slots[1]);
		Host.Run(0.5f);
		Assert.Null(flow.selectedPipe);

		var corner = slots[2].myPipe;
		// Selecting B's corner and then clicking C swaps the two pipes. B gets the straight pipe,
		// so the source, A, B and the victory slot join in a line, and the level saves greekpool.
		TestLevels.Click(slots[2]);
		Host.Run(0.5f);
		Assert.Equal(corner, flow.selectedPipe);
		TestLevels.Click(slots[3]);
		Host.Run(1f);
		Assert.Equal(corner, slots[3].myPipe);
		Host.Run(3f);
		Assert.Equal("greekpool", GameHost.Profile.currentScene);
	}

	// ---- labyrinth ----

	static LabirynthStone stone;
	static FotoTriggerController exit;
	static Transform figure;

	/// <summary>
	/// The player is a light rigidbody with drag and a 0.2 sphere collider, and it carries a torch.
	/// A solid wall at x 350 blocks the straight line to the stone. The stone at x 500 is a trigger
	/// collider.
	/// </summary>
	static void BuildLabyrinth()
	{
		var root = Scenes.Go("GreekLabirynth");
		var player = Scenes.Go("Player", root.transform);
		player.transform.position = Scenes.Ground(200, 384);
		var body = Scenes.Add<Rigidbody>(player);
		body.mass = 0.05f;
		body.drag = 4f;
		Scenes.Add<SphereCollider>(player).radius = 0.2f;
		Scenes.Add<Light>(Scenes.Go("Torch", player.transform));
		Scenes.Add<LabirynthPlayer>(player);
		figure = player.transform;

		// a wall between the figure and the stone, with a way round above it
		var wall = Scenes.Go("Wall", root.transform);
		wall.transform.position = Scenes.Ground(350, 384);
		// The wall is 2 units deep. At 102.4 pixels per unit that is about 205 pixels around row
		// 384, so a path along y 150 passes above it.
		Scenes.Add<BoxCollider>(wall).size = new Vector3(0.5f, 4f, 2f);

		var stoneGo = Scenes.Go("Stone", root.transform);
		stoneGo.transform.position = Scenes.Ground(500, 384);
		var box = Scenes.Add<BoxCollider>(stoneGo);
		box.size = new Vector3(0.5f, 4f, 0.5f);
		box.isTrigger = true;
		stone = Scenes.Add<LabirynthStone>(stoneGo);
		stone.renderers = new[] { Part(stoneGo, "StonePicture") };
		stone.emitters = new[] { Scenes.Add<ParticleEmitter>(stoneGo) };
		stone.audioEventName = "Stone";

		var marker = Scenes.Go("ExitMarker", root.transform);
		Scenes.Renderer(marker, "exitMarker");
		Scenes.Add<ParticleEmitter>(Scenes.Go("Sparks", marker.transform));
		// The exit marker's component type is looked up by name in the assembly that holds
		// LabirynthPlayer.
		marker.AddComponent(typeof(LabirynthPlayer).Assembly.GetType("LabirynthExitMarker"));
		// Item adds 20 to each coordinate, so the exit sits at GUI 820,384, on the figure's row
		// past the wall.
		exit = TestLevels.Item(root, 61, 0, 800, 364);
		TestLevels.Calculator(root, Other(exit));
		var level = Scenes.Go("LevelController", root.transform);
		Scenes.Renderer(level, "labyrinth");
		Scenes.Add<GreekLabirynthLevelController>(level);
	}

	[Fact]
	public void TheFigureFollowsTheMouseRevealsStonesAndReachesTheExit()
	{
		TestLevels.Play("GreekLabirynth", BuildLabyrinth);
		Assert.Equal(0f, Alpha(stone.renderers[0]));
		Host.MouseMove(800, 384);
		Host.Run(5f);
		// The figure should stop against the wall's near face: 0.25 is half the wall's width and
		// 0.2 is the figure's radius. Up to 0.05 short of that is allowed.
		float stop = Scenes.Ground(350, 0).x - 0.25f - 0.2f; // the wall's face, less the figure's radius
		Assert.InRange(figure.position.x, stop - 0.05f, stop);
		Assert.Equal(0f, Alpha(stone.renderers[0]));
		// The mouse leads the figure up over the wall, across, and down onto the stone. The stone
		// is expected to be revealed only after this detour.
		foreach (var p in new[] { new Vector2(200, 150), new Vector2(500, 150), new Vector2(500, 384) })
		{
			Host.MouseMove(p.x, p.y);
			Host.Run(4f);
		}
		Assert.True(Alpha(stone.renderers[0]) > 0.9f);
		TestLevels.Click(exit);
		Host.Run(4f);
		Assert.Equal("return from greece comic", GameHost.Profile.currentScene);
	}

	// ---- balance ----

	static ScaleController[] scales;

	/// <summary>
	/// Creates a weight with a collider and a picture, registers it as a prefab, and returns its
	/// WeightController.
	/// </summary>
	static WeightController Weight(float weight)
	{
		var go = Scenes.Go("Weight" + weight);
		Scenes.Add<BoxCollider>(go).size = new Vector3(0.3f, 1f, 0.3f);
		Part(go, "WeightPicture");
		Scenes.Add<WeightController>(go).weight = weight;
		Host.Prefab(go);
		return (WeightController)go.GetComponent(typeof(WeightController));
	}

	static ScaleController Scale(GameObject root, string name, float guiX, params WeightController[] weights)
	{
		var go = Scenes.Go(name, root.transform);
		go.transform.position = Scenes.Ground(guiX, 400);
		Scenes.Add<BoxCollider>(go).size = new Vector3(1.5f, 0.2f, 1f);
		Scenes.Renderer(go, "scale");
		// The three slots sit at local x -0.45, 0 and 0.45.
		for (int i = 1; i <= 3; i++) Scenes.Go("Slot " + i, go.transform).transform.localPosition = Vector3.right * 0.45f * (i - 2);
		var scale = Scenes.Add<ScaleController>(go);
		scale.startingWeights = weights;
		scale.minWeight = 0;
		scale.maxWeight = 4;
		// The top and bottom z positions are both the scale's own z, so the scale has no vertical
		// travel in this level.
		scale.scalesTopZPosition = go.transform.position.z;
		scale.scalesBottomZPosition = go.transform.position.z;
		return scale;
	}

	// two scales: 2 and 1 on the left, 1 on the right
	static void BuildBalance()
	{
		var root = Scenes.Go("AncientCityBalance");
		scales = new[] { Scale(root, "Left", 300, Weight(2), Weight(1)), Scale(root, "Right", 700, Weight(1)) };
		TestLevels.Calculator(root, Other());
		var level = Scenes.Add<AncientCityBalanceLevelController>(Scenes.Go("LevelController", root.transform));
		level.levelToLoadOnCompletion = "AncientCityFreeRobin";
		level.animationsToPlay = new Animation[0];
		level.emittersToEmit = new ParticleEmitter[0];
	}

	static void Move(ScaleController from, float weight, ScaleController to)
	{
		// The weight is found by its value and by its grandparent, the scale, because each weight
		// sits under a slot. Comparing floats exactly works here because every weight is a whole
		// number taken from a literal.
		var w = System.Array.Find((WeightController[])Object.FindObjectsOfType(typeof(WeightController)), x => x.weight == weight && x.transform.parent.parent == from.transform);
		Vector2 a = TestLevels.GuiPoint(w), b = TestLevels.GuiPoint(to);
		Host.Drag(a.x, a.y, b.x, b.y);
		Host.Run(0.5f);
	}

	[Fact]
	public void WeightsDraggedBetweenScalesUntilTheyBalance()
	{
		TestLevels.Play("AncientCityBalance", BuildBalance);
		// Moving the 2 gives 1 against 3. A drop at 500,650 is off both scales, so the right scale
		// keeps 3. Moving the 2 back and then the 1 gives 2 against 2, which completes the level.
		Move(scales[0], 2, scales[1]);
		Assert.Equal(1f, scales[0].GetMyWeight());
		Assert.Equal(3f, scales[1].GetMyWeight());
		Assert.NotEqual("ancientcityfreerobin", GameHost.Profile.currentScene);

		// dropped off any scale, a weight goes back to its slot
		var w = (WeightController)scales[1].GetComponentInChildren(typeof(WeightController));
		Vector2 p = TestLevels.GuiPoint(w);
		Host.Drag(p.x, p.y, 500, 650);
		Host.Run(0.5f);
		Assert.Equal(3f, scales[1].GetMyWeight());

		Move(scales[1], 2, scales[0]);
		Move(scales[0], 1, scales[1]);
		Assert.Equal(2f, scales[1].GetMyWeight());
		Host.Run(2f);
		Assert.Equal("ancientcityfreerobin", GameHost.Profile.currentScene);
		Host.Run(12f);
		// After the level completes, the picked weight's picture is expected to fade to alpha 0.
		Assert.Equal(0f, Alpha(w.GetComponentInChildren(typeof(MeshRenderer))));
	}

	// ---- mirrors ----

	static MirrorElementController turning;

	/// <summary>
	/// Places a mirror in a cell at the given GUI point, on layer 23, with a collider 5 units tall.
	/// sides lists the two directions it connects.
	/// </summary>
	static MirrorElementController Mirror(GameObject root, string name, float guiX, float guiY, params MirrorElementController.eDir[] sides)
	{
		var cell = Scenes.Go(name + "Cell", root.transform);
		cell.transform.position = Scenes.Ground(guiX, guiY);
		var go = Scenes.Go(name, cell.transform);
		go.layer = 23;
		Scenes.Add<BoxCollider>(go).size = new Vector3(0.6f, 5f, 0.6f);
		Scenes.Renderer(go, "mirror");
		var mirror = Scenes.Add<MirrorElementController>(go);
		mirror.sides = sides;
		return mirror;
	}

	static GameObject Effect(string name)
	{
		var go = Scenes.Go(name);
		Scenes.Renderer(go, name);
		return Host.Prefab(go);
	}

	// light from the west; the first mirror must turn it south to the second, which sends it east to the goal
	static void BuildMirrors()
	{
		var root = Scenes.Go("EasterishMirrors");
		var light = Scenes.Add<LightController>(Scenes.Go("LightController", root.transform));
		light.lightSourceTransform = Scenes.Go("Source", root.transform).transform;
		light.lightSourceTransform.position = Scenes.Ground(100, 400) + Vector3.up * 0.5f;
		light.lightRayPrefab = Effect("LightRay");
		light.lightFlarePrefab = Effect("LightFlare");
		light.wrongLightFlarePrefab = Effect("WrongLightFlare");
		// Light enters from the west at row 400, and Turning at x 400 first joins west and north.
		// Fixed below it joins north and east, and Goal joins west and east on row 600.
		turning = Mirror(root, "Turning", 400, 400, MirrorElementController.eDir.West, MirrorElementController.eDir.North);
		Mirror(root, "Fixed", 400, 600, MirrorElementController.eDir.North, MirrorElementController.eDir.East);
		Mirror(root, "Goal", 700, 600, MirrorElementController.eDir.West, MirrorElementController.eDir.East).victoryElement = true;
		TestLevels.Calculator(root, Other());
		var level = Scenes.Add<EasterishMirrorsLevelController>(Scenes.Go("LevelController", root.transform));
		level.levelToLoadOnCompletion = "EasterishArt";
		level.objectsToEnableOnSuccess = new GameObject[0];
	}

	[Fact]
	public void MirrorsTurnedUntilTheBeamReachesTheGoal()
	{
		TestLevels.Play("EasterishMirrors", BuildMirrors);
		// The first click is expected to show the wrong flare. The second is expected not to
		// complete the level, and the third is expected to complete it and save easterishart.
		TestLevels.Click(turning);
		Host.Run(0.5f);
		Assert.NotNull(GameObject.Find("WrongLightFlare"));
		TestLevels.Click(turning);
		Host.Run(0.5f);
		Assert.NotEqual("easterishart", GameHost.Profile.currentScene);
		TestLevels.Click(turning);
		Host.Run(1f);
		Assert.NotNull(GameObject.Find("LightFlare"));
		Assert.Equal("easterishart", GameHost.Profile.currentScene);
	}
}
