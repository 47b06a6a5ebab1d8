// Level 0, built in code as Unity's scene and assets would hold it (shared/SCENE.md), with blank
// placeholder art named after its field. Granny starts near the north pole of the Earth; the
// barrier rings her start area, with Hekla, the rolling pin, the chair and a pond inside it, London
// a short walk outside, the other cities farther off on land in a chain round the pole, and a sea in
// the south.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Build, which Host installs as level 0, makes every object of the level in one pass, in an order
/// where each thing exists before whatever refers to it: the prefabs first, then the places, the
/// master control that is given both, and then the Earth, Granny, the intro, the cities and the
/// sky. Add is the usual way in. It runs a setter lambda for the values the level needs, then lets
/// Placeholders fill whatever art fields are still empty. Ground, LatLon and OnGround put points
/// and objects on the sphere of EarthRadius, and TerrainMap paints the terrain around the pond.
/// </summary>
public static class Scene {
	/// <summary>
	/// The radius of the Earth's sphere collider and of every ground point; Host gives heights as
	/// the distance from the origin minus this.
	/// </summary>
	public const float EarthRadius = 49.5f;
	/// <summary>
	/// Its magnitude is about 49.554, so Granny starts about 0.05 above the ground; the barrier's
	/// ring and London are laid out around its x and z.
	/// </summary>
	public static readonly Vector3 Start = new Vector3(2.251398f, 49.50214f, 0.2366314f);
	/// <summary>
	/// The centre of the water that TerrainMap paints.
	/// </summary>
	static readonly Vector3 pond = Ground(8, -2);
	/// <summary>
	/// barrierRadius is an x/z offset around Start; shallowRadius and deepRadius are arc lengths
	/// along the surface from the pond.
	/// </summary>
	const float barrierRadius = 12f, shallowRadius = 2.5f, deepRadius = 1.2f;

	// A point on the ground (or above it), by its offset in x and z from the north pole.
	public static Vector3 Ground(float x, float z, float height = 0) { return new Vector3(x, EarthRadius, z).normalized * (EarthRadius + height); }

	// A point by latitude and longitude in degrees, as the Earth collider's spherical mapping has them.
	static Vector3 LatLon(float lat, float lon, float height = 0) {
		lat *= Mathf.Deg2Rad; lon *= Mathf.Deg2Rad;
		// Latitude 90 is +y, the pole, and latitude 0 with longitude 0 is +z. For example,
		// LatLon(50, 40) is about (0.41, 0.77, 0.49) × 49.5, where Rio stands.
		return new Vector3(Mathf.Cos(lat) * Mathf.Sin(lon), Mathf.Sin(lat), Mathf.Cos(lat) * Mathf.Cos(lon)) * (EarthRadius + height);
	}

	/// <summary>
	/// Setting the parent first and then zeroing the local pose puts a new child exactly on its
	/// parent until it is moved.
	/// </summary>
	static GameObject Obj(string name, Transform parent = null, string tag = "Untagged") {
		var go = new GameObject(name) { tag = tag };
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		return go;
	}

	/// <summary>
	/// The rotation turns the object's up to the outward normal, so it stands upright on the sphere
	/// at that point.
	/// </summary>
	static GameObject OnGround(string name, Vector3 at, string tag = "Untagged") {
		GameObject go = Obj(name, null, tag);
		go.transform.position = at;
		go.transform.rotation = Quaternion.FromToRotation(Vector3.up, at.normalized);
		return go;
	}

	/// <summary>
	/// The setter runs before Placeholders, so any field it fills is kept and only the empty ones
	/// get blanks.
	/// </summary>
	static T Add<T>(GameObject go, Action<T> set = null) where T : Component {
		T c = go.AddComponent<T>();
		set?.Invoke(c);
		return Placeholders(c);
	}

	static AudioClip Clip(string name, float length = 1f) { return new AudioClip(name, length); }
	static Material Mat(string name) { return new Material { name = name }; }

