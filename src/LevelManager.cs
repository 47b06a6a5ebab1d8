/*
 * Drives the game after the intro: each frame Update counts the cities that are finished and runs
 * the current tutorial step. The tutorial is a state machine on currentTutorialStep. Each step
 * does its setup once while initNewTutorialStep is true, then polls its exit condition, enabling
 * input features and spawning training UFOs along the way. When enough cities are settled, the
 * EndGame coroutine fades the screen, opens the score menu and spawns a win or lose ending granny.
 */
using UnityEngine;
using System.Collections;

public class LevelManager : MonoBehaviour {

    bool userControl;

    GameHUD HUD;

    Localization localization;

    GameObject Granny;

    InputControl inputControl;

    City[] cities;

    public GameObject grannyEndLose;

    public GameObject grannyEndWin;

    ScoreHUD scoreHUD;

    public bool pickedUpWeapon;

    UfoBehaviour normalUfo;

    UfoBehaviour tankUfo;

    public GameObject normalUfoPrefab;

    public GameObject tankUfoPrefab;

    public Transform heklaVulcano;

    public Transform chair;

    public float tutorialWaterTime;

    float tutorialWaterTimer;

    CameraControl cameraControl;

    public bool startSpawning;

    public float mapReminderInterval = 60f;

    public float mapReminderDuration = 5f;

    bool initNewTutorialStep = true;

    public GameObject Barrier;

    public float fadeoutTime = 3f;

    public Transform[] endgameSpawnPosition;

    bool endgameUninitialized = true;


    void Start()
    {
        scoreHUD = (ScoreHUD)FindObjectOfType(typeof(ScoreHUD));

        HUD = gameObject.GetComponent<GameHUD>();

        localization = gameObject.GetComponent<Localization>();

        inputControl = gameObject.GetComponent<InputControl>();

        cameraControl = (CameraControl)FindObjectOfType(typeof(CameraControl));

        Granny = GameObject.Find("Granny");

        // The city list is gathered once here; cities created later are not counted.
        cities = (City[])FindObjectsOfType(typeof(City));
    }

    void Update()
    {
        int citiesSavedOrDestroyed = 0;

        foreach (City city in cities){
            // A city counts once it is saved, or once its health is at or below 0 and no UFOs
            // remain on it; 7 such cities start the ending.
            if (city.saved || (city.healthCurrent <= 0 && city.ufos.Count <= 0)){
                citiesSavedOrDestroyed += 1;
            }
        }

        if (citiesSavedOrDestroyed >= 7 && endgameUninitialized)
        {
            StartCoroutine(EndGame());
        }

        RunTutorials();
    }

    public IEnumerator EndGame()
    {
        // Set before the first yield, which StartCoroutine runs at once, so the next Update sees
        // the flag and does not start a second ending.
        endgameUninitialized = false;
        yield return new WaitForSeconds(3f);

        StartCoroutine(cameraControl.FadeOut(fadeoutTime, Color.black, false));

        yield return new WaitForSeconds(fadeoutTime);

        GUIControl guiControl = (GUIControl)FindObjectOfType(typeof(GUIControl));
        ((SoundMaster)FindObjectOfType(typeof(SoundMaster))).TurnUpSoundScapeVolume(0.2f);
        // The fade-in takes half the fade-out time, 1.5 seconds with the default of 3.
        cameraControl.FadeIn(fadeoutTime / 2f);
        Screen.lockCursor = false;
        Screen.showCursor = true;

        guiControl.activeGUI = GUIControl.GUITypes.ScoreMenu;

        // Granny is moved away and her listener and behaviour are switched off, so she no longer
        // moves or hears while the ending figure is shown.
        Granny.transform.position = new Vector3(100f, 100f, 100f);

        Granny.GetComponent<AudioListener>().enabled = false;

        Granny.GetComponent<GrannyBehaviour>().enabled = false;

        bool cityLost = false;

        // Any single city with health at or below 0 selects the losing ending; otherwise the win
        // prefab is spawned at a random end position.
        foreach (City city in cities){
            if (city.healthCurrent <= 0){
                cityLost = true;
                break;
            }
        }

        if (cityLost)
        {
            Instantiate(grannyEndLose, endgameSpawnPosition[Random.Range(0, endgameSpawnPosition.Length)].position, Quaternion.identity);
        }
        else
        {
            Instantiate(grannyEndWin, endgameSpawnPosition[Random.Range(0, endgameSpawnPosition.Length)].position, Quaternion.identity);
        }
    }

    public void RunTutorials()
    {
        // None and waitingForWater fall to default and do nothing. Nothing in this class sets
        // Water, so only a write to the public currentTutorialStep moves the machine on from
        // waitingForWater.
        switch (currentTutorialStep)
        {
            case TutorialStep.Wasd:
                TutorialWASD();
                break;
            case TutorialStep.PickupWeapon:
                TutorialPickUpWeapon();
                break;
            case TutorialStep.KillNormalUFO:
                TutorialKillNormalUFO();
                break;
            case TutorialStep.KillTankUFO:
                TutorialKillTankUFO();
                break;
            case TutorialStep.Jump:
                TutorialJump();
                break;
            case TutorialStep.JumpInSpace:
                TutorialJumpInSpace();
                break;
            case TutorialStep.Water:
                TutorialWater();
                break;
            case TutorialStep.TutorialOver:
                TutorialOver();
                break;
            default:
                break;
        }

    }

    public void StartTutorial()
    {
        // initNewTutorialStep starts true, so the first Update after this runs the WASD setup.
        currentTutorialStep = TutorialStep.Wasd;
    }

