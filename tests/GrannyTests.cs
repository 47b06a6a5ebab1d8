// Granny's jobs: walk, turn and look (5), attack (6), jump (7) and the tutorial (8).
using System.Linq;
using UnityEngine;
using Xunit;
using Step = LevelManager.TutorialStep;

public abstract class GrannyPlay : Play {
	protected static readonly Vector3 Pond = Scene.Ground(8, -2), London = Scene.Ground(Scene.Start.x, 17);
	protected static Transform Cam { get { return Find<CameraControl>().transform; } }
	protected static float Above { get { return Granny.transform.position.magnitude - Scene.EarthRadius; } }
	protected static UfoBehaviour Ufo { get { return GameObject.FindGameObjectsWithTag("UFO").Last().GetComponent<UfoBehaviour>(); } }
	protected static bool Shows(Localization.Text text) { return Screen().Contains("\"" + Find<Localization>().GetText(text).Trim().Replace("\n", " ") + "\""); }
	protected static string Counter(int ufos) { return "label \"" + ufos + "\" at (380,555"; }

	// Walks on for half a second, after a step to get going, and gives her speed.
	protected static float Speed() {
		Do("hold W", "wait 0.1");
		Vector3 from = Granny.transform.position;
		Do("wait 0.5", "release W");
		return Vector3.Distance(from, Granny.transform.position) / 0.5f;
	}

	// Charges the attack that long, releases it, looks a moment later, and lets it end.
	protected static string Swing(string seconds) { return Do("hold Mouse0", "wait " + seconds, "release Mouse0", "wait 0.1", "look", "wait 1"); }

	protected static void GoUpTo(UfoBehaviour ufo) {
		WalkTo(ufo.transform.position, 4);
		Face(ufo.transform.position);
	}
}

public class GrannyWalks : GrannyPlay {
	/// <summary>
	/// Gives her signed turn from the given direction about her own up axis: positive to the right
	/// and negative to the left, as the A key's -40 below shows.
	/// </summary>
	static float Turned(Vector3 from) {
		Transform g = Granny.transform;
		return Vector3.Angle(from, g.forward) * Mathf.Sign(Vector3.Dot(Vector3.Cross(from, g.forward), g.up));
	}

