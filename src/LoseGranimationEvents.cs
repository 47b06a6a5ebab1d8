/*
 * Silences the soundscape on start and plays loseSound through this object's AudioSource when
 * playLoseSound runs.
 */
using UnityEngine;

public class LoseGranimationEvents : MonoBehaviour {

	public AudioClip loseSound;

	// Use this for initialization
	void Start () {
		SoundMaster soundMaster = GameObject.Find("MASTER CONTROL").GetComponent<SoundMaster>();
		soundMaster.soundScapeVolumeModifier = 0;

	}
	
	public void playLoseSound() {
		audio.PlayOneShot(loseSound);
	}
}
