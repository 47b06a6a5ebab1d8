// Stand-in for the Unity engine (not Unity's code): sound. Nothing is heard; a source plays for
// its clip's length in real time, and the listener keeps the list of clips started, for the host.
using System.Collections.Generic;

namespace UnityEngine {
	public enum AudioRolloffMode { Logarithmic, Linear }

	public class AudioClip : Object {
		public float length { get; private set; }
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioListener : Behaviour {
		public static float volume = 1f;
		// Every clip started since the host last cleared it.
		public static readonly List<AudioClip> started = new List<AudioClip>();
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f, maxDistance = 500f;
		public bool loop, playOnAwake = true;
		public int priority = 128;
		public AudioRolloffMode rolloffMode;
		double playingUntil = double.MinValue;

		// Disabling a source stops it; enabling one that plays on awake starts its clip again.
		public override bool enabled {
			get { return base.enabled; }
			set { bool was = base.enabled; base.enabled = value; if (!value) Stop(); else if (!was && playOnAwake) Play(); }
		}
		public bool isPlaying { get { return Time.realTime_ < playingUntil; } }

		public void Play() {
			if (clip == null || !enabled) return;
			playingUntil = loop ? double.MaxValue : Time.realTime_ + clip.length;
			AudioListener.started.Add(clip);
		}

		public void Stop() { playingUntil = double.MinValue; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null && enabled) AudioListener.started.Add(clip); }
	}
}