	[Fact]
	public void WalksTurnsAndLooks() {
		StartPlaying();
		Vector3 start = Granny.transform.position, ahead = Granny.transform.forward;
		// Holding W for one second should carry her about one unit along her starting forward
		// direction.
		string heard = Do("hold W", "wait 1", "look", "release W");
		Assert.InRange(Vector3.Dot(Granny.transform.position - start, ahead), 0.9f, 1.05f);
		// For that roughly one unit walked, the HUD's distance is expected to reach about 128.84,
		// give or take the same 10 and 5 percent.
		Assert.InRange(Find<ScoreHUD>().distanceTravelled, 0.9f * 128.84f, 1.05f * 128.84f);
		Assert.Contains("Granny: Normal Walk", heard);
		Assert.Contains("footStepSunds", heard);
		// One second of walking backwards brings her back to within 0.1 of the start, so she walks
		// backwards as fast as forwards.
		Do("hold DownArrow", "wait 1", "release DownArrow");
		Assert.InRange(Vector3.Dot(Granny.transform.position - start, ahead), -0.1f, 0.1f);

		Assert.Contains("Granny: Turn Left", Do("hold A", "wait 0.2", "look", "release A"));
		// Holding A for 0.2 s turns her 40° left, so turning runs at about 200° a second.
		Assert.Equal(-40, Turned(ahead), 0);
		// The direction is taken afresh so that the mouse turn is measured alone: 10 units at 0.8°
		// each give 8°.
		ahead = Granny.transform.forward;
		Do("mouse 10 0");
		Assert.Equal(8, Turned(ahead), 0);
		Do("mouse 0 5");
		// Mouse Y 5 is 4° at 0.8° a unit, which takes the camera from its resting pitch of 40 to
		// 36.
		Assert.Equal(36, Cam.localRotation.eulerAngles.x, 0);
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void TerrainSetsSpeedAnimationAndSounds() {
		StartPlaying();
		// On open ground she walks at about one unit a second.
		Assert.InRange(Speed(), 0.9f, 1.1f);
		// A short walk to the shallow water first, so that the following walk into it can catch
		// the transition sounds.
		WalkTo(Scene.Ground(4.5f, -2), 0.3f);
		string heard = Do("wait 1") + WalkTo(Scene.Ground(8, -0.3f), 0.2f);
		// Terrain 2 is the shallow water, and there she walks at half speed.
		Assert.Equal(2, Granny.terrain);
		Assert.Contains("transitionSounds", heard);
		Assert.Contains("shallowWaterFootStepSounds", heard);
		Assert.InRange(Speed(), 0.45f, 0.55f);
		heard = Do("wait 1") + WalkTo(Pond, 0.3f) + Do("hold W", "wait 1", "look");
		// At the pond the terrain is 3, and there she walks at about a fifth of her ground speed.
		Assert.Equal(3, Granny.terrain);
		Assert.Contains("transitionSounds", heard);
		Assert.Contains("randomEnterWaterSounds", heard);
		Assert.Contains("waterFootStepSounds", heard);
		Assert.Contains("Granny: Water Walk", heard);
		Assert.InRange(Speed(), 0.18f, 0.22f);
	}

	// She presses on against the barrier, slowly turning to and fro, and stops her radius (1.2) short
	// of its walls (12 out, radius 1.2).
	[Fact]
	public void TheBarrierHoldsHerIn() {
		StartPlaying();
		foreach (float a in new[] { 180, 45 }) {
			// Each run starts back at the start point, with at most 16 s to get there.
			WalkTo(Scene.Start, 0.5f, 16);
			// Aims 16 out along angle a, in degrees, which is past the wall at 12, so this walk
			// only ends when its 16 s run out.
			WalkTo(Scene.Ground(Scene.Start.x + 16 * Mathf.Cos(a * Mathf.Deg2Rad), Scene.Start.z + 16 * Mathf.Sin(a * Mathf.Deg2Rad)), 1, 16);
			Do("hold W");
			// 25 steps right, 50 left and 25 right again, 20° each way at 0.8° a unit, so she ends
			// facing the way she started.
			for (int i = 0; i < 100; i++) Do(i < 25 || i >= 75 ? "mouse 1 0" : "mouse -1 0");
			Do("release W");
			// 12 less her radius and the wall's radius leaves 9.6, which lies inside this range.
			Assert.InRange(Vector3.Distance(Granny.transform.position, Scene.Start), 9, 9.8f);
		}
	}

	// Mouse Y 100 turns the camera 80° up, past zero: it stays at the top limit; -100, 80° down past
	// 90°: at the bottom one, facing forward.
	[Theory]
	[InlineData(100, 30)]
	[InlineData(-100, 60)]
	public void AHardPitchStopsAtItsLimit(int mouseY, float pitch) {
		StartPlaying();
		Do("mouse 0 " + mouseY);
		// Euler angles are read from 0 to 360, so a pitch that had gone past zero would show near
		// 320 and fail here.
		Assert.Equal(pitch, Cam.localRotation.eulerAngles.x, 0);
		// The angle check catches a pitch that reads right but comes with a yaw or roll flipped by
		// 180°.
		Assert.True(Quaternion.Angle(Quaternion.Euler(pitch, 0, 0), Cam.localRotation) < 1, "turned round: " + Cam.localRotation.eulerAngles);
	}
}

public class GrannyAttacks : GrannyPlay {
	[Fact]
	public void ReleasingTheAttackSmashesTheUfoInFront() {
		// The wait lets the UFO come down before she walks to it.
		TutorialTo(Step.KillNormalUFO);
		Do("wait 6");
		UfoBehaviour ufo = Ufo;
		GoUpTo(ufo);
		// Her distance before the blow, so the next assertion can show the UFO was knocked more
		// than 5 further off.
		float near = Vector3.Distance(ufo.transform.position, Granny.transform.position);
		string heard = Swing("0.1");
		Assert.Contains("Granny: Normal Attack", heard);
		Assert.Contains("deathAudio", heard);
		Assert.Equal(UfoBehaviour.UfoState.Dead, ufo.ufoState);
		Assert.True(Vector3.Distance(ufo.transform.position, Granny.transform.position) > near + 5);
		// The counter now shows the one UFO smashed.
		Assert.Contains(Counter(1), Screen());
	}

