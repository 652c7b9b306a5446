// Stand-in for the engine's (UnityEngine) player loop and its static services: the host calls
// Engine.Frame once per fixed 1/60 s frame. A plain replacement, not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	
	public static class Engine {
		
		internal class Routine {
			public IEnumerator routine;
			public float wakeTime;
		}
		
		internal static List<GameObject> objects = new List<GameObject>();
		private static List<Routine> _routines = new List<Routine>();
		private static HashSet<(Collider, Collider)> _contacts = new HashSet<(Collider, Collider)>();
		private static Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		
		/// <summary>One frame: Awake, Start, Update, coroutines, animations, trigger contacts, camera
		/// pre and post render, OnGUI; a level asked for is loaded before and after.</summary>
		public static void Frame() {
			Application.LoadPending();
			Input.NextFrame();
			Time.frameCount++;
			Time.time = Time.frameCount * Time.deltaTime;
			
			foreach (MonoBehaviour behaviour in All<MonoBehaviour>().Where(b => !b.awake)) {
				behaviour.awake = true;
				Call(behaviour, "Awake");
			}
			foreach (MonoBehaviour behaviour in All<MonoBehaviour>().Where(b => !b.started)) {
				behaviour.started = true;
				Call(behaviour, "Start");
			}
			foreach (MonoBehaviour behaviour in All<MonoBehaviour>().Where(b => b.enabled)) {
				Call(behaviour, "Update");
			}
			foreach (Routine routine in _routines.ToArray().Where(r => r.wakeTime <= Time.time)) {
				Resume(routine);
			}
			foreach (Animation animation in All<Animation>()) {
				animation.Step(Time.deltaTime);
			}
			Collider[] colliders = All<Collider>();
			for (int i = 0; i < colliders.Length; i++) {
				for (int j = i + 1; j < colliders.Length; j++) {
					Contact(colliders[i], colliders[j]);
				}
			}
			foreach (Camera camera in All<Camera>()) {
				camera.gameObject.SendMessage("OnPreRender");
				camera.gameObject.SendMessage("OnPostRender");
			}
			GUI.drawn.Clear();
			foreach (MonoBehaviour behaviour in All<MonoBehaviour>().Where(b => b.enabled)) {
				Call(behaviour, "OnGUI");
			}
			Application.LoadPending();
		}
		
		internal static void Clear() {
			objects.Clear();
			_routines.Clear();
			_contacts.Clear();
		}
		
		private static T[] All<T>() {
			return objects.ToArray().SelectMany(o => o.GetComponents<T>()).ToArray();
		}
		
		/// <summary>Runs a routine to its next yield: null wakes it next frame, WaitForSeconds after that time.</summary>
		internal static void Resume(Routine routine) {
			_routines.Remove(routine);
			if (routine.routine.MoveNext()) {
				WaitForSeconds wait = routine.routine.Current as WaitForSeconds;
				routine.wakeTime = Time.time + (wait == null ? Time.deltaTime / 2 : wait.seconds);
				_routines.Add(routine);
			}
		}
		
		internal static void Call(MonoBehaviour behaviour, string methodName, object value = null) {
			(Type, string) key = (behaviour.GetType(), methodName);
			if (!_methods.TryGetValue(key, out MethodInfo method)) {
				method = _methods[key] = key.Item1.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			if (method != null) {
				method.Invoke(behaviour, method.GetParameters().Length == 1 ? new[] { value } : null);
			}
		}
		
		/// <summary>Two box colliders, one a trigger, that start or stop overlapping tell each other's object.</summary>
		private static void Contact(Collider a, Collider b) {
			BoxCollider boxA = a as BoxCollider, boxB = b as BoxCollider;
			Vector3 distance = a.transform.position - b.transform.position;
			bool touching = (a.isTrigger || b.isTrigger)
				&& Math.Abs(distance.x) < (boxA.size.x + boxB.size.x) / 2
				&& Math.Abs(distance.y) < (boxA.size.y + boxB.size.y) / 2
				&& Math.Abs(distance.z) < (boxA.size.z + boxB.size.z) / 2;
			if (touching == _contacts.Contains((a, b))) {
				return;
			}
			string message = touching ? "OnTriggerEnter" : "OnTriggerExit";
			if (touching) _contacts.Add((a, b)); else _contacts.Remove((a, b));
			a.gameObject.SendMessage(message, b);
			b.gameObject.SendMessage(message, a);
		}
	}
	
	public class WaitForSeconds {
		internal float seconds;
		
		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}
	
	public static class Time {
		public static float deltaTime = 1 / 60f;
		public static float time;
		public static int frameCount;
	}
	
	public static class Input {
		private static HashSet<KeyCode> _pressed = new HashSet<KeyCode>();
		private static HashSet<KeyCode> _down = new HashSet<KeyCode>();
		
		/// <summary>The host presses a key; it is down in the next frame.</summary>
		public static void Press(KeyCode key) {
			_pressed.Add(key);
		}
		
		internal static void NextFrame() {
			_down = _pressed;
			_pressed = new HashSet<KeyCode>();
		}
		
		public static bool GetKeyDown(KeyCode key) {
			return _down.Contains(key);
		}
	}
	
	public static class Application {
		/// <summary>The host registers one scene builder a level.</summary>
		public static List<Action> levels = new List<Action>();
		public static int loadedLevel;
		private static int _pending = -1;
		
		/// <summary>At the end of the frame the scene is cleared and the level built again.</summary>
		public static void LoadLevel(int index) {
			_pending = index;
		}
		
		internal static void LoadPending() {
			if (_pending < 0) {
				return;
			}
			Engine.Clear();
			loadedLevel = _pending;
			_pending = -1;
			levels[loadedLevel]();
		}
	}
	
	public static class RenderSettings {
		public static bool fog;
		public static Color fogColor;
	}
	
	public static class Screen {
		public static int height = 720;
	}
	
	public static class GUI {
		public static Color color = new Color(1, 1, 1, 1);
		/// <summary>What this frame's OnGUI drew, readable by the host.</summary>
		public static List<(Rect position, Color color, Texture image)> drawn = new List<(Rect, Color, Texture)>();
		
		public static void DrawTexture(Rect position, Texture image) {
			drawn.Add((position, color, image));
		}
	}
}
