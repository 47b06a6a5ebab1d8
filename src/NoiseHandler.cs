/*
 * Loops a noise clip and scales its volume by distance to the nearest tagged soundscape marker.
 * SoundMaster mutes or restores it by changing relativeVolume.
 */
using UnityEngine;

public class NoiseHandler : MonoBehaviour {

	GameObject[] SoundScapes;
	public AudioSource noiseSource;
	public AudioClip noise;
	public float soundScapeRange= 15;
	public float relativeVolume;

	// Use this for initialization
	void Start () {
		SoundScapes = GameObject.FindGameObjectsWithTag("SoundScapeMarker");
	}
	
	// Update is called once per frame
	void Update () {

		if(!noiseSource.isPlaying) {
			startNoise();
		}

		float tempVolume = 1;
		for(int i = 0; i < SoundScapes.Length; i++) {
			// Range 15 with a marker 6 away gives 1-(15-6)/15 = 0.4. The nearest marker gives the
			// smallest value, and values above 1 are ignored because tempVolume starts at 1.
			float soundScapevolume = 1-(soundScapeRange-Vector3.Distance(SoundScapes[i].transform.position, this.transform.position))/soundScapeRange;
			if(soundScapevolume < tempVolume) {
				tempVolume = soundScapevolume;
			}
		}
		noiseSource.volume = tempVolume*relativeVolume;
	}

	public void startNoise(){
		noiseSource.clip = noise;
		noiseSource.Play();
	}
}
