/*
 * Runs the opening scene before play. The camera orbits the intro rig until StartIntro stops the
 * orbit, starts the intro animation and voice, and lets Update ease the camera back to its
 * starting pose. Granny's GrannyBehaviour and NoiseHandler stay disabled from Awake until
 * StartGameplay, which places the chair and Granny, re-enables both, starts the tutorial and
 * destroys this object. While the intro plays, OnGUI shows a skip hint.
 */
using UnityEngine;

public class GrannyIntro : MonoBehaviour
{
    Animation aniIntro;

    GameObject camObject;

    LevelManager levelManager;

    GameObject gameGranny;

    Localization localization;

    public float rotateSpeed = 5f;

    public float returnSpeed = 0.15f;

    Quaternion oldAngles;

    Vector3 originalPosition;

    GameObject chairObject;

    public GameObject barrier;

    public Localization.Voice introSpeak = Localization.Voice.Intro;


    float chairPushDist = 3.0f;

    bool orbit = true;

    private void Awake()
    {

        // Disabled here so Granny cannot act before the intro hands over control.
        gameGranny = GameObject.Find("Granny");

        gameGranny.GetComponent<GrannyBehaviour>().enabled = false;
        gameGranny.GetComponent<NoiseHandler>().enabled = false;
    }

    void Start()
    {
        aniIntro = transform.Find("IntroElse@intro_movie").animation;

        camObject = transform.Find("Camera").gameObject;

        levelManager = GameObject.Find("MASTER CONTROL").GetComponent<LevelManager>();

        chairObject = GameObject.Find("RockingChair");

        localization = (Localization)GameObject.FindObjectOfType(typeof(Localization));

        oldAngles = camObject.transform.rotation;

        originalPosition = camObject.transform.position;

        aniIntro.CrossFade("Intro Idle");
    }

    void Update()
    {
        if (orbit)
        {
            // rotateSpeed is in degrees per second around the rig's up axis.
            camObject.transform.RotateAround(transform.position, transform.up, rotateSpeed * Time.deltaTime);
        }
        else
        {
            if (!levelManager.GameStarted)
            {
                // Slerp with returnSpeed * deltaTime closes a small fraction of the remaining gap
                // each frame, so the camera eases in: at 0.15 and 60 frames per second that is
                // about 0.25% per frame. The easing stops once GameStarted is set.
                camObject.transform.position = Vector3.Slerp(camObject.transform.position, originalPosition, returnSpeed * Time.deltaTime);
                camObject.transform.rotation = Quaternion.Slerp(camObject.transform.rotation, oldAngles, returnSpeed * Time.deltaTime);
            }
        }
    }

    public void StartIntro()
    {
        orbit = false;

        aniIntro.CrossFade("Intro Movie");

        localization.PlaySpeak(localization.GetVoice(introSpeak));

        SkipIntroText = localization.GetText(Localization.Text.SkipIntro);

    }

    public void StartGameplay()
    {        
        chairObject.transform.position = transform.Find("IntroElse@intro_movie/RIG_rocking_chair_thn_006:rocking_chair_geo").position;
        chairObject.transform.rotation = Quaternion.LookRotation(Vector3.right);
        // Granny and the barrier are placed at fixed world coordinates.
        gameGranny.transform.position = new Vector3(2.251398f, 49.50214f, 0.2366314f);

        gameGranny.GetComponent<GrannyBehaviour>().enabled = true;
        gameGranny.GetComponent<NoiseHandler>().enabled = true;

        levelManager.GameStarted = true;
        levelManager.UserControl = true;

        levelManager.StartTutorial();

        Instantiate(barrier, new Vector3(4.8016f, 42.50809f, -2.855132f), Quaternion.Euler(new Vector3(0, 11.6f, 353.8f)));

        localization.StopSpeak(localization.GetVoice(introSpeak));

        // Destroying the intro object also ends its Update and OnGUI.
        Destroy(gameObject);
    }

    public  void PushChairBack()
    {
        chairObject.transform.Find("CHAIR").animation.CrossFade("rocking");
        // Moving the saved position makes the Update easing carry the camera 3 units further along
        // the rig's forward axis.
        originalPosition += transform.forward * chairPushDist;

    }

    //Skip Tutorial Hint GUI---------------------------------
    public Texture2D SkipTipBackground;
    public Texture2D SkipIntroIcon;
    string SkipIntroText;
    public Rect SkipTipBackgroundPosition = new Rect(130f, 0, 700f, 150f);
    public Rect SkipTipTextPosition = new Rect(280f, 0, 500f, 150f);
    public Rect SkipTipIconPosition = new Rect(130f, 15, 150f, 130f);
    public GUIStyle SkipTutorialStyle = new GUIStyle();

    void OnGUI()
    {
        // Scales GUI coordinates from a 960 by 600 layout to the screen, so the Rects below are in
        // that space; on a 1920 by 1200 screen every rect is drawn twice as large.
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity,
                           new Vector3((float)Screen.width / 960, (float)Screen.height / 600, 1));

        // orbit is false only after StartIntro, which also loads SkipIntroText.
        if (!orbit)
        {
            GUI.DrawTexture(SkipTipBackgroundPosition, SkipTipBackground);
            GUI.Label(SkipTipTextPosition, SkipIntroText, SkipTutorialStyle);
            GUI.DrawTexture(SkipTipIconPosition, SkipIntroIcon, ScaleMode.ScaleToFit);
        }

    }
    // -------------------------------------
}
