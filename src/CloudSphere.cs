/*
 * Scrolls this renderer's main texture by uvAnimationRate per second, and the offset keeps growing
 * without limit.
 */
using UnityEngine;

public class CloudSphere : MonoBehaviour {
	
	Vector2 uvOffset;
	
	public Vector2 uvAnimationRate;
	
	void Start () {
		uvOffset = Vector2.zero;
	}
	
	void Update () {
		uvOffset += uvAnimationRate * Time.deltaTime;
		renderer.material.SetTextureOffset ("_MainTex", uvOffset);
		
	}
}
