/*
 * Controls one attacking UFO as a per-frame state machine switched on ufoState. Once
 * InitializeUFOAttacker has supplied the target city and hover height, the UFO descends toward the
 * Earth collider. It then hovers at that height while orbiting the city and firing timed laser
 * shots that damage its City. Contact with Granny reverses and speeds up the orbit and pushes her
 * back. MeleeKill can kill the UFO or, for a tank hit without a strong blow, only stagger it; dead
 * and retreating UFOs are destroyed after TimeBeforeDestruction.
 */
using UnityEngine;
using System.Collections;

public class UfoBehaviour : MonoBehaviour 
{
	public enum UfoState
	{
		Descending,
		Attacking,
		AvoidingGranny,
		Dead,
		Retreating,
		AttackingMonument,
		CityDead
	}

	public enum UFOType
	{
		Normal,
		Tank,
		Speedy
	}

	private const string idleAnimation = "Idle";
	private const string hitAnimation = "Hit";
	private const string death1Animation = "Death1";
	private const string death2Animation = "Death2";
	public float descendSpeed = 4.0f;
	public float rotationSpeed = 8.0f;
	private float rotationSpeedBoost = 1.0f; //Add a boost to the rotationspeed when dealing with hitting difficulties
	private float targetHeight = 2.0f;
	private bool flydownsound = false;
	public float flyAwaySpeed = 8.0f;
	public float flyAwayAcceleration = 2.0f;
	private float laserShotDuration = 0.2f;
	public float laserShotCityDuration = 0.4f;
	public float laserShotInterval = 4.0f;
	public Vector2 laserShotWidth = new Vector2(0.2f, 0.6f);
	private GameObject targetCity;
	private City targetCityScript;
	private Transform earth;
	public int laserDamage = 1;
	private Vector3 fleeDirection = Vector3.zero;
	public UFOType ufoType;
	private UFOAudio ufoAudio;
	private LineRenderer laserShooter;
	private float laserShotDurationTimer = 0.0f;
	private float laserShotIntervalTimer = 0.0f;
	private bool shooting = false;
	private GrannyBehaviour grannyBehaviour;
	private Transform attackTarget;
	public float playDescentSoundHeight = 7.0f;
	public float pushForce = 2.0f;
	private ParticleRenderer hudSmash;
	private GameHUD gameHud;
	private bool tutorialUfo;

	public float TimeBeforeDestruction = 10f;

	public UfoState ufoState {get; set;}

	// Use this for initialization
	void Start () 
	{
		ufoState = UfoState.Descending;
		laserShooter = GetComponentInChildren<LineRenderer>();
		earth = GameObject.FindGameObjectWithTag ("Earth").transform;
		grannyBehaviour = GameObject.Find("Granny").GetComponent<GrannyBehaviour>();
		GetComponentInChildren<Animation>().CrossFade(idleAnimation);
		ufoAudio = this.GetComponent<UFOAudio>();

		// The orbit direction is random, then its magnitude grows by up to 20%: the default of 8
		// becomes 8 to 9.6, with either sign.
		if(Random.value >= 0.5f)
		{
			rotationSpeed = -rotationSpeed;
		}

		rotationSpeed = rotationSpeed + (rotationSpeed * Random.Range(0.0f, 0.2f));

		hudSmash = transform.Find("HUDsmash").GetComponent<ParticleRenderer>();

		gameHud = GameObject.Find("MASTER CONTROL").GetComponent<GameHUD>();

	}

	// Update is called once per frame
	void Update () 
	{
		DoUfoBehaviour();
	}

	private void DoUfoBehaviour()
	{
		switch(ufoState)
		{
		case UfoState.Descending:
			DecendingBehaviour();
			break;
		case UfoState.Attacking:
			AttackingBehaviour();
			break;
		case UfoState.AvoidingGranny:
			AvoidGrannyBehaviour();
			break;
		case UfoState.Dead:
			DeadBehaviour();
			break;
		case UfoState.Retreating:
			RetreatBehaviour();
			break;
		case UfoState.AttackingMonument:
			AttackingMonumentBehaviour();
			break;
		case UfoState.CityDead:
			CityDeadBehaviour();
			break;
		}
	}
	
	private void DecendingBehaviour()
	{
		RaycastHit hit;
		// The ray points at the Earth's center, so hit.point is the surface spot directly below
		// the UFO.
		Ray ray = new Ray (this.transform.position, (earth.transform.position - this.transform.position).normalized);

		if (earth.collider.Raycast (ray, out hit, 1000.0f)) 
		{
			// Plays the fly-down sound once, when the UFO comes within playDescentSoundHeight of
			// its hover height; flydownsound stays set until Attacking consumes it.
			if(Mathf.Abs(Vector3.Distance(hit.point, transform.position) - targetHeight) < playDescentSoundHeight && !flydownsound)
			{
				flydownsound = true;
				ufoAudio.playFlyDown();
			}
			transform.Translate(Vector3.down * descendSpeed * Time.deltaTime, Space.Self);
			transform.rotation = Quaternion.FromToRotation(-transform.up, ray.direction) * transform.rotation;
			// Hands over to Attacking once the UFO is within 0.1 units of the hover height set by
			// InitializeUFOAttacker.
			if(Vector3.Distance(hit.point, transform.position) - targetHeight < 0.1f)
			{
				ufoState = UfoState.Attacking;
			}
		}
	}

