/*
 * Plays the main menu and the intro by clicking at fixed points of the 960×600 screen: Start at
 * 470,550, the language button at 290,550 and the sound button at 630,550. Each test begins at a
 * new menu, because the Play constructor restarts the game. The tests check that the buttons
 * switch language and sound, that the intro can be watched through or skipped into the same
 * playing state, and that pausing through Escape or loss of focus stops play until a click resumes
 * it, while the menu itself ignores these inputs.
 */
using UnityEngine;
using Xunit;

public class Menu : Play {
	static GUIControl.GUITypes Active { get { return Find<GUIControl>().activeGUI; } }
	static Animation Chair { get { return GameObject.Find("RockingChair").transform.Find("CHAIR").animation; } }
	/// <summary>
	/// The region map is the texture on the second material of the earth model.
	/// </summary>
	static string RegionMap { get { return Find<MenuHUD>().earthModel.renderer.materials[1].mainTexture.name; } }

	[Fact]
	public void StartButtonStartsTheIntroAndAClickBesideDoesNothing() {
		Do("wait 0.1");
		string menu = Screen();
		// Clicks just beside the Start button make no sound and change nothing on the screen.
		Assert.Equal("", Do("click 347 550", "click 470 505", "click 700 550", "click 200 550", "wait 0.5"));
		Assert.Equal(menu, Screen());
		Assert.Equal(GUIControl.GUITypes.MainMenu, Active);
		string heard = Do("click 470 550", "wait 0.5");
		Assert.Contains("Dansk_Intro", heard);
		Assert.Contains("Brug venstre musetast til at skippe introen.", Screen());
		Assert.DoesNotContain("[startPassive]", Screen());
		Assert.Equal(GUIControl.GUITypes.HUD, Active);
		// Starting play locks the cursor.
		Assert.True(UnityEngine.Screen.lockCursor);
		Assert.True(GameObject.Find("IntroElse@intro_movie").animation.IsPlaying("Intro Movie"));
		Assert.Empty(Player.errors);
	}

	// English: texts, voices, region map, button picture, and the comm bar's decimal point.
	[Fact]
	public void LanguageButtonSwitchesToEnglish() {
		// The menu opens in Danish.
		Assert.Contains("[danPassive]", Screen());
		Assert.Equal("EarthDif_8192_danish", RegionMap);
		Do("click 290 550");
		Assert.Contains("[engPassive]", Screen());
		Assert.Equal("EarthDif_8192_english", RegionMap);
		Assert.Contains("sounds: Intro", Do("click 470 550", "wait 0.5"));
		Assert.Contains("Press the left mouse button to skip the intro.", Screen());
		LondonWarned();
		// The Europe box is followed on the next line by the English population line, written with
		// a decimal point.
		Assert.Matches(@"box ""Europe"".*\n.*box ""8\.9 mio\. people left""", Screen());
	}

	// Back to Danish, with its decimal comma.
	[Fact]
	public void LanguageButtonSwitchesBackToDanish() {
		// Two clicks toggle to English and back again.
		Do("click 290 550", "click 290 550");
		Assert.Contains("[danPassive]", Screen());
		Assert.Equal("EarthDif_8192_danish", RegionMap);
		Assert.Contains("sounds: Dansk_Intro", Do("click 470 550", "wait 0.5"));
		LondonWarned();
		Assert.Matches(@"box ""Europa"".*\n.*box ""8,9 mio\. mennesker tilbage""", Screen());
	}

	static void LondonWarned() {
		// Playing the tutorial up to the space step and then waiting 6 s gives London's warning
		// time to appear.
		TutorialTo(LevelManager.TutorialStep.JumpInSpace);
		Do("wait 6");
	}

	[Fact]
	public void SoundButtonCyclesMusicOffAllOffAllOn() {
		// The music sources are gathered first, so the same ones are checked through all three
		// presses.
		AudioSource[] music = GameObject.FindGameObjectWithTag("Music").GetComponentsInChildren<AudioSource>();
		Do("click 630 550");
		Assert.Contains("[noMusicPassive]", Screen());
		Assert.All(music, m => Assert.False(m.enabled));
		// With the music off, the overall volume stays at full.
		Assert.Equal(1, AudioListener.volume);
		Do("click 630 550");
		Assert.Contains("[noSoundPassive]", Screen());
		Assert.Equal(0, AudioListener.volume);
		// Switching all sound back on restarts the wind and bird soundscape.
		Assert.Contains("sounds: soundscapeWind, soundscapeBirds", Do("click 630 550"));
		Assert.Contains("[soundOnPassive]", Screen());
		Assert.All(music, m => Assert.True(m.enabled && m.isPlaying));
		Assert.Equal(1, AudioListener.volume);
	}

