// Starts a new game for each test and plays it with the example's commands.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play {
	protected Play() { Host.Start(); }

	protected static string Do(params string[] commands) { return string.Concat(commands.Select(Host.Run)); }

	protected static T Find<T>() where T : UnityEngine.Object { return (T)UnityEngine.Object.FindObjectOfType(typeof(T)); }
	protected static GrannyBehaviour Granny { get { return Find<GrannyBehaviour>(); } }
	protected static LevelManager Level { get { return Find<LevelManager>(); } }
	protected static City CityNamed(string name) { return GameObject.Find(name).GetComponent<City>(); }
	protected static string Screen() { return string.Join("\n", UnityEngine.GUI.shown); }

	// Start, then skip the intro.
	protected static void StartPlaying() { Do("click 470 550", "press Mouse0", "wait 1"); }

	// Turns Granny with the mouse to face a point; gives the sounds of that frame.
	protected static string Face(Vector3 target) {
		Transform g = Granny.transform;
		Vector3 to = Vector3.ProjectOnPlane(target - g.position, g.up);
		float angle = Vector3.Angle(g.forward, to) * Mathf.Sign(Vector3.Dot(Vector3.Cross(g.forward, to), g.up));
		return Do(FormattableString.Invariant($"mouse {angle / 0.8f} 0"));
	}

	// Walks up to a point until she is that close, or the time runs out.
	protected static string WalkTo(Vector3 target, float near = 1f, float seconds = 60) {
		string heard = "";
		for (float t = 0; t < seconds && Vector3.Distance(Granny.transform.position, target) > near; t += 0.2f) {
			heard += Face(target) + Do("hold W", "wait 0.2");
		}
		return heard + Do("release W");
	}

	// Plays the tutorial up to the given step.
	protected static void TutorialTo(LevelManager.TutorialStep step) {
		StartPlaying();
		if (step == LevelManager.TutorialStep.Wasd) return;
		Do("hold W", "wait 5", "release W");
		if (step == LevelManager.TutorialStep.PickupWeapon) return;
		WalkTo(Find<WeaponPickup>().transform.position, 1.5f);
		Do("wait 0.1");
		if (step == LevelManager.TutorialStep.KillNormalUFO) return;
		Smash(false);
		if (step == LevelManager.TutorialStep.KillTankUFO) return;
		Smash(true);
		if (step == LevelManager.TutorialStep.Jump) return;
		Do("press Space", "wait 3", "press Space", "wait 4");
	}

	// Waits for the UFO to come down, goes up to it and smashes it.
	protected static void Smash(bool strong) {
		Do("wait 6");
		Transform ufo = GameObject.FindGameObjectsWithTag("UFO").Last().transform;
		WalkTo(ufo.position, 4f);
		Face(ufo.position);
		Do("hold Mouse0", strong ? "wait 1.7" : "wait 0.1", "release Mouse0", "wait 1");
	}
}
