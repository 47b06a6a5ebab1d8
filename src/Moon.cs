using UnityEngine;
using System.Collections;

public class Moon : MonoBehaviour {
	
	private float speed = 2;
	private float acceleration = 4f;
	private bool destroyEarth = false;
	private Vector3 earthPos;
	private GameObject particle;
	
	private CameraControl cameraControl;
	private GUIControl guiControl;
	
	private string fullText = "Alas, not even the great protector of earth, Else,\n was enough to hold back the alien invasion...";
	private string text = "";
	
	private bool mayWeDrawSir;
	
	private GUIStyle textStyle = new GUIStyle();
	
	void Start()
	{
		earthPos = GameObject.FindGameObjectWithTag("Earth").transform.position;
		particle = GameObject.FindGameObjectWithTag("City").transform.FindChild("CityExplosion").gameObject;
		
		cameraControl = (CameraControl)FindObjectOfType(typeof(CameraControl));
		guiControl = (GUIControl)FindObjectOfType(typeof(GUIControl));
		
		textStyle.alignment = TextAnchor.UpperLeft;
		textStyle.font = ((GameHUD)FindObjectOfType(typeof(GameHUD))).cityNameTextFont;
		
		textStyle.wordWrap = true;
	}
	
	// Update is called once per frame
	void Update () {
		if ( Input.GetKey(KeyCode.L) && Input.GetKey(KeyCode.I) && Input.GetKey(KeyCode.M)) {
			transform.parent.GetComponent<RotateAroundEarth>().enabled = false;
			destroyEarth = true;
		}
		if (destroyEarth) {
			transform.Translate((earthPos - transform.position).normalized * Time.deltaTime * speed, Space.World);
			// Speed grows by 4 units per second every second: 2 at the start and 6 after one
			// second.
			speed += Time.deltaTime * acceleration;
		}
		
	}
	
	void OnCollisionEnter(Collision collision) {
		if (collision.collider.tag == "Earth") {
			// The field is replaced by the spawned copy, so the emitter changes below apply only
			// to that copy.
			particle = (GameObject)Instantiate(particle, collision.contacts[0].point, Quaternion.identity);
			ParticleEmitter emitter = particle.GetComponent<ParticleEmitter>();
			
			gameObject.AddComponent<AudioSource>();
			audio.rolloffMode = AudioRolloffMode.Linear;
			audio.PlayOneShot((AudioClip)Resources.Load("Audio/City/Cityfaling4"), 2f);
			
			audio.clip = (AudioClip)Resources.Load("Audio/City/Screaming2");
			audio.Play();
			
			emitter.minSize = 8.0f;
			emitter.maxSize = 15.0f;
			emitter.minEmission = 150.0f;
			emitter.maxEmission = 200.0f;
			emitter.rndVelocity *= 10;
			emitter.Emit();
			
			guiControl.enabled = false;
			
			StartCoroutine(cameraControl.FadeOut(3, Color.white, false));
			StartCoroutine(WriteText());
			
			InputControl control = (InputControl)FindObjectOfType(typeof(InputControl));
			control.WASD(false);
			control.Mouselook(false);
			control.Combat(false);
		}
	}

	IEnumerator WriteText()
	{
		// After 2 s, one character is added every 0.05 s, and the scream volume drops by 0.02 per
		// character; from full volume it is silent after 50 characters, or 2.5 s.
		yield return new WaitForSeconds(2);
		mayWeDrawSir = true;
		
		for (int i=0; i < fullText.Length; i++)
		{
			audio.volume -= 0.02f;
			text += fullText[i];
			yield return new WaitForSeconds(0.05f);
		}
	}
	
	
	void OnGUI()
	{
		if (mayWeDrawSir){
			// A low depth draws the message above the other GUI layers.
			GUI.depth = -1000;
			GUI.Label(new Rect(100, 100, 800, 300),text, textStyle);
		}
	}
}
