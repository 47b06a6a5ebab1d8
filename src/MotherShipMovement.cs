/*
 * Keeps a ship hovering at a fixed height over the planet while it glides toward a target city.
 * Each frame it projects itself onto the surface by raycasting toward the planet centre, then
 * lifts itself by height along its up axis. It moves at most speed × deltaTime toward the city,
 * stops within 0.1 units, and turns its underside toward the centre.
 */
using UnityEngine;

public class MotherShipMovement : MonoBehaviour {
	
	private Transform earthTransform;
	public Transform targetCity;
	public float height = 20;
	public float speed = 20;
	
	void Start ()
	{
	
		earthTransform = GameObject.FindGameObjectWithTag("Earth").transform;
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
		RaycastHit hit;
		Ray ray = new Ray(transform.position, (earthTransform.position - transform.position).normalized);
		if (earthTransform.collider.Raycast(ray, out hit, 1000.0f))
		{
			transform.position = hit.point + (transform.up * height);
			if(Vector3.Distance(hit.point, targetCity.position) > 0.1f)
			{
				transform.Translate(Vector3.ClampMagnitude(targetCity.position - hit.point, speed * Time.deltaTime), Space.World);
			}
			
			transform.rotation = Quaternion.FromToRotation(- transform.up, ray.direction) * transform.rotation;
		}
	}
}
