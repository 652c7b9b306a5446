// Stand-in for the engine's (UnityEngine) objects and components: a plain replacement with only
// the members that the game's scripts and the example host call. Not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	
	public class Object {
		public string name;
		
		public static implicit operator bool(Object o) {
			return o != null;
		}
	}
	
	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		
		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}
		
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		
		public T AddComponent<T>() where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}
		
		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}
		
		public T[] GetComponents<T>() {
			return components.OfType<T>().ToArray();
		}
		
		/// <summary>Its own components first, then its children's, depth first.</summary>
		public T[] GetComponentsInChildren<T>() {
			return GetComponents<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
		}
		
		/// <summary>Calls the method of that name, with the argument if it takes one, on each of its behaviours.</summary>
		public void SendMessage(string methodName, object value = null) {
			foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>()) {
				Engine.Call(behaviour, methodName, value);
			}
		}
	}
	
	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public Animation animation { get { return gameObject.animation; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		
		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}
		
		public T[] GetComponents<T>() {
			return gameObject.GetComponents<T>();
		}
	}
	
	public class Behaviour : Component {
		public bool enabled = true;
	}
	
	public class MonoBehaviour : Behaviour {
		internal bool awake, started;
		
		/// <summary>Runs the routine to its first yield at once; the frame resumes it after.</summary>
		public void StartCoroutine(IEnumerator routine) {
			Engine.Resume(new Engine.Routine { routine = routine });
		}
	}
	
	/// <summary>Position is the parent's position plus the local one: no rotation or scale.</summary>
	public class Transform : Component {
		private Transform _parent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 eulerAngles;
		
		public Transform parent {
			get { return _parent; }
			set {
				if (_parent != null) _parent.children.Remove(this);
				_parent = value;
				if (value != null) value.children.Add(this);
			}
		}
		
		public Vector3 position {
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}
		
		public void Translate(Vector3 translation) {
			localPosition = localPosition + translation;
		}
		
		public void Rotate(Vector3 eulers) {
			eulerAngles = eulerAngles + eulers;
		}
	}
	
	public class Collider : Component {
		public bool isTrigger;
	}
	
	public class BoxCollider : Collider {
		public Vector3 size = new Vector3(1, 1, 1);
	}
	
	public class Texture : Object {
	}
	
	public class Texture2D : Texture {
		public static Texture2D whiteTexture = new Texture2D { name = "white" };
	}
	
	public class Material : Object {
		public Color color = new Color(1, 1, 1, 1);
	}
	
	public class Renderer : Behaviour {
		public Material material;
	}
	
	public class Camera : Behaviour {
		public Rect rect = new Rect(0, 0, 1, 1);
	}
	
	public class Skybox : Behaviour {
		public Material material;
	}
	
	/// <summary>No sound is made; mute is what the host reads.</summary>
	public class AudioSource : Behaviour {
		public bool mute;
		
		public void Play() {
		}
	}
	
	public static class Resources {
		/// <summary>A texture when Resources/path.png ships beside the program, else null.</summary>
		public static Object Load(string path, Type type) {
			bool found = System.IO.File.Exists(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png"));
			return found ? new Texture { name = path } : null;
		}
	}
	
	public class RequireComponent : Attribute {
		public RequireComponent(Type type) {
		}
	}
	
	public class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) {
		}
	}
	
	public class SerializeField : Attribute {
	}
}
