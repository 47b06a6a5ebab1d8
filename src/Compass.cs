using UnityEngine;

public class Compass : MonoBehaviour 
{
	public Transform earth;

	void Update () 
	{
		//transform allways points to top of pivot point, and stays aboveground
		transform.LookAt(new Vector3(0,transform.localPosition.y, 0));
		RaycastHit hit;
		
		//ray pointing at earth
		Ray ray = new Ray(transform.position, (earth.transform.position - transform.position).normalized);
		
		if(Physics.Raycast(ray, out hit, 1000))
		{
			//Rotating on X,Z
			transform.rotation = Quaternion.FromToRotation(-transform.up, ray.direction) * transform.rotation;
		}
	}
}