	private void AttackingBehaviour()
	{
		RaycastHit hit;
		Ray ray = new Ray (this.transform.position, (earth.transform.position - this.transform.position).normalized);
		
		if (earth.collider.Raycast (ray, out hit, 1000.0f)) 
		{
			// flydownsound is still set only on the first attacking frame after the descent, so
			// the hover loop starts once.
			if(flydownsound)
			{
				flydownsound = false;
				ufoAudio.startHoverloopSound();
			}
			transform.position = hit.point - ray.direction * targetHeight; 

			// This uses targetCity, so InitializeUFOAttacker must have run before the UFO reaches
			// this state.
			transform.RotateAround(targetCity.transform.position, targetCity.transform.up, rotationSpeed * rotationSpeedBoost * Time.deltaTime);

			// A new shot starts once the interval has passed; with a laserShotCityDuration of 0.4,
			// the shot lasts 0.4 to 1.2 seconds.
			if(laserShotIntervalTimer > laserShotInterval)
			{
				shooting = true;
				attackTarget = targetCity.transform;
				laserShotDuration = Random.Range(laserShotCityDuration, laserShotCityDuration * 3.0f);
				laserShotIntervalTimer = 0.0f;
			}
			else
			{
				laserShotIntervalTimer += Time.deltaTime;
			}

			// Tutorial UFOs have no targetCityScript, so they never fire here, and a city with no
			// health left is not fired at.
			if(shooting && targetCityScript != null && targetCityScript.healthCurrent > 0)
			{
				LaserAttack(attackTarget);
			}

			if(targetCityScript != null && targetCityScript.healthCurrent <= 0)
			{
				laserShooter.renderer.enabled = false;
			}

			transform.rotation = Quaternion.FromToRotation(-transform.up, ray.direction) * transform.rotation;
		}
	}

	private void AvoidGrannyBehaviour()
	{
		RaycastHit hit;
		Ray ray = new Ray (this.transform.position, (earth.transform.position - this.transform.position).normalized);
		
		if (earth.collider.Raycast (ray, out hit, 1000.0f)) 
		{
			transform.position = hit.point - ray.direction * targetHeight; 
			
			transform.RotateAround(targetCity.transform.position, targetCity.transform.up, rotationSpeed * rotationSpeedBoost * Time.deltaTime);
			if(rotationSpeedBoost != 1.0f)
			{
				// Decays the boost toward 1 at 2 per second without going below 1: a boost of 5
				// returns to 1 after 2 seconds.
				rotationSpeedBoost -= Mathf.Min(rotationSpeedBoost-1.0f, 2.0f*Time.deltaTime);
			}
			transform.rotation = Quaternion.FromToRotation(-transform.up, ray.direction) * transform.rotation;
		}
	}

	private void DeadBehaviour()
	{
		// Speed grows by flyAwayAcceleration each second: the defaults of 8 and 2 give 10 units
		// per second after one second.
		transform.Translate(fleeDirection * flyAwaySpeed * Time.deltaTime, Space.World);
		flyAwaySpeed = flyAwaySpeed + flyAwayAcceleration * Time.deltaTime;
	}

	private void RetreatBehaviour()
	{
		transform.Translate(transform.up * descendSpeed * Time.deltaTime, Space.World);

		// Clearing targetCityScript makes the city removal and the self-destruct run only on the
		// first retreating frame.
		if(targetCityScript != null)
		{
			targetCityScript.RemoveUfoFromCity(this.gameObject);
			targetCityScript = null;
			StartCoroutine (SelfDestruct ());
		}
	}

	private void AttackingMonumentBehaviour()
	{

	}

	/// <summary>
	/// Orbits and times shots like AttackingBehaviour, but routes them to TractorBeam and deals no
	/// laser damage.
	/// </summary>
	private void CityDeadBehaviour()
	{
		RaycastHit hit;
		Ray ray = new Ray (this.transform.position, (earth.transform.position - this.transform.position).normalized);
		
		if (earth.collider.Raycast (ray, out hit, 1000.0f)) 
		{
			transform.position = hit.point - ray.direction * targetHeight; 
			
			transform.RotateAround(targetCity.transform.position, targetCity.transform.up, rotationSpeed * rotationSpeedBoost * Time.deltaTime);

			if(laserShotIntervalTimer > laserShotInterval)
			{
				shooting = true;
				attackTarget = targetCity.transform;
				laserShotDuration = Random.Range(laserShotCityDuration, laserShotCityDuration * 3.0f);
				laserShotIntervalTimer = 0.0f;
			}
			else
			{
				laserShotIntervalTimer += Time.deltaTime;
			}

			if(shooting)
			{
				TractorBeam(attackTarget);
			}
			
			transform.rotation = Quaternion.FromToRotation(-transform.up, ray.direction) * transform.rotation;
		}
	}

