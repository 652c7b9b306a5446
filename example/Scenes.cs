/*
 * Builds each level as a tree of game objects with the components and fields that the game's
 * scripts read, and keeps the last build's parts in static fields for the host and the tests. The
 * engine stub clears every object before it calls a builder at the start of a frame. BuildGame
 * lines five players up along z. Each player gets its own camera slice, trigger box and five-form
 * model, and all of them are wired to one MainController and one GUIController. ShownForm reads a
 * model back to name the form being drawn.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's scenes, built in code as the editor would have laid them out: level 0 the menu,
/// level 1 the game. The last built scene's parts stay readable for the host.
/// </summary>
public static class Scenes {
	
	public static readonly KeyCode[] Keys = { KeyCode.A, KeyCode.S, KeyCode.D, KeyCode.F, KeyCode.G };
	/// <summary>
	/// These are in CubeModelController.States order, so Forms[numInSpace - 1] names the form for
	/// that many players together; the names are also the clip prefixes.
	/// </summary>
	public static readonly string[] Forms = { "box", "wheel", "ball", "wolf", "bird" };
	/// <summary>
	/// There is one space-separated clip list per form, in Forms order; the wolf's list holds run,
	/// which CubeModelController plays as the wolf's move clip in place of wolf_move.
	/// </summary>
	static readonly string[] Clips = {
		"move morph morph_reverse", "move morph morph_reverse", "move morph morph_reverse",
		"move idle run morph morph_reverse inbetween inbetween_reverse", "move idle morph morph_reverse" };
	
	public static BoxMenuController Menu;
	public static MainController Main;
	public static List<CubeController> Players;
	
	/// <summary>Registers both levels and loads one at the next frame.</summary>
	public static void Start(int level) {
		Application.levels = new List<System.Action> { BuildMenu, BuildGame };
		Application.LoadLevel(level);
	}
	
	static GameObject Child(GameObject parent, string name) {
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}
	
	/// <summary>Half-second clips; with morphEvents each _morph clip ends in an EndMorph event.</summary>
	static void AddClips(GameObject form, string prefix, string clips, bool morphEvents) {
		Animation animation = form.AddComponent<Animation>();
		foreach (string clip in clips.Split(' ')) {
			AnimationClip animationClip = new AnimationClip { length = .5f };
			if (morphEvents && clip == "morph") {
				animationClip.events = new[] { new AnimationEvent { time = .5f, functionName = "EndMorph" } };
			}
			animation.AddClip(animationClip, prefix + "_" + clip);
		}
	}
	
	/// <summary>
	/// Numbering starts at 1: Materials("sky", 5) gives sky1 to sky5.
	/// </summary>
	static List<Material> Materials(string name, int count) {
		return Enumerable.Range(1, count).Select(i => new Material { name = name + i }).ToList();
	}
	
	/// <summary>
	/// The menu's morph clips carry no EndMorph, and both renderers start without a material; the
	/// lid is a child, so GetComponentsInChildren on the box reaches it.
	/// </summary>
	static void BuildMenu() {
		GameObject root = new GameObject("Menu");
		GameObject box = Child(root, "Box");
		AddClips(box, "box", "morph morph_reverse", false);
		box.AddComponent<Renderer>();
		Child(box, "Lid").AddComponent<Renderer>();
		Menu = root.AddComponent<BoxMenuController>();
		Menu.boxModel = box;
		Menu.boxMaterials = Materials("material", 4);
	}
	
	static void BuildGame() {
		// The same list object becomes Main.cubeControllers, so the players added below show up
		// there.
		Players = new List<CubeController>();
		GameObject main = new GameObject("Main");
		Main = main.AddComponent<MainController>();
		Main.cubeControllers = Players;
		// MainController mutes each track whose index is at or past the largest numInSpace.
		Main.audioTracks = Enumerable.Range(0, 5).Select(i => main.AddComponent<AudioSource>()).ToList();
		GUIController gui = new GameObject("GUI").AddComponent<GUIController>();
		
		// Its box spans z 199.5 to 200.5; with a player's box 2 deep, contact needs the player's z
		// within 1.5 of 200.
		GameObject teleport = new GameObject("Teleport") { tag = "Teleport" };
		teleport.transform.position = new Vector3(0, 0, 200);
		teleport.AddComponent<BoxCollider>().isTrigger = true;
		teleport.GetComponent<BoxCollider>().size = new Vector3(100, 100, 1);
		
		for (int i = 0; i < 5; i++) {
			GameObject player = new GameObject("Player " + (i + 1)) { tag = "Player" };
			// Players start 4 apart, and two 2-deep boxes overlap only when their z differ by less
			// than 2, so no one touches at first.
			player.transform.position = new Vector3(0, 0, 4 * i);
			player.AddComponent<AudioSource>();
			player.AddComponent<AudioSource>();
			CubeController cube = player.AddComponent<CubeController>();
			cube.playerNumber = i + 1;
			cube.screenPosition = i;
			cube.button = Keys[i];
			cube.mainController = Main;
			cube.guiController = gui;
			cube.skyboxes = Materials("sky", 5);
			
			cube.cameraObject = Child(player, "Camera");
			cube.cameraObject.transform.localPosition = new Vector3(0, 0, -3.492849f);
			// Five slices a fifth wide, left to right: player 3 draws from x 0.4.
			cube.cameraObject.AddComponent<Camera>().rect = new Rect(.2f * i, 0, .2f, 1);
			cube.cameraObject.AddComponent<Skybox>();
			cube.cameraObject.AddComponent<CubeCameraController>();
			cube.cameraObject.AddComponent<MotionBlur>();
			
			cube.collisionObject = Child(player, "Collision");
			cube.collisionObject.AddComponent<BoxCollider>().isTrigger = true;
			cube.collisionObject.GetComponent<BoxCollider>().size = new Vector3(1, 1, 2);
			cube.collisionObject.AddComponent<CubeCollisionController>();
			
			GameObject model = Child(player, "Model");
			CubeModelController modelController = model.AddComponent<CubeModelController>();
			GameObject[] forms = new GameObject[5];
			for (int f = 0; f < 5; f++) {
				forms[f] = Child(model, Forms[f]);
				AddClips(forms[f], Forms[f], Clips[f], true);
				forms[f].AddComponent<Renderer>().material = new Material { name = Forms[f] };
				forms[f].AddComponent<CubeAnimationController>();
			}
			modelController.cubeObject = forms[0];
			modelController.wheelObject = forms[1];
			modelController.ballObject = forms[2];
			modelController.wolfObject = forms[3];
			modelController.birdObject = forms[4];
			cube.modelObjects = new List<GameObject> { model };
			Players.Add(cube);
		}
	}
	
	/// <summary>The form whose renderer is drawn.</summary>
	public static string ShownForm(CubeController cube) {
		CubeModelController model = cube.modelObjects[0].GetComponent<CubeModelController>();
		GameObject[] forms = { model.cubeObject, model.wheelObject, model.ballObject, model.wolfObject, model.birdObject };
		// Before the model's Start hides the other forms, every renderer is enabled, so the first
		// match, box, is named.
		return Forms[System.Array.FindIndex(forms, f => f.renderer.enabled)];
	}
}
