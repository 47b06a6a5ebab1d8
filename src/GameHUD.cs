/*
 * Draws the in-game heads-up display: a stack of sliding per-city status bars, a bottom progress
 * strip with people, UFO and city counters, and tutorial hints. Start builds one CommBarData per
 * City-tagged object, parked off-screen at x = -960. FixedUpdate slides a bar in once its city has
 * given a warning, and slides it back out once the city is saved or destroyed with no UFOs left.
 * Draw, reached through IGui from GUIControl, stacks the visible bars upward and renders the
 * progress strip once the level manager reports the game started. The public setCityCheckBox,
 * incrementPeople, incrementUFOs and showTutorial methods update the counters, textures and text
 * that Draw reads, and set a size boost that makes the matching progress icon pop and then shrink
 * back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameHUD : MonoBehaviour, IGui
{
	#region public fields

	const float tutorialDuration = 5.0f;
	const float tutorialFadeTime = 0.3f;

	public Texture2D Healthbar;
	public Texture2D Background;

	List<CommBarData> commBarData;

	public GUIStyle colorStyle;

	public float moveSpeed = 8.0f;

	public float acceleration = 1.1f;

	/// <summary>
	/// Only y, width and height act as the template for each city bar, and the height also sets the
	/// stacking step in Draw; Start places every bar at x = -960, one full layout width to the
	/// left.
	/// </summary>
	public Rect barPosition = new Rect(-960, 566, 382, 34);

	/// <summary>
	/// These offsets are measured from a bar's left and top edges; healthBarOffset.width is the
	/// length of a full-health bar.
	/// </summary>
	public Rect cityNameOffset = new Rect(0, 5, 180, 34);
	public Rect regionNameOffset = new Rect(245, 5, 100, 34);
	public Rect populationOffset = new Rect(460, 5, 400, 30);
	public Rect healthBarOffset = new Rect(370, 8, 575, 22);

	/// <summary>
	/// The bottom strip behind the progress icons; its height also lifts the city bars so they sit
	/// above it.
	/// </summary>
	public Rect progressColumn = new Rect(0.0f, 550.0f, 960.0f, 50.0f);
	private float barSpace = 5.0f;

	public Texture2D progressBackground;
	public Texture2D progressCheckOff;
	public Texture2D progressCheckOn;
	public Texture2D progressCheckBlank;
	public Texture2D progressUFOtexture;
	public Texture2D progressCity;
	public Texture2D progressFace;

	/// <summary>
	/// The size boost is the number of units added to an icon's width and height when its counter
	/// changes, and the speed is how many units per second it shrinks back, so a boost of 20 fades
	/// out in about one second at normal time scale.
	/// </summary>
	const float progressSizeBoost = 20;
	const float progressSizeSpeed = 20;

	/// <summary>
	/// Seven slots, filled left to right by setCityCheckBox through nextCheckBox.
	/// </summary>
	List<Texture2D> progressCheckBoxes;
	float progressSizeCities;
	float progressSizePeople;
	float progressSizeUfos;
	
	public Rect progressCities;
	public Rect progressPeople;
	public Rect progressUFO;
	
	public Rect progressCityCheckmark;
	public int progressCityCheckmarkOffset;
	
	GUIStyle cityNameStyle = new GUIStyle();
	GUIStyle regionNameStyle = new GUIStyle();

	public Rect progressUFOText;
	public Rect progressPeopleText;

	string progressPeopleString;
	int progressPeopleCount;
	int progressUFOCount;
	int nextCheckBox = 0;

	public Font regionTextFont;
	public Font cityNameTextFont;

	Localization localization;
	LevelManager levelManager;

	public Font tutorialFont;
	public Rect tutorialBackgroundPosition = new Rect(130,0,700,150);
	public Rect TutorialTextPosition = new Rect(280,0,500,150);
	public Rect TutorialIconPosition = new Rect(130,15,150,130);
	
	public Texture2D tutorialBackgound;
	public Texture2D tutorialPicWasd;
	public Texture2D tutorialPicPickUpWeapon;
	public Texture2D tutorialPicKillNormalUfo;
	public Texture2D tutorialPicKillTankUfo;
	public Texture2D tutorialPicJump;
	public Texture2D tutorialPicWater;
	Texture2D currentTutorialIcon;
	
	string currentTutorialText;
	GUIStyle tutorialTextStyle = new GUIStyle();
	
	public Material[] ufoHudCombos;
	public Material cityHudDamageSmall;
	public Material cityHudDamageLarge;
	public Material cityHudSaveSmall;
	public Material cityHudSaveLarge;

    public GUIStyle ufoStyle = new GUIStyle();
    public GUIStyle cityStyle = new GUIStyle();
    public GUIStyle peopleStyle = new GUIStyle();

    public int BottomBarTextHeightOffset = 40;
    
    #endregion public field


	#region Unity methods
	
	void Start() 
	{
		progressCityCheckmark = new Rect(83f, 565f, 24f, 24f);

		progressCheckBoxes = new List<Texture2D>();
		// The seven entries here must stay in step with the seven-slot loop in Draw.
		for (int i = 0; i < 7; i++) progressCheckBoxes.Add(progressCheckBlank);

		cityNameStyle.font = cityNameTextFont;
		regionNameStyle.font = regionTextFont;

		GameObject[] cities = GameObject.FindGameObjectsWithTag("City");
		commBarData = new List<CommBarData>();

		localization = (Localization)FindObjectOfType(typeof(Localization));
		// The level manager is found by object name, so Start throws if no object named MASTER
		// CONTROL exists.
		levelManager = GameObject.Find("MASTER CONTROL").GetComponent<LevelManager>();


		foreach (GameObject city in cities) 
		{
			// Bars begin fully off-screen to the left and slide right into place once their city
			// is flagged.
			Rect position = new Rect(-960,
			                         barPosition.y,
			                         barPosition.width,
			                         barPosition.height);

			commBarData.Add(new CommBarData(position, city.GetComponent<City>(), moveSpeed));
		}

		tutorialTextStyle.wordWrap = true;
		tutorialTextStyle.alignment = TextAnchor.UpperLeft;
		tutorialTextStyle.font = tutorialFont;

		// This tints the fonts' materials dark red, which affects every other use of those font
		// materials too.
		cityNameTextFont.material.color = new Color(68.0f / 255.0f, 0, 0, 1);
		regionTextFont.material.color = new Color(68.0f / 255.0f, 0, 0, 1);

		currentTutorialIcon = tutorialPicWasd;
	}

	void FixedUpdate() 
	{
		foreach (CommBarData commData in commBarData) 
		{
			// Here WarningGiven only switches drawing on; the bar then slides in because the
			// constructor left movingBar true and the direction at +1.
			if (commData.city.WarningGiven) commData.draw = true;

			// Remove comm bar if city has been saved or destroyed and no ufos are left
			if ((commData.city.saved && commData.city.ufos.Count <= 0 && !commData.movingBar)
			    || (commData.city.healthCurrent <= 0 && commData.city.ufos.Count <= 0 && !commData.movingBar) ) 
			{
				// The !movingBar checks let a bar finish sliding in before it is sent back, and
				// stop this reset from repeating while it slides out.
				commData.moveDirection = -1.0f;
				commData.moveSpeed = moveSpeed;
				commData.movingBar = true;
			}

			if (commData.movingBar && commData.draw) 
			{
				// Example: at moveSpeed 8 with a 0.02 s step, x changes by 0.16 units per step in
				// the current direction.
				commData.position = new Rect(commData.position.x + commData.moveSpeed * Time.deltaTime * commData.moveDirection,
				                             commData.position.y,
				                             commData.position.width,
				                             commData.position.height);
				// Speed grows by acceleration per second of movement, so with 1.1 the bar moves
				// 1.1 units/s faster after each second.
				commData.moveSpeed += acceleration * Time.deltaTime;
			}

			// Once it reaches x = 0 the bar snaps there and stops; it stays until the removal
			// check sends it back out.
			if (commData.position.x > 0 && commData.moveDirection > 0) 
			{
				commData.position = new Rect(0,
				                             commData.position.y,
				                             commData.position.width,
				                             commData.position.height);

				commData.movingBar = false;
			}
			else if (commData.position.x < -960 && commData.moveDirection < 0) 
			{
				// Past -960 the bar is hidden; movingBar stays true, but movement only runs while
				// draw is true, so it stays parked there.
				commData.draw = false;
			}
		}
	}

	public void Draw()
	{
		// The tutorial label shows during any step except None and TutorialOver, or whenever
		// mapReminder is set.
		if ((levelManager.currentTutorialStep != LevelManager.TutorialStep.None 
        && levelManager.currentTutorialStep != LevelManager.TutorialStep.TutorialOver) || levelManager.mapReminder)         
		{
			DrawTutorialLabel();
		}

		int counter = 0;
		foreach (CommBarData commData in commBarData) 
		{
            // The counter counts only visible bars, so hidden bars leave no gap. Example: with
            // barSpace 5, height 34 and strip height 50, posY is -50, -89, then -128, putting bars
            // at y 516, 477 and 438 from a base of 566.
            float posY = -(barSpace + barPosition.height) * counter - progressColumn.height;

            if (commData.draw) 
			{
                counter++;

				// New Healthbar
				GUI.DrawTexture(
					new Rect(commData.position.x + commData.position.width -5,
					         commData.position.y + posY,
					         healthBarOffset.width * commData.city.ProprotionalHealth,
					         commData.position.height),
					Background);

				// The fill uses the same scaled length times current/max health, so at half health
				// it covers half the background; the float casts keep the ratio fractional.
				GUI.DrawTexture(
					new Rect(commData.position.x + healthBarOffset.x,
					         commData.position.y + healthBarOffset.y + posY,
					         healthBarOffset.width * commData.city.ProprotionalHealth * ((float)commData.city.healthCurrent/ (float)commData.city.healthMax),
					         healthBarOffset.height),
					Healthbar);
                
				// Backgorund
				GUI.DrawTexture(new Rect(commData.position.x,
					                     commData.position.y + posY,
					                     commData.position.width,
					                     commData.position.height),
				                     commData.city.cityPicture);
                
				// City Name
				GUI.Box(
					new Rect(commData.position.x + cityNameOffset.x, commData.position.y + cityNameOffset.y + posY, cityNameOffset.width, cityNameOffset.height),
					localization.GetText(commData.city.cityName),
					cityNameStyle);

				// Region Name
				GUI.Box(
					new Rect(commData.position.x + regionNameOffset.x, commData.position.y + regionNameOffset.y + posY, regionNameOffset.width, regionNameOffset.height),
					localization.GetText(commData.city.regionName),
					regionNameStyle);

				// Population
                float millionsLeft = SingleDigitMillions((int)(commData.city.populationCurrent * ((float)commData.city.healthCurrent / (float)commData.city.healthMax)));
                // Remaining people are scaled by the health fraction and shown in millions to one
                // decimal. For example, 2,340,000 people at 75% health gives 1,755,000, shown as
                // 1.8; ToString uses the thread culture that MenuHUD sets, so the decimal
                // separator follows the chosen language.
                string text = millionsLeft.ToString() + localization.GetText(Localization.Text.GuiPeopleLeft);

				GUI.Box(
					new Rect(commData.position.x + populationOffset.x, commData.position.y + populationOffset.y + posY, populationOffset.width, populationOffset.height),
					text,
					cityNameStyle);
			}
		}

		if(levelManager.GameStarted)
		{
			//Progress

            GUI.DrawTexture(progressColumn, progressBackground);
            // Each icon is drawn grown by its current boost, then the boost drops by
            // progressSizeSpeed times deltaTime per call; Mathf.Min stops it at zero instead of
            // going negative.
            GUI.DrawTexture(ProgressRect(progressUFO, progressSizeUfos), progressUFOtexture);
			progressSizeUfos -= Mathf.Min(progressSizeUfos, progressSizeSpeed * Time.deltaTime);
            GUI.DrawTexture(ProgressRect(progressPeople, progressSizePeople), progressFace);
			progressSizePeople -= Mathf.Min(progressSizePeople, progressSizeSpeed * Time.deltaTime);
            GUI.DrawTexture(ProgressRect(progressCities, progressSizeCities), progressCity);
			progressSizeCities -= Mathf.Min(progressSizeCities, progressSizeSpeed * Time.deltaTime);

            GUI.Label(progressPeopleText, (progressPeopleCount.ToString() + localization.GetText(Localization.Text.GuiPeopleSaved)), peopleStyle);
            GUI.Label(progressUFOText, progressUFOCount.ToString(), ufoStyle);

			// The slots lie in a row starting from the rect set in Start,
			// progressCityCheckmarkOffset units apart.
			for(int i = 0; i < 7; i++)
			{
				GUI.DrawTexture(
					new Rect(progressCityCheckmark.x + (progressCityCheckmarkOffset*i), progressCityCheckmark.yMin, progressCityCheckmark.width, progressCityCheckmark.height),
				           	progressCheckBoxes[i]);
			}
		}
	}

	/// <summary>
	/// Grows the rect by sizeBoost while keeping its center, e.g. (100,100,40,40) with a boost of
	/// 20 becomes (90,90,60,60).
	/// </summary>
	Rect ProgressRect(Rect originalRect, float sizeBoost)
	{
		Rect progressRect = new Rect(originalRect);
		progressRect.x -= sizeBoost * 0.5f;
		progressRect.y -= sizeBoost * 0.5f;
		progressRect.width += sizeBoost;
		progressRect.height += sizeBoost;
		return progressRect;
	}
	
	/// <summary>
	/// Steps without a case here, such as None or TutorialOver, leave the previous text and icon in
	/// place; JumpInSpace reuses the jump icon.
	/// </summary>
	public void showTutorial(LevelManager.TutorialStep tutorialStep)
	{
		switch(tutorialStep)
		{
		case LevelManager.TutorialStep.Wasd:
			currentTutorialText = localization.GetText(Localization.Text.TutorialMovement);
			currentTutorialIcon = tutorialPicWasd;
			break;
		case LevelManager.TutorialStep.PickupWeapon:
			currentTutorialText = localization.GetText(Localization.Text.TutorialWeaponPickup);
			currentTutorialIcon = tutorialPicPickUpWeapon;
			break;
		case LevelManager.TutorialStep.KillNormalUFO:
			currentTutorialText = localization.GetText(Localization.Text.TutorialKillNormalUfo);
			currentTutorialIcon = tutorialPicKillNormalUfo;
			break;
		case LevelManager.TutorialStep.KillTankUFO:
			currentTutorialText = localization.GetText(Localization.Text.TutorialKillTankUfo);
			currentTutorialIcon = tutorialPicKillTankUfo;
			break;
		case LevelManager.TutorialStep.Jump:
			currentTutorialText = localization.GetText(Localization.Text.TutorialJump);
			currentTutorialIcon = tutorialPicJump;
			break;
		case LevelManager.TutorialStep.JumpInSpace:
			currentTutorialText = localization.GetText(Localization.Text.TutorialJumpInSpace);
			currentTutorialIcon = tutorialPicJump;
			break;
		case LevelManager.TutorialStep.Water:
			currentTutorialText = localization.GetText(Localization.Text.TutorialWater);
			currentTutorialIcon = tutorialPicWater;
			break;			
		}
	}
	
	void DrawTutorialLabel()
	{	
		GUI.DrawTexture(tutorialBackgroundPosition, tutorialBackgound);
		GUI.Label(TutorialTextPosition, currentTutorialText, tutorialTextStyle);
		// ScaleToFit keeps the icon's aspect ratio inside the icon rect.
		GUI.DrawTexture(TutorialIconPosition, currentTutorialIcon, ScaleMode.ScaleToFit);

	}

	/// <summary>
	/// Each call fills the next of the seven slots, so callers must make at most seven calls; the
	/// boost makes the city icon pop.
	/// </summary>
	public void setCityCheckBox(bool win)
	{
		progressCheckBoxes[nextCheckBox] = win ? progressCheckOn : progressCheckOff;
		nextCheckBox++;
		progressSizeCities = progressSizeBoost;
	}

	public void incrementPeople(bool size)
	{
		// A true argument counts five people, false counts one.
		progressPeopleCount += size ? 5 : 1;
		progressSizePeople = progressSizeBoost;
	}

	public void incrementUFOs()
	{
		progressUFOCount++;
		progressSizeUfos = progressSizeBoost;
	}
	
	/// <summary>
	/// Rounds a people count to the nearest 100,000 and returns it in millions, e.g. 3,449,999
	/// becomes 34.49999, rounds to 34 and returns 3.4.
	/// </summary>
	float SingleDigitMillions(int millions)
	{
		float roundedMillions = Mathf.Round(millions/100000f);
		return roundedMillions /10;
	}

	#endregion Unity methods

	#region private classes

	/// <summary>
	/// Per-city bar state that FixedUpdate changes and Draw reads; a bar starts hidden, moving
	/// right at the HUD's moveSpeed.
	/// </summary>
	class CommBarData 
	{
		public CommBarData(Rect position, City city, float moveSpeed) 
		{
			this.city = city;
			this.position = position;
			this.moveSpeed = moveSpeed;
			moveDirection = 1.0f;
			draw = false;
			movingBar = true;
		}

		public City city{get;set;}
		public Rect position {get;set;}
		public bool movingBar {get;set;}
		public float moveDirection {get;set;}
		public float moveSpeed{get;set;}
		public bool draw {get;set;}
		public int tabNumber {get;set;}
		public Texture2D image {get;set;}
	}

	#endregion private classes

}
