// Stand-in for the engine's (UnityEngine) value types and maths helpers: only the members that
// the game's scripts and the example host call.
namespace UnityEngine {
	
	/// <summary>
	/// Only six key codes, numbered unlike Unity's, so a letter such as B parses to no key here,
	/// while Unity has it.
	/// </summary>
	public enum KeyCode { None, A, D, F, G, S }
	
	public struct Vector3 {
		public float x, y, z;
		
		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
		
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		
		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}
		
		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}
		
		public static Vector3 operator *(Vector3 a, float d) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}
	}
	
	public struct Color {
		public float r, g, b, a;
		
		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}
	
	public struct Rect {
		public float x, y, width, height;
		
		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}
	
	public static class Mathf {
		/// <summary>
		/// This throws when min exceeds max, as System.Math.Clamp does; Unity's Mathf.Clamp does
		/// not throw.
		/// </summary>
		public static int Clamp(int value, int min, int max) {
			return System.Math.Clamp(value, min, max);
		}
		
		public static int Max(int a, int b) {
			return System.Math.Max(a, b);
		}
		
		public static float Lerp(float a, float b, float t) {
			return a + (b - a) * System.Math.Clamp(t, 0, 1);
		}
		
		/// <summary>Goes from 0 up to length and back down as t grows.</summary>
		public static float PingPong(float t, float length) {
			return length - System.Math.Abs(t % (2 * length) - length);
		}
	}
	
	public static class Random {
		private static System.Random _random = new System.Random();
		
		/// <summary>The max is excluded.</summary>
		public static int Range(int min, int max) {
			return _random.Next(min, max);
		}
	}
}