	private void TractorBeam(Transform target)
	{

	}

	private void LaserAttack(Transform target)
	{
		// A disabled renderer marks the first frame of a shot: the shot sound plays and damage is
		// dealt once per shot, not once per frame; tutorial UFOs deal no damage.
		if(!laserShooter.renderer.enabled)
		{
			if(ufoType != UFOType.Tank)
			{
				ufoAudio.playShoot();
			}
			else
			{
				ufoAudio.playCityFireShoot();
			}
			if(!tutorialUfo)
			{
				targetCityScript.dealDamage(laserDamage);
			}
			laserShooter.renderer.enabled = true;

		}

		if(laserShotDurationTimer < laserShotDuration)
		{

			laserShooter.SetPosition(0, transform.position);
			laserShooter.SetPosition(1, target.position);
			// Width follows the sine of elapsed time and starts at zero: at 0.5 s the sine is
			// about 0.48, giving widths of 0.096 and 0.288 with the defaults.
			laserShooter.SetWidth(laserShotWidth.x * Mathf.Sin(laserShotDurationTimer), laserShotWidth.y * Mathf.Sin(laserShotDurationTimer));
			laserShotDurationTimer += Time.deltaTime;
		}
		else
		{
			ufoAudio.stopShot();
			laserShooter.renderer.enabled = false;
			laserShotDurationTimer = 0.0f;
			shooting = false;
		}
	}

	private IEnumerator SelfDestruct()
	{
		yield return new WaitForSeconds(TimeBeforeDestruction);
		Destroy(this.gameObject);
	}

	/// <summary>
	/// Must run before the UFO finishes descending; a tutorial UFO gets no City component, so it
	/// deals no damage and its city's health is never checked.
	/// </summary>
	public void InitializeUFOAttacker(GameObject target, float targetHeight, bool tutorialUfo = false)
	{
		this.targetHeight = targetHeight;
		this.targetCity = target;
		this.tutorialUfo = tutorialUfo;
		if(!tutorialUfo)
		{
			targetCityScript = target.GetComponent<City>();
		}
		enabled = true;
	}

	public bool MeleeKill(Vector3 hitDirection, bool strong)
	{
		if(ufoState != UfoState.Dead && ufoState != UfoState.Retreating)
		{
			

			// A non-tank dies to any hit, a tank only to a strong one; weak hits keep no count, so
			// a tank survives any number of them.
			if(ufoType != UFOType.Tank || strong)
			{
				ufoState = UfoState.Dead;
				laserShooter.renderer.enabled = false;
				fleeDirection = hitDirection.normalized;
				if(targetCityScript != null)
				{
					targetCityScript.RemoveUfoFromCity(this.gameObject);
				}
				StartCoroutine (SelfDestruct ());
				gameHud.incrementUFOs();

				if(Random.value < 0.5f)
				{
					GetComponentInChildren<Animation>().CrossFade(death1Animation);
				}
				else
				{
					GetComponentInChildren<Animation>().CrossFade(death2Animation);
				}

				// Unparenting keeps the combo effect in place while the UFO flies away, and the
				// effect is turned to face outward from the Earth's center.
				hudSmash.transform.parent = null;
				hudSmash.transform.rotation = Quaternion.LookRotation(transform.position - earth.position);
				// MultiKill is used as an index into ufoHudCombos, so it must stay within that
				// array's range.
				hudSmash.renderer.material = gameHud.ufoHudCombos[grannyBehaviour.MultiKill];
				hudSmash.particleEmitter.Emit();
				transform.FindChild("Explosion").GetComponent<ParticleEmitter>().Emit();
				transform.FindChild("Smoke").GetComponent<ParticleEmitter>().emit = true;
				ufoAudio.playWeaponHitsUfo();
				ufoAudio.playDeath();

				return true;
			}
			else
			{
				GetComponentInChildren<Animation>().CrossFade(hitAnimation);
				ufoAudio.playWeaponHitsUfo();
				ufoAudio.playTankRegularHit();
				transform.FindChild("TinyExplosion").GetComponent<ParticleEmitter>().Emit();
				return false;
			}
		}
		return false;
	}

	private void OnTriggerEnter(Collider coll)
	{		  
		// Matches by object name, and only while the UFO is hovering, so descending, dead or
		// retreating UFOs ignore Granny.
		if (coll.name == "Granny" && (ufoState == UfoState.Attacking || ufoState == UfoState.AvoidingGranny))
		{		
			// Reverses the orbit and multiplies its speed by 5, and AvoidGrannyBehaviour then
			// decays that boost; a second contact while avoiding flips the direction back.
			rotationSpeed = -rotationSpeed;					  
			rotationSpeedBoost = 5f;
			shootAtElse(coll);		   
			ufoState = UfoState.AvoidingGranny;
		}
	}
		  
		  
	private void shootAtElse(Collider coll)
	{
		coll.GetComponent<GrannyBehaviour>().PushBack(-coll.transform.forward, pushForce);
	}

}
