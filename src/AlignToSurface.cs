using UnityEngine;

//Aligns game object with the surface on the sphere.
public class AlignToSurface : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		transform.rotation = Quaternion.FromToRotation(-transform.up, -transform.position) * transform.rotation;

		if(gameObject.tag=="GrannyCutScene") {
			Transform earth = GameObject.FindGameObjectWithTag("Earth").transform;
			Ray ray = new Ray(transform.position,-transform.up);

			RaycastHit hit;

			if(earth.collider.Raycast(ray,out hit,1000.0f)) {
				transform.position=hit.point;
			}

		}

	}
}
