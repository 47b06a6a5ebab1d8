/*
 * Turns keyboard, mouse and button input into calls on the character, camera and intro while the
 * HUD is the active GUI. Space jumps or starts the descent, the axes drive walking, turning and
 * camera pitch, and Combat charges and releases attacks. Other scripts switch groups of controls
 * on and off through the enable methods. Escape or loss of focus opens the pause menu, and before
 * user control is granted, Combat skips the intro once.
 */
using UnityEngine;
using System.Collections;

//Control script for all player input
public class InputControl : MonoBehaviour {
	
	private bool WASDEnabled = true;
	private bool MouselookEnabled = true;
	private bool CombatEnabled = true;
	private bool ZoomEnabled = true;
	
	private CameraControl cameraControl;
	private GUIControl guiControl;
	private GrannyBehaviour grannyBehaviour;
	private LevelManager levelManager;
	private GrannyIntro grannyIntro;
	private PauseHUD pauseHud;
	private bool pauseScreenHack;
	private bool notSkipped = true;
	private bool endgameCheat = true;
	
	void Awake() {
		
		levelManager = GameObject.Find("MASTER CONTROL").GetComponent<LevelManager>();
		pauseHud = (PauseHUD)FindObjectOfType(typeof(PauseHUD));
		
	}

	//find most of the controls
	void Start () {
		
		cameraControl = (CameraControl)FindObjectOfType(typeof(CameraControl));
		guiControl = (GUIControl)FindObjectOfType(typeof(GUIControl));
		grannyBehaviour = (GrannyBehaviour)FindObjectOfType(typeof(GrannyBehaviour));
		pauseScreenHack = true;
		Time.timeScale = 1;
		grannyIntro = GameObject.Find("GrannyIntro").GetComponent<GrannyIntro>();
	}

	void Update () {
		// Cleared every frame, so she walks only while the key is held and stands still whenever
		// input is not read.
		grannyBehaviour.MoveDirection = Vector3.zero;
		
		if (guiControl.activeGUI == GUIControl.GUITypes.HUD) {
			
			if (Input.GetKeyDown(KeyCode.Escape)) {
				Paused(true);
			}
			
			if (levelManager.UserControl) {
				//Controls allowed during jump
				if (Input.GetKeyDown(KeyCode.Space) && ZoomEnabled && !grannyBehaviour.Attacking) {
					
					// At the apex, Space starts the fall; otherwise it starts a jump only when she
					// is grounded, so presses while rising are ignored.
					if (grannyBehaviour.atApex) {
						grannyBehaviour.InitializeDescent();
					} else if (!grannyBehaviour.jumping) { 
						grannyBehaviour.InitializeJump();
					}
				}
				
				if (!cameraControl.Zoomed && !grannyBehaviour.jumping) {
					//Controls not allowed during jump
					if (WASDEnabled) {
						//Controls for movement
						grannyBehaviour.MoveDirection = Input.GetAxis("Vertical") * grannyBehaviour.transform.forward;
						
					}
					
					if (MouselookEnabled) {
						//Controls for looking
						grannyBehaviour.TurnGranny(Input.GetAxis("Horizontal")/2 + Input.GetAxis("Mouse X"));
						cameraControl.pitchCamera(Input.GetAxis("Mouse Y"));
					}
					
					// Holding Combat starts a charge only once, because Attacking stays true until
					// FinishAttack. Releasing while MeleeChargeTime is positive calls
					// ReleaseAttack once, because ReleaseAttack zeroes the charge time.
					if (Input.GetButton("Combat") && CombatEnabled && !grannyBehaviour.Attacking) {
						StartCoroutine( grannyBehaviour.ReadyAttack() );
					} else if (!Input.GetButton("Combat") && grannyBehaviour.MeleeChargeTime > 0) {
						grannyBehaviour.ReleaseAttack();
					}
					
				}
			} else if (Input.GetButton("Combat") && notSkipped) {
				StartCoroutine(SkipIntro());
			}
		}
	}
	
	private IEnumerator SkipIntro() {
		// Cleared first, so holding Combat for several frames starts only one skip; gameplay
		// starts 0.45 s into the 0.5 s fade.
		notSkipped = false;
		StartCoroutine(cameraControl.FadeOut(.5f, Color.black, true));
		yield return new WaitForSeconds(0.45f);
		grannyIntro.StartGameplay();
	}
	
	public void OnApplicationFocus(bool Focus)
	{
		// Set in Start, so focus changes that arrive before the references are found are ignored.
		if(pauseScreenHack)
		{
			if (Focus == false && guiControl.activeGUI == GUIControl.GUITypes.HUD)
			{
				Paused(true);
			}
		}
	}
	
	/// <summary>
	/// Always switches to the pause menu; true frees and shows the cursor, while false locks it and
	/// unpauses the HUD.
	/// </summary>
	private void Paused(bool pauseOn) {
		//Pause code
		guiControl.activeGUI = GUIControl.GUITypes.PauseMenu;
		grannyBehaviour.MoveDirection = Vector3.zero;
		
		//Here we lock and unlock the cursor
		Screen.lockCursor = !pauseOn;
		Screen.showCursor = pauseOn;
		
		if (!pauseOn) {
			pauseHud.Unpause();
		}
	}
	
	//Combat enable and disable
	public void Combat(bool combat) {
		CombatEnabled = combat;
	}
	
	//Mouselook enabled and disabled
	public void Mouselook(bool mouselook) {
		MouselookEnabled = mouselook;
	}

	//Zooming enabled and disabled
	public void Zooming(bool zooming) {
		ZoomEnabled = zooming;
	}
	
	//WASD control enable and disable
	public void WASD(bool wasd) {
		WASDEnabled = wasd;
	}
	

}
