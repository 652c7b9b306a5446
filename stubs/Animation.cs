// Stand-in for the engine's (UnityEngine) legacy animation: clips by name, each a time that the
// frame moves on, with events that reach the object's behaviours. No pose is computed.
using System.Collections.Generic;

namespace UnityEngine {
	
	public enum WrapMode { Once, Loop, ClampForever }
	
	public class AnimationEvent {
		public float time;
		public string functionName;
	}
	
	public class AnimationClip : Object {
		public float length;
		public AnimationEvent[] events = new AnimationEvent[0];
	}
	
	public class AnimationState {
		public float speed = 1;
		public float time;
		public float weight = 1;
		public float length;
		public WrapMode wrapMode;
		/// <summary>True while the clip plays.</summary>
		public bool enabled;
		internal AnimationEvent[] events;
		
		public float normalizedTime {
			get { return time / length; }
			set { time = value * length; }
		}
	}
	
	public class Animation : Behaviour {
		private Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();
		
		/// <summary>The clip's state, null when the animation has no clip of that name.</summary>
		public AnimationState this[string name] {
			get { return _states.TryGetValue(name, out AnimationState state) ? state : null; }
		}
		
		public void AddClip(AnimationClip clip, string newName) {
			_states[newName] = new AnimationState { length = clip.length, events = clip.events };
		}
		
		/// <summary>Stops the other clips; a clip that plays already goes on where it is.</summary>
		public void Play(string name) {
			foreach (string other in _states.Keys) {
				if (other != name) Stop(other);
			}
			Blend(name, 1);
		}
		
		public void Blend(string name, float targetWeight = 1) {
			this[name].weight = targetWeight;
			this[name].enabled = true;
		}
		
		/// <summary>Stops the clip and rewinds it.</summary>
		public void Stop(string name) {
			this[name].enabled = false;
			this[name].time = 0;
		}
		
		public bool IsPlaying(string name) {
			return this[name].enabled;
		}
		
		/// <summary>Moves each playing clip on by deltaTime times its speed: its events fire as its
		/// time passes them; Once stops and rewinds at either end, Loop wraps, ClampForever holds.</summary>
		internal void Step(float deltaTime) {
			foreach (AnimationState state in new List<AnimationState>(_states.Values)) {
				if (!state.enabled) continue;
				float before = state.time;
				state.time += deltaTime * state.speed;
				foreach (AnimationEvent animationEvent in state.events) {
					if (animationEvent.time > System.Math.Min(before, state.time) && animationEvent.time <= System.Math.Max(before, state.time)) {
						gameObject.SendMessage(animationEvent.functionName);
					}
				}
				if (state.wrapMode == WrapMode.Loop) {
					state.time = ((state.time % state.length) + state.length) % state.length;
				} else if (state.wrapMode == WrapMode.ClampForever) {
					state.time = System.Math.Clamp(state.time, 0, state.length);
				} else if (state.time >= state.length || state.time <= 0) {
					state.enabled = false;
					state.time = 0;
				}
			}
		}
	}
}
