// Job 16 (sound mix), 17 (the moon) and 18 (the world moves), with the rules of SoundMaster's flags.
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundMix : Play {
	static AudioSource[] Music { get { return GameObject.FindGameObjectWithTag("Music").GetComponentsInChildren<AudioSource>(); } }
	static float Noise { get { return Find<NoiseHandler>().noiseSource.volume; } }
	static float Own { get { return Granny.audio.volume; } }
	/// <summary>
	/// Each music source is compared to three decimal places.
	/// </summary>
	static void MusicAt(float volume) { Assert.All(Music, m => Assert.Equal(volume, m.volume, 3)); }

	// Plays frame by frame until a clip of that name starts.
	static bool Until(string clip, float seconds) {
		// Steps in 0.02 s frames of game time and stops at the first frame whose sounds name the
		// clip.
		for (float t = 0; t < seconds; t += 0.02f) if (Do("wait 0.02").Contains(clip)) return true;
		return false;
	}

	[Fact]
	public void AVoiceWaitsItsTurnWhileTheRestIsDimmed() {
		TutorialTo(LevelManager.TutorialStep.Jump);
		// The jump starts the waves, and the Rio voice can take up to 200 s to come.
		Do("press Space");
		Assert.True(Until("Dansk_Rio", 200)); // wave 2 warns Rio and New York at once
		float rio = Time.time;
		Do("wait 1.2");
		// While a voice plays, the radio noise and Granny's own sound are silenced, and the music
		// drops from 0.8 to 0.4.
		Assert.Equal(0, Noise);
		Assert.Equal(0, Own);
		MusicAt(0.4f);
		Assert.True(Until("Dansk_NewYork", 3));
		// The New York voice starts only once the whole length of the Rio voice has passed.
		Assert.True(Time.time - rio >= Find<Localization>().GetVoice(Localization.Voice.Rio).length);
		Do("wait 3.2");
		Assert.Equal(1, Own);
		MusicAt(0.8f);
	}

	[Fact]
	public void RadioNoiseIsQuieterNearASoundscapeMarker() {
		StartPlaying();
		Do("wait 2");
		float far = Noise;
		Vector3 marker = Level.heklaVulcano.position;
		WalkTo(marker, 2);
		Do("wait 3");
		Assert.True(Noise < far);
		// The noise is her distance to the marker divided by 15, so at about 2 off it is near
		// 0.13.
		Assert.Equal(Vector3.Distance(Granny.transform.position, marker) / 15, Noise, 2);
	}

	[Fact]
	public void GrannyMumblesEvery25To30SecondsWhenAllIsQuiet() {
		// The waits of the usual start are left out, so the first mumble can be caught at the
		// moment play begins.
		Do("click 470 550", "press Mouse0");
		Assert.True(Until("randomSpeakSounds", 1)); // as soon as play starts
		float first = Time.time;
		Assert.True(Until("randomSpeakSounds", 31));
		Assert.InRange(Time.time - first, 25, 30);
	}

	[Fact]
	public void TurnDownVolumeLowersTheSoundscapeAndSilencesGrannyForThatLong() {
		StartPlaying();
		Do("wait 2");
		// Turning the volume down for 3 s leaves it down at 2.5 s and back up at 3.5 s.
		Find<SoundMaster>().TurnDownVolume(3);
		Do("wait 2.5");
		MusicAt(0.4f);
		Assert.Equal(0, Own);
		Do("wait 1");
		MusicAt(0.8f);
		Assert.Equal(1, Own);
	}

	// Mumbling leaves Granny's sources on, attacking mutes them and leaves the noise, a city attacked
	// near her mutes them; none dims the soundscape.
	[Fact]
	public void EachFlagMutesWhatItShould() {
		TutorialTo(LevelManager.TutorialStep.Jump);
		Assert.True(Until("randomSpeakSounds", 31));
		Assert.Equal(1, Own);
		// Holding the attack for 0.3 s is enough to mute her sources while the noise goes on.
		Do("wait 1.5", "hold Mouse0", "wait 0.3");
		Assert.Equal(0, Own);
		Assert.True(Noise > 0);
		MusicAt(0.8f);
		Do("release Mouse0", "wait 1");
		Assert.Equal(1, Own);
		// The jump and landing start the waves, and walking to London then finds it under attack.
		Do("press Space", "wait 3", "press Space", "wait 4");
		WalkTo(CityNamed("London").transform.position, 2);
		Do("wait 0.1");
		Assert.True(CityNamed("London").UnderAttack);
		Assert.Equal(0, Own);
		MusicAt(0.8f);
	}
}

