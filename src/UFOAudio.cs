/*
 * Gives each saucer its own set of audio sources, created in Start with ranges, linear falloff
 * (logarithmic for city fire) and volumes taken from the inspector. Other code calls the play
 * methods when events happen. Most of them play one-shot clips, so calls that overlap layer their
 * sounds instead of cutting each other off. Three looping hover sources play their clip layers
 * together.
 */
using UnityEngine;
using System.Collections.Generic;

public class UFOAudio : MonoBehaviour {

	AudioSource FlyDownSource;
	List<AudioSource> HoverSource;
	AudioSource ShootSource;
	AudioSource GetHitSource;
	AudioSource DeathSource;
	AudioSource TankSource;
	AudioSource FireSource;
	AudioSource AlienSource;


	public AudioClip flyDownAudio;
	public AudioClip[] hoverLoopAudio;
	public AudioClip shootAudio;
	public AudioClip getHitAudio;
	public AudioClip cityFireAudio;
	public AudioClip tankStrongHit;
	public AudioClip tankHumm;
	public AudioClip[] deathAudio;
	public AudioClip[] alienVoices;

	public float flyDownDistance;
	public float hoverDistance;
	public float shotDistance;
	public float deathDistance;
	public float getHitDistance;
	public float alienDistance;

	public float flyDownVolume;
	public float[] hoverloopVolume;
	public float shootVolume;
	public float cityFireVolume;
	public float getHitVolume;
	public float deathVolume;
	public float alienVolume;

	// Use this for initialization
	void Start () {
		FlyDownSource = gameObject.AddComponent<AudioSource>();
		HoverSource = new List<AudioSource>();
		// Exactly three hover sources are made, and the setup loop reads hoverloopVolume and
		// hoverLoopAudio at indexes 0 to 2. Both arrays need at least three entries.
		HoverSource.Add(gameObject.AddComponent<AudioSource>());
		HoverSource.Add(gameObject.AddComponent<AudioSource>());
		HoverSource.Add(gameObject.AddComponent<AudioSource>());
		DeathSource = gameObject.AddComponent<AudioSource>();
		TankSource = gameObject.AddComponent<AudioSource>();
		GetHitSource = gameObject.AddComponent<AudioSource>();
		FireSource = gameObject.AddComponent<AudioSource>();
		ShootSource = gameObject.AddComponent<AudioSource>();
		AlienSource = gameObject.AddComponent<AudioSource>();
		// FireSource keeps its default range, and the tank source shares the get-hit range and
		// volume.
		ShootSource.maxDistance = shotDistance;
		FlyDownSource.maxDistance = flyDownDistance;
		DeathSource.maxDistance = deathDistance;
		GetHitSource.maxDistance = getHitDistance;
		TankSource.maxDistance = getHitDistance;
		AlienSource.maxDistance = alienDistance;

		DeathSource.rolloffMode = AudioRolloffMode.Linear;
		TankSource.rolloffMode = AudioRolloffMode.Linear;
		GetHitSource.rolloffMode = AudioRolloffMode.Linear;
		FlyDownSource.rolloffMode = AudioRolloffMode.Linear;
		ShootSource.rolloffMode = AudioRolloffMode.Linear;
		FireSource.rolloffMode = AudioRolloffMode.Logarithmic;
		AlienSource.rolloffMode = AudioRolloffMode.Linear;

		FlyDownSource.volume = flyDownVolume;
		GetHitSource.volume = getHitVolume;
		FireSource.volume = cityFireVolume;
		TankSource.volume = getHitVolume;
		DeathSource.volume = deathVolume;
		AlienSource.volume = alienVolume;

		for(int i = 0; i < HoverSource.Count; i++) {
			HoverSource[i].volume = hoverloopVolume[i];
			HoverSource[i].clip = hoverLoopAudio[i];
			HoverSource[i].loop = true;
			HoverSource[i].playOnAwake = false;
			HoverSource[i].maxDistance = hoverDistance;
			HoverSource[i].rolloffMode = AudioRolloffMode.Linear;
		}
	}

	public void playFlyDown() {
		FlyDownSource.PlayOneShot(flyDownAudio);
	}

	public void startHoverloopSound() {
		// Loops over the clip array, not the source list, so hoverLoopAudio must hold no more than
		// three clips.
		for(int i = 0; i < hoverLoopAudio.Length; i++) {
			HoverSource[i].Play();
		}
	}

	public void playShoot() {
		// The volume is set again on every shot because stopShot sets it to 0.
		ShootSource.volume = shootVolume;
		ShootSource.PlayOneShot(shootAudio);
	}

	public void stopShot() {
		ShootSource.volume = 0;
	}

	public void playCityFireShoot() {
		ShootSource.volume = shootVolume;
		ShootSource.PlayOneShot(shootAudio);
		FireSource.PlayOneShot(cityFireAudio);
	}

	public void playWeaponHitsUfo() {
		GetHitSource.PlayOneShot(getHitAudio);
	}

	public void playTankRegularHit() {
		// Integer Random.Range leaves out the upper bound, so any index from 0 to Length-1 can be
		// picked. The array must not be empty.
		AlienSource.PlayOneShot(alienVoices[Random.Range(0,alienVoices.Length)]);
		TankSource.PlayOneShot(tankHumm);
	}

	public void playTankStrongGetHit() {
		TankSource.PlayOneShot(tankStrongHit);
	}

	public void playDeath() {
		// Picks one death clip at random, so three clips give index 0, 1 or 2.
		int selectClip = Random.Range(0,deathAudio.Length);
		DeathSource.PlayOneShot(deathAudio[selectClip]);
	}
}
