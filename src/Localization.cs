/*
 * Holds Danish and English copies of every UI string, texture path and voice-clip path, and serves
 * the active language through GetText, GetImage and GetVoice. Start fills the per-language tables
 * with SetText, SetImage and SetVoice. It then assigns the English property, which runs Localize
 * to copy the strings into texts and load the resources into images and voices. The component also
 * owns the speech AudioSource. PlaySpeak starts a clip or parks it in a one-slot queue. Update
 * notices when speech ends, restores the background noise level, reports the state to SoundMaster
 * and starts any queued clip.
 */
using UnityEngine;

public class Localization : MonoBehaviour {

	/// <summary>
	/// Count is not a real entry; it sizes the image arrays, so a new image goes before it.
	/// </summary>
	public enum Image {
		RegionNames,
		Count
	}
	
	/// <summary>
	/// Count sizes every text array, so an entry added before it gets a slot at once but reads null
	/// until SetText gives it a string for each language; Test has no SetText call here and stays
	/// null.
	/// </summary>
	public enum Text{Test,
		London, Egypt, London2, Rio, New_York,Tokyo,Sidney,Mumbay, Johannesburg,
		TutorialMovement,TutorialWeaponPickup, TutorialKillNormalUfo, TutorialKillTankUfo, TutorialJump, TutorialJumpInSpace, TutorialWater, NameLondon, NameRio, NameNew_York, NameTokyo, NameSidney,
		NameMumbay, NameJohannesburg,ScoreLivesSaved,ScoreLivesLost,
		ScoreCitiesSaved,ScoreUfosDestroyed,ScoreUfosInOneHit,ScoreDistanceTravelled,
		RegionOceania,RegionNorthAmerica,RegionSouthAmerica,RegionEurope,RegionIndia,RegionAfrica,RegionAsia,
		GuiPeopleLeft, GuiPeopleSaved, SkipIntro, Count
	};

    /// <summary>
    /// As with Text, Count sizes the path and clip arrays; Start pairs each member with one Danish
    /// and one English resource path.
    /// </summary>
    public enum Voice { America, Excellent, GreatDefender, Hekla, Intro, Johannesburg, Johannesburg2, London, London2, London3, Mumbai, Mumbai2, NewYork, NiceJob, NotGood, Okey, Rio, Rio2, Safe, Sydney, Sydney2, Tokyo, Tokyo2, TryAgain, Australia, PerfectWin, Count };
	/// <summary>
	/// Backing flag for the English property; only Localize changes it.
	/// </summary>
	private bool isEnglish;
	/// <summary>
	/// The dk and uk arrays hold the source strings and resource paths for each language, indexed
	/// by the enum value.
	/// </summary>
	private string[] dkTexts = new string[(int)Text.Count];
	private string[] ukTexts = new string[(int)Text.Count];
	private string[] dkImages = new string[(int)Image.Count];
	private string[] ukImages = new string[(int)Image.Count];
	private string[] dkVoices = new string[(int)Voice.Count];
	private string[] ukVoices = new string[(int)Voice.Count];
	/// <summary>
	/// Active-language tables read by the getters; they hold nulls until Localize first runs near
	/// the end of Start.
	/// </summary>
	private string[] texts = new string[(int)Text.Count];
	private Texture2D[] images = new Texture2D[(int)Image.Count];
	private AudioClip[] voices = new AudioClip[(int)Voice.Count];

    public AudioSource speakSource;
    /// <summary>
    /// One-slot queue: a later PlaySpeak while speech is playing overwrites any clip still waiting
    /// here.
    /// </summary>
    public AudioClip queuedSpeak;
    /// <summary>
    /// True while queuedSpeak holds a clip that Update should start once the source goes idle.
    /// </summary>
    private bool waitingSpeak;

    private NoiseHandler noiseHandler;
    /// <summary>
    /// Noise level read from NoiseHandler once in Start; speech ducks the noise to a fraction of it
    /// and Update puts it back.
    /// </summary>
    private float noiseRelativeVolume;
    /// <summary>
    /// Multiplier applied while speech plays, e.g. 0.2 with a captured level of 0.5 gives 0.1.
    /// </summary>
    public float noiseWhileSpeak = 0.2f;

	SoundMaster soundMaster;

