/*
 * Draws the main menu through IGui: a frame plus sound, start and language buttons. Each button is
 * an empty-text GUI.Button whose style backgrounds supply its passive and hover images, swapped
 * when its state changes. Start sets Danish culture and the default images, sets the sound state
 * to On, collects the AudioSources under the Music-tagged object, and textures the earth model's
 * second material with localized region names. Pressing start locks the cursor, switches
 * GUIControl to the in-game HUD and begins the GrannyIntro.
 */
using UnityEngine;
using System.Globalization;
using System.Threading;

public class MenuHUD : MonoBehaviour, IGui
{
	private enum SoundSetting {On, Off, MusicOff}
	public Rect framePosition = new Rect(215,0,480,600);
	public Rect titlePosition = new Rect(215,0,480,200);
	public Rect startPosition = new Rect(348,512,250,80);
	public Rect languagePosition = new Rect(246,512,100,80);
	public Rect soundPosition = new Rect(596,514,80,80);

	public Texture2D frame;
	public Texture2D title;
	public Texture2D danHover;
	public Texture2D danPassive;
	public Texture2D engHover;
	public Texture2D engPassive;
	public Texture2D noMusicHover;
	public Texture2D noMusicPassive;
	public Texture2D noSoundHover;
	public Texture2D noSoundPassive;
	public Texture2D soundOnHover;
	public Texture2D soundOnPassive;
	public Texture2D startHover;
	public Texture2D startPassive;
	
    public GameObject earthModel;

    Localization localization;
	
	GUIControl guiControl;
	GUIStyle startStyle = new GUIStyle();
	GUIStyle soundStyle = new GUIStyle();
	GUIStyle languageStyle = new GUIStyle();
	
	Texture2D currentLanguagePassive;
	Texture2D currentLanguageHover;
	Texture2D currentSoundPassive;
	Texture2D currentSoundHover;
	
	GameObject musicContainer;
	SoundSetting soundSetting;
	
	AudioSource[] audioSources;

	#region IGUI

	void IGui.Draw () 
	{
		
		GUI.DrawTexture(framePosition, frame);

	    // Sound cycles On to MusicOff to Off and back to On. ModifyMusic flips the music sources
	    // when entering MusicOff and again when leaving Off, while Off also mutes all audio
	    // through AudioListener.volume.
	    if (GUI.Button(soundPosition, string.Empty, soundStyle)) 
		{
			switch (soundSetting) 
			{
			case SoundSetting.On:
				currentSoundPassive = noMusicPassive;
				currentSoundHover = noMusicHover;
				ModifyMusic();
				soundSetting = SoundSetting.MusicOff;
				break;
			case SoundSetting.MusicOff:
				currentSoundPassive = noSoundPassive;
				currentSoundHover = noSoundHover;					
				AudioListener.volume = 0;
				soundSetting = SoundSetting.Off;
				break;
			case SoundSetting.Off:
				currentSoundPassive = soundOnPassive;
				currentSoundHover = soundOnHover;	
				ModifyMusic();
				AudioListener.volume = 1;
				soundSetting = SoundSetting.On;
				break;
			}
			
			soundStyle.normal.background = currentSoundPassive;
			soundStyle.hover.background = currentSoundHover;
		}
		
		if (GUI.Button(startPosition, string.Empty, startStyle)) 
		{
			Screen.lockCursor = true;
			guiControl.activeGUI = GUIControl.GUITypes.HUD;
			// The intro object is looked up by name on every press, so a missing GrannyIntro
			// object throws here.
			GameObject.Find("GrannyIntro").GetComponent<GrannyIntro>().StartIntro();
		}

        if (GUI.Button(languagePosition, string.Empty, languageStyle)) 
        {
            // Toggling language also reloads the region-name texture on the globe and changes the
            // thread culture, so number formatting elsewhere, such as the population decimals in
            // GameHUD, follows the chosen language.
            localization.English = !localization.English;
            earthModel.renderer.materials[1].mainTexture = localization.GetImage(Localization.Image.RegionNames);
           
            if (localization.English) 
            {
                languageStyle.normal.background = engPassive;
                languageStyle.hover.background = engHover;
				Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US"); 
            }
            else 
            {
                languageStyle.normal.background = danPassive;
                languageStyle.hover.background = danHover;
				Thread.CurrentThread.CurrentCulture = new CultureInfo("da-DK"); 
            }
        }

	}
	
	#endregion IGUI

	// Use this for initialization

	void Start() 
	{
		// Danish culture is set first to match the Danish button images chosen below.
		Thread.CurrentThread.CurrentCulture = new CultureInfo("da-DK"); 
		
		guiControl = GetComponent<GUIControl>();
		
		startStyle.normal.background = startPassive;
		startStyle.hover.background = startHover;
		
		soundStyle.normal.background = soundOnPassive;
		soundStyle.hover.background = soundOnHover;
		
		languageStyle.normal.background = danPassive;
		languageStyle.hover.background = danHover;

		soundSetting = SoundSetting.On;
		
		musicContainer = GameObject.FindGameObjectWithTag("Music"); 	
		// Start throws if no object is tagged Music.
		audioSources = musicContainer.GetComponentsInChildren<AudioSource>();

        localization = GetComponent<Localization>();
        earthModel.renderer.materials[1].mainTexture = localization.GetImage(Localization.Image.RegionNames);
	}
	
	/// <summary>
	/// Toggles instead of setting a value, so music ends up on or off only because the sound cycle
	/// calls this in pairs.
	/// </summary>
	private void ModifyMusic()
	{
		
		foreach (AudioSource music in audioSources) 
		{
			music.enabled = !music.enabled;
		}
	}
}
