/*
 * Keeps the player character on a spherical planet and drives her movement, attacks, jumps and
 * sounds. Each physics step it raycasts toward the planet centre, snaps her to the surface and
 * reads the texture colour under her to choose ground, shallow or deep-water speed. It then
 * applies any push or player movement and blocks steps that would hit obstacles. Input calls
 * MoveDirection, TurnGranny, the ReadyAttack/ReleaseAttack/FinishAttack sequence and
 * InitializeJump then InitializeDescent. Most code only writes the wanted clip name into
 * bestAnimation, and FixedUpdate crossfades to it unless PlayScriptedAnim has taken over.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// Class which controls the GranmaBot behaviour: movement, attacking, jumping, water modulosity
public class GrannyBehaviour : MonoBehaviour
{

	// Animation names
	const string animIdle = "Idle Anim";
	const string animWalk = "Normal Walk";
	const string animWade = "Water Walk";
	const string animDraw = "Attack Prep";
	const string animHold = "Charge Loop";
	const string animAtt1 = "Normal Attack";
	const string animAtt2 = "Strong Attack";
	const string animTurnL = "Turn Left";
	const string animTurnR = "Turn Right";
	const string animFidget = "Idle Fidget";
	const string animSneeze = "map_jump_sneeze";
	const string animJumpCycle = "map_jump_cycle";
	const string animLandLoop = "map_jump_landing_loop";
	const string animLanding = "map_jump_landing";

	// Movement speeds
	public float groundSpeed = 1f;
	public float shallowWaterSpeed = 0.5f;
	public float deepWaterSpeed = 0.2f;
	/// <summary>
	/// Reset to 0 at the start of each step that finds the surface, then set from terrain or
	/// attacking; push movement also uses it, so a push during an attack moves at deepWaterSpeed.
	/// </summary>
	private float currentSpeed = 1f;

	public float jumpSpeed = 4f;

	// Alignment rotation speeds
	public float northAlignSpeed = 1f;
	/// <summary>
	/// Degrees per second at full axis input: input 0.5 over a 0.02 s step turns 400 × 0.5 × 0.02 =
	/// 4 degrees.
	/// </summary>
	private float turnSpeed = 400f;

	// Melee attack info
	public float meleeRange = 5f;
	public float meleeAngle = 45f;
	public float meleeHeight = 2f;

	// Attacking info
	private float attackStart = float.MaxValue;
	public float MeleeChargeTime
	{
		get { return Mathf.Max(Time.time - attackStart, 0f); }
	}
	
	/// <summary>
	/// Set by JumpMovement once the upward force has decayed to 0 and cleared while falling;
	/// InputControl allows the descent to start only while it is true.
	/// </summary>
	public bool atApex;

	// Granny Animation
	private LevelManager levelManager;
	private Transform earthTransform;
	/// <summary>
	/// Changes only while she is moving, and changing to a new value is what triggers the
	/// transition and enter-water sounds.
	/// </summary>
	public int terrain = 0; //none = 0, ground = 1, shallow water = 2, deep water = 3
	public enum Terrain { Ground = 1, Water = 2 }
	private Animation anim;
	private bool allowAnim = true;
	/// <summary>
	/// Name of the clip that should play; FixedUpdate crossfades to it whenever it is not already
	/// playing and allowAnim is true.
	/// </summary>
	public string bestAnimation{ get; set; }
	private bool tutorial = true;
	private int ufoMultiKillCounter;

	public Vector3 MoveDirection { get; set; }

	public bool Tutorial
	{
		get { return tutorial; }
		set { tutorial = value; }
	}

	public int MultiKill
	{
		get { return ufoMultiKillCounter; }
	}

	// Used for pushing other objects
	private Vector3 pushDirection;
	private float pushForce;
	
	//Managers/scripts
	private ScoreHUD scoreHUD;
	private CameraControl cameraControl;
	private InputControl inputControl;
	private SoundMaster soundMaster;

	// Noise queues
	public AudioClip[] randomSpeakSounds;
	public AudioClip[] randomEnterWaterSounds;
	public AudioClip[] transitionSounds;
	private AudioSource mumbleSource;
	
	public AudioClip fallingGround;
	public AudioClip fallingWater;
	
	/// <summary>
	/// Both start at 0, so the first mumble fires one step after mumbling is allowed; afterwards
	/// the interval is rerolled on every mumble.
	/// </summary>
	private float randomSoundsInterval = 0;
	private float randomSoundTimer = 0;
	private float lastPlayedEnterWaterSound = 0;
	
	private float idleFidgetTimer = 0;
	private float idleFidgetInterval = 6f;
	
	public float mumblingVolume = .5f;
	
	// Jumping info
	public float jumpForce = 10f;
	/// <summary>
	/// Subtracted once per jump step and not scaled by time, so a jumpForce of 10 reaches the apex
	/// after 100 steps.
	/// </summary>
	private float gravity = 0.1f;
	private float currentJumpForce = 0;
	
	/// <summary>
	/// InitializeJump stores the pre-jump rotation and a planet-aligned rotation; JumpMovement
	/// turns toward targetRotationQ, which InitializeDescent resets to the pre-jump rotation.
	/// </summary>
	private Quaternion initialRotationQ = Quaternion.identity;
	private Quaternion targetRotationQ = Quaternion.identity;
	
	public bool jumping = false;
	public bool falling = false;
	
	/// <summary>
	/// False while a transition clip plays, so terrain changes and radio triggers cannot stack
	/// transition sounds.
	/// </summary>
	private bool mayPlayNewNoise = true;
	private AudioSource transitionSource;
	public float radioVolume = 1f;
	
	// Speech volumes
	private float talkduration = 0;
	public float englishSpeakVolume = .5f;
	public float danishSpeakVolume = .5f;

	public bool playCityEndingAnimations = false;
	private string cityLostAnimation = "Lose City";
	private string citySaved2Animation = "Save City 2";

	/// <summary>
	/// Adds two audio sources and hands the first to the Localization component for speech and the
	/// second to NoiseHandler.
	/// </summary>
	private void Awake()
	{
		List<AudioSource> audioList = new List<AudioSource>();
		
		audioList.Add(gameObject.AddComponent<AudioSource>());
		audioList.Add(gameObject.AddComponent<AudioSource>());
		
		GameObject.Find("MASTER CONTROL").GetComponent<Localization>().speakSource = audioList[0];
		gameObject.GetComponent<NoiseHandler>().noiseSource = audioList[1];
		
		cameraControl = (CameraControl)FindObjectOfType(typeof(CameraControl));
	}
	
	// Script initialization
	void Start()
	{
		mumbleSource = gameObject.AddComponent<AudioSource>();
		mumbleSource.volume = mumblingVolume;
		
		bestAnimation = animIdle;
		
		levelManager = GameObject.Find("MASTER CONTROL").GetComponent<LevelManager>();
		earthTransform = GameObject.FindGameObjectWithTag("Earth").transform;
		anim = GetComponentInChildren<Animation>();
		terrain = 0;
		tutorial = true;

		// Scales the pixel offset by the planet's scale. It divides the field in place, so it must
		// run exactly once, after earthTransform is found.
		colorOffsetX /= earthTransform.localScale.z;

		scoreHUD = (ScoreHUD)FindObjectOfType(typeof(ScoreHUD));
		inputControl = (InputControl)FindObjectOfType(typeof(InputControl));

		MoveDirection = Vector3.zero;
		soundMaster = GameObject.Find("MASTER CONTROL").GetComponent<SoundMaster>();

		transitionSource = gameObject.AddComponent<AudioSource>();
		transitionSource.priority = 128;
	}

	// Movement, mayday, mayday
	void FixedUpdate()
	{
		MoveGranny(MoveDirection);
		PlayRandomSounds();

		//Animation overwriting by attack, jumping, turning
		if (allowAnim && !anim.IsPlaying(bestAnimation))
		{
			anim.clip = anim[bestAnimation].clip;
			anim.CrossFade(anim.clip.name);
		}
		
		
		// Reaching 0 clears ElseTalking; PlayRandomSounds sets it again when it starts a new
		// mumble.
		if(talkduration > 0){
			talkduration -= Time.deltaTime;
		}else{
			soundMaster.ElseTalking = false;
		}
	}

	/// <summary>
	/// Waits 2 s, then locks movement and looking for 1 s. The lose or save clip plays only if she
	/// is not attacking, jumping or sneezing, so those animations are not cut off.
	/// </summary>
	public IEnumerator setCityEndAnimation(City city) {	
		string cityAnim = cityLostAnimation;
		if (city.saved) {
			cityAnim = citySaved2Animation;
		}
		
		yield return new WaitForSeconds(2);
		
		inputControl.Mouselook(false);
		inputControl.WASD(false);
		
		if (!attacking && !jumping && bestAnimation != animSneeze) {
			StartCoroutine(
			    PlayScriptedAnim(cityAnim, 0)
			);
		}
		
		yield return new WaitForSeconds(1);
		inputControl.Mouselook(true);
		inputControl.WASD(true);
	}

	private void PlayRandomSounds()
	{
		// Mumbling is held back during speech, attacks and the city ending clips; in that case any
		// mumble stops and the timer does not advance.
		if ( !soundMaster.SpeakPlaying && !attacking && bestAnimation != citySaved2Animation && bestAnimation != cityLostAnimation) {
			if(randomSoundsInterval < randomSoundTimer)
			{
				soundMaster.ElseTalking = true;
				// Integer Range excludes the maximum, so the next gap is 25 to 29 whole seconds.
				randomSoundsInterval = UnityEngine.Random.Range(25, 30);
				randomSoundTimer = 0;
				
				AudioClip randomSoundClip = randomSpeakSounds[UnityEngine.Random.Range(0, randomSpeakSounds.Length)];
				mumbleSource.loop = false;
				mumbleSource.clip = randomSoundClip;
				mumbleSource.Play();
				talkduration = randomSoundClip.length;
			}
			randomSoundTimer += Time.deltaTime;
		}else{
			mumbleSource.Stop();
			talkduration = 0;
		}
	}
	
	private void MoveGranny(Vector3 movementVector) {
		// The ray starts one unit above her along her up axis and points at the planet centre, so
		// its origin stays outside the planet collider while she stands on the surface.
		Ray ray = new Ray(transform.position + transform.up, (earthTransform.position - transform.position).normalized);
		RaycastHit hit;
		if (earthTransform.collider.Raycast(ray, out hit, 1000.0f)) {
			currentSpeed = 0;
			if (jumping) {
				JumpMovement();
			} else {  
				// Align rotation with the earth!
				transform.rotation = Quaternion.FromToRotation(-transform.up, ray.direction) * transform.rotation;
				currentSpeed = groundSpeed;
				transform.position = hit.point;
				string terrainAnim = animWalk;
				
				Color hitColor = GetGlobeColor(hit.textureCoord);
				// Attacking forces the slowest speed and skips colour checks, so terrain changes
				// go unnoticed during an attack.
				if (attacking) {
					currentSpeed = deepWaterSpeed;
				} else if (movementVector.sqrMagnitude > 0) {
					// ColorDistance for a texel of (0.95, 0.02, 0, 1) against red is 0.05 + 0.02 =
					// 0.07 < 0.1, so it counts as ground; a colour near none of the three keeps
					// ground speed and the previous terrain.
					if (ColorDistance(hitColor, Color.red) < .1f) {
						currentSpeed = groundSpeed;
						// Walk clip speed follows movement speed: ground speed 1 plays it at 0.25
						// and shallow speed 0.5 plays it at 0.125.
						anim[animWalk].speed = currentSpeed / 4;
						if (terrain != 1 && mayPlayNewNoise)
						{
							PlayTransitionSound();
						}
						terrain = 1;
					} else if (ColorDistance(hitColor, Color.green) < .1f) {
						currentSpeed = shallowWaterSpeed;
						anim[animWalk].speed = currentSpeed / 4;
						if (terrain != 2 && mayPlayNewNoise)
						{
							PlayTransitionSound();
						}
						terrain = 2;
					} else if (ColorDistance(hitColor, Color.blue) < .1f) {
						terrainAnim = animWade;
						currentSpeed = deepWaterSpeed;
						if (levelManager.currentTutorialStep == LevelManager.TutorialStep.waitingForWater)
						{
							levelManager.currentTutorialStep = LevelManager.TutorialStep.Water;
						}
						
						// The enter-water sound has its own 4-second limit, so it is tried on
						// every entry into deep water even while transition sounds are blocked.
						if (terrain != 3)
						{
							PlayEnterWaterSounds();
							if (mayPlayNewNoise)
							{
								PlayTransitionSound();
							}
						}
						terrain = 3;
					}
				}
				
				Vector3 positionVector = Vector3.zero;
				
				// With a unit pushDirection, a force of 2 at speed 1 and 0.02 s steps lasts 100
				// steps.
				if (pushForce > 0) {
					positionVector = pushDirection * currentSpeed * Time.deltaTime;
					pushForce -= Vector3.Magnitude(positionVector);
				} else {
					positionVector = movementVector * currentSpeed * Time.deltaTime;
				}
				
				// A blocked step returns zero, so it adds no distance score and does not select
				// the walk clip.
				positionVector = CollisionVector(positionVector);
				
				// Move Granny 
				transform.position += positionVector;
				
				// Update distance score
				scoreHUD.AddDistanceTraveled(positionVector.magnitude);

				// Tell granny how to appear to move
				if (!attacking && positionVector.sqrMagnitude > 0) {
					bestAnimation = terrainAnim;
				} else if (bestAnimation == GrannyBehaviour.animIdle) {
					if (idleFidgetTimer >= idleFidgetInterval) {
						idleFidgetTimer = 0;
						bestAnimation = animFidget;
					} else {
						idleFidgetTimer += Time.deltaTime;
					}
				}
			}
		} else { // Granny outside earth if she runs off the edge
			// On a miss she moves one unit up along her own up axis and the step is retried with
			// no input, recursing until the ray hits.
			transform.Translate(Vector3.up);
			MoveGranny(Vector3.zero);
		}
	}
	
	/// <summary>
	/// Casts three rays at half her height: one from her centre and one from each side at the
	/// scaled capsule radius. Each reaches the step length plus that radius. Any hit on an object
	/// not tagged Earth, Granny or RadioTrigger cancels the whole step instead of sliding along the
	/// obstacle.
	/// </summary>
	private Vector3 CollisionVector (Vector3 movement) {
		CapsuleCollider collider = GetComponent <CapsuleCollider>(); 
		List<RaycastHit> hits = new List<RaycastHit>();
		hits.AddRange(Physics.RaycastAll(
			transform.position + transform.up/2,
			movement.normalized,
			movement.magnitude + collider.radius * transform.localScale.z
		));
		hits.AddRange(Physics.RaycastAll(
			transform.position + transform.up/2 - transform.right * collider.radius * transform.localScale.z,
			movement.normalized,
			movement.magnitude + collider.radius * transform.localScale.z
		));
		hits.AddRange(Physics.RaycastAll(
			transform.position + transform.up/2 + transform.right * collider.radius * transform.localScale.z,
			movement.normalized,
			movement.magnitude + collider.radius * transform.localScale.z
		));
		
		foreach (RaycastHit hit in hits) {
			if (hit.collider.tag != "Earth" && hit.collider.tag != "Granny" && hit.collider.tag != "RadioTrigger") {
				return Vector3.zero; 
			}
		}
		return movement;
	}
	
	private void PlayEnterWaterSounds()
	{
		// Limits enter-water clips to one every 4 seconds of level time.
		if (Time.timeSinceLevelLoad - lastPlayedEnterWaterSound > 4)
		{
			audio.PlayOneShot(randomEnterWaterSounds[UnityEngine.Random.Range(0, randomEnterWaterSounds.Length)]);
			lastPlayedEnterWaterSound = Time.timeSinceLevelLoad;
		}
	}
	
	void OnCollisionEnter(Collision collision) {
		// Only a falling contact with the planet ends the jump. She is placed on the first contact
		// point, and the camera snaps back to her.
		if (jumping && falling && collision.collider.tag == "Earth") {
			jumping = false;
			falling = false;
			cameraControl.SnapToTarget();
			transform.position = collision.contacts[0].point;
		}
	}
	
	/// <summary>
	/// Reports the kills counted since the last ReleaseAttack to the HUD and resets the count;
	/// ReleaseAttack zeroes it before the swing, so only that swing's kills are reported.
	/// </summary>
	public void EndAttackMultiKillCounter()
	{
		scoreHUD.AddMultiKillCounter(ufoMultiKillCounter);
		ufoMultiKillCounter = 0;
	}
	
	/// <summary>
	/// Turns about her local up axis. When she is neither attacking nor jumping, input beyond ±0.2
	/// picks a turn clip; smaller input selects idle, but a fidget already running is kept.
	/// </summary>
	public void TurnGranny(float axisInput) {
		float angle = axisInput * turnSpeed * Time.deltaTime;
		transform.Rotate(Vector3.up, angle);
		
		// Granny animations
		if (!attacking && !jumping) {
			if (bestAnimation != animFidget) {
				bestAnimation = animIdle;
			}
			
			if (axisInput > 0.2f) {
				bestAnimation = animTurnR;
			} else if (axisInput < -0.2f) {
				bestAnimation = animTurnL;
			}
		}
	}
	
	/// <summary>
	/// Converts the hit's UV coordinates into pixel coordinates of the planet's main texture. For
	/// example, u = 0.5 on a 2048-pixel-wide texture gives x = 1024 before the offset is added.
	/// </summary>
	private Color GetGlobeColor(Vector2 hitCoords) {
		Texture2D mapTexture = (Texture2D)earthTransform.GetComponentInChildren<Renderer>().materials[0].mainTexture;
		
		hitCoords.x *= mapTexture.width;
		hitCoords.y *= mapTexture.height;
		
		return mapTexture.GetPixel((int)(hitCoords.x + colorOffsetX), (int)hitCoords.y);
	}
	private float colorOffsetX = 1362;
	/// <summary>
	/// Sums absolute differences over all four channels, alpha included, so the result ranges from
	/// 0 to 4.
	/// </summary>
	private float ColorDistance(Color expected, Color hit) {
		return Mathf.Abs(expected.r-hit.r) + Mathf.Abs(expected.g-hit.g) + Mathf.Abs(expected.b-hit.b)+ Mathf.Abs(expected.a-hit.a);
	}

	public bool Attacking {
		get { return attacking; }
	}
	
	// Attack state
	private bool attacking;
	
	/// <summary>
	/// Marks the attack as started, records the charge start and plays the draw clip. After the
	/// draw clip's length it switches to the looping hold clip only if MeleeChargeTime is still
	/// positive, meaning ReleaseAttack has not reset attackStart yet.
	/// </summary>
	public IEnumerator ReadyAttack() {
		attacking = true;
		attackStart = Time.time;
		bestAnimation = animDraw;
		soundMaster.ElseAttacking = true;
		
		yield return new WaitForSeconds(anim[bestAnimation].length);
		
		// If player is still holding then loop (animDraw just completely stops)
		if (MeleeChargeTime > 0) {
			bestAnimation = animHold;
		}
	}

	public void ReleaseAttack() {
		// A charge held longer than 1.5 s gives the strong swing; 2 s picks animAtt2 and 1 s picks
		// animAtt1. Resetting attackStart drops MeleeChargeTime to 0 so input stops releasing.
		// attacking stays true until FinishAttack.
		if (MeleeChargeTime > 1.5f) {
			bestAnimation = animAtt2;
		} else {
			bestAnimation = animAtt1;
		}
		GetComponentInChildren<GranimationEvents>().stopAttackChargeSound();
		attackStart = float.MaxValue;
		ufoMultiKillCounter = 0;
	}

	public void FinishAttack() {
		bestAnimation = animIdle;
		attacking = false;
		soundMaster.ElseAttacking = false;
	}

	/// <summary>
	/// Hits every UFO within meleeRange of a point meleeHeight above her and within meleeAngle of
	/// her facing. Each is sent along her forward plus up to ±0.1 random jitter per axis,
	/// normalized, turned 60 degrees to one side about her up axis and scaled to length 40. Only a
	/// successful MeleeKill scores and adds to the multi-kill count.
	/// </summary>
	public void SmashAlien(bool strong, bool leftHit) {
		// Smash aliens
		GameObject[] aliens = GameObject.FindGameObjectsWithTag("UFO");
		Vector3 attackPoint = transform.position + transform.up * meleeHeight;

		foreach (GameObject alien in aliens) {
			if (Vector3.Distance(alien.transform.position, attackPoint) <= meleeRange
				&& Vector3.Angle(alien.transform.position - attackPoint, transform.forward) <= meleeAngle) {
				
				float rangeOfDeparture = 0.1f;
				Vector3 randomDepartureDirection = transform.forward + new Vector3(
					UnityEngine.Random.Range(-rangeOfDeparture, rangeOfDeparture),
					UnityEngine.Random.Range(-rangeOfDeparture, rangeOfDeparture),
					UnityEngine.Random.Range(-rangeOfDeparture, rangeOfDeparture)
				);
				if(leftHit == false){
					randomDepartureDirection = Quaternion.AngleAxis(60, transform.up) * randomDepartureDirection.normalized * 40f;
				}else{
					randomDepartureDirection = Quaternion.AngleAxis(-60, transform.up) * randomDepartureDirection.normalized * 40f;
				}

				if (alien.GetComponent<UfoBehaviour>().MeleeKill(randomDepartureDirection, strong)) {
					scoreHUD.AddUFOSmashed();
					ufoMultiKillCounter++;
				}

				// Weak hits and left hits stop after the first UFO in range, so only a strong
				// right-side hit can strike several.
				if (!strong || leftHit) {
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Takes animation control away from FixedUpdate and forces the clip to loop. After the longer
	/// of the clip length and loopDuration, it restores the clip's own wrap mode and hands control
	/// back.
	/// </summary>
	public IEnumerator PlayScriptedAnim (string scriptedAnim, float loopDuration = 0) {
		WrapMode clipWrap = anim[scriptedAnim].wrapMode;
		anim[scriptedAnim].wrapMode = WrapMode.Loop;
		allowAnim = false;
		
		anim.CrossFade(scriptedAnim);
		
		yield return new WaitForSeconds(Mathf.Max(anim[scriptedAnim].length, loopDuration));
		
		anim[scriptedAnim].wrapMode = clipWrap;
		allowAnim = true;
	}
	
	/// <summary>
	/// A new push replaces any push still in progress.
	/// </summary>
	public void PushBack(Vector3 pushDirection, float pushForce) {
		this.pushDirection = pushDirection;
		this.pushForce = pushForce;
	}
	
	/// <summary>
	/// Computes the rising rotation, facing the world origin with her down axis pointing at it, and
	/// stores it in targetRotationQ. It then restores the current rotation so JumpMovement can turn
	/// toward the target gradually.
	/// </summary>
	public void InitializeJump() {
		levelManager.landedAfterJump = false;
		falling = false;
		
		TurnGranny(0);
		cameraControl.ZoomOut();
		
		bestAnimation = animSneeze;
		currentJumpForce = jumpForce;
		
		initialRotationQ = transform.rotation;
		transform.LookAt(Vector3.zero);
		transform.rotation = Quaternion.FromToRotation(-transform.up, Vector3.zero - transform.position) * transform.rotation;
		targetRotationQ = transform.rotation;
		transform.rotation = initialRotationQ;
	}

	/// <summary>
	/// Starts the fall and aims her back at the pre-jump rotation. It picks the ground or water
	/// falling sound from the texture colour under her, and anything not close to red counts as
	/// water; if the ray misses, no sound plays.
	/// </summary>
	public void InitializeDescent() {
		falling = true;
		bestAnimation = animLandLoop;
		cameraControl.ZoomIn();
		((GranimationEvents)FindObjectOfType(typeof(GranimationEvents))).StopJumpCycleSound();
		targetRotationQ = initialRotationQ;
		AudioClip clip;
	 
		RaycastHit hit;
		Ray downRay = new Ray(transform.position, (earthTransform.position - transform.position).normalized );
		if (earthTransform.collider.Raycast(downRay, out hit, 1000.0f)) {
			Color hitColor = GetGlobeColor(hit.textureCoord);
			if (ColorDistance(hitColor, Color.red) < .1f) {
				clip = fallingGround;
			}
			else {
				clip = fallingWater;
			}
			
			GetComponentInChildren<GranimationEvents>().PlayFallingSound(clip);
		}
		
	}

	private void JumpMovement() {		
		transform.Translate(Vector3.up * currentJumpForce * jumpSpeed * Time.deltaTime);
		
		if (falling == false) {
			// Rising: the force drops by gravity each step and is clamped at 0, which marks the
			// apex; she hovers there until InitializeDescent.
			currentJumpForce = Mathf.Max(currentJumpForce - gravity, 0f);

			if (currentJumpForce == 0) {
				atApex = true;
			}
		} else {
			// Falling: the force grows more negative each step and is at least −0.01 below zero,
			// so the descent speeds up: 0, −0.1, −0.2.
			currentJumpForce = Mathf.Min(currentJumpForce - gravity, -0.01f);
			atApex = false;

			// Starts the landing clip once, within 60 units of the planet centre; landedAfterJump
			// blocks repeats until InitializeJump clears it.
			if (levelManager.landedAfterJump == false && Vector3.Distance(earthTransform.position, transform.position) < 60f){
				levelManager.landedAfterJump = true;
				StartCoroutine(PlayScriptedAnim(animLanding));
			}
		}

		// Align with the Earth's orientation if at a certain distance
		if (cameraControl.Zooming) {
			transform.rotation = Quaternion.Slerp(transform.rotation, targetRotationQ, northAlignSpeed * Time.deltaTime);
		} else {
			transform.rotation = targetRotationQ;
		}
	}
	
	void OnTriggerEnter(Collider collider)
	{
		// Entering or leaving a radio trigger plays a transition sound, blocked the same way as
		// terrain changes.
		if (collider.tag == "RadioTrigger" && mayPlayNewNoise)
		{
			PlayTransitionSound();
		}
	}
	
	void OnTriggerExit(Collider collider)
	{
		if (collider.tag == "RadioTrigger" && mayPlayNewNoise)
		{
			PlayTransitionSound();
		}
	}
	
	/// <summary>
	/// Blocks further transition sounds until the chosen clip's length has passed, through
	/// PlayNoiseAgaintimer.
	/// </summary>
	private void PlayTransitionSound()
	{
		mayPlayNewNoise = false;
		AudioClip clipToPlay = transitionSounds[UnityEngine.Random.Range(0, transitionSounds.Length)];
		transitionSource.PlayOneShot(clipToPlay, radioVolume);
		StartCoroutine(PlayNoiseAgaintimer(clipToPlay.length));
	}
	
	private IEnumerator PlayNoiseAgaintimer(float time)
	{
		yield return new WaitForSeconds(time);
		mayPlayNewNoise = true;
	}

}
