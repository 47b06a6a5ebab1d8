/*
 * Picks which of four screens draws on each GUI pass: other components set activeGUI, and OnGUI
 * scales drawing to a 960x600 layout, then calls Draw on the matching array entry.
 */
using UnityEngine;

public class GUIControl : MonoBehaviour 
{
	private GameHUD hud;
	private MenuHUD mainMenu;
	private PauseHUD pauseMenu;
	private ScoreHUD scoreMenu;
	
	public enum GUITypes{MainMenu, ScoreMenu, PauseMenu, HUD};
	public GUITypes activeGUI
	{
		get;
		set;
	}
	
	private IGui[] GUIElements;
	
	void Start () 
	{
		activeGUI = GUITypes.MainMenu;
		
		// The slot order must match the GUITypes enum values, because OnGUI indexes this array by
		// casting activeGUI to int.
		GUIElements = new IGui[4];
		GUIElements[0] = (IGui)FindObjectOfType(typeof(MenuHUD));
		GUIElements[1] = (IGui)FindObjectOfType(typeof(ScoreHUD));
		GUIElements[2] = (IGui)FindObjectOfType(typeof(PauseHUD));
		GUIElements[3] = (IGui)FindObjectOfType(typeof(GameHUD));
	}
	
	void OnGUI()
	{
		//Some basic multiresolution testing.
		GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.identity,new Vector3 (Screen.width / 960.0f, Screen.height / 600.0f, 1.0f));
		GUIElements[(int)activeGUI].Draw();
	}
}
