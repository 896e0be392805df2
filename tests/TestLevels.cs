// Level scenes that tests build in code, with the objects each mechanic's scripts look up
// (the editor's scenes are not part of the game's files).
using System.Collections.Generic;
using UnityEngine;

public static class TestLevels
{
	/// The common objects of a gameplay scene: the calculator, the audio, the photographs layer and album,
	/// and a background that takes the miss-clicks
	public static ObjectsCalculator Calculator(GameObject root, params ObjectsCalculator.Phase[] phases)
	{
		var calculator = Scenes.Add<ObjectsCalculator>(Scenes.Go("ObjectsCalculator", root.transform));
		calculator.phases = phases;
		// Hints every 30 s and a 120 s limit are long enough that neither fires during a test's
		// short run.
		calculator.hintInterval = 30f;
		calculator.levelTimeLimit = 120f;
		calculator.transitionParameters.fadeFromBlackDuration = 0.5f;

		var audio = Scenes.Go("LevelAudioController", root.transform);
		Scenes.Audio(audio, "Click", "Hover", "PuzzleTake", "PuzzleFit", "PuzzlePut", "PuzzleDone", "Stone", "Switch", "Match", "Mismatch", "Flow", "Swap", "Difference");
		Scenes.Add<LevelAudioController>(audio);

		// The photographs layer sits 50 units above the ground plane, well above every item.
		Scenes.Go("Layer1 - Photographs", root.transform).transform.position = Vector3.up * 50f;
		Scenes.Go("PhotoAlbum", root.transform).transform.position = Scenes.Ground(60, 700);

		var background = Scenes.Go("Background", root.transform);
		Scenes.Clickable(background, 0, 0, 1024, 768);
		// The background is lowered one unit below the items, so it takes only the clicks that no
		// item catches.
		background.transform.position += Vector3.down;
		Scenes.Add<ParticleEmitter>(Scenes.Go("FailEmitter", background.transform)).emit = false;
		Scenes.Add<FailTriggerController>(background);
		return calculator;
	}

	public static ObjectsCalculator.Phase Phase(ObjectsCalculator.eMechanicType type, int objectives, params TriggerController[] controllers)
	{
		return new ObjectsCalculator.Phase { mechanicType = type, objectives = Scenes.Loc(objectives), ambientClipName = "", controllers = controllers };
	}

	/// A hidden object: its picture (a child, as the glow copies it), and the collider child that takes the click, on a GUI rect
	public static FotoTriggerController Item(GameObject root, int nameId, int objectId, float guiX, float guiY)
	{
		var go = Scenes.Go("Item" + objectId, root.transform);
		// Adding 20 puts the item at the centre of a 40-pixel square whose top-left corner is
		// (guiX, guiY).
		go.transform.position = Scenes.Ground(guiX + 20, guiY + 20);
		Scenes.Renderer(Scenes.Go("Picture", go.transform), "item" + objectId);
		var spot = Scenes.Go("ItemCollider", go.transform);
		// 40 / 102.4 ≈ 0.39 world units, which is 40 GUI pixels wide and deep.
		Scenes.Add<BoxCollider>(spot).size = new Vector3(40 / 102.4f, 0.2f, 40 / 102.4f);
		Scenes.Add<FotoTriggerBoxCollider>(spot);
		var item = Scenes.Add<FotoTriggerController>(go);
		item.objectName = Scenes.Loc(nameId);
		item.objectId = objectId;
		item.collectionParameters = new FotoTriggerController.Collecting { length = 0.5f };
		item.rotationParameters = new FotoTriggerController.Rotation();
		item.fadeInParameters = new FotoTriggerController.FadeIn();
		item.polaroidParameters = new FotoTriggerController.PolaroidInfo();
		item.fxParameters = new FotoTriggerController.EmitterInfo { onFindObjectGlowTexture = Scenes.Tex("glow") };
		return item;
	}

	/// The outline of an item on the HUD (Shapes mechanic), under its container
	public static GUIShapeController Shape(GameObject container, FotoTriggerController item)
	{
		var go = Scenes.Go("Shape" + item.objectId, container.transform);
		Scenes.Renderer(go, "shape" + item.objectId);
		item.guiShape = Scenes.Add<GUIShapeController>(go);
		return item.guiShape;
	}

	/// Registers a scene and makes it the profile's next one, as the end of the previous level leaves it,
	/// so that Start in the main menu loads it
	public static void Register(string name, System.Action builder)
	{
		Host.RegisterScene(name, builder);
		// The profile stores scene names in lower case, so the name is lowered to match what a
		// finished level leaves.
		ProfilesDatabase.instance.GetActiveProfile().currentScene = name.ToLower();
		ProfilesDatabase.instance.GetActiveProfile().neverBeenHereBefore = true;
	}

	/// Boots with a profile, and starts its current scene from the main menu in the given mode
	public static void Play(string name, System.Action builder, bool challenge = true)
	{
		GameHost.BootWithProfile("Bob");
		Register(name, builder);
		Host.Click(512, 280);
		Host.Run(1f);
		// The two start buttons share one row: x = 570 starts challenge mode, x = 340 the other
		// mode.
		Host.Click(challenge ? 570 : 340, 430);
		// Six seconds covers the load and the scene's fade from black.
		Host.Run(6f);
	}

	/// The GUI point over an object of the level
	public static Vector2 GuiPoint(Component c)
	{
		Vector3 p = c.transform.position;
		// Ten world units span the 1024-pixel width, so 102.4 pixels per unit, with the origin at
		// the screen centre (512, 384). For example, x = 1, z = 0 gives (614.4, 384).
		return new Vector2(p.x * 102.4f + 512f, 384f - p.z * 102.4f);
	}

	public static void Click(Component c)
	{
		Vector2 p = GuiPoint(c);
		Host.Click(p.x, p.y);
	}
}
