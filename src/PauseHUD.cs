/*
 * Shows the pause screen through IGui: the first Draw after it becomes active nearly freezes time,
 * unlocks the cursor and mutes audio, remembering the volume. Clicking anywhere on the full-screen
 * tint, or calling Unpause, restores time, volume and cursor and returns GUIControl to the HUD.
 */
using UnityEngine;

public class PauseHUD : MonoBehaviour, IGui
{
	GUIControl guiControl;
	
	public Texture2D screenTint;
	public Texture2D pauseTexture;
	bool reducedSpeed = false;
	float volumeBeforePause = 1;

	public Rect pauseTexturePosition = new Rect(200,50,600,200);
	public Rect restartGamePosition = new Rect(0,0,960,600);

	#region IGUI

	void IGui.Draw ()
	{
		if (!reducedSpeed) 
		{
			Screen.lockCursor = false;
			// A scale of 0.001 makes time crawl instead of stopping outright.
			Time.timeScale = 0.001f;
			volumeBeforePause = AudioListener.volume;
			AudioListener.volume = 0;
			reducedSpeed = true;
		}
		
		if (GUI.Button(new Rect(		0, 
		                             	0, 
		                          Screen.width, 
		                         Screen.height), 
		                         screenTint)) 
		{	
			Time.timeScale = 1.0f;
			reducedSpeed = false;
			Screen.lockCursor = true;
			AudioListener.volume = volumeBeforePause;
			guiControl.activeGUI = GUIControl.GUITypes.HUD;
		}
		
		GUI.DrawTexture(pauseTexturePosition, pauseTexture);
	}
	#endregion IGUI


	
	void Start () 
	{
		guiControl = (GUIControl)FindObjectOfType(typeof(GUIControl));
	}
	
	public void Unpause ()
	{	
		Time.timeScale = 1.0f;
		reducedSpeed = false;
		AudioListener.volume = volumeBeforePause;
		Screen.lockCursor = true;
		guiControl.activeGUI = GUIControl.GUITypes.HUD;
	}
}
