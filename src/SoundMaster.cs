/*
 * Keeps the soundscape music, the noise handler and the audio sources under the Granny object in
 * line with four flags and the TurnDownVolume holds still running. Each flag setter reruns
 * AudioMadness, which at once mutes or restores the Granny sources and the noise and decides
 * whether the soundscape should be low. FixedUpdate then ramps the soundscape toward that level a
 * step at a time. Awake captures the normal and low soundscape volumes and Start captures the
 * noise and Granny volumes, and these captured values are the restore targets.
 */
using UnityEngine;
using System.Collections;

public class SoundMaster : MonoBehaviour {

	bool cityUnderAttack = false;
	bool elseAttacking = false;
	bool speakPlaying = false;
	bool elseTalking = false;


	AudioSource[] soundScapeAudioSources;
	float[] soundScapeVolumes;
	float[] soundScapeLowVolumeTarget;

	AudioSource[] elseSpeakAudioSources;
	float[] elseSpeakVolumes;

	float originalNoiseRelativeValue;
	NoiseHandler noiseHandler;

	public float soundScapeVolumeModifier;

	public float soundscapeFactorReduction = 2;

	bool NormalSoundScapeVol = true;

	// TurnDownVolume calls still holding the soundscape and Granny's sources down
	int soundScapeDowns = 0;
	int elseSpeakDowns = 0;

	void Awake() {
		// The modifier is applied once here and the result is stored as each source's normal
		// level. The low target is that level divided by soundscapeFactorReduction, so 0.8 / 2
		// gives 0.4.
		soundScapeAudioSources = GameObject.FindGameObjectWithTag("Music").GetComponentsInChildren<AudioSource>();
		soundScapeVolumes = new float[soundScapeAudioSources.Length];
		soundScapeLowVolumeTarget = new float[soundScapeAudioSources.Length];

		for(int i = 0; i < soundScapeAudioSources.Length; i++) {
			soundScapeAudioSources[i].volume += soundScapeVolumeModifier;
			soundScapeVolumes[i] = soundScapeAudioSources[i].volume;
			soundScapeLowVolumeTarget[i] = soundScapeAudioSources[i].volume/soundscapeFactorReduction;
		}

		elseSpeakAudioSources = GameObject.FindGameObjectWithTag("Granny").GetComponentsInChildren<AudioSource>();
		elseSpeakVolumes = new float[elseSpeakAudioSources.Length];
	}


	// Use this for initialization
	void Start () {
		// The stored relativeVolume and Granny source volumes are what AudioMadness restores when
		// no flag calls for muting.
		noiseHandler = GameObject.Find("Granny").GetComponent<NoiseHandler>();
		originalNoiseRelativeValue = noiseHandler.relativeVolume;
		for(int i = 0; i < elseSpeakAudioSources.Length; i++) {
			elseSpeakVolumes[i] = elseSpeakAudioSources[i].volume;
		}
	}

	/// <summary>
	/// Adds to the current volumes only and leaves soundScapeVolumes unchanged. The fade pulls a
	/// raised level back down only in low mode, and in normal mode it leaves levels above normal
	/// alone.
	/// </summary>
	public void TurnUpSoundScapeVolume(float volumeIncrease){
		for(int i = 0; i < soundScapeAudioSources.Length; i++) {
			soundScapeAudioSources[i].volume += volumeIncrease;
		}
	}

	public bool CityUnderAttack {
		get {
			return cityUnderAttack;
		}
		set {
			cityUnderAttack = value;
			AudioMadness();
		}
	}

	public bool ElseAttacking {
		get {
			return elseAttacking;
		}
		set {
			elseAttacking = value;
			AudioMadness();
		}
	}

	public bool ElseTalking {
		get {
			return elseTalking;
		}
		set {
			elseTalking = value;
			AudioMadness();
		}
	}

	public bool SpeakPlaying {
		get {
			return speakPlaying;
		}
		set {
			speakPlaying = value;
			AudioMadness();
		}
	}

	bool once = true;

