// Jobs 9-13 and 15: attack waves, a city attacked, saved and destroyed, the game HUD, the end and score.
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class Cities : Play {
	static City London { get { return CityNamed("London"); } }
	static GUIControl.GUITypes Gui { get { return Find<GUIControl>().activeGUI; } }
	/// <summary>
	/// Single throws unless exactly one shown GUI item's text ends in " mio.", so the saved-people
	/// counter must be on screen once whenever this is called.
	/// </summary>
	static string PeopleSaved() { return GUI.shown.Single(i => i.text != null && i.text.EndsWith(" mio.")).text; }
	/// <summary>
	/// Gives the items drawn at x = 488 in GUI.shown order: back to front by depth, and in drawing
	/// order within one depth, because OrderByDescending is stable.
	/// </summary>
	static string[] Medals() { return GUI.shown.Where(i => i.rect.x == 488).Select(i => i.texture).ToArray(); }
	/// <summary>
	/// Captures the text of the box on the line right after the one quoting name. A dot matches no
	/// newline, so that box must come next, and a row that is not found gives an empty string.
	/// </summary>
	static string Row(string name) { return Regex.Match(Screen(), "\"" + name + "\".*\n.*box \"(.*)\"").Groups[1].Value; }

	// The tutorial through the jump: wave 1 comes 5 s after she went up; she is down 7 s after.
	static void Jumped() { TutorialTo(LevelManager.TutorialStep.Water); }

	// Walks to the city and smashes its UFOs one by one with normal blows.
	static string SmashAll(City city) {
		string heard = WalkTo(city.transform.position, 5);
		// Always aims at the first UFO left in city.ufos. The loop ends once the list is empty or
		// after 100 tries, so a UFO that is never smashed cannot hang the test.
		for (int i = 0; i < 100 && city.ufos.Count > 0; i++) {
			Transform ufo = city.ufos[0].transform;
			heard += WalkTo(ufo.position, 3, 2);
			Face(ufo.position);
			heard += Do("hold Mouse0", "wait 0.2", "release Mouse0", "wait 0.7");
		}
		return heard;
	}

	// Smashes the city's UFOs where they are, as a blow would; Save sends them first.
	static void KillUfos(City city) { foreach (GameObject ufo in city.ufos.ToList()) ufo.GetComponent<UfoBehaviour>().MeleeKill(Vector3.up, true); }
	static void Save(City city) {
		city.SpawnUfos();
		Do("wait 0.1");
		KillUfos(city);
	}

	[Fact]
	public void AttackWavesComeFiveSecondsAfterTheJumpAndAfterEachOther() {
		TutorialTo(LevelManager.TutorialStep.Jump);
		City london = London;
		float small = london.transform.localScale.magnitude;
		// Nothing is heard from London for 4.8 s after the first Space, and the attack has begun
		// 1.5 s later, so the wave is due between 4.8 s and 6.3 s.
		Assert.DoesNotContain("Dansk_London", Do("press Space", "wait 3", "press Space", "wait 1.8"));
		Assert.False(london.UnderAttack);
		string heard = Do("wait 1.5");
		Assert.True(london.UnderAttack);
		Assert.Contains("Dansk_London", heard);
		Assert.Contains("box \"London\"", Screen());
		Assert.Empty(london.ufos);
		Do("wait 2");
		Assert.Equal(2, london.ufos.Count);
		Assert.True(london.transform.localScale.magnitude > 1.5f * small);
		// The London call is not repeated for 29.5 s, and then a numbered one (Dansk_London2 or 3)
		// comes within the next second.
		Assert.DoesNotContain("Dansk_London", Do("wait 29.5"));
		Assert.Matches("Dansk_London[23]", Do("wait 1"));
		// Nobody defends London, so this waits up to 30 s, in 300 steps of 0.1 s, for the attack
		// to end, and its health must then be zero.
		for (int i = 0; i < 300 && london.UnderAttack; i++) Do("wait 0.1");
		Assert.True(london.healthCurrent <= 0);
		// The next wave is checked on both sides of its start: it has not come 4.8 s after London
		// fell, but by 5.2 s Rio de Janeiro and New York are attacked together while Tokyo is not.
		Do("wait 4.8");
		Assert.False(CityNamed("Rio de Janeiro").UnderAttack);
		Do("wait 0.4");
		Assert.True(CityNamed("Rio de Janeiro").UnderAttack && CityNamed("New York").UnderAttack);
		Assert.False(CityNamed("Tokyo").UnderAttack);
		Assert.DoesNotContain("Dansk_London", Do("wait 40"));
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void AttackedCityIsLaseredAndAUfoPushesGrannyBack() {
		Jumped();
		City london = London;
		Do("wait 1.5");
		Transform ufo = london.ufos[0].transform;
		UfoBehaviour u = ufo.GetComponent<UfoBehaviour>();
		Assert.Equal(UfoBehaviour.UfoState.Descending, u.ufoState);
		UfoBehaviour fast = london.ufos[1].GetComponent<UfoBehaviour>();
		fast.descendSpeed = 50; // a unit a frame, five times the 0.2 window round its height
		// This is the UFO's distance from the world origin; it must drop by more than 30 while the
		// UFO comes down.
		float high = ufo.position.magnitude;
		string heard = WalkTo(london.transform.position, 7) + Do("wait 5");
		Assert.Equal(UfoBehaviour.UfoState.Attacking, u.ufoState);
		Assert.Equal(UfoBehaviour.UfoState.Attacking, fast.ufoState);
		Assert.True(ufo.position.magnitude < high - 30);
		Assert.True(london.healthCurrent < 10);
		Assert.Contains("shootAudio", heard);
		Assert.Contains("screamSound", heard);
		ParticleEmitter smoke = london.transform.Find("CitySmoke").GetComponent<ParticleEmitter>();
		Assert.True(smoke.emit && smoke.minEnergy > 0.5f && smoke.maxEnergy > 1);
		Transform marker = london.transform.Find("HUDdamage");
		Assert.Equal("cityHudDamageSmall", marker.renderer.material.name);
		// This stub's particleCount counts every particle ever emitted, so any Emit call on the
		// marker makes it positive.
		Assert.True(marker.particleEmitter.particleCount > 0);

		Vector3 c = london.transform.position, n = london.transform.up;
		// Turn waits half a second, and the UFO must stay within 0.2 of its radius meanwhile, so
		// it circles the city rather than closing in.
		float radius = Vector3.Distance(ufo.position, c), before = Turn(ufo, c, n);
		Assert.True(Mathf.Abs(Vector3.Distance(ufo.position, c) - radius) < 0.2f);
		for (int i = 0; i < 300 && u.ufoState == UfoBehaviour.UfoState.Attacking; i++) { Face(ufo.position); Do("hold W", "wait 0.1"); }
		// These are her place and facing when the UFO stops attacking. Half a second later she
		// must be more than 0.2 behind that place along that facing, which shows she was pushed
		// back.
		Vector3 at = Granny.transform.position, ahead = Granny.transform.forward;
		Do("wait 0.5", "release W");
		Assert.Equal(UfoBehaviour.UfoState.AvoidingGranny, u.ufoState);
		Assert.True(Vector3.Dot(Granny.transform.position - at, ahead) < -0.2f);
		// Opposite signs give a negative product, so after avoiding Granny the UFO circles the
		// other way.
		Assert.True(Turn(ufo, c, n) * before < 0);
	}

	// Which way the UFO goes round the city over half a second (the sign).
	static float Turn(Transform ufo, Vector3 c, Vector3 n) {
		// Crosses the offset from the centre before and after the wait and takes its part along n.
		// With n = (0, 1, 0), moving from (1, 0, 0) to (0, 0, 1) gives a cross of (0, -1, 0) and
		// so -1, and the reverse move gives +1.
		Vector3 a = ufo.position - c;
		Do("wait 0.5");
		return Vector3.Dot(Vector3.Cross(a, ufo.position - c), n);
	}

	[Fact]
	public void SavedCityPaysOutPeopleTicksItsBoxAndGrannyCheers() {
		Jumped();
		City london = London;
		string heard = SmashAll(london), seen = "";
		Assert.True(london.saved);
		for (int i = 0; i < 40; i++) {
			heard += Do("wait 0.1", "look");
			// Adds the counter's text only when it differs from the last text added. seen starts
			// empty, so a first "0 mio." reading is added too, and it is removed below.
			if (!seen.EndsWith(PeopleSaved())) seen += " " + PeopleSaved();
		}
		// About 8.9 million people are paid out as one 5 million step and then 1 million steps,
		// giving 5, 6, 7 and 8, and the part under a million is never shown.
		Assert.Equal("5 mio. 6 mio. 7 mio. 8 mio.", seen.Replace(" 0 mio.", "").Trim());
		Assert.Contains("[progressCheckOn] at (83,", Screen());
		Assert.DoesNotContain("\"London\"", Screen());
		Assert.Contains("Granny: Save City 2", heard);
		Assert.Contains("citySaved2Sounds", heard);
		Assert.Matches("Dansk_(Excellent|Nice job|Safe)", heard);
	}

	[Fact]
	public void DestroyedCityLeavesACraterACrossAndRetreatingUfos() {
		Jumped();
		City london = London;
		Vector3 home = london.transform.position;
		string heard = Do("wait 1.5");
		UfoBehaviour[] ufos = london.ufos.Select(u => u.GetComponent<UfoBehaviour>()).ToArray();
		// Waits up to 60 s for the undefended city's health to run out, then one more step so the
		// destruction is heard.
		for (int i = 0; i < 600 && london.healthCurrent > 0; i++) heard += Do("wait 0.1");
		heard += Do("wait 0.1");
		Assert.Contains("cityDestructionSound", heard);
		Assert.NotNull(GameObject.Find("CityExplosionPrefab"));
		Transform crater = Find<Crater>().transform;
		Assert.True(Vector3.Distance(crater.position, home) > 3);
		crater.GetComponent<Crater>().riseSpeed = 15; // 0.3 a frame, more than the 0.1 window round its place
		Assert.All(ufos, u => Assert.Equal(UfoBehaviour.UfoState.Retreating, u.ufoState));
		for (int i = 0; i < 40; i++) heard += Do("wait 0.1", "look");
		// With riseSpeed raised, the crater, which started more than 3 away, reaches the city's
		// old place to within 0.1 during the 4 s of looking and is then disabled, while the city
		// ends more than 3.9 away.
		Assert.True(Vector3.Distance(crater.position, home) < 0.1f);
		Assert.False(crater.GetComponent<Crater>().enabled);
		Assert.True(Vector3.Distance(london.transform.position, home) > 3.9f);
		Assert.Contains("[progressCheckOff] at (83,", Screen());
		Assert.DoesNotContain("\"London\"", Screen());
		Assert.Contains("Granny: Lose City", heard);
		Assert.Contains("cityLostSounds", heard);
		Assert.Matches("Dansk_(Not Good|Try again|Okay)", heard);
		Do("wait 8");
		Assert.All(ufos, u => Assert.True(u == null));
	}

	[Fact]
	public void GameHudShowsCommBarsProgressAndTutorial() {
		Jumped();
		Do("wait 1.5");
		string s = Screen();
		Assert.Contains("texture [cityPicture London] at (0,516", s);
		Assert.Contains("box \"London\" at (0,521 180x34) font cityNameTextFont", s);
		Assert.Contains("box \"Europa\" at (245,521 100x34) font regionTextFont", s);
		Assert.Contains("box \"8,9 mio. mennesker tilbage\" at (460,521 400x30) font cityNameTextFont", s);
		Assert.Contains("texture [Healthbar] at (370,524 548x22)", s);
		Assert.DoesNotContain("Rio", s);
		Assert.Contains("label \"2\" at (380,555", s);
		Assert.Contains("label \"0 mio.\" at (530,555", s);
		Assert.Equal(7, Regex.Matches(s, "progressCheckBlank").Count);
		Assert.Contains("texture [tutorialPicJump]", s);
		Assert.Contains("\"" + Find<Localization>().GetText(Localization.Text.TutorialJumpInSpace) + "\"", s);
		// Waits up to 60 s for London's health to reach 8 or less. The bar is then 548 × 8 / 10 =
		// 438.4 wide, printed as 438, and 8.9 × 0.8 = 7.12 matches the 7,1 million shown.
		for (int i = 0; i < 600 && London.healthCurrent > 8; i++) Do("wait 0.1");
		Assert.Contains("texture [Healthbar] at (370,524 438x22)", Screen());
		Assert.Contains("\"7,1 mio. mennesker tilbage\"", Screen());
	}

	[Fact]
	public void AllCitiesLostEndsOnTheScoreScreenWithTheLosingGranny() {
		Jumped();
		string heard = "";
		float fade = 0;
		// Plays on for up to 600 s until the score menu opens and keeps the highest alpha seen on
		// any full-screen item of 960 by 600. DefaultIfEmpty counts a frame without one as 0.
		for (int i = 0; i < 6000 && Gui != GUIControl.GUITypes.ScoreMenu; i++) {
			heard += Do("wait 0.1");
			fade = Mathf.Max(fade, GUI.shown.Where(g => g.rect.width == 960 && g.rect.height == 600).Select(g => g.color.a).DefaultIfEmpty().Max());
		}
		Assert.True(fade > 0.9f);
		heard += Do("wait 2.5");
		Assert.NotNull(GameObject.Find("GrannyEndLose"));
		Assert.Null(GameObject.Find("GrannyEndWin"));
		// Dots are thousands separators, and the leading 0 lets an empty row parse as 0. A value
		// from 1 up to just under the total shows the count still running, and 20 s later it
		// equals 59.600.000.
		int lost = int.Parse("0" + Row("Liv tabt").Replace(".", ""));
		Assert.InRange(lost, 1, 59599999);
		Assert.DoesNotContain("bigPoo", Screen());
		heard += Do("wait 20");
		Assert.Contains("loseSound", heard);
		Assert.Equal("59.600.000", Row("Liv tabt"));
		Assert.Equal("2", Row("UFOer smadret"));
		Assert.Equal("1", Row("Flest UFOer i et slag"));
		Assert.EndsWith("km", Row("Distance rejst"));
		// With 2 UFOs smashed and no more than 1 in a blow, the last two medals are score0 and
		// score1. The theory below moves these same two medals.
		Assert.Equal(new[] { "score0", "score0", "score0", "score1" }, Medals());
		Assert.Contains("[bigPoo]", Screen());
		// The first click at (650, 537) opens a page naming the game director and the second goes
		// back to the score. The click at (470, 550) then leads to the main menu.
		Do("click 650 537");
		Assert.Contains("Game director", Screen());
		Do("click 650 537");
		Assert.Contains("Liv tabt", Screen());
		Do("click 470 550", "wait 0.1");
		Assert.Equal(GUIControl.GUITypes.MainMenu, Gui);
		Assert.Contains("[frame]", Screen());
	}

	// Rules: the score's medals and big medal, damage and smoke, the payout of saved people, the wave timer.

	[Theory]
	[InlineData(19, 2, "score1", "score2", "bigPoo")]
	[InlineData(20, 3, "score2", "score3", "bigBronze")]
	[InlineData(20, 4, "score2", "score4", "bigSilver")]
	public void NoCityLostWinsAndTheMedalsFollowTheSteps(int smashed, int oneBlow, string ufoMedal, string blowMedal, string big) {
		StartPlaying();
		ScoreHUD score = Find<ScoreHUD>();
		// Sets the counts directly. Going from 19 to 20 UFOs is the step from score1 to score2,
		// and the medal for the most in one blow goes from score2 at 2 up to score4 at 4.
		for (int i = 0; i < smashed; i++) score.AddUFOSmashed();
		score.AddMultiKillCounter(oneBlow);
		foreach (City city in Object.FindObjectsOfType(typeof(City))) Save(city);
		string heard = Do("wait 40");
		Assert.NotNull(GameObject.Find("GrannyEndWin"));
		Assert.Contains("Dansk_Great defender_Cut", heard);
		Assert.DoesNotContain("loseSound", heard);
		Assert.Equal(new[] { "score1", "score3", ufoMedal, blowMedal }, Medals());
		Assert.Contains("[" + big + "]", Screen());
	}

	[Fact]
	public void DamageLowersHealthAndThickensTheSmoke() {
		City city = London;
		ParticleEmitter smoke = city.transform.Find("CitySmoke").GetComponent<ParticleEmitter>();
		Renderer marker = city.transform.Find("HUDdamage").renderer;
		city.dealDamage(1);
		Assert.Contains("screamSound", Do("wait 0.02"));
		Assert.Equal(9, city.healthCurrent);
		Assert.True(smoke.emit);
		// Energies grow by 0.15 and 0.3 for each point of health lost. minEnergy is 0.5 + 0.15 × 1
		// = 0.65 at 9, 0.95 at 7 and 2 at 0, and maxEnergy is twice minEnergy in each case.
		Assert.Equal(0.65f, smoke.minEnergy, 3);
		Assert.Equal(1.3f, smoke.maxEnergy, 3);
		Assert.Equal("cityHudDamageSmall", marker.material.name);
		city.dealDamage(2);
		Assert.DoesNotContain("screamSound", Do("wait 0.02"));
		Assert.Equal(7, city.healthCurrent);
		Assert.Equal(0.95f, smoke.minEnergy, 3);
		Assert.Equal(1.9f, smoke.maxEnergy, 3);
		Assert.Equal("cityHudDamageLarge", marker.material.name);
		city.dealDamage(7);
		// The 7 points take the health from 7 to 0, and the extra point leaves it at 0, not below.
		city.dealDamage(1);
		Assert.Equal(0, city.healthCurrent);
		Assert.Equal(2f, smoke.minEnergy, 3);
		Assert.Equal(4f, smoke.maxEnergy, 3);
	}

	[Theory]
	[InlineData(5000000, "5")]
	[InlineData(4999999, "1 2 3 4")]
	[InlineData(10999999, "5 10")]
	[InlineData(999999, "")]
	public void SavedPeopleArePaidOutInStepsOfFiveAndOneMillion(int people, string steps) {
		StartPlaying();
		City city = CityNamed("Rio de Janeiro");
		city.populationCurrent = people;
		Save(city);
		string seen = "";
		for (int i = 0; i < 60; i++) {
			Do("wait 0.1");
			string n = PeopleSaved().Replace(" mio.", "");
			// Collects each new nonzero reading over 6 s. 10999999 pays one 5 million step to 5
			// and another to 10 and leaves 999999 unpaid, while 4999999 is paid one million at a
			// time up to 4.
			if (n != "0" && !seen.EndsWith(" " + n)) seen += " " + n;
		}
		Assert.Equal(steps, seen.Trim());
	}

	[Fact]
	public void WaveEndsOnlyWhenAllItsCitiesAreDone() {
		StartPlaying();
		Do("wait 20");
		Assert.DoesNotContain(Object.FindObjectsOfType(typeof(City)), c => ((City)c).UnderAttack);
		// No city is attacked in the first 20 s; the waves begin only after Level.startSpawning is
		// set.
		Level.startSpawning = true;
		Do("wait 8.5");
		KillUfos(London);
		Assert.False(London.UnderAttack);
		Do("wait 8.5");
		City rio = CityNamed("Rio de Janeiro"), tokyo = CityNamed("Tokyo");
		KillUfos(rio);
		// Rio de Janeiro is saved but New York is still attacked, and Tokyo is still not attacked
		// 15 s later, so the next wave waits for New York.
		Assert.True(CityNamed("New York").UnderAttack);
		Do("wait 15");
		Assert.False(tokyo.UnderAttack);
		KillUfos(CityNamed("New York"));
		Do("wait 4.8");
		// Once New York is saved, the next wave has not come 4.8 s later but has come by 8.4 s,
		// and Tokyo gets two Normal UFOs and one Tank.
		Assert.False(tokyo.UnderAttack);
		Do("wait 3.6");
		Assert.True(tokyo.UnderAttack && CityNamed("Sydney").UnderAttack);
		Assert.Equal(new[] { "Normal", "Normal", "Tank" }, tokyo.ufos.Select(u => u.GetComponent<UfoBehaviour>().ufoType.ToString()));

		// Speedo saucers too spread between the least and the most radius (2 to 6), with no others.
		City mumbai = CityNamed("Mumbai");
		mumbai.normalUfos = 0;
		mumbai.speedoUfos = 2;
		mumbai.SpawnUfos();
		// ProjectOnPlane drops the part of each offset along the city's up axis, which leaves the
		// distance across its ground. Rounded, these are 4 and 6, in the order of city.ufos.
		Assert.Equal(new[] { 4f, 6f }, mumbai.ufos.Select(u => Mathf.Round(Vector3.ProjectOnPlane(u.transform.position - mumbai.transform.position, mumbai.transform.up).magnitude)));
	}
}