	[Fact]
	public void ATankSurvivesANormalBlowAndDiesToAStrongOne() {
		TutorialTo(Step.KillTankUFO);
		Do("wait 6");
		UfoBehaviour tank = Ufo;
		GoUpTo(tank);
		// Charging for 1.3 s stays short of the 1.7 s that gives a strong blow, so the tank is
		// only hit.
		string heard = Do("hold Mouse0", "wait 1.3", "release Mouse0", "wait 0.4");
		Assert.True(tank.GetComponentInChildren<Animation>().IsPlaying("Hit"));
		Assert.Contains("tankHumm", heard);
		Do("wait 1");
		Assert.NotEqual(UfoBehaviour.UfoState.Dead, tank.ufoState);
		// She faces the tank again, because the hit may have moved it.
		Face(tank.transform.position);
		heard = Swing("1.7");
		Assert.Contains("Granny: Strong Attack", heard);
		Assert.Equal(UfoBehaviour.UfoState.Dead, tank.ufoState);
		// The count is 2, because the normal UFO was already smashed while the tutorial was played
		// up to this step.
		Assert.Contains(Counter(2), Screen());
	}

	[Fact]
	public void OnlyAUfoInFrontAndInRangeIsSmashed() {
		TutorialTo(Step.KillNormalUFO);
		UfoBehaviour ufo = Ufo;
		Face(ufo.transform.position);
		// This strong swing is made from where she starts, out of range, and must not kill the UFO
		// even though its sound plays.
		Assert.Contains("strongAttackSound", Swing("1.7"));
		// The wait lets the UFO land.
		Do("wait 5");
		GoUpTo(ufo);
		// Turns her 72° away, so the next swing misses a UFO that is in range but not in front.
		Do("mouse 90 0");
		Swing("0.1");
		Face(ufo.transform.position);
		// Three seconds of walking backwards take her out of range, so the next swing misses a UFO
		// that is in front but too far.
		Do("hold S", "wait 3", "release S");
		Face(ufo.transform.position);
		Swing("0.1");
		Assert.NotEqual(UfoBehaviour.UfoState.Dead, ufo.ufoState);
		// None of the three misses counted.
		Assert.Contains(Counter(0), Screen());
		GoUpTo(ufo);
		Swing("0.1");
		Assert.Equal(UfoBehaviour.UfoState.Dead, ufo.ufoState);
	}
}

public class GrannyJumps : GrannyPlay {
	[Fact]
	public void SpaceSneezesHerUpAndBringsHerDown() {
		TutorialTo(Step.Jump);
		// The camera's resting place, to compare with after landing.
		Vector3 rest = Cam.localPosition;
		// A pause on the way up leaves the jump as high as one without it.
		string heard = Do("press Space", "wait 1.2", "press Escape", "wait 2", "click 100 100", "wait 1.8", "look");
		Assert.Contains("groundJumps", heard);
		Assert.Contains("Granny: map_jump_cycle", heard);
		// She is more than 40 above the ground and at the top of the jump.
		Assert.True(Above > 40 && Granny.atApex);
		// At the top the camera pulls back and tilts down past 70°.
		Assert.True(Cam.localPosition.z > rest.z + 0.2f && Cam.localRotation.eulerAngles.x > 70);
		// A second Space brings her down again within 4 s.
		Do("press Space", "wait 4");
		Assert.InRange(Above, -0.01f, 0.01f);
		Assert.False(Granny.jumping);
		Assert.Equal(rest, Cam.localPosition);
		Assert.Equal(40, Cam.localRotation.eulerAngles.x, 0);
		// London lies beyond the barrier, which the tutorial test shows is gone after the first
		// jump, so she can walk to it within 25 s.
		WalkTo(London, 2, 25);
		Assert.True(Vector3.Distance(London, Granny.transform.position) < 2);
	}

