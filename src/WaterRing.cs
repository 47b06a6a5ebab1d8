/*
 * Expands the object's x and z scale each frame, leaving y unchanged, and destroys the object
 * after 0.3 seconds.
 */
using UnityEngine;
using System.Collections;

public class WaterRing : MonoBehaviour {

	private float duration = 0.3f;
	private float expansion = 1.1f;

	// Use this for initialization
	void Start () 
	{
		StartCoroutine (destroyObject ());	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Growth is proportional to the current size, 110% per second, so the ring widens faster
		// as it grows.
		transform.localScale = new Vector3(transform.localScale.x + transform.localScale.x * expansion * Time.deltaTime,transform.localScale.y, transform.localScale.z + transform.localScale.z * expansion * Time.deltaTime);	
	}

	private IEnumerator destroyObject()
	{
		yield return new WaitForSeconds (duration);
			
			  
		GameObject.Destroy (this.gameObject);
		  
	}
}