	// Fills each empty field of placeholder art (textures, clips, fonts, materials and their lists)
	// with blank ones named after the field.
	static T Placeholders<T>(T c) where T : Component {
		// Only public instance fields are visited, so private fields and properties are left as
		// they are.
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
			// e is the element type of an array, the first type argument of a generic type such as
			// a List, and otherwise the field's own type.
			Type t = f.FieldType, e = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : t;
			Func<string, UnityEngine.Object> make = e == typeof(Texture2D) ? n => new Texture2D(1, 1) { name = n }
				: e == typeof(AudioClip) ? n => Clip(n) : e == typeof(Font) ? n => new Font { name = n }
				: e == typeof(Material) ? n => Mat(n) : (Func<string, UnityEngine.Object>)null;
			object value = f.GetValue(c);
			// A field is skipped when it holds no art type, or when it already holds something
			// other than an empty array or an empty list.
			if (make == null || value != null && !(value is Array a && a.Length == 0) && !(value is System.Collections.IList l && l.Count == 0)) continue;
			// A single field gets one blank named after it, so a Texture2D field icon gets a
			// texture named icon.
			if (t == e) { f.SetValue(c, make(f.Name)); continue; }
			// A collection gets three blanks named after the field plus 1 to 3, so a clips field
			// gets clips1, clips2 and clips3.
			var items = Enumerable.Range(1, 3).Select(i => make(f.Name + i)).ToList();
			if (t.IsArray) {
				Array arr = Array.CreateInstance(e, 3);
				for (int i = 0; i < 3; i++) arr.SetValue(items[i], i);
				f.SetValue(c, arr);
			} else {
				// The list is made with the field type's parameterless constructor and replaces
				// the empty or null one.
				var list = (System.Collections.IList)Activator.CreateInstance(t);
				foreach (var item in items) list.Add(item);
				f.SetValue(c, list);
			}
		}
		return c;
	}

	/// <summary>
	/// No default clip is set here, so nothing plays on its own at Awake unless the caller sets
	/// clip, as the win and lose endings do.
	/// </summary>
	static Animation Anim(GameObject go, params (string name, float length, WrapMode wrap, (float time, string fn)[] events)[] clips) {
		Animation anim = go.AddComponent<Animation>();
		foreach (var c in clips) {
			var clip = new AnimationClip { name = c.name, length = c.length, wrapMode = c.wrap };
			foreach (var e in c.events) clip.AddEvent(new AnimationEvent { time = e.time, functionName = e.fn });
			anim.AddClip(clip, c.name);
		}
		return anim;
	}

	/// <summary>
	/// Ev() gives an empty array, which leaves a clip with no events.
	/// </summary>
	static (float, string)[] Ev(params (float, string)[] events) { return events; }

	static ParticleEmitter Emitter(string name, Transform parent) { return Obj(name, parent).AddComponent<ParticleEmitter>(); }

	static GameObject Prefab(GameObject go) { return Player.MakePrefab(go); }

	/// <summary>
	/// All three UFO types are built from the same parts and differ only in ufoType. The Laser line
	/// starts disabled, and the Saucer holds the Idle, Hit and two Death clips.
	/// </summary>
	static GameObject Ufo(string name, UfoBehaviour.UFOType type) {
		GameObject ufo = Obj(name, null, "UFO");
		Add<UfoBehaviour>(ufo, u => u.ufoType = type);
		Add<UFOAudio>(ufo, a => a.hoverloopVolume = new[] { 0.5f, 0.5f, 0.5f });
		Add<SphereCollider>(ufo, s => { s.isTrigger = true; s.radius = 0.9f; });
		Obj("Laser", ufo.transform).AddComponent<LineRenderer>().enabled = false;
		Anim(Obj("Saucer", ufo.transform), ("Idle", 2, WrapMode.Loop, Ev()), ("Hit", 0.5f, WrapMode.Once, Ev()),
			("Death1", 1, WrapMode.Once, Ev()), ("Death2", 1, WrapMode.Once, Ev()));
		GameObject smash = Obj("HUDsmash", ufo.transform);
		smash.AddComponent<ParticleRenderer>();
		smash.AddComponent<ParticleEmitter>();
		foreach (string part in new[] { "Explosion", "Smoke", "TinyExplosion" }) Emitter(part, ufo.transform);
		return Prefab(ufo);
	}

	static Texture2D TerrainMap() {
		const int width = 360, height = 180;
		var map = new Texture2D(width, height) { name = "terrainMap" };
		for (int px = 0; px < width; px++) {
			float lon = ((((px - 1362) % width + width) % width + 0.5f) / width - 0.5f) * 360f;
			for (int py = 0; py < height; py++) {
				float lat = ((py + 0.5f) / height - 0.5f) * 180f;
				Vector3 at = LatLon(lat, lon);
				float fromPond = Vector3.Angle(at, pond) * Mathf.Deg2Rad * EarthRadius;
				map.SetPixel(px, py, fromPond < deepRadius || lat < -35 ? Color.blue : fromPond < shallowRadius ? Color.green : Color.red);
			}
		}
		return map;
	}

	// London a short walk from the start; the others far off, each wave's cities near each other
	// and near the wave before, with the health that lets Granny walk there in time.
	static readonly (string name, float lat, float lon, int population, int health, int wave, int tanks, Localization.Text title, Localization.Text region, Localization.Voice[] voices)[] cityList = {
		("London", 0, 0, 8900000, 10, 1, 0, Localization.Text.NameLondon, Localization.Text.RegionEurope, new[] { Localization.Voice.London, Localization.Voice.London2, Localization.Voice.London3 }),
		("Rio de Janeiro", 50, 40, 6300000, 30, 2, 0, Localization.Text.NameRio, Localization.Text.RegionSouthAmerica, new[] { Localization.Voice.Rio, Localization.Voice.Rio2 }),
		("New York", 50, 75, 8400000, 30, 2, 0, Localization.Text.NameNew_York, Localization.Text.RegionNorthAmerica, new[] { Localization.Voice.NewYork, Localization.Voice.America }),
		("Tokyo", 50, 110, 13900000, 30, 3, 1, Localization.Text.NameTokyo, Localization.Text.RegionAsia, new[] { Localization.Voice.Tokyo, Localization.Voice.Tokyo2 }),
		("Sydney", 50, 145, 5300000, 30, 3, 0, Localization.Text.NameSidney, Localization.Text.RegionOceania, new[] { Localization.Voice.Sydney, Localization.Voice.Sydney2, Localization.Voice.Australia }),
		("Mumbai", 50, 180, 12400000, 30, 4, 0, Localization.Text.NameMumbay, Localization.Text.RegionIndia, new[] { Localization.Voice.Mumbai, Localization.Voice.Mumbai2 }),
		("Johannesburg", 50, 215, 4400000, 30, 4, 0, Localization.Text.NameJohannesburg, Localization.Text.RegionAfrica, new[] { Localization.Voice.Johannesburg, Localization.Voice.Johannesburg2 }),
	};

	public static void Build() {
		GameObject master = Obj("MASTER CONTROL");
		GameObject earth = Obj("Earth", null, "Earth");
		GameObject granny = Obj("Granny", null, "Granny");

		// Prefabs
		GameObject normalUfo = Ufo("NormalUFO", UfoBehaviour.UFOType.Normal), tankUfo = Ufo("TankUFO", UfoBehaviour.UFOType.Tank);
		GameObject speedoUfo = Ufo("SpeedoUFO", UfoBehaviour.UFOType.Speedy);
		GameObject crater = Obj("Crater");
		Add<Crater>(crater);
		// The return value is unused; the cities get this same crater object as craterPrefab.
		Prefab(crater);
		GameObject explosion = Prefab(Emitter("CityExplosionPrefab", null).gameObject), dust = Prefab(Emitter("Dust", null).gameObject);
		GameObject waterRing = Obj("WaterRing");
		Add<WaterRing>(waterRing);
		Prefab(waterRing);
		GameObject barrier = Obj("Barrier");
		barrier.transform.position = new Vector3(4.8016f, 42.50809f, -2.855132f);
		barrier.transform.rotation = Quaternion.Euler(new Vector3(0, 11.6f, 353.8f));
		// It has to stay disabled here, because once it starts it destroys the barrier.
		barrier.AddComponent<Barrier>().enabled = false;
		// There are 38 walls, one every 9.47°. Neighbours are 2·12·sin(π/38) ≈ 1.98 apart, which
		// is less than a wall's 2.4 diameter, so the ring has no gaps.
		for (int i = 0; i < 38; i++) {
			float angle = i * 2 * Mathf.PI / 38;
			GameObject wall = Obj("Wall", barrier.transform);
			// Each wall is placed by world position, so the ring centres on Start whatever the
			// barrier's own pose is.
			wall.transform.position = Ground(Start.x + barrierRadius * Mathf.Cos(angle), Start.z + barrierRadius * Mathf.Sin(angle), 0.5f);
			wall.AddComponent<SphereCollider>().radius = 1.2f;
		}
		Prefab(barrier);
		GameObject win = Obj("GrannyEndWin"), lose = Obj("GrannyEndLose");
		win.AddComponent<AudioSource>();
		Add<PerfectWinAnimationEvents>(win);
		// Making Win the default clip lets the Animation play it as soon as it wakes. Its event at
		// 1 s calls PlayWinSound.
		Anim(win, ("Win", 3, WrapMode.Once, Ev((1, "PlayWinSound")))).clip = win.animation["Win"].clip;
		lose.AddComponent<AudioSource>();
		Add<LoseGranimationEvents>(lose);
		// The lose ending works the same way, with playLoseSound at 1 s.
		Anim(lose, ("Lose", 3, WrapMode.Once, Ev((1, "playLoseSound")))).clip = lose.animation["Lose"].clip;
		Prefab(win);
		Prefab(lose);

		// Places
		GameObject hekla = OnGround("Hekla", Ground(-4, 5));
		// This is the same spot as GrannyIntro.
		GameObject chair = OnGround("RockingChair", Ground(0, -3));
		Anim(Obj("CHAIR", chair.transform), ("rocking", 1.5f, WrapMode.Loop, Ev()));
		GameObject pickup = OnGround("WeaponPickup", Ground(-2.5f, 4, 1));
		Add<WeaponPickup>(pickup, w => w.Variation = 0.3f);
		Add<SphereCollider>(pickup, s => { s.isTrigger = true; s.radius = 0.8f; });
		Add<SphereCollider>(OnGround("RadioTrigger", Ground(-1, -8), "RadioTrigger"), s => { s.isTrigger = true; s.radius = 1.5f; });
		// 60 above the pole.
		GameObject spawn = OnGround("EndgameSpawn", Ground(0, 0, 60));

		// Master control
		Add<LevelManager>(master, l => {
			l.normalUfoPrefab = normalUfo; l.tankUfoPrefab = tankUfo;
			l.heklaVulcano = hekla.transform; l.chair = chair.transform;
			l.tutorialWaterTime = 5;
			l.endgameSpawnPosition = new[] { spawn.transform };
			l.grannyEndWin = win; l.grannyEndLose = lose;
		});
		// SpawnUFO gets the speedy prefab as well, while LevelManager gets only the normal and
		// tank ones.
		Add<SpawnUFO>(master, s => { s.normalUfoPrefab = normalUfo; s.tankUfoPrefab = tankUfo; s.speedoUfoPrefab = speedoUfo; });
		Add<GameHUD>(master, h => {
			h.moveSpeed = 600; h.acceleration = 200;
			// These eight materials are set here, so Placeholders leaves the field alone instead
			// of making its usual three.
			h.ufoHudCombos = Enumerable.Range(1, 8).Select(i => Mat("ufoHudCombo" + i)).ToArray();
			// The rectangles are in the 960×600 screen. Their row at y 555 with height 40 ends at
			// 595, inside the bottom edge.
			h.progressUFO = new Rect(330, 555, 40, 40); h.progressUFOText = new Rect(380, 555, 60, 40);
			h.progressPeople = new Rect(480, 555, 40, 40); h.progressPeopleText = new Rect(530, 555, 120, 40);
			h.progressCities = new Rect(20, 555, 40, 40); h.progressCityCheckmarkOffset = 30;
		});
		Add<SoundMaster>(master);
		Add<Localization>(master);
		Add<InputControl>(master);
		Add<GUIControl>(master);
		Add<MenuHUD>(master);
		Add<PauseHUD>(master);
		// Six bar textures are set here, so Placeholders does not make its three.
		Add<ScoreHUD>(master, s => s.scorebarTextures = Enumerable.Range(1, 6).Select(i => new Texture2D(1, 1) { name = "scorebarTexture" + i }).ToArray());

		// The Earth: its terrain map on the first material, the region names on the second
		earth.AddComponent<SphereCollider>().radius = EarthRadius;
		GameObject model = Obj("EarthModel", earth.transform);
		Material terrain = Mat("terrain");
		terrain.mainTexture = TerrainMap();
		model.AddComponent<MeshRenderer>().materials = new[] { terrain, Mat("regionNames") };
		// The menu's Earth model is the child that carries both materials.
		master.GetComponent<MenuHUD>().earthModel = model;

		// Two layers of 30 s each loop at volume 0.8.
		GameObject music = Obj("Music", null, "Music");
		foreach (string layer in new[] { "soundscapeWind", "soundscapeBirds" }) {
			AudioSource source = Obj(layer, music.transform).AddComponent<AudioSource>();
			source.clip = Clip(layer, 30);
			source.loop = true;
			source.volume = 0.8f;
		}
		// The markers stand at Hekla's spot, at London's spot and at Tokyo's LatLon(50, 110).
		foreach (Vector3 at in new[] { Ground(-4, 5), Ground(Start.x, 17), LatLon(50, 110) }) OnGround("SoundScapeMarker", at, "SoundScapeMarker");

		// Granny, her animated model and her camera
		granny.transform.position = Start;
		Add<GrannyBehaviour>(granny);
		// Noise is a 30 s clip at full relative volume.
		Add<NoiseHandler>(granny, n => { n.noise = Clip("noise", 30); n.relativeVolume = 1; });
		// Her radius is also how far beyond each step she looks for walls.
		Add<CapsuleCollider>(granny, c => { c.radius = 1.2f; c.height = 2.4f; c.center = new Vector3(0, 1.1f, 0); });
		granny.AddComponent<AudioSource>();
		granny.AddComponent<AudioListener>();
		// Ani_Else holds the animations, so their events call methods on the scripts of this
		// object; that is why GranimationEvents goes here rather than on Granny.
		GameObject else_ = Obj("Ani_Else", granny.transform);
		// No default clip is set, so Granny's model stays still until something plays a clip.
		// Normal Walk loops every 0.5 s, with steps at 0.1 and 0.35 and the cane at 0.25.
		Anim(else_,
			("Idle Anim", 2, WrapMode.Loop, Ev()), ("Turn Left", 1, WrapMode.Loop, Ev()), ("Turn Right", 1, WrapMode.Loop, Ev()),
			("map_jump_cycle", 1, WrapMode.Loop, Ev()), ("Idle Fidget", 2, WrapMode.Once, Ev((2, "IdleFidgetEnd"))),
			("Normal Walk", 0.5f, WrapMode.Loop, Ev((0.1f, "FootStepLeft"), (0.25f, "CaneStep"), (0.35f, "FootStepRight"))),
			("Water Walk", 2, WrapMode.Loop, Ev((0.2f, "WaterFootStepLeft"), (1, "WaterCaneStep"), (1.2f, "WaterFootStepRight"))),
			("Attack Prep", 0.5f, WrapMode.Once, Ev((0.05f, "AttackSpeakSound"), (0.3f, "AttackCharge"))),
			("Charge Loop", 0.5f, WrapMode.Loop, Ev((0.25f, "AttackCharge"))),
			("Normal Attack", 0.6f, WrapMode.Once, Ev((0.3f, "AttackHit"), (0.6f, "AttackEnd"))),
			("Strong Attack", 0.8f, WrapMode.Once, Ev((0.3f, "StrongHitLeft"), (0.5f, "StrongHitRight"), (0.8f, "AttackEnd"))),
			("map_jump_sneeze", 1, WrapMode.Once, Ev((0.1f, "PlaySneezeSound"), (0.6f, "StartJump"), (1, "PlayJumpCycle"))),
			("map_jump_landing_loop", 1, WrapMode.Loop, Ev((0.1f, "FadeOutJumpCycleSound"))),
			("map_jump_landing", 1, WrapMode.Once, Ev((0.9f, "Landed"))),
			("Save City 2", 2, WrapMode.Once, Ev((0.3f, "PlayCitySaved2Sounds"), (1.8f, "CityEndAnimationOver"))),
			("Lose City", 2, WrapMode.Once, Ev((0.3f, "PlayCityLostSounds"), (1.8f, "CityEndAnimationOver"))));
		// It goes on the same object as the Animation, so the clip events above reach it.
		Add<GranimationEvents>(else_, g => {
			g.dustParticlePrefab = dust; g.waterParticle = waterRing;
			g.positiveFeedback = new[] { Localization.Voice.Excellent, Localization.Voice.NiceJob, Localization.Voice.Safe };
			g.negativeFeedback = new[] { Localization.Voice.NotGood, Localization.Voice.TryAgain, Localization.Voice.Okey };
			// The chained assignments set every one of these volumes to 1.
			g.jumpVolume = g.waterStepSoundVolume = g.shallowWaterStepSoundVolume = g.groundStepSoundVolume = 1;
			g.caneGroundVolume = g.caneWaterVolume = g.chargeVolume = g.attackVolume = 1;
		});
		// Each bone is given only a name and an offset: the left foot at −0.2 and the right at
		// +0.2 in x, the left wrist at (−0.4, 1, 0.3), and a mesh renderer under the right hand.
		Transform rig = Obj("Rig_GRP", else_.transform).transform, main = Obj("Main_Ctrl", rig).transform;
		Obj("L_RV_Heel_JNT", Obj("L_Foot_CTRL", main).transform).transform.localPosition = new Vector3(-0.2f, 0, 0);
		Obj("L_RV_Heel_JNT1", Obj("R_Foot_CTRL", main).transform).transform.localPosition = new Vector3(0.2f, 0, 0);
		Obj("L_Wrist_CTRL", Obj("L_Hand_IK_CTRL", main).transform).transform.localPosition = new Vector3(-0.4f, 1, 0.3f);
		Obj("kagerulle_GEO", Obj("R_wrist_CTRL", Obj("R_Hand_IK_CTRL", main).transform).transform).AddComponent<MeshRenderer>();
		// The camera is a child of Granny, 3 up and 5 behind, pitched 40° down.
		GameObject camera = Obj("Main Camera", granny.transform);
		camera.transform.localPosition = new Vector3(0, 3, -5);
		camera.transform.localRotation = Quaternion.Euler(40, 0, 0);
		Add<CameraControl>(camera);
		Add<CameraFade>(camera);

		// The intro: Granny in her rocking chair, which becomes the game's chair when play starts
		GameObject intro = OnGround("GrannyIntro", Ground(0, -3));
		// The intro is given the barrier prefab.
		Add<GrannyIntro>(intro, g => g.barrier = barrier);
		GameObject introCamera = Obj("Camera", intro.transform);
		introCamera.transform.localPosition = new Vector3(0, 3, -6);
		// Host's look finds this object by exactly this name.
		GameObject introElse = Obj("IntroElse@intro_movie", intro.transform);
		// Intro Movie plays once over 8 s, with events at 1, 2 and 8 s; Intro Idle loops every 3
		// s.
		Anim(introElse, ("Intro Idle", 3, WrapMode.Loop, Ev()),
			("Intro Movie", 8, WrapMode.Once, Ev((1, "PlayGetOutOfChairSound"), (2, "PushChairBack"), (8, "ReadyToPlay"))));
		// This sits on the same object as its Animation, so the intro's events reach it.
		Add<IntroGranimationEvents>(introElse);
		introElse.AddComponent<AudioSource>();
		Obj("RIG_rocking_chair_thn_006:rocking_chair_geo", introElse.transform).transform.localPosition = new Vector3(0, 0, -0.5f);

		// The cities
		foreach (var c in cityList) {
			// London ignores its table's latitude and longitude and stands at z 17 from the pole,
			// about 16 from Start along the ground, outside the barrier's ring of 12.
			GameObject city = OnGround(c.name, c.name == "London" ? Ground(Start.x, 17) : LatLon(c.lat, c.lon), "City");
			Add<City>(city, x => {
				x.populationMax = c.population; x.healthMax = c.health; x.attackWave = c.wave; x.tankUfos = c.tanks;
				x.warningDelay = 1; x.attackDelay = 3;
				x.audioMessages = c.voices; x.cityName = c.title; x.regionName = c.region;
				// The Name prefix is dropped, so NameLondon gives London and NameNew_York gives
				// New_York. Enum.Parse throws if Text has no member of that name.
				x.textMessage = (Localization.Text)Enum.Parse(typeof(Localization.Text), c.title.ToString().Substring(4));
				x.craterPrefab = crater; x.particleExplosion = explosion;
				x.smokeMinEnergyInterval = new Vector2(0.5f, 2); x.smokeMaxEnergyInterval = new Vector2(1, 4);
				// Each city gets its own blank picture named after it.
				x.cityPicture = new Texture2D(1, 1) { name = "cityPicture " + c.name };
			});
			city.AddComponent<AudioSource>();
			GameObject hud = Obj("HUDdamage", city.transform);
			hud.AddComponent<ParticleRenderer>();
			hud.AddComponent<ParticleEmitter>();
			Emitter("CitySmoke", city.transform);
			Emitter("CityExplosion", city.transform);
		}

		// The sky and the things that move by themselves
		GameObject orbit = Obj("MoonOrbit");
		// The orbit starts 80 out along x, the same as its radius.
		orbit.transform.position = new Vector3(80, 0, 0);
		Add<RotateAroundEarth>(orbit, r => { r.speed = 5; r.radius = 80; });
		// Add returns the collider. Moon is added directly, so Placeholders never fills its
		// fields.
		Add<SphereCollider>(Obj("Moon", orbit.transform), s => s.radius = 3).gameObject.AddComponent<Moon>();
		// As with the Moon, the MeshRenderer bypasses Add; only CloudSphere gets the setter and
		// Placeholders.
		Add<CloudSphere>(Obj("Clouds"), c => c.uvAnimationRate = new Vector2(0.01f, 0)).gameObject.AddComponent<MeshRenderer>();
		// The mothership stands 20 up at latitude 10, longitude 40.
		GameObject mothership = OnGround("MotherShip", LatLon(10, 40, 20));
		// This relies on the city loop having run first, since GameObject.Find gives null when
		// there is no Mumbai yet.
		Add<MotherShipMovement>(mothership, m => m.targetCity = GameObject.Find("Mumbai").transform);
		// The compass stands 3 up near the start and is given the Earth's transform.
		Add<Compass>(OnGround("Compass", Ground(3, 2, 3)), c => c.earth = earth.transform);
		// Two cut-scene props stand 2 up, both tagged GrannyCutScene.
		foreach (Vector3 at in new[] { Ground(-2, -4, 2), Ground(5, 5, 2) }) Add<AlignToSurface>(OnGround("CutSceneProp", at, "GrannyCutScene"));
	}
}
