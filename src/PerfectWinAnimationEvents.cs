/*
 * On start, silences the soundscape through SoundMaster and plays the localized PerfectWin voice
 * line; PlayWinSound later plays one random win clip.
 */
using UnityEngine;

public class PerfectWinAnimationEvents : MonoBehaviour 
{
	public AudioClip[] sounds;
	private bool winSoundPlayed;

	// Use this for initialization
	void Start ()
	{
		Localization local = GameObject.Find("MASTER CONTROL").GetComponent<Localization>();
		SoundMaster sm = GameObject.Find("MASTER CONTROL").GetComponent<SoundMaster>();
		sm.soundScapeVolumeModifier = 0.0f;

		audio.PlayOneShot(local.GetVoice(Localization.Voice.PerfectWin));
		winSoundPlayed = false;
	}
	
	public void PlayWinSound() 
	{
		if(!winSoundPlayed)
		{
			// Integer Random.Range excludes the upper bound, so any index is valid, but sounds
			// needs at least one clip.
			audio.clip = sounds[Random.Range(0,sounds.Length)];
			winSoundPlayed = true;
			audio.Play();
		}
	}
}