	[Fact]
	public void SpaceDoesNothingBeforeTheJumpStepOrWhileAttacking() {
		TutorialTo(Step.KillTankUFO);
		// Before the jump step Space neither flags a jump nor lifts her.
		Do("press Space", "wait 1");
		Assert.False(Granny.jumping || Above > 0.01f);
		// The strong smash moves the tutorial on to the jump step.
		Smash(true);
		// Space pressed while the attack is charging is ignored, and the camera does not zoom
		// either.
		Do("hold Mouse0", "wait 0.8", "press Space", "wait 1", "release Mouse0");
		Assert.False(Granny.jumping || Above > 0.01f || Find<CameraControl>().Zoomed);
		// Once the attack has ended, Space jumps.
		Do("wait 1", "press Space", "wait 1");
		Assert.True(Granny.jumping && Above > 1);
	}
}

public class GrannyTutorial : GrannyPlay {
	[Fact]
	public void StepsFromWalkingToTheWaterPanel() {
		StartPlaying();
		Assert.True(Shows(Localization.Text.TutorialMovement));
		// Before she picks up the weapon, an attack plays no attack voice.
		Assert.DoesNotContain("attackSpeakSounds", Do("press Mouse0", "wait 1"));
		// Five seconds of walking end the movement step: the Hekla voice plays and the pickup
		// panel shows.
		string heard = Do("hold W", "wait 5", "release W");
		Assert.Contains(Find<Localization>().GetVoice(Localization.Voice.Hekla).name, heard);
		Assert.True(Shows(Localization.Text.TutorialWeaponPickup));
		// The pin in her right hand stays hidden until she picks up the weapon.
		MeshRenderer pin = Granny.transform.Find("Ani_Else/Rig_GRP/Main_Ctrl/R_Hand_IK_CTRL/R_wrist_CTRL/kagerulle_GEO").GetComponent<MeshRenderer>();
		Assert.False(pin.enabled);
		WalkTo(Find<WeaponPickup>().transform.position, 1.5f);
		Do("wait 0.1");
		Assert.True(pin.enabled);
		Assert.True(Shows(Localization.Text.TutorialKillNormalUfo));
		Smash(false);
		Assert.True(Shows(Localization.Text.TutorialKillTankUfo));
		Assert.Equal(UfoBehaviour.UFOType.Tank, Ufo.ufoType);
		Smash(true);
		Assert.True(Shows(Localization.Text.TutorialJump));
		Assert.NotNull(Find<Barrier>());
		// The first jump shows the space panel, removes the barrier and starts the spawning.
		Do("press Space", "wait 3");
		Assert.True(Shows(Localization.Text.TutorialJumpInSpace));
		Assert.Null(Find<Barrier>());
		Assert.True(Level.startSpawning);
		// The second Space lands her, and by then London has been warned.
		Do("press Space", "wait 4");
		Assert.True(CityNamed("London").WarningGiven);
		WalkTo(Pond, 1);
		Assert.True(Shows(Localization.Text.TutorialWater));
		// The water panel disappears after about 5 s.
		Do("wait 5.1");
		Assert.DoesNotContain("[tutorialBackgound]", Screen());
		// After the reminder interval the jump panel comes back as a reminder, and it is gone
		// again 5.5 s later.
		Do("wait " + Level.mapReminderInterval);
		Assert.True(Shows(Localization.Text.TutorialJump));
		Do("wait 5.5");
		Assert.DoesNotContain("[tutorialBackgound]", Screen());
	}

	[Fact]
	public void DeepWaterBeforeTheJumpDoesNotSkipIt() {
		TutorialTo(Step.Jump);
		// She walks into the deep water while the tutorial is still waiting for the jump.
		WalkTo(Pond, 0.3f);
		Assert.Equal(3, Granny.terrain);
		Do("wait 6");
		Assert.Equal(Step.Jump, Level.currentTutorialStep);
		Assert.True(Shows(Localization.Text.TutorialJump));
		Assert.False(Level.startSpawning || CityNamed("London").WarningGiven);
		// The jump up and down moves the tutorial on to the water step, and a short walk then
		// shows its panel.
		Do("press Space", "wait 3", "press Space", "wait 4");
		Assert.Equal(Step.waitingForWater, Level.currentTutorialStep);
		Do("hold W", "wait 0.5", "release W");
		Assert.True(Shows(Localization.Text.TutorialWater));
	}
}