	// Use this for initialization
	void Start () {

        waitingSpeak = false;

		//Default Danish
		SetText(Text.London, "Tag til London (i Europa)!");
		SetText(Text.Egypt, "Find en kagerulle ved Hekla!");
		SetText(Text.London2, "Tag tilbage til London og smadr UFOerne!");
		SetText(Text.Rio, "Tag til Rio (i Sydamerika)!");
		SetText (Text.New_York,"Tag til New York (i Nordamerika)!");
		SetText(Text.Tokyo, "Tag til Tokyo (i Asien)!");
		SetText(Text.Sidney, "Tag til Sydney (i Australien)!");
		SetText(Text.Mumbay, "Tag til Mumbai (i Asien)!");
		SetText(Text.Johannesburg, "Tag til Johannesburg (i Afrika)!");
		SetText(Text.TutorialMovement, "\n Brug W, A, S, D eller piletasterne til at styre Else.");
		SetText(Text.TutorialWeaponPickup, "\n Find Elses kagerulle ved vulkanen Hekla.");
		SetText(Text.TutorialKillNormalUfo, "\n Brug venstre musetast eller Ctrl for til at angribe UFOen ved vulkanen.");
		SetText(Text.TutorialKillTankUfo, "Smadr den pansrede UFO ved Elses stol; hold venstre musetast inde for at lave et kraftangreb.");
		SetText(Text.TutorialJump, "\n Tryk Mellemrum for at hoppe op og se verden oppefra.");
		SetText (Text.TutorialJumpInSpace, "London er under angreb! Byer under angreb vises nederst i billedet sammen med deres flag, regionsnavn og overlevende indbyggere.");
		SetText(Text.TutorialWater, "Else hader vand, hun gaar langsomt i vand.");
		SetText(Text.SkipIntro, "Brug venstre musetast til at skippe introen.");
		SetText (Text.NameLondon,"London");
		SetText (Text.NameRio,"Rio de Janeiro");
		SetText (Text.NameNew_York,"New York");
		SetText (Text.NameTokyo,"Tokyo");
		SetText (Text.NameSidney,"Sydney");
		SetText (Text.NameMumbay,"Mumbai");
		SetText (Text.NameJohannesburg,"Johannesburg");
		SetText (Text.ScoreLivesSaved,"Liv reddet");
		SetText (Text.ScoreLivesLost,"Liv tabt");
		SetText (Text.ScoreCitiesSaved,"Byer reddet");
		SetText (Text.ScoreUfosDestroyed,"UFOer smadret");
		SetText (Text.ScoreUfosInOneHit,"Flest UFOer i et slag");
		SetText (Text.ScoreDistanceTravelled,"Distance rejst");
		SetText (Text.RegionOceania,"Oceanien");
		SetText (Text.RegionNorthAmerica,"USA");
		SetText (Text.RegionSouthAmerica,"Sydamerika");
		SetText (Text.RegionEurope,"Europa");
		SetText (Text.RegionIndia,"Indien");
		SetText (Text.RegionAfrica,"Afrika");
		SetText (Text.RegionAsia,"Asien");
		SetText (Text.GuiPeopleLeft," mio. mennesker tilbage");
		SetText (Text.GuiPeopleSaved," mio.");

		//English

		SetText(Text.London, "Go to London (in Europe)!", true);
		// The trailing true sends each call to the uk arrays; a key set for only one language
		// reads null after switching to the other.
		SetText(Text.Egypt, "Go to Egypt and get the rolling pin!", true);
		SetText(Text.London2, "Go back to London and smash the UFOs!", true);
		SetText(Text.Rio, "Go to Rio (in South America)!", true);
		SetText(Text.New_York, "Go to New York (in North America)!", true);
		SetText(Text.Tokyo, "Go to Tokyo (in Asia)!", true);
		SetText(Text.Sidney, "Go to Sydney (in Australia)!", true);
		SetText(Text.Mumbay, "Go to Mumbay (in Asia)!", true);
		SetText(Text.Johannesburg, "Go to Johannesburg (in Africa)!", true);
		SetText(Text.TutorialMovement, "\n Use the W, A, S, D or arrow keys to control Else.", true);
		SetText(Text.TutorialWeaponPickup, "\n Find the rolling pin near the volcano Hekla.", true);
		SetText(Text.TutorialKillNormalUfo, "\n Use the left mouse button or Ctrl to attack the UFO near the volcano.", true);
		SetText(Text.TutorialKillTankUfo, "Destroy the armoured UFO near the chair; hold the attack button down to charge up a power attack.", true);
		SetText(Text.TutorialJump, "\n Press Space to jump and see the world from above.", true);
		SetText(Text.TutorialJumpInSpace, "London is under attack! Cities under attack are listed in the bottom of the screen along with their national flag, region name and remaining population.", true);
		SetText(Text.TutorialWater, "\n Else despises the sea, try to avoid the oceans.",true);
		SetText(Text.SkipIntro, "Press the left mouse button to skip the intro.", true);
		SetText (Text.NameLondon,"London", true);
		SetText (Text.NameRio,"Rio de Janeiro", true);
		SetText (Text.NameNew_York,"New York", true);
		SetText (Text.NameTokyo,"Tokyo", true);
		SetText (Text.NameSidney,"Sydney", true);
		SetText (Text.NameMumbay,"Mumbai", true);
		SetText (Text.NameJohannesburg,"Johannesburg", true);
		SetText (Text.ScoreLivesSaved,"Lives saved", true);
		SetText (Text.ScoreLivesLost,"Lives lost", true);
		SetText (Text.ScoreCitiesSaved,"Cities saved", true);
		SetText (Text.ScoreUfosDestroyed,"UFOs destroyed", true);
		SetText (Text.ScoreUfosInOneHit,"Most UFOs in one hit", true);
		SetText (Text.ScoreDistanceTravelled,"Distance travelled", true);
		SetText (Text.RegionOceania,"Oceania", true);
		SetText (Text.RegionNorthAmerica,"U.S.A.", true);
		SetText (Text.RegionSouthAmerica,"South America", true);
		SetText (Text.RegionEurope,"Europe", true);
		SetText (Text.RegionIndia,"India", true);
		SetText (Text.RegionAfrica,"Africa", true);
		SetText (Text.RegionAsia,"Asia", true);
		SetText (Text.GuiPeopleLeft," mio. people left", true);
		SetText (Text.GuiPeopleSaved," mio.", true);
		// Images
		SetImage(Image.RegionNames, "Textures/EarthDif_8192_danish");
		SetImage(Image.RegionNames, "Textures/EarthDif_8192_english", true);

		//Voiceover

		SetVoice(Voice.America, "Audio/Speak/New_Danish/Dansk_America");
		SetVoice(Voice.Excellent, "Audio/Speak/New_Danish/Dansk_Excellent");
		SetVoice(Voice.GreatDefender, "Audio/Speak/New_Danish/Dansk_Great defender");
		SetVoice(Voice.Hekla, "Audio/Speak/New_Danish/Dansk_Hekla");
		SetVoice(Voice.Intro, "Audio/Speak/New_Danish/Dansk_Intro");
		SetVoice(Voice.Johannesburg, "Audio/Speak/New_Danish/Dansk_Johannesburg");
		SetVoice(Voice.Johannesburg2, "Audio/Speak/New_Danish/Dansk_Johannesburg2");
		SetVoice(Voice.London, "Audio/Speak/New_Danish/Dansk_London");
		SetVoice(Voice.London2, "Audio/Speak/New_Danish/Dansk_London2");
		SetVoice(Voice.London3, "Audio/Speak/New_Danish/Dansk_London3");
		SetVoice(Voice.Mumbai, "Audio/Speak/New_Danish/Dansk_Mumbai");
		SetVoice(Voice.Mumbai2, "Audio/Speak/New_Danish/Dansk_Mumbai2");
		SetVoice(Voice.NewYork, "Audio/Speak/New_Danish/Dansk_NewYork");
		SetVoice(Voice.NiceJob, "Audio/Speak/New_Danish/Dansk_Nice job");
		SetVoice(Voice.NotGood, "Audio/Speak/New_Danish/Dansk_Not Good");
		SetVoice(Voice.Okey, "Audio/Speak/New_Danish/Dansk_Okay");
		SetVoice(Voice.Rio, "Audio/Speak/New_Danish/Dansk_Rio");
		SetVoice(Voice.Rio2, "Audio/Speak/New_Danish/Dansk_Rio2");
		SetVoice(Voice.Safe, "Audio/Speak/New_Danish/Dansk_Safe");
		SetVoice(Voice.Sydney, "Audio/Speak/New_Danish/Dansk_Sydney");
		SetVoice(Voice.Sydney2, "Audio/Speak/New_Danish/Dansk_Sydney2");
		SetVoice(Voice.Tokyo, "Audio/Speak/New_Danish/Dansk_Tokyo");
		SetVoice(Voice.Tokyo2, "Audio/Speak/New_Danish/Dansk_Tokyo2");
		SetVoice(Voice.TryAgain, "Audio/Speak/New_Danish/Dansk_Try again");
		SetVoice(Voice.Australia, "Audio/Speak/New_Danish/Dansk_Australia");
		SetVoice(Voice.PerfectWin, "Audio/Speak/New_Danish/Dansk_Great defender_Cut");

		SetVoice(Voice.America, "Audio/Speak/New_English/America", true);
		SetVoice(Voice.Excellent, "Audio/Speak/New_English/Excellent", true);
		SetVoice(Voice.GreatDefender, "Audio/Speak/New_English/Great defender", true);
		SetVoice(Voice.Hekla, "Audio/Speak/New_English/Hekla", true);
		SetVoice(Voice.Intro, "Audio/Speak/New_English/Intro", true);
		SetVoice(Voice.Johannesburg, "Audio/Speak/New_English/Johannesburg", true);
		SetVoice(Voice.Johannesburg2, "Audio/Speak/New_English/Johannesburg2", true);
		SetVoice(Voice.London, "Audio/Speak/New_English/London", true);
		SetVoice(Voice.London2, "Audio/Speak/New_English/London2", true);
		SetVoice(Voice.London3, "Audio/Speak/New_English/London3", true);
		SetVoice(Voice.Mumbai, "Audio/Speak/New_English/Mombai", true);
		SetVoice(Voice.Mumbai2, "Audio/Speak/New_English/Mombai2", true);
		SetVoice(Voice.NewYork, "Audio/Speak/New_English/NewYork", true);
		SetVoice(Voice.NiceJob, "Audio/Speak/New_English/Nice job", true);
		SetVoice(Voice.NotGood, "Audio/Speak/New_English/Not Good", true);
		SetVoice(Voice.Okey, "Audio/Speak/New_English/Okey", true);
		SetVoice(Voice.Rio, "Audio/Speak/New_English/Rio", true);
		SetVoice(Voice.Rio2, "Audio/Speak/New_English/Rio2", true);
		SetVoice(Voice.Safe, "Audio/Speak/New_English/Safe", true);
		SetVoice(Voice.Sydney, "Audio/Speak/New_English/Sidney", true);
		SetVoice(Voice.Sydney2, "Audio/Speak/New_English/Sidney2", true);
		SetVoice(Voice.Tokyo, "Audio/Speak/New_English/Tokyo", true);
		SetVoice(Voice.Tokyo2, "Audio/Speak/New_English/Tokyo2", true);
		SetVoice(Voice.TryAgain, "Audio/Speak/New_English/Try again", true);
		SetVoice(Voice.Australia, "Audio/Speak/New_English/Australia", true);
		SetVoice(Voice.PerfectWin, "Audio/Speak/New_English/Great defender_Cut", true);

		// Start needs an object named Granny carrying NoiseHandler; its relativeVolume at this
		// moment becomes the level restored after every speech.
		noiseHandler = GameObject.Find("Granny").GetComponent<NoiseHandler>();
		noiseRelativeVolume = noiseHandler.relativeVolume;

		// isEnglish still holds its initial value here, so this picks the volume for that
		// language; Localize below sets the volume again from the same fields.
		GrannyBehaviour grannyBehaviour = GameObject.Find("Granny").GetComponent<GrannyBehaviour>();
		if(English == true) {
			speakSource.volume = grannyBehaviour.englishSpeakVolume;
		} else {
			speakSource.volume = grannyBehaviour.danishSpeakVolume;
		}

		// Assigning the property calls Localize with the current flag, and that call is what fills
		// texts, images and voices; before this line every getter returns null.
		English = isEnglish;
		// soundMaster has to be found here because Update writes SpeakPlaying on it every frame.
		soundMaster = (SoundMaster) FindObjectOfType(typeof(SoundMaster));



	}

