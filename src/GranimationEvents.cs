/*
 * Receives animation events from the granny's rig and turns them into sounds, dust or splash
 * particles, and calls back into GrannyBehaviour for hits, attack end, jumping and animation
 * choice. Start must run before any event: it finds the foot and cane bones, adds four indexed
 * AudioSources plus two dedicated ones, and spawns one dust emitter that is moved to whichever
 * foot lands. Most handlers read GrannyBehaviour.terrain to choose ground or water clips and
 * effects. The jump sound is chosen by raycasting to the globe and sampling its texture colour,
 * and city outcomes play a clip together with a localized voice line.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GranimationEvents : MonoBehaviour
{
    Transform earthTransform;

    public AudioClip[] attackChargeSounds;

    public AudioClip normalAttackSound;

    public AudioClip strongAttackSound;

    public List<AudioClip> footStepSunds;

    public List<AudioClip> waterFootStepSounds;

    public List<AudioClip> otherShallowWaterFootStepSounds;

    public List<AudioClip> shallowWaterFootStepSounds;

    public List<AudioClip> caneStepSounds;

    public List<AudioClip> ShallowWaterCaneStepSounds;

    public List<AudioClip> waterCaneStepSounds;

    public AudioClip[] attackSpeakSounds;

    public AudioClip[] waterJumps;

    public AudioClip[] groundJumps;

    public AudioClip airBorn;

    public AudioClip groundLanding;

    public AudioClip waterLanding;

    public AudioClip[] citySaved1Sounds;

    public AudioClip[] citySaved2Sounds;

    public AudioClip[] cityLostSounds;

    public Localization.Voice[] positiveFeedback;

    public Localization.Voice[] negativeFeedback;

    public float jumpVolume;

    public GameObject dustParticlePrefab;

    /// <summary>
    /// Single emitter reused for every footstep: it is moved to the landing foot and fired with
    /// Emit(), since Start turns its automatic emission off.
    /// </summary>
    ParticleEmitter dustParticle;

    public GameObject waterParticle;

    Transform leftFoot;

    Transform rightFoot;

    Transform cane;

    /// <summary>
    /// Filled in Start with four sources. Index 0 carries footsteps and the jump and falling
    /// sounds, 1 carries cane steps, the second shallow-water layer and the sneeze jump sound, and
    /// 2 carries attack charge and hit sounds.
    /// </summary>
    public List<AudioSource> audioSources = new List<AudioSource>(); 

    public float waterStepSoundVolume;

    public float shallowWaterStepSoundVolume;

    public float groundStepSoundVolume;

    public float caneGroundVolume;

    public float caneWaterVolume;

    public float chargeVolume;

    public float attackVolume;

    /// <summary>
    /// The two most recently played deep-water step clips, newest in waterStep1; PlayWaterFootStep
    /// leaves both out of the next pick.
    /// </summary>
    AudioClip waterStep1;

    AudioClip waterStep2;

    /// <summary>
    /// Added to the horizontal pixel coordinate in GetGlobeColor before the globe texture is
    /// sampled.
    /// </summary>
    float colorOffsetX = 1362f;

    GrannyBehaviour grannyBehaviour;

    public float otherShallowWaterFootStepVolume = 1f;

    public float shallowWaterCaneStepSoundVolume = 1f;

    public float fallingVolume = 1f;

    /// <summary>
    /// Index of the last clip played from each list, so the next pick can skip it. int.MaxValue
    /// means nothing has played yet, so the first pick is never shifted.
    /// </summary>
    int lastPlayedGroundClip = int.MaxValue;

    int lastPlayedWaterClip = int.MaxValue;

    int lastPlayedOtherWaterClip = int.MaxValue;

    AudioSource attackSpeakSource;

    public float attackVoiceVolume = 1f;

    AudioSource citySavedLostAudioSource;

    InputControl inputControl;

    Localization localization;
    void Start()
    {
        // The feet and cane transforms are spawn points for particles; leftFoot must be found
        // before the dust emitter is instantiated below.
        leftFoot = transform.FindChild("Rig_GRP/Main_Ctrl/L_Foot_CTRL/L_RV_Heel_JNT");
        rightFoot = transform.FindChild("Rig_GRP/Main_Ctrl/R_Foot_CTRL/L_RV_Heel_JNT1");
        cane = transform.FindChild("Rig_GRP/Main_Ctrl/L_Hand_IK_CTRL/L_Wrist_CTRL");
        attackSpeakSource = gameObject.AddComponent<AudioSource>();
        attackSpeakSource.volume = attackVoiceVolume;
        citySavedLostAudioSource = gameObject.AddComponent<AudioSource>();

        // i runs from 0 to 3, giving four sources that the handlers address by index.
        for (int i = 0; i <= 3; i++)
        {
            audioSources.Add(gameObject.AddComponent<AudioSource>());
        }
        

        grannyBehaviour = (GrannyBehaviour)GameObject.FindObjectOfType(typeof (GrannyBehaviour));

        earthTransform = GameObject.FindGameObjectWithTag("Earth").transform; 

        dustParticle = ((GameObject)Instantiate(dustParticlePrefab, leftFoot.position, transform.rotation)).GetComponent<ParticleEmitter>();
        dustParticle.emit = false;

        inputControl = (InputControl)GameObject.FindObjectOfType(typeof(InputControl));

        localization = (Localization)GameObject.FindObjectOfType(typeof(Localization));
    }
	
	public void FootStepLeft()
    {

        PlayFootStepSound();
        // Water terrain gets a new splash object slightly above the foot; any other terrain value
        // moves the shared dust emitter there instead.
        if (grannyBehaviour.terrain == (int)GrannyBehaviour.Terrain.Water)
        {
            Instantiate(waterParticle, leftFoot.position + transform.up * 0.1f, transform.rotation);
        }
        else
        {
            dustParticle.transform.position = leftFoot.position;
            dustParticle.Emit();
        } 
    }
    
    public void FootStepRight()
    {

        PlayFootStepSound();
        if (grannyBehaviour.terrain == (int)GrannyBehaviour.Terrain.Water)
        {
            Instantiate(waterParticle, rightFoot.position +transform.up*0.1f, transform.rotation);
        }
        else
        {
            dustParticle.transform.position = rightFoot.position;

            dustParticle.Emit();
        } 
    }

    public void WaterFootStepLeft()
    {
        PlayWaterFootStep();
        Instantiate(waterParticle, leftFoot.position + transform.up * 0.1f, transform.rotation);
    }

    public void WaterFootStepRight()
    {
        PlayWaterFootStep();
        Instantiate(waterParticle, rightFoot.position + transform.up * 0.1f, transform.rotation);
    }

    public void AttackSpeakSound()
    {        
        attackSpeakSource.clip = attackSpeakSounds[Random.Range(0, attackSpeakSounds.Length)];

        attackSpeakSource.Play();
    }

    public void CaneStep()
    {
        // Only the Ground and Water terrain values produce a cane effect; other values leave this
        // call silent.
        if (grannyBehaviour.terrain == (int)GrannyBehaviour.Terrain.Ground)
        {
            audioSources[1].PlayOneShot(caneStepSounds[Random.Range(0, caneStepSounds.Count)], caneGroundVolume);
        }
        if (grannyBehaviour.terrain == (int)GrannyBehaviour.Terrain.Water)
        {
            audioSources[1].PlayOneShot(ShallowWaterCaneStepSounds[Random.Range(0, ShallowWaterCaneStepSounds.Count)], shallowWaterCaneStepSoundVolume);

            // The splash is placed 2.1 units below the cane bone along the character's down axis.
            Instantiate(waterParticle, cane.position + -transform.up * 2.1f, transform.rotation);
        }
    }

    public void WaterCaneStep()
    {
        audioSources[1].PlayOneShot(waterCaneStepSounds[Random.Range(0, waterCaneStepSounds.Count)], caneWaterVolume);
        Instantiate(waterParticle, cane.position + -transform.up * 2.1f, transform.rotation);
    }

    public void AttackHit()
    {
        grannyBehaviour.SmashAlien(false, true);
        // Stopping source 2 first cuts off any charge sound still playing before the normal hit
        // sound starts; the strong hits below do not stop it.
        audioSources[2].Stop();
        audioSources[2].PlayOneShot(normalAttackSound, attackVolume);
    }

    public void StrongHitLeft()
    {
        grannyBehaviour.SmashAlien(true, true);
        audioSources[2].PlayOneShot(strongAttackSound, attackVolume);
    }

    public void StrongHitRight()
    {
        grannyBehaviour.SmashAlien(true, false);
        audioSources[2].PlayOneShot(strongAttackSound, attackVolume);
    }

    public void AttackCharge()
    {
        // The charge clip plays only while GrannyBehaviour reports an attack in progress;
        // stopAttackChargeSound ends it by stopping all of source 2.
        if (grannyBehaviour.Attacking)
        {
            audioSources[2].PlayOneShot(attackChargeSounds[Random.Range(0, attackChargeSounds.Length)], chargeVolume);
        }
    }

    public void stopAttackChargeSound()
    {
        audioSources[2].Stop();
    }

    void PlayFootStepSound() {
        if (grannyBehaviour.terrain == (int)GrannyBehaviour.Terrain.Ground)
        {
            // Picks from Count - 1 slots and shifts any index at or above the previous one up by
            // one, so the same clip never plays twice in a row. Example: 4 clips, last played 1:
            // Range(0, 3) gives 0, 1 or 2, which becomes 0, 2 or 3.
            int rand = Random.Range(0, footStepSunds.Count - 1);
            if (rand >= lastPlayedGroundClip)
                rand++;
            audioSources[0].PlayOneShot(footStepSunds[rand], groundStepSoundVolume);
            lastPlayedGroundClip = rand;
        }
        if (grannyBehaviour.terrain == (int)GrannyBehaviour.Terrain.Water)
        {
            // Shallow water layers two independently chosen clips on sources 0 and 1, each using
            // the same skip-the-last-clip shift as the ground case.
            int clipNumber = Random.Range(0, shallowWaterFootStepSounds.Count - 1);
            int otherClipNumber = Random.Range(0, otherShallowWaterFootStepSounds.Count - 1);
            if (clipNumber >= lastPlayedWaterClip)
                clipNumber++;
            if (otherClipNumber >= lastPlayedOtherWaterClip)
                otherClipNumber++;

            audioSources[0].PlayOneShot(shallowWaterFootStepSounds[clipNumber], shallowWaterStepSoundVolume);
            audioSources[1].PlayOneShot(otherShallowWaterFootStepSounds[otherClipNumber], otherShallowWaterFootStepVolume);
            lastPlayedWaterClip = clipNumber;
            lastPlayedOtherWaterClip = otherClipNumber;
        }
    }

    void PlayWaterFootStep()
    {
        // Works on a copy so the inspector list keeps all its clips. Removing the two last-played
        // clips means a clip repeats at most every third step, and the list needs at least three
        // clips for one to remain after both removals.
        var clips = new List<AudioClip>(waterFootStepSounds);
        if (waterStep1 != null) clips.Remove(waterStep1);
        if (waterStep2 != null) clips.Remove(waterStep2);
        var rand = Random.Range(0, clips.Count );

        // History shifts before the new pick is stored, so waterStep2 holds the clip played one
        // step earlier.
        waterStep2 = waterStep1;

        waterStep1 = clips[rand];

        audioSources[0].PlayOneShot(clips[rand], waterStepSoundVolume);
    }

    //Animation event
    void AttackEnd()
    {
        grannyBehaviour.EndAttackMultiKillCounter();
        grannyBehaviour.FinishAttack();
    }
    public void IdleFidgetEnd(){
        grannyBehaviour.bestAnimation = "Idle Anim";
    }

    public void StartJump()
    {
        grannyBehaviour.jumping = true;
    }

    public void PlaySneezeSound()
    {
        RaycastHit geoInfo;

        // The ray starts one unit above the granny and points at the globe's centre, so it hits
        // the surface beneath her; 1000 is the maximum ray length.
        Ray rayToGlobe = new Ray(transform.position + transform.up * 1f, (earthTransform.position - transform.position).normalized);

        if (earthTransform.collider.Raycast(rayToGlobe, out geoInfo, 1000f))
        {
            Color hitColor = GetGlobeColor(geoInfo.textureCoord);

            // A ColorDistance under 0.1 from red selects a ground jump clip; any other colour
            // selects a water jump clip.
            if ( ColorDistance(hitColor, Color.red) < 0.1f ){
                audioSources[1].clip = groundJumps[Random.Range(0, groundJumps.Length)];
            }else{
                audioSources[1].clip = waterJumps[Random.Range(0, waterJumps.Length)];
            }

            audioSources[1].volume = jumpVolume;
            audioSources[1].Play();

        }
    }

    public void StopJumpCycleSound()
    {
        audioSources[0].Stop();
    }

    public IEnumerator FadeOutJumpCycleSound()
    {
        // Loops only while GrannyBehaviour.falling is true, cutting source 0's volume to 60% every
        // half second and snapping it to 0 once it drops below 0.2. Starting from 1.0: 0.6, 0.36,
        // 0.216, then 0.1296 becomes 0 on the fourth pass.
        while (grannyBehaviour.falling)
        {
            audioSources[0].volume *= 0.6f;

            if (audioSources[0].volume < 0.2f)
            {
                audioSources[0].volume = 0;
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    public void PlayJumpCycle()
    {        
        // Source 0 is switched to looping for the airborne clip; PlayFallingSound later stops it
        // and clears loop before playing its one-shot.
        audioSources[0].loop = true;
        grannyBehaviour.bestAnimation = "map_jump_cycle";
        audioSources[0].clip = airBorn;
        audioSources[0].Play();
        audioSources[0].volume = jumpVolume;
    }


    public void PlayFallingSound(AudioClip clip)
    {
        audioSources[0].Stop();
        audioSources[0].loop = false;
        audioSources[0].PlayOneShot(clip, fallingVolume);
    }

    public void Landed()
    {
    }

    Color GetGlobeColor(Vector2 hitCoords)
    {
        // Reads the main texture of the first material on the globe's renderer. The raycast UV,
        // from 0 to 1, is scaled to pixels, so on a 2048-wide texture u = 0.5 maps to x = 1024
        // before colorOffsetX is added.
        Texture2D globeTexture = (Texture2D)earthTransform.GetComponentInChildren<Renderer>().materials[0].mainTexture;
        hitCoords.x *= globeTexture.width;
        hitCoords.y *= globeTexture.height;
        return globeTexture.GetPixel((int)(hitCoords.x + colorOffsetX), (int)hitCoords.y);
    }

    float ColorDistance(Color A, Color B)
    {
        // Sum of absolute differences over all four channels, ranging from 0 to 4. Pure red
        // against Color.red gives 0, and (0.95, 0.02, 0, 1) gives 0.07.
        return Mathf.Abs(A.r - B.r) + Mathf.Abs(A.g - B.g) + Mathf.Abs(A.b - B.b) + Mathf.Abs(A.a - B.a);
    }

    public void CityEndAnimationOver()
    {
        inputControl.Mouselook(true);
    }

    public void PlayCitySaved1Sounds()
    {
        // Each city outcome plays a random clip on its own source, replacing whatever that source
        // was playing, then asks Localization for a random voice line from the positive or
        // negative feedback set.
        citySavedLostAudioSource.clip = citySaved1Sounds[UnityEngine.Random.Range(0, citySaved1Sounds.Length)];
        citySavedLostAudioSource.Play();
        AudioClip feedback = localization.GetVoice(positiveFeedback[UnityEngine.Random.Range(0, positiveFeedback.Length)]);
        localization.PlaySpeak(feedback);
        
    }

    public void PlayCitySaved2Sounds()
    {
        citySavedLostAudioSource.clip = citySaved2Sounds[UnityEngine.Random.Range(0, citySaved2Sounds.Length)];
        citySavedLostAudioSource.Play();
        AudioClip feedback = localization.GetVoice(positiveFeedback[UnityEngine.Random.Range(0, positiveFeedback.Length)]);
        localization.PlaySpeak(feedback);
    }

    public void PlayCityLostSounds()
    {
        citySavedLostAudioSource.clip = cityLostSounds[UnityEngine.Random.Range(0, cityLostSounds.Length)];
        citySavedLostAudioSource.Play();
        AudioClip feedback = localization.GetVoice(negativeFeedback[UnityEngine.Random.Range(0, negativeFeedback.Length)]);
        localization.PlaySpeak(feedback);
    }
}