	/// <summary>
	/// Whether the intro is skipped or watched, play starts in the same state, and these checks
	/// describe it.
	/// </summary>
	static void AssertPlaying() {
		Assert.Null(GameObject.Find("GrannyIntro"));
		// She starts within 0.15 of the start point.
		Assert.InRange(Vector3.Distance(Scene.Start, Granny.transform.position), 0, 0.15f);
		Assert.True(Level.UserControl);
		Assert.True(Level.chair.forward == Vector3.right);
		// Exactly one barrier exists.
		Assert.Single(Object.FindObjectsOfType(typeof(Barrier)));
		Assert.False(Find<Localization>().speakSource.isPlaying);
		Assert.Contains("Brug W, A, S, D eller piletasterne til at styre Else.", Screen());
		Assert.Empty(Player.errors);
	}

	[Fact]
	public void HoldingAttackSkipsTheIntroAfterAFade() {
		Do("click 470 550", "hold Mouse0", "wait 0.3");
		Assert.NotNull(GameObject.Find("GrannyIntro"));
		// While the attack is held, a full-screen texture is drawn over the still-running intro,
		// which is the fade.
		Assert.Matches(@"texture  at \(0,0 960x600\) color", Screen());
		Do("wait 0.2", "release Mouse0", "wait 0.5");
		AssertPlaying();
	}

	[Fact]
	public void IntroMovieEndsInGameplayWithTheChairPushedBack() {
		Do("click 470 550", "wait 1.9");
		// The chair starts rocking between 1.9 and 2.1 s into the intro.
		Assert.False(Chair.IsPlaying("rocking"));
		Do("wait 0.2");
		Assert.True(Chair.IsPlaying("rocking"));
		Do("wait 5.8");
		// At 7.9 s the player does not have control yet; by 8.1 s play has begun.
		Assert.False(Level.UserControl);
		Do("wait 0.2");
		AssertPlaying();
	}

	[Fact]
	public void EscapeOrFocusOffPausesAndAClickResumes() {
		StartPlaying();
		// Both Escape and loss of focus must pause the game in the same way, and a click must
		// resume it.
		foreach (string pause in new[] { "press Escape", "focus off" }) {
			Do(pause, "wait 0.1");
			Assert.Contains("[pauseTexture]", Screen());
			// The time scale is 0.001 rather than zero, so two seconds of W must move her less
			// than 0.05.
			Assert.Equal(0.001f, Time.timeScale);
			Assert.Equal(0, AudioListener.volume);
			Assert.False(UnityEngine.Screen.lockCursor);
			Vector3 at = Granny.transform.position;
			Do("hold W", "wait 2", "release W");
			Assert.InRange(Vector3.Distance(at, Granny.transform.position), 0, 0.05f);
			Do("click 100 100", "wait 0.1");
			Assert.DoesNotContain("[pauseTexture]", Screen());
			Assert.Contains("Brug W, A, S, D", Screen());
			Assert.Equal(1, Time.timeScale);
			Assert.Equal(1, AudioListener.volume);
			Assert.True(UnityEngine.Screen.lockCursor);
		}
		// Focus coming back after the click leaves the time scale at 1.
		Do("focus on", "wait 0.1");
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void MenuIgnoresEscapeFocusAndAttack() {
		// In the menu none of these inputs leaves it, pauses the game or starts the intro.
		Do("press Escape", "focus off", "hold Mouse0", "wait 1", "release Mouse0", "focus on");
		Assert.Equal(GUIControl.GUITypes.MainMenu, Active);
		Assert.Equal(1, Time.timeScale);
		Assert.NotNull(GameObject.Find("GrannyIntro"));
		Assert.Contains("[startPassive]", Screen());
	}
}