    void TutorialWASD()
    {
        // Setup limits input to walking and mouse look; zoom and combat are unlocked by later
        // steps.
        if (initNewTutorialStep)
        {
            inputControl.Zooming(false);
            inputControl.Combat(false);
            inputControl.Mouselook(true);
            inputControl.WASD(true);
            HUD.showTutorial(currentTutorialStep);

            initNewTutorialStep = false;
        }

        if (scoreHUD.distanceTravelled > 600f)
        {
            currentTutorialStep = TutorialStep.PickupWeapon;
            initNewTutorialStep = true;
        }
    }

    void TutorialPickUpWeapon()
    {
        if (initNewTutorialStep){
            localization.PlaySpeak(localization.GetVoice(Localization.Voice.Hekla));
            HUD.showTutorial(currentTutorialStep);
            
            initNewTutorialStep = false;
        }

        // pickedUpWeapon is public and is not set anywhere in this class.
        if (pickedUpWeapon)
        {
            currentTutorialStep = TutorialStep.KillNormalUFO;
            initNewTutorialStep = true;
        }
    }

    void TutorialKillNormalUFO()
    {
        if (initNewTutorialStep)
        {
            inputControl.Combat(true);

            // The training UFO spawns 2 units right of and 20 above the volcano and is given the
            // volcano as its target; the step ends once that UFO's state is Dead.
            GameObject UFO = (GameObject)Instantiate(normalUfoPrefab, heklaVulcano.position + heklaVulcano.right * 2.0f + heklaVulcano.up * 20.0f, Quaternion.identity);
            normalUfo = UFO.GetComponent<UfoBehaviour>();
            normalUfo.InitializeUFOAttacker(heklaVulcano.gameObject, 2.0f, true);

            HUD.showTutorial(currentTutorialStep);

            initNewTutorialStep = false;
        }

        if (normalUfo.ufoState == UfoBehaviour.UfoState.Dead){
            currentTutorialStep = TutorialStep.KillTankUFO;
            initNewTutorialStep = true;
        }
    }

    void TutorialKillTankUFO()
    {
        if (initNewTutorialStep)
        {

            // The tank UFO spawns 6 units right of and 20 above the chair and targets it, with 3.0
            // passed where the normal UFO gets 2.0.
            GameObject UFO = (GameObject)Instantiate(tankUfoPrefab, chair.position + chair.right * 6.0f + chair.up * 20.0f, Quaternion.identity);
            tankUfo = UFO.GetComponent<UfoBehaviour>();
            tankUfo.InitializeUFOAttacker(chair.gameObject, 3.0f, true);

            HUD.showTutorial(currentTutorialStep);

            initNewTutorialStep = false;
        }

        if (tankUfo.ufoState == UfoBehaviour.UfoState.Dead)
        {
            currentTutorialStep = TutorialStep.Jump;
            initNewTutorialStep = true;
        }

    }

    void TutorialJump()
    {
        if (initNewTutorialStep)
        {
            inputControl.Zooming(true);
            HUD.showTutorial(currentTutorialStep);

            initNewTutorialStep = false;
        }

        if (cameraControl.Zoomed )
        {
            currentTutorialStep = TutorialStep.JumpInSpace;
            initNewTutorialStep = true;
        }
    }

    IEnumerator JumpReminder()
    {
        // Repeats without end: wait mapReminderInterval, show the jump hint with mapReminder true
        // for mapReminderDuration, then start itself again. With the defaults the hint shows for 5
        // seconds in every 65.
        yield return new WaitForSeconds(mapReminderInterval);

        mapReminder = true;
        HUD.showTutorial(TutorialStep.Jump);
        yield return new WaitForSeconds(mapReminderDuration);
        mapReminder = false;

        StartCoroutine(JumpReminder());
    }

    void TutorialJumpInSpace()
    {
        if (initNewTutorialStep)
        {
            HUD.showTutorial(currentTutorialStep);
            // startSpawning and the Barrier component are switched on once here; the step ends
            // when landedAfterJump is set, which this class does not do itself.
            startSpawning = true;
            initNewTutorialStep = false;
            ((Barrier)FindObjectOfType(typeof(Barrier))).enabled = true;
        }

        if (landedAfterJump)
        {
            currentTutorialStep = TutorialStep.waitingForWater;
            initNewTutorialStep = true;
        }
    }

    void TutorialWater()
    {
        if (initNewTutorialStep)
        {
            HUD.showTutorial(currentTutorialStep);
            initNewTutorialStep = false;
        }

        // The timer is checked before it is incremented and is never reset, so the step ends on
        // the first frame after more than tutorialWaterTime seconds have built up.
        if (tutorialWaterTimer > tutorialWaterTime){
            currentTutorialStep = TutorialStep.TutorialOver;
            initNewTutorialStep = true;
        }

        tutorialWaterTimer += Time.deltaTime;

    }

    void TutorialOver()
    {
        if (initNewTutorialStep)
        {
            // Starts the endless reminder coroutine exactly once.
            StartCoroutine(JumpReminder());
            initNewTutorialStep = false;
        }
    }
    public bool UserControl
    {
        get;
        set;
    }
    public bool GameStarted
    {
        get;
        set;
    }
    /// <summary>
    /// None is the first value, so currentTutorialStep starts as None and the tutorial stays idle
    /// until StartTutorial runs.
    /// </summary>
    public enum TutorialStep
    {
        None,
        waitingForWater,
        Wasd,
        PickupWeapon,
        KillNormalUFO,
        KillTankUFO,
        Jump,
        JumpInSpace,
        Water,
        TutorialOver
    };

    public TutorialStep currentTutorialStep
    {
        get;
        set;
    }

    public bool landedAfterJump
    {
        get;
        set;
    }

    public bool mapReminder
    {
        get;
        set;
    }
}
