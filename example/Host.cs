// The host's part of the player: loads level 0 and turns typed commands into keys, mouse, clicks
// and frames, answering with the sounds started and, on `look`, what the screen shows.
//   hold KEY…, release KEY…   keys held down (KeyCode names; Mouse0 is the left mouse button)
//   press KEY                 a key held for one frame
//   mouse DX DY               the mouse moved during one frame
//   click X Y                 a left click at X,Y of the 960×600 screen (top-left origin), and a frame after it
//   wait SECONDS              frames for that long, the keys as held
//   focus on|off              the window gaining or losing focus
//   look                      the GUI of the last frame, the sound, time and cursor, Granny, the cities,
//                             UFOs and the rolling pin
//   look NAME                 one object (a name or a path with '/'): where it is, its scale, animations,
//                             renderers, audio sources and particle emitters
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Host {
	static readonly CultureInfo invariant = CultureInfo.InvariantCulture;

	public static void Start() {
		Thread.CurrentThread.CurrentCulture = invariant;
		Player.Reset();
		UnityEngine.Random.seed = 1;
		Player.levels[0] = Scene.Build;
		Application.LoadLevel(0);
		Player.Frame();
	}

	public static string Run(string line) {
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		var text = new StringBuilder();
		switch (w.FirstOrDefault()) {
		case null: return "";
		case "hold": case "release":
			foreach (string key in w.Skip(1)) Input.SetKey(Key(key), w[0] == "hold");
			break;
		case "press":
			Input.SetKey(Key(w[1]), true);
			Player.Frame();
			Input.SetKey(Key(w[1]), false);
			break;
		case "mouse":
			Input.MoveMouse(Number(w[1]), Number(w[2]));
			Player.Frame();
			break;
		case "click":
			Input.Click(Number(w[1]), Number(w[2]));
			Player.Frame();
			Player.Frame();
			break;
		case "wait": Player.Run(Number(w[1])); break;
		case "focus": Player.Focus(w[1] == "on"); break;
		case "look": text.Append(w.Length > 1 ? Look(line.Substring(line.IndexOf("look") + 4).Trim()) : Look()); break;
		default: return "unknown command: " + line + "\n";
		}
		if (AudioListener.started.Count > 0) {
			var clips = AudioListener.started.GroupBy(c => c.name).Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key);
			text.Append((AudioListener.volume == 0 ? "sounds (muted): " : "sounds: ") + string.Join(", ", clips) + "\n");
			AudioListener.started.Clear();
		}
		return text.ToString();
	}

	static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }
	static float Number(string s) { return float.Parse(s, invariant); }

	static string Look() {
		var text = new StringBuilder("screen:\n");
		foreach (GUIItem item in GUI.shown) text.Append("  " + item + "\n");
		text.Append(string.Format(invariant, "sound volume {0:0.###}, time scale {1:0.###}, cursor {2}\n", AudioListener.volume, Time.timeScale, UnityEngine.Screen.lockCursor ? "locked" : "free"));
		GameObject intro = GameObject.Find("IntroElse@intro_movie");
		if (intro != null) text.Append("Granny in the intro: " + Playing(intro.animation) + "\n");
		Transform granny = GameObject.Find("Granny").transform;
		text.Append(string.Format(invariant, "Granny: {0}, {1:0.00} above the ground\n", Playing(granny.GetComponentInChildren<Animation>()), granny.position.magnitude - Scene.EarthRadius));
		foreach (GameObject city in GameObject.FindGameObjectsWithTag("City")) text.Append(Where(city.name, granny, city.transform));
		foreach (GameObject ufo in GameObject.FindGameObjectsWithTag("UFO")) {
			UfoBehaviour u = ufo.GetComponent<UfoBehaviour>();
			text.Append(Where(string.Format(invariant, "UFO {0} ({1}, {2:0.0} up)", u.ufoType, u.ufoState, ufo.transform.position.magnitude - Scene.EarthRadius), granny, ufo.transform));
		}
		var pickup = (WeaponPickup)UnityEngine.Object.FindObjectOfType(typeof(WeaponPickup));
		if (pickup != null) text.Append(Where("rolling pin", granny, pickup.transform));
		return text.ToString();
	}

	// One object found as GameObject.Find finds it, so an active one, with what it and its children hold.
	static string Look(string name) {
		GameObject go = GameObject.Find(name);
		if (go == null) return "no " + name + "\n";
		Transform t = go.transform;
		var text = new StringBuilder(Where(string.Format(invariant, "{0} (active, {1:0.00} above the ground)", name, t.position.magnitude - Scene.EarthRadius), GameObject.Find("Granny").transform, t).Substring(2));
		text.Append(string.Format(invariant, "  scale ({0:0.00}, {1:0.00}, {2:0.00})\n", t.localScale.x, t.localScale.y, t.localScale.z));
		foreach (Animation a in go.GetComponentsInChildren<Animation>()) text.Append("  animation of " + a.name + ": " + Playing(a) + "\n");
		foreach (Renderer r in go.GetComponentsInChildren<Renderer>()) {
			text.Append("  renderer of " + r.name + (r.enabled ? ", enabled:" : ", disabled:"));
			foreach (Material m in r.materials) {
				Vector2 offset = m.GetTextureOffset("_MainTex");
				text.Append(string.Format(invariant, " {0} [{1}] offset ({2:0.000}, {3:0.000})", m.name, m.mainTexture == null ? "" : m.mainTexture.name, offset.x, offset.y));
			}
			text.Append("\n");
		}
		foreach (AudioSource s in go.GetComponentsInChildren<AudioSource>())
			text.Append(string.Format(invariant, "  audio of {0}: {1}, volume {2:0.00}, {3}\n", s.name, s.clip == null ? "no clip" : s.clip.name, s.volume, s.isPlaying ? "playing" : "silent"));
		foreach (ParticleEmitter e in go.GetComponentsInChildren<ParticleEmitter>())
			text.Append(string.Format(invariant, "  emitter of {0}: {1}, energy {2:0.0} to {3:0.0}\n", e.name, e.emit ? "emitting" : "not emitting", e.minEnergy, e.maxEnergy));
		return text.ToString();
	}

	static string Playing(Animation animation) {
		AnimationState playing = animation.Cast<AnimationState>().FirstOrDefault(s => s.enabled);
		return playing == null ? "still" : playing.name;
	}

	// How far a thing is from Granny and how many degrees right or left of her facing.
	static string Where(string what, Transform granny, Transform thing) {
		Vector3 to = Vector3.ProjectOnPlane(thing.position - granny.position, granny.up);
		float angle = Vector3.Angle(granny.forward, to);
		string side = angle < 0.5f ? "ahead" : string.Format(invariant, "{0:0}° {1}", angle, Vector3.Dot(Vector3.Cross(granny.forward, to), granny.up) > 0 ? "right" : "left");
		return string.Format(invariant, "  {0}: {1:0.0} away, {2}\n", what, Vector3.Distance(granny.position, thing.position), side);
	}
}
