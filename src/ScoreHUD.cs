/*
 * Runs a score screen that tallies results and can switch to a credits page. CalculateScore runs
 * once after a delay. It reads every City in the scene, plus the counters that AddUFOSmashed,
 * AddDistanceTraveled and AddMultiKillCounter have built up, and fills six ScoreData rows.
 * FixedUpdate then counts the rows up one at a time. Each row earns a medal step as its count
 * passes thresholds, and when the last row finishes, the summed steps pick a big medal. Draw
 * renders whatever state counting has reached, so scoreDataList, scoreDataIterator and
 * countingScore are the state the two loops share.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class ScoreHUD : MonoBehaviour, IGui {
															//Useful members:
public int[] distanceTravelledSteps = new int[] { 200000, 150000, 100000, 100001 };
public int[] livesSavedSteps = new int[] { 25000000, 75000000, 1000000000, 1000000001 };
public int[] ufoSmashedSteps = new int[] { 10, 20, 25, 26 };
public int[] ufoInOneHitSteps = new int[] { 1, 2, 3, 4 };
public int[] citiesSavedSteps = new int[] { 1, 5, 7, 8 };
/// <summary>
/// Thresholds for the big medal. The chosen index is the highest one whose value the summed
/// performance score reaches.
/// </summary>
public int[] totalPerformanceScore = new int[] { 9, 13, 14, 20, 21 };
public int citiesSaved = 0;
/// <summary>
/// Accumulated through AddDistanceTraveled and truncated to int when its row is built.
/// </summary>
public float distanceTravelled = 0;

															//GUI related members:
public Rect scoreBackgroundPosition = new Rect(15, 0,539, 600);
public Rect iconOffset = new Rect(12, 211, 45, 45);
public Rect textOffset = new Rect(78, 211, 200, 45);
public Rect scoreTextOffset = new Rect(255, 207, 205, 45);
public Rect medalTextOffset = new Rect(473, 210, 42, 42);
public Rect bigMedalPosition = new Rect(800, 10, 150, 150);
public Rect titleLogoPosition = new Rect(215, 0, 539, 200);
public Rect overlayPosition = new Rect(0, 0, 100, 45);
public Rect creditsPosition = new Rect(600, 500, 100, 75);
public Rect startPosition = new Rect(348, 512, 250, 80);

public Texture2D creditsHover;
public Texture2D creditsPassive;
public Texture2D creditsBackgroundTex;

public Texture2D startHover;
public Texture2D startPassive;

public Texture2D scoreBackgroundTex;
public Texture2D livesSavedBarTex;
public Texture2D livesLostBarTex;
public Texture2D citiesSavedBarTex;
public Texture2D ufosSmashedBarTex;
public Texture2D ufosInOneHitBarTex;
public Texture2D distanceTravelledTex;
/// <summary>
/// Indexed by row position in scoreDataList, so it needs at least one texture per row that has a
/// nonzero scoreMax.
/// </summary>
public Texture2D[] scorebarTextures;

public Texture2D score0;
public Texture2D score1;
public Texture2D score2;
public Texture2D score3;
public Texture2D score4;

public Texture2D bigPoo;
public Texture2D bigBronze;
public Texture2D bigSilver;
public Texture2D bigGold;
public Texture2D titleLogo;
/// <summary>
/// Starts as bigPoo in Start and is replaced once counting finishes.
/// </summary>
Texture BigMedalTexture;

/// <summary>
/// livesSavedPadding shifts only the livesSaved medal down. The distance values shift the distance
/// row down and its number to the right.
/// </summary>
public int livesSavedPadding = 20;
public int distanceTravelledBarPadding = 30;
public int distanceTravelledHorizontalPadding = 55;

/// <summary>
/// Seconds the coroutine waits before the rows are built and counting starts.
/// </summary>
public float scoreCountDelay = 2;

/// <summary>
/// The credits loops take their length from these position arrays, so each title or name needs a
/// position here to be drawn.
/// </summary>
public Rect[] titlePositions = new Rect[] {
	new Rect(35,200, 150,50), new Rect(35,200,150,50), new Rect(35,200,150,50), new Rect(35,200,150,50),
	new Rect(35,200,150,50), new Rect(35,200,150,50), new Rect(35,200,150,50), new Rect(35,200,150,50),
	new Rect(35,200,150,50), new Rect(35,200,150,50), new Rect(35,200,150,50), new Rect(35,200,150,50),
	new Rect(35,200,150,50) };

public Rect[] namePositions = new Rect[] {
	new Rect(35,270, 150,50), new Rect(35,270,150,50), new Rect(35,270,150,50), new Rect(35,270,150,50),
	new Rect(35,270,150,50), new Rect(35,270,150,50), new Rect(35,270,150,50), new Rect(35,270,150,50),
	new Rect(35,270,150,50), new Rect(35,270,150,50), new Rect(35,270,150,50), new Rect(35,270,150,50),
	new Rect(35,270,150,50), new Rect(35,270,150,50), new Rect(35,270,150,50) };

public Rect thanksToTitlePosition = new Rect(0,0,100,50);
public Rect thanksToPosition = new Rect(0,0,100,50);
public Rect ufosNotHurtPosition = new Rect(0,0,200,50);

public string[] creditTitles = new string[] { "Game director", "Game designer", "Project manager", "Lead game programmer", 
	"Game programmer", "Game programmer", "Art director", "Lead CG artist", "CG artist", "Lead animator", "Animator",
	"Soundscapes", "Sound effects", "Voice actors" };

public string[] creditNames = new string[] { "Alex Example", "Sam Sample", "Robin Placeholder", 
	"Casey Demo", "Jordan Testperson", "Morgan Fictive", "Taylor Mockname", 
	"Riley Standin", "Quinn Dummy", "Avery Nobody", "Jamie Anyone", "Drew Someone", 
	"Parker Whoever", "Reese Noname", "Skyler Unknown" };

string ThanksTo = "Teachers and pupils at:\nExample Street School\nSample Town School\nPlaceholder Academy\nDemoville";
string noUfosHarmed = "No aliens were permanently\nharmed during the\ndevelopmentof this game";

GUIStyle startStyle = new GUIStyle();
/// <summary>
/// Stays empty until CalculateScore runs, so Draw shows only the background and buttons before
/// then.
/// </summary>
List<ScoreData> scoreDataList = new List<ScoreData>();
GUIStyle titleStyle = new GUIStyle();
GUIStyle counterStyle = new GUIStyle();
GUIStyle creditsButtonStyle = new GUIStyle();
GUIStyle creditsHeadingStyle = new GUIStyle();
GUIStyle creditsTextStyle = new GUIStyle();

Localization localization;
public Font titleFont;
public Font counterFont;
public Font creditsFont;
public Font creditsHeadingFont;

															//Private members:
List<City> cities;

int peopleSaved = 0;
int peopleDead = 0;
int ufosSmashed = 0;
int mostUFOsInOneHit = 0;
/// <summary>
/// Index of the row being counted. Reaching scoreDataList.Count means every row is done.
/// </summary>
int scoreDataIterator = 0;
bool countingScore = false;
/// <summary>
/// Makes the first Draw call start the score coroutine exactly once.
/// </summary>
bool onceOnly = true;
bool showCredits = false;
/// <summary>
/// Sum of (scoreStep + 1) over the four medal rows, so it ranges from 4 to 20.
/// </summary>
public int performanceScore = 0;

void IGui.Draw ()
{	
	// Triggered by the first GUI pass rather than Start. The countdown therefore begins when the
	// screen is first drawn.
	if(onceOnly) { // Things to do once after the countdelay
		StartCoroutine(CalculateScore(scoreCountDelay));
		onceOnly = false;
		Screen.lockCursor = false;
	}
	// The credits page replaces the score rows entirely. The buttons below are drawn in both
	// modes.
	if(showCredits) {
		GUI.DrawTexture( scoreBackgroundPosition, creditsBackgroundTex);
		for(int i=0; i < titlePositions.Length; i++) {
			GUI.Label( titlePositions[i], creditTitles[i], creditsHeadingStyle);
		}
		for(int i=0; i < namePositions.Length; i++) {
			GUI.Label( namePositions[i], creditNames[i], creditsTextStyle);
		}
		
		GUI.Label( thanksToTitlePosition, "Thanks to", creditsHeadingStyle);
		GUI.Label( thanksToPosition, ThanksTo, creditsTextStyle);
		GUI.Label( ufosNotHurtPosition, noUfosHarmed, creditsTextStyle);
		
	} else {
		GUI.DrawTexture( scoreBackgroundPosition, scoreBackgroundTex);			
		int i = 0;
		// Each row sits i * textOffset.height below the first row, so list order fixes the
		// on-screen order.
		foreach(ScoreData data in scoreDataList) {
			int distAddY = 0;
			int distAddX = 0;
			// The distance row is pushed down and its number pushed right to set it apart from the
			// other rows.
			if(data.id == "distanceTravelled") {
				distAddY = distanceTravelledBarPadding;
				distAddX = distanceTravelledHorizontalPadding;
			}
			// The bar width is the counted fraction of scoreMax. For example, 300 of 1000 gives
			// 0.3 of overlayPosition.width. The distance row is built with scoreMax 0, so it never
			// gets a bar.
			if(data.scoreMax > 0) { // Avoid divide by zero
				GUI.DrawTexture(new Rect( scoreBackgroundPosition.x+overlayPosition.x, 
				scoreBackgroundPosition.y + overlayPosition.y + i*textOffset.height + distAddY, 
				overlayPosition.width * ((float)data.currentScoreCount/(float)data.scoreMax), 
				overlayPosition.height), scorebarTextures[i]);
			}
			GUI.Box(new Rect( scoreBackgroundPosition.x+textOffset.x,
			scoreBackgroundPosition.y + textOffset.y + i*textOffset.height + distAddY,
			textOffset.width, textOffset.height), localization.GetText(data.scoreName), titleStyle);
			string num = string.Empty;
			// The "#,#" format groups thousands, so 1234567 shows as 1,234,567 in the invariant
			// culture and 1.234.567 in da-DK. A count of 0 formats as an empty string.
			if(localization.English) {
				num = data.currentScoreCount.ToString("#,#", CultureInfo.InvariantCulture);
			} else {
				num = data.currentScoreCount.ToString("#,#", CultureInfo.GetCultureInfo("da-DK"));
			}
			GUI.Box(new Rect( scoreBackgroundPosition.x+scoreTextOffset.x+distAddX,
			scoreBackgroundPosition.y + scoreTextOffset.y + i*textOffset.height+distAddY,
			scoreTextOffset.width, scoreTextOffset.height), num + data.unit, counterStyle);
			
			GUI.DrawTexture(new Rect( scoreBackgroundPosition.x + data.iconPosition.x,
			scoreBackgroundPosition.y + data.iconPosition.y + i*textOffset.height+distAddY, 
			data.iconPosition.width, data.iconPosition.height), data.icon);
			// The livesLost and distance rows show no medal.
			if(data.id != "livesLost" && data.id != "distanceTravelled") {
				float livePadding = 0;
				if(data.id == "livesSaved")	livePadding = livesSavedPadding;
				GUI.DrawTexture(new Rect( scoreBackgroundPosition.x+medalTextOffset.x,
				scoreBackgroundPosition.y + medalTextOffset.y + i*textOffset.height + livePadding, 
				medalTextOffset.width, medalTextOffset.height), data.medal);
			}
			i++;
		}
		
		// The big medal appears only after the last row has been counted.
		if(scoreDataIterator >= scoreDataList.Count && countingScore) {
			GUI.DrawTexture(bigMedalPosition, BigMedalTexture);
		}
	}
	if(GUI.Button( startPosition, string.Empty, startStyle)) {
		// Loads the first scene in the build.
		Application.LoadLevel(0);
	}
	if(GUI.Button( creditsPosition, string.Empty, creditsButtonStyle)) {
		// Toggles between the credits page and the score page on each click.
		showCredits = !showCredits;
	}
}
	
void Start () {
	// Looks up the first Localization object in the scene. Draw relies on it for row names and
	// number culture.
	localization = (Localization)FindObjectOfType(typeof(Localization));
	titleStyle.font = titleFont;
	titleStyle.alignment = TextAnchor.MiddleLeft;
	counterStyle.font = counterFont;
	counterStyle.alignment = TextAnchor.MiddleRight;
	creditsButtonStyle.normal.background = creditsPassive;
	creditsButtonStyle.hover.background = creditsHover;
	BigMedalTexture = bigPoo;
	startStyle.normal.background = startPassive;
	startStyle.hover.background = startHover;
	creditsTextStyle.font = creditsFont;
	creditsHeadingStyle.font = creditsHeadingFont;
}
	
/// <summary>
/// Only the row at scoreDataIterator advances on each tick, so the rows count up one after another.
/// </summary>
void FixedUpdate () {
	if(countingScore && scoreDataIterator < scoreDataList.Count) {
		int tempStep = 0;
		// Counting stops once the clamped count equals scoreValue.
		if(scoreDataList[scoreDataIterator].currentScoreCount <= scoreDataList[scoreDataIterator].scoreValue) { // Only increment once pr. data struct
			scoreDataList[scoreDataIterator].IncrementCurrentScore();
			// For example, with ufoSmashedSteps {10, 20, 25, 26} and a count of 21, indices 0 and
			// 1 are reached, so tempStep is 2.
			for(int i = 0; i <= scoreDataList[scoreDataIterator].steps.Length-1; i++) {
				if(scoreDataList[scoreDataIterator].currentScoreCount >= scoreDataList[scoreDataIterator].steps[i]) {
					tempStep = Mathf.Max(tempStep, i+1);
				}
			}
			// Index 5 is the distance row because of the order CalculateScore adds rows. Its step
			// is inverted, so a shorter distance scores higher. A count of 50000 reaches no
			// threshold, so 0 becomes 4.
			if(scoreDataIterator == 5) { // Special case for distance travelled
				tempStep = distanceTravelledSteps.Length - tempStep;
			}
		}
		// scoreStep only ever rises, so each row keeps the highest step seen during its count.
		if(scoreDataList[scoreDataIterator].scoreStep < tempStep) {
			scoreDataList[scoreDataIterator].pulsing = true;
			scoreDataList[scoreDataIterator].medal = FindMedal(tempStep);
			scoreDataList[scoreDataIterator].scoreStep = tempStep;
		}
		// Moves on to the next row once this one has reached its full value.
		if(scoreDataList[scoreDataIterator].currentScoreCount >= scoreDataList[scoreDataIterator].scoreValue) {
			scoreDataIterator++;
		}
		
		foreach(ScoreData data in scoreDataList) {
			if(data.pulsing) {
			}
		}
		// This is true only on the tick the last row finishes. After that the outer condition
		// fails, so the big medal is chosen once.
		if(scoreDataIterator >= scoreDataList.Count) { // The score count is done
			int perf = 0;
			int bigMedalNum = 0;
			foreach(ScoreData data in scoreDataList) {
				// Only the four medal rows count. With steps 3, 2, 2 and 1, perf is 4 + 3 + 3 + 2
				// = 12.
				if(data.id != "distanceTravelled" && data.id != "livesLost") {
					perf += (data.scoreStep+1);
				}
			}
			performanceScore = perf;
			// For example, with thresholds {9, 13, 14, 20, 21}, a perf of 12 passes only index 0
			// and stays on bigPoo, while 13 passes index 1 and gives bronze.
			for(int i = 0; i <= totalPerformanceScore.Length-1; i++) {
				if(performanceScore >= totalPerformanceScore[i]) {
					bigMedalNum = Mathf.Max(bigMedalNum, i);
				}
			}
			switch(bigMedalNum) {
			case 0: BigMedalTexture = bigPoo; break;
			case 1: BigMedalTexture = bigBronze; break;
			case 2: BigMedalTexture = bigSilver; break;
			case 3: BigMedalTexture = bigGold; break;
			case 4: BigMedalTexture = bigGold; break;
			default: break;
			}
		}
	} // if(countingScore)
}

/// <summary>
/// Maps a step from 0 to 4 to its medal texture. Any other value falls back to score0.
/// </summary>
Texture2D FindMedal(int scoreStep) {
	switch(scoreStep) {
	case 0: return score0;
	case 1: return score1;
	case 2: return score2;
	case 3: return score3;
	case 4: return score4;
	default: return score0;
	}
}
	
IEnumerator CalculateScore(float delay) {
	yield return new WaitForSeconds(delay);
	// Rebuilds the rows from scratch. Nothing yields after the wait, so FixedUpdate sees the
	// complete list as soon as countingScore is set.
	scoreDataList = new List<ScoreData>();
	countingScore = true;
	peopleSaved = 0;
	peopleDead = 0;
	citiesSaved = 0;
	City[] cities = (City[])FindObjectsOfType(typeof(City));
	int maxPeople = 0;
	int maxUfos = 0;
	int maxCombo = 0;
	foreach(City city in cities) {
		// Current population is weighted by the health fraction and truncated per city. For
		// example, 1000 people at 50 of 100 health gives 500 saved.
		peopleSaved += (int)(city.populationCurrent * ((float)city.healthCurrent/(float)city.healthMax));
		// peopleDead first collects the total maximum population, and the saved count is
		// subtracted after the loop.
		peopleDead += city.populationMax;
		maxPeople += city.populationMax;
		maxUfos += city.normalUfos + city.tankUfos;
		// maxCombo is the largest number of UFOs assigned to any single city. It is the bar
		// maximum for the one-hit row.
		maxCombo = Mathf.Max(maxCombo, city.normalUfos + city.tankUfos);
		// Any city with health above zero counts as saved.
		if(city.healthCurrent > 0) {
			citiesSaved++;
		}
	}
	peopleDead -= peopleSaved;
	maxUfos += 2;
	
	// The rows must stay in this order, because FixedUpdate treats index 5 as distance and
	// scorebarTextures is indexed by position. Count delays are 0, 0, 0.2, 0.2, 1 and 0 seconds,
	// and livesLost reuses the livesSaved thresholds.
	scoreDataList.Add(new ScoreData(iconOffset, "livesSaved", livesSavedBarTex, Localization.Text.ScoreLivesSaved, peopleSaved, maxPeople, livesSavedSteps, 0, true, score0));
	scoreDataList.Add(new ScoreData(iconOffset, "livesLost", livesLostBarTex, Localization.Text.ScoreLivesLost, peopleDead, maxPeople, livesSavedSteps, 0, true, score0));
	scoreDataList.Add(new ScoreData(iconOffset, "citiesSaved", citiesSavedBarTex, Localization.Text.ScoreCitiesSaved, citiesSaved, cities.Length, citiesSavedSteps, 0.2f, false, score0));
	scoreDataList.Add(new ScoreData(iconOffset, "ufosSmashed", ufosSmashedBarTex, Localization.Text.ScoreUfosDestroyed, ufosSmashed, maxUfos, ufoSmashedSteps, 0.2f, false, score0));
	scoreDataList.Add(new ScoreData(iconOffset, "ufosInOneHit", ufosInOneHitBarTex, Localization.Text.ScoreUfosInOneHit, mostUFOsInOneHit, maxCombo, ufoInOneHitSteps, 1, true, score0));
	scoreDataList.Add(new ScoreData(iconOffset, "distanceTravelled", distanceTravelledTex, Localization.Text.ScoreDistanceTravelled, (int)distanceTravelled, 0, distanceTravelledSteps, 0, true, score0, "km"));


}
	
public void AddUFOSmashed () {
	ufosSmashed++;
}

public void AddDistanceTraveled(float distance)//From distance travelled class
{
	// Scaled by a fixed factor before accumulating, and shown with the "km" unit.
	distanceTravelled += distance * 128.84f;
}

public void AddMultiKillCounter(int multiKill) {//From missilescript class
	// Keeps only the largest multi-kill reported.
	if(mostUFOsInOneHit < multiKill) {
		mostUFOsInOneHit = multiKill;
	}
}

/// <summary>
/// Holds one score row: its target value, running count, thresholds, current step, medal and pulse
/// state for its icon.
/// </summary>
class ScoreData {
public int currentScoreCount = 0;
public int scoreValue = 0;
public int scoreMax = 0;
public int performanceScore = 0;
public int[] steps;
public Localization.Text scoreName;
public bool pulsing = false;
private bool pulseDown = false;
private float iconPulseGrowth = 10;
private float iconPulseSpeed = 2;
private float iconPulseAcceleration = 1.2f;
private float iconPulseCurrentSpeed = 0;
public Rect iconPosition;
private Rect iconOriginalPosition;
public Texture2D icon;
public int counterSpeed = 1;
public int counterAcceleration = 1;
private float countDelayTimer = 0;
private float countDelay = 0;
private bool accelerate = false;
public int scoreStep = 0;
public Texture2D medal;
public string id;
public string unit = string.Empty;

public ScoreData (Rect iconPosition, string id, Texture2D icon, Localization.Text scoreName, int scoreValue, int scoreMax, int[] steps, float countDelay, bool accelerate, Texture2D score0Medal, string unit = "") {
	this.id = id;
	this.iconOriginalPosition = iconPosition;
	this.iconPosition = iconPosition;
	this.icon = icon;
	this.scoreName = scoreName;
	this.scoreValue = scoreValue;
	this.scoreMax = scoreMax;
	this.steps = steps;
	this.countDelay = countDelay;
	this.accelerate = accelerate;
	this.medal = score0Medal;
	this.iconPulseCurrentSpeed = iconPulseSpeed;
	this.unit = unit;
}

/// <summary>
/// Grows the icon rect evenly around its centre, and moves x and y back by the same amount that
/// half the width and height grow. The speed multiplies by 1.2 on each call, and the direction
/// reverses when x is within 1 of the original x minus iconPulseGrowth.
/// </summary>
public void pulseIcon() {
	int scaleTarget = 1;
	// While shrinking, once x is back within 1 of the original, the rect and speed are reset and
	// pulsing ends.
	if(pulseDown) { // Shrinking
		scaleTarget = -1;
		if(Mathf.Abs(iconPosition.x - iconOriginalPosition.x) < 1) {
			pulsing = false;
			pulseDown = false;
			iconPosition = iconOriginalPosition;
			iconPulseCurrentSpeed = iconPulseSpeed;
		}
	}
	iconPosition = new Rect(iconPosition.x - (iconPulseCurrentSpeed * Time.deltaTime * scaleTarget),
		iconPosition.y - (iconPulseCurrentSpeed * Time.deltaTime * scaleTarget), 
		iconPosition.width + (iconPulseCurrentSpeed * Time.deltaTime * scaleTarget*2),
		iconPosition.height + (iconPulseCurrentSpeed * Time.deltaTime * scaleTarget*2));
	
	iconPulseCurrentSpeed *= iconPulseAcceleration;
	// This is checked after the speed is raised, so the switch to shrinking resets the speed back
	// to iconPulseSpeed.
	if(Mathf.Abs(iconPosition.x - (iconOriginalPosition.x - iconPulseGrowth)) < 1) { //Max size reached
		pulseDown = true;
		iconPulseCurrentSpeed = iconPulseSpeed;
	}
}

public void IncrementCurrentScore() {
	// Waits until the accumulated time passes countDelay before each increment. With a delay of 0,
	// the first call only adds time and the next one counts, so a step happens on every second
	// call.
	if(countDelay < countDelayTimer) {
		countDelayTimer = 0;
		currentScoreCount += counterSpeed;
		if(accelerate) {
			// Acceleration adds ceil(scoreValue * 0.001) to the speed. For a scoreValue of 5000,
			// steps grow by 5: the count goes 1, 7, 18, 34, and so on. A scoreValue of 0 leaves
			// the speed at 1.
			counterSpeed += Mathf.CeilToInt(scoreValue*0.001f);
		}
		// Clamps the count so it never overshoots the target, which also ends this row's count in
		// FixedUpdate.
		if(currentScoreCount >= scoreValue) {
			currentScoreCount = scoreValue;
		}
	} else {
		countDelayTimer += Time.deltaTime;
	}
}
}
}
