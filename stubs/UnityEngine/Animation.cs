// Stand-in for the Unity engine (not Unity's code): animation clips with a length, a wrap mode and
// events. Nothing moves; a playing clip's time runs on, and the events it passes call the methods
// of that name on the scripts of the Animation's own object.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

	public class AnimationEvent {
		public float time;
		public string functionName;
	}

	public class AnimationClip : Object {
		public float length;
		public WrapMode wrapMode;
		internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
		public void AddEvent(AnimationEvent evt) { events.Add(evt); }
	}

	public class AnimationState {
		public AnimationClip clip;
		public string name;
		public float time, speed = 1f;
		public WrapMode wrapMode;
		public bool enabled;
		public float length { get { return clip.length; } }
	}

	public class Animation : Behaviour, IEnumerable {
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true;

		public AnimationState this[string name] { get { return states.TryGetValue(name, out AnimationState s) ? s : null; } }
		public IEnumerator GetEnumerator() { return states.Values.GetEnumerator(); }

		public void AddClip(AnimationClip clip, string newName) {
			states[newName] = new AnimationState { clip = clip, name = newName, wrapMode = clip.wrapMode };
		}

		internal override void Awake() { if (playAutomatically && clip != null) Play(clip.name); }

		internal override Component Clone() {
			var copy = (Animation)base.Clone();
			copy.states = states.ToDictionary(p => p.Key, p => new AnimationState { clip = p.Value.clip, name = p.Key, speed = p.Value.speed, wrapMode = p.Value.wrapMode });
			return copy;
		}

		public bool Play(string animation) { CrossFade(animation); return true; }

		// Fades are instant here: the clip plays on from where it is, or from its start, and the others stop.
		public void CrossFade(string animation) {
			AnimationState state = this[animation];
			foreach (AnimationState s in states.Values.Where(s => s != state)) { s.enabled = false; s.time = 0; }
			if (state != null) state.enabled = true;
		}

		public bool IsPlaying(string name) { return this[name] != null && this[name].enabled; }

		internal void Advance(float deltaTime) {
			foreach (AnimationState s in states.Values.Where(s => s.enabled).ToList()) {
				float from = s.time, to = s.time + deltaTime * s.speed, length = s.length;
				if (s.wrapMode == WrapMode.Loop && to >= length && length > 0) {
					Fire(s, from, length, false);
					s.time = to - length;
					Fire(s, 0, s.time, false);
				} else if (to >= length) {
					s.enabled = false;
					s.time = 0;
					Fire(s, from, length, true);
				} else {
					s.time = to;
					Fire(s, from, to, false);
				}
			}
		}

		void Fire(AnimationState s, float from, float to, bool toIncluded) {
			foreach (AnimationEvent e in s.clip.events.ToList()) {
				if (e.time >= from && (e.time < to || toIncluded && e.time <= to) && !(from == to && !toIncluded)) Player.SendToObject(gameObject, e.functionName);
			}
		}
	}
}
