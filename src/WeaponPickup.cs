/*
 * Floats and spins a pickup. When an object tagged Granny touches it, the pickup shows a mesh
 * under Granny that was hidden at start, sets LevelManager's pickedUpWeapon and destroys itself.
 */
using UnityEngine;

public class WeaponPickup : MonoBehaviour {

	private Vector3 down;
	private GameObject Granny;
	private LevelManager levelManager;
	private MeshRenderer kagerulle;
	private float rotationSpeed = 8f;
	public float Variation = 10.0f;
	// Use this for initialization
	void Start () 
	{
		GameObject Earth = GameObject.FindGameObjectWithTag("Earth");
		// down is fixed at spawn, so the bobbing keeps one direction.
		down = (Earth.transform.position - transform.position).normalized;
		Granny = GameObject.Find("Granny");
		levelManager = GameObject.Find("MASTER CONTROL").GetComponent<LevelManager>();
		Transform kageruller = Granny.transform.Find("Ani_Else/Rig_GRP/Main_Ctrl/R_Hand_IK_CTRL/R_wrist_CTRL/kagerulle_GEO");

		kagerulle = kageruller.GetComponent<MeshRenderer>();
		kagerulle.enabled = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Velocity follows a sine, so position follows a negative cosine: with a Variation of 10,
		// the offset swings over 20 units with a period of about 6.3 s.
		transform.Translate(down * Variation * Mathf.Sin(Time.timeSinceLevelLoad) *Time.deltaTime, Space.World);
		transform.Rotate(new Vector3(1f,1f,0),rotationSpeed*Time.deltaTime);
	}

	void OnTriggerEnter( Collider collider )
	{
		if(collider.tag == "Granny")
		{
			kagerulle.enabled = true;
			levelManager.pickedUpWeapon = true;
			Destroy(this.gameObject);
		}
	}
}
