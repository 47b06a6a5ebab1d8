/*
 * Rises along its local up axis each frame until it is within 0.05 units below the target given to
 * initializeCrater, or past it. It then snaps to that target and disables itself.
 */
using UnityEngine;

public class Crater : MonoBehaviour {
	
	public float riseSpeed = 2;
	
	Vector3 targetPosition;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
		if(Vector3.Dot(targetPosition - transform.position, transform.up) > 0.05f)
			transform.Translate(Vector3.up*riseSpeed*Time.deltaTime, Space.Self);
		else {
			transform.position = targetPosition;
			enabled = false;
		}
	}
	
	public void initializeCrater (Vector3 targetPosition) {
		this.targetPosition = targetPosition;
		enabled = true;
	}
}
