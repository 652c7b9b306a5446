using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host: builds the scene that its argument names (game, the default, or menu), then runs
/// frames from standard input. A line of letters presses those players' keys for one frame; a
/// number runs that many frames with no key. One status line is printed after each input line.
/// </summary>
static class Program {
	
	static void Main(string[] args) {
		Scenes.Start(args.Length > 0 && args[0] == "menu" ? 0 : 1);
		string line;
		while ((line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (int.TryParse(line, out int frames)) {
				for (int i = 0; i < frames; i++) {
					Engine.Frame();
				}
			} else {
				foreach (char letter in line.ToUpper()) {
					if (Enum.TryParse(letter.ToString(), out KeyCode key)) {
						Input.Press(key);
					}
				}
				Engine.Frame();
			}
			Console.WriteLine(Status());
		}
	}
	
	static string F(params float[] values) {
		return "(" + string.Join(",", values.Select(v => v.ToString("0.##"))) + ")";
	}
	
	static string Status() {
		string status = "frame " + Time.frameCount;
		if (Application.loadedLevel == 0) {
			Animation animation = Scenes.Menu.boxModel.animation;
			string playing = new[] { "box_morph", "box_morph_reverse" }.FirstOrDefault(animation.IsPlaying) ?? "none";
			Vector3 rotation = Scenes.Menu.transform.eulerAngles;
			return status + " | material " + Scenes.Menu.boxModel.renderer.material.name + " | playing " + playing + " | rotation " + F(rotation.x, rotation.y, rotation.z);
		}
		foreach (CubeController cube in Scenes.Players) {
			Camera camera = cube.cameraObject.GetComponent<Camera>();
			Color fog = cube.cameraObject.GetComponent<CubeCameraController>().fogColor;
			status += " | P" + cube.playerNumber + " z=" + cube.transform.position.z.ToString("0.##") + " n=" + cube.numInSpace
				+ " " + Scenes.ShownForm(cube) + " sync=" + cube.showGUISync
				+ " " + cube.cameraObject.GetComponent<Skybox>().material.name + " fog" + F(fog.r, fog.g, fog.b)
				+ " rect" + F(camera.rect.x, camera.rect.y, camera.rect.width, camera.rect.height)
				+ " blur" + cube.cameraObject.GetComponent<MotionBlur>().blurAmount.ToString("0.##");
		}
		status += " | tracks " + Scenes.Main.audioTracks.Count(t => !t.mute) + " | gui";
		foreach (var drawn in GUI.drawn) {
			status += " " + (drawn.image == Texture2D.whiteTexture ? "flash" : "sync") + drawn.position.x + "@" + drawn.color.a.ToString("0.##");
		}
		return status;
	}
}
