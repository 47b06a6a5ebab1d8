/*
 * Tracks one city's health, population and attack state, and drives its audio and HUD feedback.
 * SpawnUfos creates the attack wave and starts the repeating announcements. dealDamage lowers
 * health and thickens the smoke, and RemoveUfoFromCity marks the city saved once its last saucer
 * is gone. Update grows the city while it is attacked, turns saved population into HUD counts,
 * tells SoundMaster when Granny is near, and at zero health runs DeathMode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class City : MonoBehaviour {

	const float ufoRetreatSpeed = 3;
	const int smallDamage = 1;

	public int healthMax = 10;
	private City.CityState cityState;
	private SpawnUFO spawner;
	
	public int populationMax;
	
	Vector3 originalPos;
	float targetScale;
	public float sinkSpeed = 2;
	float deleteDistance = 4;
	
	float smallScale = 0.5f;
	float largeScale = 1.0f;
	
	public GameObject craterPrefab;
	bool craterSpawned = false;
	public float craterSpawnDepth = 4;
	
	public int warningDelay;
	public int attackDelay;
	
	// Time between UFO attacks
	public int attackWave = 1;
	
	// Number of UFOs the city will send for an attack
	public int normalUfos = 2;
	public int tankUfos = 0;
	public int speedoUfos = 0;

	public Texture2D cityPicture;

	public Localization.Voice[] audioMessages;			// [0] for warning.  [1] onwards is repeat
	public Localization.Text cityName;
	public Localization.Text textMessage;
	public Localization.Text regionName;
	
	public AudioClip cityDestructionSound;
	
	public AudioClip screamSound;
	AudioSource screams;
	
	// City is attacked
	bool underAttack = false;
	/// <summary>
	/// Filled by SpawnUfos and emptied through RemoveUfoFromCity. When the list reaches zero
	/// entries, the attack ends.
	/// </summary>
	public List<GameObject> ufos = new List<GameObject>();
	
	// Time period between announcements that the city is being invaded
	public float reannouncementInterval = 30;
	
	public int healthCurrent {get; set;}
	public int populationCurrent {get; set;}
	
	// has the player been warned?
	public bool WarningGiven {get; protected set;}

	public bool saved = false;

	public float ProprotionalHealth {get; set;}

	public bool UnderAttack {
		get {
			return underAttack;
		}
		set {
			if(value) 
				targetScale = largeScale;
			else
				targetScale = smallScale;

			underAttack = value;
		}
	}

	float populationTimer = 0;
	int populationSaved = 0;

	ParticleRenderer hudDamage;
	GameHUD gameHud;
	SoundMaster soundMaster;

	GameObject Granny;
	Localization localization;
	bool cityCheckBox = false;

	public GameObject particleExplosion;

	public Vector2 smokeMinEnergyInterval;
	public Vector2 smokeMaxEnergyInterval;
	ParticleEmitter smoke;



	// Use this for initialization
	void Start () {
		populationCurrent = populationMax;
		healthCurrent = healthMax;
		screams = gameObject.AddComponent<AudioSource>();
		originalPos = transform.position;
		spawner = GameObject.Find("MASTER CONTROL").GetComponent<SpawnUFO>();
		
		// The scale targets are fractions of the starting scale's length. A uniform scale of 1 has
		// magnitude about 1.73, which gives 0.87 small and 1.73 large.
		smallScale *= transform.localScale.magnitude;
		largeScale *= transform.localScale.magnitude;
		targetScale = smallScale;

		hudDamage = transform.Find ("HUDdamage").GetComponent<ParticleRenderer>();

		smoke = transform.FindChild("CitySmoke").GetComponent<ParticleEmitter>();

		gameHud = GameObject.Find("MASTER CONTROL").GetComponent<GameHUD>();
		soundMaster = GameObject.Find("MASTER CONTROL").GetComponent<SoundMaster>();

		Granny = GameObject.Find("Granny");

		localization = (Localization) FindObjectOfType (typeof(Localization));
	}
	
	// Update is called once per frame
	void Update () {
		
		// Scales along the current scale direction at up to 2 units of magnitude per second, and
		// eases in as the gap closes.
		float scaleMagnitude = Mathf.Clamp(targetScale - transform.localScale.magnitude, -2,2);
		
		transform.localScale += transform.localScale.normalized * scaleMagnitude * Time.deltaTime;


		// Once health reaches zero, DeathMode runs every frame until it disables this component.
		if(enabled && healthCurrent <= 0) {
			DeathMode ();
		}
		else if(saved) {

			// Saved people are paid out in chunks every half second: 5,000,000 as a large HUD
			// count, otherwise 1,000,000 as a small one. For example, 6,300,000 gives one large
			// and one small count, and the last 300,000 is never counted.
			if(populationTimer > 0) {
				populationTimer -= Time.deltaTime;
			}
			else {
				// disable the HUD behaviour for large and small pop boxes and set the UFO hud climber texture accordingly.
				if(populationSaved >= 500 * 10000) {
					hudDamage.material = gameHud.cityHudSaveLarge;					// Set the City hud texture
					hudDamage.particleEmitter.Emit();
					populationSaved -= 500*10000;
					populationTimer = 0.5f;
					gameHud.incrementPeople(true);
				}
				else if(populationSaved >= 100 * 10000 ) {
					hudDamage.material = gameHud.cityHudSaveSmall;					// Set the City hud texture
					hudDamage.particleEmitter.Emit();
					populationSaved -= 100*10000;
					populationTimer = 0.5f;
					gameHud.incrementPeople(false);
				}
			}

			if(!cityCheckBox) {
				// Tick the check box near the UFO hud icon
				gameHud.setCityCheckBox(true);
				cityCheckBox = true;
			}

			// Within 3 units of Granny, a saved city clears SoundMaster's attack flag. The checks
			// below set that flag from underAttack at the same distance.
			if(Vector3.Distance(transform.position, Granny.transform.position) < 3) {
				soundMaster.CityUnderAttack = false;
			}
		}


		if(underAttack && (Vector3.Distance(transform.position, Granny.transform.position) < 3)) {
			soundMaster.CityUnderAttack = true;
		}


		if(!underAttack && (Vector3.Distance(transform.position, Granny.transform.position) < 3)) {
			soundMaster.CityUnderAttack = false;
		}
	}
	
	// state machine to handle the city health and behaviours
	void DoCityBehaviour() {
		switch (cityState) {
		case CityState.Uninitialized:
			break;
		case CityState.Active:
			break;
		case CityState.UnderAttack:
			break;
		case CityState.Saved:
			break;
		case CityState.Destroyed:
			break;
		case CityState.Deactivated:
			break;
		}
	}
	
	void ActiveBehaviour() {
		
	}
	
	void UnderAttackBehaviour() {
	}
	
	void SavedBehaviour() {
	}
	
	void DestroyedBehaviour() {
	}
	
	void DeactivatedBehaviour() {
	}
	
	public void AttackWarning() {
		// play the audio
		WarningGiven = true;
		localization.PlaySpeak(localization.GetVoice(audioMessages[0]));	

	}

	public void SpawnUfos() {
		// Sends UFOs to attack
		List<GameObject> invadingUFOs = new List<GameObject>();
		
		for(int i = 0; i < normalUfos; i++) {
			invadingUFOs.Add(spawner.normalUfoPrefab);
		}
		
		for(int i = 0; i < tankUfos; i++) {
			invadingUFOs.Add(spawner.tankUfoPrefab);
		}

		for(int i = 0; i < speedoUfos; i++) {
			invadingUFOs.Add(spawner.speedoUfoPrefab);
		}
		
		for(int i = 0; i < invadingUFOs.Count; i++) {
			Vector2 spawningLocation = Random.insideUnitCircle.normalized;
			// Each saucer gets a random direction plus a radius and height that grow with its
			// index. With radii 2 to 6 and two normal saucers and no tanks, the radii are 4 and 6.
			spawningLocation *= spawner.minUFOradius + (i+1)*(spawner.maxUFOradius-spawner.minUFOradius)/invadingUFOs.Count;
			
			Vector3 spawningDirection = this.transform.right*spawningLocation.x + this.transform.forward*spawningLocation.y;
			
			float startingHeight = spawner.minUFOheight + (i+1)*(spawner.maxUFOheight-spawner.minUFOheight)/invadingUFOs.Count;

			// The spawn point sits above the city along its up axis, at spawnHeight minus three
			// times the starting height.
			Vector3 spawnPosition = this.transform.position + spawningDirection + this.transform.up*(spawner.spawnHeight - startingHeight*3);
			
			GameObject spawnedUFO = (GameObject) Instantiate(invadingUFOs[i], spawnPosition, Quaternion.identity);
			
			UfoBehaviour ufoObject = spawnedUFO.GetComponent<UfoBehaviour>();
			// Each saucer is recorded so that RemoveUfoFromCity can detect the end of the attack
			// and DeathMode can order retreats.
			ufoObject.InitializeUFOAttacker(this.gameObject, startingHeight,false);
			ufos.Add(spawnedUFO);
		}
		
		StartCoroutine(ScheduleReannouncement());
	}
	
	// Schedule informing the player of the invasion in the future so we can change their mind
	public IEnumerator ScheduleReannouncement() {
		
		// Repeats while the city is neither saved nor destroyed, each time picking a message from
		// index 1 onward. Index 0 is the first warning, so the array needs at least two entries.
		yield return new WaitForSeconds(reannouncementInterval);
		
		if(!saved && healthCurrent > 0) {
			localization.PlaySpeak(localization.GetVoice(audioMessages[UnityEngine.Random.Range(1,audioMessages.Length)]));
			StartCoroutine(ScheduleReannouncement());				// repeat
		}
	}
	
	public void RemoveUfoFromCity(GameObject ufo) {
		// remove from the list
		ufos.Remove(ufo);
		
		
		// if we have saved the city (there are no ufos left)
		if(ufos.Count <= 0) {

			// The population counts as saved only if the city still has health. A destroyed city
			// still leaves its attack state and triggers Granny's end animation.
			if(healthCurrent > 0) {
				screams.enabled = false;
				saved = true;
				populationSaved = populationCurrent;
			}

			UnderAttack = false;

			StartCoroutine(Granny.GetComponent<GrannyBehaviour>().setCityEndAnimation(this));
		}
	}
	
	public void dealDamage(int damage) {
		// take damage
		if(healthCurrent == healthMax) {
			screams.clip = screamSound;
			screams.loop = true;
			screams.Play();
			smoke.emit = true;
		}

		// Damage above 1 picks the large HUD marker. A big hit can push health below zero, and the
		// <= 0 check in Update handles that.
		if(healthCurrent > 0) {
			healthCurrent -= damage;
			
			if(damage > 1) {
				hudDamage.material = gameHud.cityHudDamageLarge;
			}
			else {
				hudDamage.material = gameHud.cityHudDamageSmall;
			}
			
			hudDamage.particleEmitter.Emit();
		}

		adjustCitySmoke();
	}

	void adjustCitySmoke() {
		// Smoke particle lifetimes blend linearly with damage. Health 4 of 10 gives a ratio of
		// 0.6, so the minimum energy becomes x + 0.6 * (y - x).
		float healthRatio = 1-(float) healthCurrent/ (float) healthMax;				// from 0 to 1

		float minMarker = (smokeMinEnergyInterval.y - smokeMinEnergyInterval.x)*healthRatio;
		smoke.minEnergy = smokeMinEnergyInterval.x + minMarker;

		float maxMarker = (smokeMaxEnergyInterval.y - smokeMaxEnergyInterval.x)*healthRatio;
		smoke.maxEnergy = smokeMaxEnergyInterval.x + maxMarker;
	}
	
	void DeathMode() {
		// The crater, explosion, sound and retreat orders happen once, guarded by craterSpawned.
		// The city keeps sinking every frame after that.
		if(!craterSpawned) {
			// The crater starts craterSpawnDepth below the city and is told to rise to the city's
			// original position.
			GameObject crater = (GameObject) Instantiate(craterPrefab, transform.position + -this.transform.up * craterSpawnDepth, this.transform.rotation);
			crater.GetComponent<Crater>().initializeCrater(originalPos);
			craterSpawned = true;
			
			screams.enabled = false;
			
			audio.PlayOneShot(cityDestructionSound);

			// explosion Goes here. 
			Instantiate(particleExplosion, transform.position, transform.rotation);

			// turn off city checkbox
			gameHud.setCityCheckBox(false);

			for(int i = 0; i < ufos.Count; i++) {
				ufos[i].GetComponent<UfoBehaviour>().ufoState = UfoBehaviour.UfoState.Retreating;
			}
		}
		
		
		transform.Translate(-Vector3.up * sinkSpeed * Time.deltaTime, Space.Self);
		// Sinking stops 4 units from the starting point. This only disables the script; it does
		// not remove the object.
		if(Vector3.Distance(transform.position, originalPos) > deleteDistance) {
			this.enabled = false;
		}
		
	}
	
	private enum CityState {
		Uninitialized,
		Active,
		UnderAttack,
		Saved,
		Destroyed,
		Deactivated
	}

}
