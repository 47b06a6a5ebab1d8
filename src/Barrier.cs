/*
 * Sits, disabled, on the barrier prefab, whose colliders keep Granny in the start area during the
 * tutorial. LevelManager.TutorialJumpInSpace enables it, and Start (which runs only once the
 * behaviour is enabled) then removes the barrier.
 */
using UnityEngine;

public class Barrier : MonoBehaviour {

	void Start () {
		Destroy(gameObject);
	}
}
