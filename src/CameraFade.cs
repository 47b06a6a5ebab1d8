/*
 * Fades a full-screen overlay from its current colour to a target colour over a number of seconds
 * and draws it in front of the other GUI. CameraControl calls StartFade for its fades.
 */
using UnityEngine;

public class CameraFade : MonoBehaviour {

	Texture2D texture;
	Color current = new Color(0,0,0,0), start, target;
	float duration, elapsed;

	void Awake() {
		texture = new Texture2D(1, 1);
		texture.SetPixel(0, 0, Color.white);
		texture.Apply();
	}

	public void StartFade(Color color, float duration) {
		start = current;
		target = color;
		this.duration = duration;
		elapsed = 0;
	}

	void Update() {
		if(elapsed < duration) {
			elapsed += Time.deltaTime;
			current = Color.Lerp(start, target, elapsed / duration);
		}
	}

	void OnGUI() {
		if(current.a > 0) {
			GUI.depth = -999;
			GUI.color = current;
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texture);
		}
	}
}