	void FixedUpdate() {
		// Starts every soundscape source together on the first physics step, and fades on every
		// step after that.
		if(once) {
			once = !once;
			for(int i = 0; i < soundScapeAudioSources.Length; i++) {
				soundScapeAudioSources[i].Play();
			}

		}
		AdjustSoundScapeVolume();
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void TurnDownVolume(float lowVolumeDuration) {
		TurnDownSoundScapeVolume(lowVolumeDuration);
		TurnDownElseSpeak(lowVolumeDuration);
	}


	public void TurnDownSoundScapeVolume(float lowVolumeDuration) {
		soundScapeDowns++;
		TurnDownSoundScapeVolume();
		StartCoroutine(ReturnSoundScapeVolumeToNormal(lowVolumeDuration));
	}

	public void TurnDownSoundScapeVolume() {
		for(int i = 0; i < soundScapeAudioSources.Length; i++) {
			soundScapeAudioSources[i].volume = soundScapeVolumes[i]/soundscapeFactorReduction;
		}
	}

	public void TurnUpSoundScapeVolume() {
		for(int i = 0; i < soundScapeAudioSources.Length; i++) {
			soundScapeAudioSources[i].volume = soundScapeVolumes[i];
		}
	}

	public IEnumerator ReturnSoundScapeVolumeToNormal(float lowVolumeDuration) {
		yield return new WaitForSeconds(lowVolumeDuration);
		soundScapeDowns--;
		for(int i = 0; i < soundScapeAudioSources.Length; i++) {
			soundScapeAudioSources[i].volume = soundScapeVolumes[i];
		}
	}

	public void TurnDownElseSpeak(float lowVolumeDuration) {
		elseSpeakDowns++;
		for(int i = 0; i < elseSpeakAudioSources.Length; i++) {
			elseSpeakAudioSources[i].volume = 0;
		}
		StartCoroutine(ReturnElseSpeakVolumeToNormal(lowVolumeDuration));
	}

	public IEnumerator ReturnElseSpeakVolumeToNormal(float lowVolumeDuration) {
		yield return new WaitForSeconds(lowVolumeDuration);
		elseSpeakDowns--;
		for(int i = 0; i < elseSpeakAudioSources.Length; i++) {
			elseSpeakAudioSources[i].volume = elseSpeakVolumes[i];
		}
	}

	void AudioMadness() {

		// A city attack or the speak flag mutes both the Granny sources and the noise. ElseTalking
		// alone mutes only the noise, and ElseAttacking or a TurnDownVolume hold alone mutes only
		// the Granny sources. Only the speak flag, or a hold, dims the soundscape.
		bool volumesLowOnSpeak = false;
		bool lowerVolume = false;
		bool shutupElse = false;
		bool speakOverride = false;

		if(cityUnderAttack) {
			lowerVolume = true;
			shutupElse = true;
		}
		if(speakPlaying && !speakOverride) {
			shutupElse = true;
			volumesLowOnSpeak = true;
			lowerVolume = true;
		} 
		if(elseTalking && !shutupElse) {
			lowerVolume = true;
		}
		if(elseAttacking || elseSpeakDowns > 0) {
			shutupElse = true;
		}

		if(lowerVolume) {
			noiseHandler.relativeVolume = 0;
		}
		else {
			noiseHandler.relativeVolume = originalNoiseRelativeValue;
		}

		if(volumesLowOnSpeak){
			NormalSoundScapeVol = false;
		}
		else {
			NormalSoundScapeVol = true;
		}

		if(shutupElse) {
			for(int i = 0; i < elseSpeakAudioSources.Length; i++) {
				elseSpeakAudioSources[i].volume = 0;
			}
		}
		else {
			for(int i = 0; i < elseSpeakAudioSources.Length; i++) {
				elseSpeakAudioSources[i].volume = elseSpeakVolumes[i];
			}
		}
	}

	void AdjustSoundScapeVolume() {

		if(!NormalSoundScapeVol || soundScapeDowns > 0) {
			for(int i = 0; i < soundScapeAudioSources.Length; i++) {
				if(soundScapeAudioSources[i].volume > soundScapeLowVolumeTarget[i]) {
					// Each physics step moves the volume by 2% of the gap between normal and low,
					// so a full fade takes 50 steps. The clamp below stops it from going past the
					// target.
					soundScapeAudioSources[i].volume -= (soundScapeVolumes[i] - soundScapeLowVolumeTarget[i])*0.02f;
					if(soundScapeAudioSources[i].volume < soundScapeLowVolumeTarget[i]) {
						soundScapeAudioSources[i].volume = soundScapeLowVolumeTarget[i];
					}
				}
			}
		}
		else {
			for(int i = 0; i < soundScapeAudioSources.Length; i++) {
				if(soundScapeAudioSources[i].volume < soundScapeVolumes[i]) {
					soundScapeAudioSources[i].volume += (soundScapeVolumes[i] - soundScapeLowVolumeTarget[i])*0.02f;
					if(soundScapeAudioSources[i].volume > soundScapeVolumes[i]) {
						soundScapeAudioSources[i].volume = soundScapeVolumes[i];
					}
				}
			}
		}

	}
}
