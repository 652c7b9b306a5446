/*
 * Drives the example's scenes through Engine.Frame as the host does, places players by hand and
 * asserts on what the scripts leave in transforms, animations, cameras, audio and GUI. Static
 * state outside the scene, such as RenderSettings and Time.frameCount, carries over between tests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Runs the scenes that the example builds, frame by frame, as the host does.</summary>
public class GameTests {
	
	/// <summary>
	/// Added after CubeCameraController, it gets the camera's OnPreRender second and so records the
	/// fog set for that camera.
	/// </summary>
	class FogProbe : MonoBehaviour {
		public bool fog;
		public Color color;
		
		void OnPreRender() {
			fog = RenderSettings.fog;
			color = RenderSettings.fogColor;
		}
	}
	
	static void Frames(int count) {
		for (int i = 0; i < count; i++) Engine.Frame();
	}
	
	static void Press(string keys) {
		// A letter's place in asdfg picks its key; the presses are down only during the one frame
		// run here.
		foreach (char key in keys) Input.Press(Scenes.Keys["asdfg".IndexOf(key)]);
		Engine.Frame();
	}
	
	static CubeController Player(int number) {
		return Scenes.Players[number - 1];
	}
	
	static CubeModelController Model(int number) {
		return Player(number).modelObjects[0].GetComponent<CubeModelController>();
	}
	
	static void MoveTo(int number, float z) {
		Player(number).transform.position = new Vector3(0, 0, z);
	}
	
	/// <summary>Builds the game; the first players given stand together at z 0.</summary>
	static void Game(int together = 0) {
		// Every Start runs in this one frame; players moved after it first touch in the next
		// frame's contact pass.
		Scenes.Start(1);
		Frames(1);
		for (int i = 1; i <= together; i++) MoveTo(i, 0);
	}
	
	[Fact]
	public void MenuBoxTurnsMorphsAndChangesMaterial() {
		Scenes.Start(0);
		List<string> played = new List<string>();
		for (int i = 0; i < 1200; i++) {
			Engine.Frame();
			string playing = new[] { "box_morph", "box_morph_reverse" }.FirstOrDefault(Scenes.Menu.boxModel.animation.IsPlaying);
			if (playing != null && played.LastOrDefault() != playing) played.Add(playing);
		}
		Assert.Equal(new[] { "box_morph", "box_morph_reverse" }, played.Take(2));
		Assert.NotEqual(0, Scenes.Menu.transform.eulerAngles.y);
		Material material = Scenes.Menu.boxModel.renderer.material;
		Assert.Contains(material, Scenes.Menu.boxMaterials);
		Assert.All(Scenes.Menu.boxModel.GetComponentsInChildren<Renderer>(), r => Assert.Same(material, r.material));
	}
	
	[Fact]
	public void KeyMovesOneStepOnceInputUnlocks() {
		Game();
		Press("g");
		Frames(60);
		Assert.Equal(16, Player(5).transform.position.z);
		Frames(270);
		Press("g");
		Assert.True(Model(5).cubeObject.animation.IsPlaying("box_move"));
		Frames(10);
		Press("g");
		Frames(40);
		// The end z of 19.4 is 3.4 past the start of 16, after two presses made 10 frames apart.
		Assert.Equal(19.4f, Player(5).transform.position.z, 3);
	}
	
	[Fact]
	public void ContactLinksAndMorphsUntilPartedFor27Frames() {
		Game(2);
		Frames(1);
		Assert.Equal(2, Player(1).numInSpace);
		Frames(120);
		Assert.Equal("wheel", Scenes.ShownForm(Player(1)));
		Assert.Equal("wheel", Scenes.ShownForm(Player(2)));
		
		MoveTo(2, 30);
		// Apart for 10 frames, under the 27 in the test's name, the link holds.
		Frames(10);
		MoveTo(2, 0);
		Frames(40);
		Assert.Equal(2, Player(2).numInSpace);
		
		MoveTo(2, 30);
		// Apart for 30 frames, both players drop back to 1.
		Frames(30);
		Assert.Equal(1, Player(1).numInSpace);
		Assert.Equal(1, Player(2).numInSpace);
		Frames(60);
		Assert.Equal("box", Scenes.ShownForm(Player(1)));
	}
	
	[Fact]
	public void LinkTakesCameraToFormSpaceWithFlashOverlayAndTrack() {
		Game();
		FogProbe probe = Player(2).cameraObject.AddComponent<FogProbe>();
		Frames(60);
		Assert.Equal(1, Scenes.Main.audioTracks.Count(t => !t.mute));
		MoveTo(2, 0);
		Frames(1);
		GameObject camera = Player(2).cameraObject;
		Assert.Equal("sky2", camera.GetComponent<Skybox>().material.name);
		Assert.Equal(446.7509f, camera.transform.localPosition.x);
		Assert.Equal(.96575344f, probe.color.r);
		Assert.True(probe.fog);
		Assert.False(RenderSettings.fog);
		// A full-alpha flash fills player 2's 256-pixel slot, and a non-white image sits 36 pixels
		// into that slot.
		Assert.Contains(GUI.drawn, d => d.image == Texture2D.whiteTexture && d.position.x == 256 && d.color.a == 1);
		Assert.Contains(GUI.drawn, d => d.image != null && d.image != Texture2D.whiteTexture && d.position.x == 36 + 256);
		Assert.Equal(2, Scenes.Main.audioTracks.Count(t => !t.mute));
	}
	
	[Fact]
	public void PressesKeepTheWolfRunningThenItIdles() {
		Game(4);
		Frames(330);
		Assert.Equal("wolf", Scenes.ShownForm(Player(1)));
		float start = Player(1).transform.position.z;
		// Pressing all four keys every 45 frames keeps wolf_run playing; 150 frames without a
		// press leave wolf_idle.
		for (int i = 0; i < 3; i++) {
			Press("asdf");
			Frames(44);
		}
		Animation wolf = Model(1).wolfObject.animation;
		Assert.True(wolf.IsPlaying("wolf_run"));
		Assert.True(Player(1).transform.position.z > start + 6);
		Frames(150);
		Assert.True(wolf.IsPlaying("wolf_idle"));
		Assert.False(wolf.IsPlaying("wolf_run"));
		Assert.Equal(4, Player(1).numInSpace);
	}
	
	[Fact]
	public void FiveLinkedEndTheGameUnlessALinkDrops() {
		Game(5);
		Frames(150);
		MoveTo(5, 30);
		// Player 5 left before the 600-frame countdown ran out, so player 1 falls back to 4 and
		// keeps a fifth of the screen.
		Frames(500);
		Assert.Equal(4, Player(1).numInSpace);
		Assert.Equal(.2f, Player(1).cameraObject.GetComponent<Camera>().rect.width);
		
		Game(5);
		// 610 frames pass the 10 s, 600-frame countdown, and player 1's camera then fills the
		// screen.
		Frames(610);
		Assert.Equal(1, Player(1).cameraObject.GetComponent<Camera>().rect.width);
		float z = Player(3).transform.position.z;
		Frames(120);
		// Two seconds on, player 3 is more than 10 further along as a bird, with less blur than
		// the .8 default.
		Assert.True(Player(3).transform.position.z > z + 10);
		Assert.Equal("bird", Scenes.ShownForm(Player(3)));
		Assert.True(Player(3).cameraObject.GetComponent<MotionBlur>().blurAmount < .5f);
	}
	
	[Fact]
	public void IdleForItsLengthLoadsTheLevelAgain() {
		Game();
		MainController first = Scenes.Main;
		first.noInputLength = 2;
		Frames(60);
		Press("a");
		Frames(90);
		// Some 150 frames after the build, past the 120 that a noInputLength of 2 s allows, the
		// same MainController shows that the press restarted the idle time.
		Assert.Same(first, Scenes.Main);
		Frames(40);
		Assert.NotSame(first, Scenes.Main);
	}
	
	[Fact]
	public void TeleportTriggerSendsPlayerToOrigin() {
		Game();
		MoveTo(3, 200);
		Frames(1);
		// At z 200 the player's box lies inside the teleport trigger; one contact pass later the
		// player stands at 0.
		Assert.Equal(0, Player(3).transform.position.z);
	}
	
	[Fact]
	public void MoveShakeLiftsCameraAndLowersItAgain() {
		Game();
		Transform camera = Player(1).cameraObject.transform;
		float start = camera.localPosition.y, top = start;
		camera.GetComponent<CubeCameraController>().MoveShake();
		for (int i = 0; i < 100; i++) {
			Engine.Frame();
			top = System.Math.Max(top, camera.localPosition.y);
		}
		// MoveShake lifts the camera about .6 and lowers it again; 30 more frames bring it back
		// exactly.
		Assert.Equal(.6f, top - start, 2);
		Assert.True(camera.localPosition.y < top - .3f);
		Frames(30);
		Assert.Equal(start, camera.localPosition.y);
	}
}