	// Update is called once per frame
	void Update () {
	
		// Polled each frame: once the source stops, whether it finished or StopSpeak halted it,
		// the noise level is restored and the clip cleared, which the queue check below waits for.
		if(!speakSource.isPlaying) {

			soundMaster.SpeakPlaying = false;

			noiseHandler.relativeVolume = noiseRelativeVolume;
			speakSource.clip = null;

		} else {

			soundMaster.SpeakPlaying = true;

		}

        // If another clip is queued and the player stopped speaking
        if (waitingSpeak && speakSource.clip == null) {
            // Because the clip was cleared above in the same frame, a queued clip starts on the
            // first frame the source is idle.
            playQueuedSpeak();
        }

	}

	/// <summary>
	/// Reading returns the flag; writing reloads every table through Localize even when the value
	/// does not change.
	/// </summary>
	public bool English {
		get { return isEnglish; }
		set { Localize(value); }
	}

	/// <summary>
	/// Rebuilds the active tables from the stored per-language data, loads each texture and clip
	/// through Resources, and then asks Unity to unload unreferenced assets. Last, it records the
	/// flag and sets the speech volume from GrannyBehaviour's per-language fields.
	/// </summary>
	private void Localize(bool english) {

		//Load Text
		for(int i = 0; i < texts.Length; i++) {
			if(english) {
				texts[i] = ukTexts[i];
			} else {
				texts[i] = dkTexts[i];
			}
		}
		
		//Load Images
		for(int i = 0; i < images.Length; i++) {
			if(english) {
				images[i] = (Texture2D)Resources.Load(ukImages[i]);
			} else {
				images[i] = (Texture2D)Resources.Load(dkImages[i]);
			}
		}



		//Load Voices
		for(int i = 0; i < voices.Length; i++) {

			if(english) {
			voices[i] = (AudioClip)Resources.Load(ukVoices[i]);
			} else {
			voices[i] = (AudioClip)Resources.Load(dkVoices[i]);
			}
		}

	

		// Runs after the arrays are overwritten, so this component no longer references the
		// previous language's assets when they are considered for unloading.
		Resources.UnloadUnusedAssets();

		isEnglish = english;
		// Each switch looks Granny up by name, so that object must exist whenever English is set.
		GrannyBehaviour grannyBehaviour = GameObject.Find("Granny").GetComponent<GrannyBehaviour>();
		speakSource.volume = english ? grannyBehaviour.englishSpeakVolume : grannyBehaviour.danishSpeakVolume;

	}