public class TheMoon : Play {
	[Fact]
	public void HoldingLIMCrashesTheMoonOntoTheEarth() {
		StartPlaying();
		string heard = Do("hold L I M", "wait 6");
		Assert.Contains("Cityfaling4", heard);
		Assert.Contains("Screaming2", heard);
		Assert.True(Find<Moon>().transform.position.magnitude < Scene.EarthRadius + 3);
		GUIItem text = UnityEngine.GUI.shown.Last();
		// The last text drawn starts with "Alas" and is shorter than 40 characters.
		Assert.StartsWith("Alas", text.text);
		Assert.True(text.text.Length < 40);
		Vector3 at = Granny.transform.position;
		// After the crash, holding W no longer moves her.
		Do("release L I M", "hold W", "wait 6");
		Assert.EndsWith("alien invasion...", UnityEngine.GUI.shown.Last().text);
		// A white item covering the whole 960×600 screen is drawn.
		Assert.Contains(UnityEngine.GUI.shown, i => i.rect.width == 960 && i.rect.height == 600 && i.color == Color.white);
		Assert.DoesNotContain("progressBackground", Screen());
		Assert.True(Vector3.Distance(at, Granny.transform.position) < 0.01f);
		Assert.Empty(Player.errors);
	}
}

public class WorldMoves : Play {
	[Fact]
	public void CloudsMoonAndMothershipMoveAndThingsKeepToTheSurface() {
		Transform moon = Find<Moon>().transform, ship = Find<MotherShipMovement>().transform, mumbai = CityNamed("Mumbai").transform;
		// The ship is turned 90° off its course to show that it steers back towards Mumbai.
		ship.rotation = Quaternion.AngleAxis(90, ship.up) * ship.rotation; // turned away from its course
		// Track is the normal to the plane through the centre, the ship and Mumbai, so a dot
		// product near zero means the ship lies on the great circle between them.
		Vector3 moonWas = moon.position, track = Vector3.Cross(ship.position, mumbai.position).normalized;
		Do("wait 10");
		// After 10 s the cloud texture has moved 0.1, which is 0.01 a second.
		Assert.Equal(0.1f, Find<CloudSphere>().renderer.material.GetTextureOffset("_MainTex").x, 3);
		// The moon moves 50° in 10 s, 5° a second, at a distance of 80 from the centre.
		Assert.Equal(50, Vector3.Angle(moonWas, moon.position), 0);
		Assert.Equal(80, moon.position.magnitude, 1);
		Assert.True(Mathf.Abs(Vector3.Dot(ship.position.normalized, track)) < 0.01f); // straight for Mumbai
		Do("wait 1");
		// One second later the ship is over Mumbai, 20 above the surface.
		Assert.True(Vector3.Distance(ship.position.normalized * Scene.EarthRadius, mumbai.position) < 0.1f);
		Assert.Equal(Scene.EarthRadius + 20, ship.position.magnitude, 1);
		Transform compass = Find<Compass>().transform;
		// The compass stands with its up along the line from the centre and its forward towards
		// world up, projected onto its plane.
		Assert.True(Vector3.Angle(compass.up, compass.position) < 1);
		Assert.True(Vector3.Angle(compass.forward, Vector3.ProjectOnPlane(Vector3.up, compass.position)) < 1);
		// Every cut-scene object tagged GrannyCutScene sits on the surface.
		Assert.All(GameObject.FindGameObjectsWithTag("GrannyCutScene"), g => Assert.Equal(Scene.EarthRadius, g.transform.position.magnitude, 2));
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void WaterRingsSpreadAndVanish() {
		StartPlaying();
		// She faces a point with the pond's x and z, so walking towards it reaches water.
		Face(new Vector3(8, 49.5f, -2));
		Do("hold W");
		WaterRing ring = null;
		// Up to 1000 frames of 0.02 s give the ring 20 s of game time to appear.
		for (int i = 0; i < 1000 && ring == null; i++) { Do("wait 0.02"); ring = Find<WaterRing>(); }
		Assert.NotNull(ring);
		float scale = ring.transform.localScale.x;
		Do("release W", "wait 0.1");
		// The ring keeps growing after she stops, and it is gone within 3 s.
		Assert.True(ring.transform.localScale.x > scale);
		Do("wait 3");
		Assert.Null(Find<WaterRing>());
	}
}
