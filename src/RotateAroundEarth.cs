/*
 * Places the object at radius along its direction from the Earth-tagged object. Each frame it then
 * orbits the Earth's position and turns so its down side faces the Earth.
 */
using UnityEngine;

public class RotateAroundEarth : MonoBehaviour {

	public float speed;
	public float radius;
	public bool randomRotationAxis;

	private Transform earthTransform;
	private Vector3 rotationAxis = Vector3.up;

	// Use this for initialization
	void Start () 
	{
		earthTransform = GameObject.FindGameObjectWithTag("Earth").transform;
		Vector3 startPos = (transform.position - earthTransform.position).normalized;
		transform.position = startPos*radius;

		if(randomRotationAxis)
		{
			rotationAxis = Random.insideUnitSphere.normalized;
		}

	}
	
	// Update is called once per frame
	void Update () 
	{
		// The angle is in degrees, so a speed of 30 gives 30 degrees per second.
		transform.RotateAround(earthTransform.position, rotationAxis, speed * Time.deltaTime);

		Vector3 down = (earthTransform.position - transform.position).normalized;
		transform.rotation = Quaternion.FromToRotation(-transform.up, down) * transform.rotation;
	}
}