	/// <summary>
	/// Returns the active-language string, or null for keys without one; passing Text.Count is out
	/// of range and throws.
	/// </summary>
	public string GetText(Text text) {
		return texts[(int) text];
	}

	public Texture2D GetImage(Image image) {
		return images[(int) image];
	}

	public AudioClip GetVoice(Voice voice) {
		return voices[(int) voice];
	}

	/// <summary>
	/// Stores into the Danish table unless english is true; a second call for the same key and
	/// language replaces the first, and the string reaches texts only on the next Localize.
	/// </summary>
	private void SetText(Text index, string text, bool english = false) {
		if(english) {
			ukTexts[(int) index] = text;
		} else {
			dkTexts[(int) index] = text;
		}
	}

	private void SetImage(Image index, string filename, bool english = false) {
		if(english) {
			ukImages[(int) index] = filename;
		} else {
			dkImages[(int) index] = filename;
		}
	}

	private void SetVoice(Voice index, string filename, bool english = false) {
		if(english) {
			ukVoices[(int) index] = filename;
		} else {
			dkVoices[(int) index] = filename;
		}
	}

    /// <summary>
    /// If speech is already playing, the clip is parked instead of cutting in; otherwise it starts
    /// at once with the noise ducked, e.g. noiseWhileSpeak 0.2 and a captured level of 1 give noise
    /// 0.2 until Update sees the source stop.
    /// </summary>
    public void PlaySpeak(AudioClip speak) {

		if(speakSource.isPlaying) {

			waitingSpeak = true;
			queuedSpeak = speak;

		} else {

			speakSource.clip = speak;

			noiseHandler.relativeVolume = noiseWhileSpeak*noiseRelativeVolume;

			speakSource.Play();

		}
    }

    /// <summary>
    /// Stops only when the given clip is the one playing, so an outdated stop request does not cut
    /// off newer speech; a clip waiting in the queue is not removed and will still play.
    /// </summary>
    public void StopSpeak(AudioClip speak) {
        if (speakSource.isPlaying && speakSource.clip == speak) {
            speakSource.Stop();
        }
    }

    /// <summary>
    /// Applies the same ducking as PlaySpeak, then clears the waiting flag so Update starts the
    /// queued clip only once.
    /// </summary>
    private void playQueuedSpeak() {
        speakSource.clip = queuedSpeak;

		noiseHandler.relativeVolume = noiseWhileSpeak*noiseRelativeVolume;

        speakSource.Play();
        waitingSpeak = false;
    }

}
