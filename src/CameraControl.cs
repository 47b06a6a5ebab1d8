/*
 * Moves the camera between a resting local pose, captured in Start, and a zoomed-out pose raised
 * by zoomOffset and pitched to 86 degrees. ZoomOut and ZoomIn only set targets. FixedUpdate eases
 * toward those targets and snaps to them at the end, pitchCamera tilts the camera within limits,
 * and fades go through CameraFade.
 */
using UnityEngine;
using System.Collections;

public class CameraControl : MonoBehaviour {

	public Vector3 zoomOffset = new Vector3(0,0, 0.27f);
	public float zoomSpeed = 2f;
	
	// can be changed by the extras in the game
	public float defaultPitchSpeed = 100f;
	public float webPitchSpeed = 110f;
	private float pitchSpeed = 400f;
	
	private Vector3 targetHeight = Vector3.zero;
	private Vector3 initialHeight = Vector3.zero;
	
	public float maxZoomCameraPitch = 60f;
	public float minZoomCameraPitch = 30f;
	
	Quaternion initialRotationQ = Quaternion.identity;
	Quaternion targetRotationQ = Quaternion.identity;
	
	bool zooming = false;
	
	// Use this for initialization
	void Start () {
		initialHeight = transform.localPosition;
		targetHeight = initialHeight;
		initialRotationQ = transform.localRotation;
		targetRotationQ = initialRotationQ;
		
		grannyBehaviour = GameObject.Find("Granny").GetComponent<GrannyBehaviour>();
		cameraFade = GetComponent<CameraFade>();
	}
	
	public bool Zooming {
		get {
			return zooming;
		}
	}

	public bool Zoomed {
		get {
			return zooming || Vector3.Distance(transform.localPosition, initialHeight + zoomOffset) <= 0;
		}
	}

	GrannyBehaviour grannyBehaviour;

	void FixedUpdate() {
		
		// Clamp the magnitude of direction vector to avoid teleportations when the mouse goes nuts
		Vector3 adjustMagnitude = Vector3.ClampMagnitude(targetHeight - transform.localPosition, zoomSpeed);
		
		// Offsets shorter than zoomSpeed are not clamped, so each step moves by the offset times
		// deltaTime. With 0.27 and a 0.02 s step that is 2% of what remains, and the movement
		// slows until it is within 0.001 units.
		if (adjustMagnitude.sqrMagnitude > 0.000001f && (!grannyBehaviour.falling || grannyBehaviour.jumping))
		{
			transform.localPosition = transform.localPosition + adjustMagnitude * Time.deltaTime;
			transform.localRotation = Quaternion.Slerp(transform.localRotation, targetRotationQ, zoomSpeed * Time.deltaTime);
		} else if (zooming && adjustMagnitude.sqrMagnitude <= 0.000001f) {
			transform.localPosition = targetHeight;
			transform.localRotation = targetRotationQ;
			zooming = false;
		}
	}
	
	public void SnapToTarget() {
		transform.localPosition = targetHeight;
		transform.localRotation = targetRotationQ;
		zooming = false;
	}

	CameraFade cameraFade;

	public IEnumerator FadeOut(float duration, Color color, bool autoFadeIn = false) {
		cameraFade.StartFade(color, duration);

		// FadeOut is an iterator, so it only runs when started with StartCoroutine. The fade-in
		// begins after the fade-out's full duration.
		if(autoFadeIn) {
			yield return new WaitForSeconds(duration);
			FadeIn(duration);
		}
	}

	public void FadeIn(float duration) {
		cameraFade.StartFade(new Color(0,0,0,0), duration);
	}

	public void ZoomOut() {
		targetHeight = initialHeight + zoomOffset;
		// Keeps the current roll (z) while setting the pitch to 86 degrees and the yaw to zero.
		targetRotationQ = Quaternion.Euler (new Vector3(86, 0, transform.localRotation.eulerAngles.z));
		zooming = true;
	}
	
	public void ZoomIn() {
		targetHeight = initialHeight;
		targetRotationQ = initialRotationQ;
		zooming = true;
	}

	public void pitchCamera(float axisInput) {
		float oldPitch = Mathf.Clamp(Mathf.DeltaAngle(0, transform.localRotation.eulerAngles.x) + axisInput * -pitchSpeed * Time.deltaTime,minZoomCameraPitch,maxZoomCameraPitch);
		transform.localRotation = Quaternion.Euler(new Vector3(oldPitch, transform.localRotation.eulerAngles.y, transform.localRotation.eulerAngles.z));
	}
}
