using UnityEngine;
using System.Collections;

//moves camera when following
//has target that camera moves towards
//moves by changing this script's transform
public class CameraControl : MonoBehaviour {
	public Transform target;
	public Vector3 offset = new Vector3(0f, 2.5f, -5f);
	
	//movement variables
	private Vector3 goalPos;
	
	public bool dropoffTimerRunning;
	public float dropoffTimer;
	
	public float moveSpeed = 1f;
	
	private OVRCameraController camera;
	
	//camera pans to pick up the collectable it is following
	public float pickupTimer = 2f;
	
	//has the player found each shipwreck
	public bool shipwreck;
	public bool shipwreck2;
	public bool start;
	public bool treasure;
	public bool tropical;
	
	//has player followed xip at some point
	public bool followedXip;
	
	// Use this for initialization
	void Start () {
		camera = GameObject.Find("OVRCameraController").GetComponent<OVRCameraController>();
	}
	
	
	// Update is called once per frame
	void FixedUpdate () {
		
		// if we don't have a target, do nothing
		if (!target) 
			return;
		
        // calculate the goal position for the camera to move to,
		// first move to target's position, then move it
		// accordingly to keep it in the right orientation
		// (keep the current y value)
		goalPos = target.position + target.TransformDirection(offset);
		// Height stays the player's own. Each fixed step closes deltaTime*moveSpeed of the gap,
		// e.g. 0.02*1 = 2%, so the approach slows near the goal.
		goalPos.y = transform.position.y;
		
		//smooth movement towards target
		transform.position = Vector3.Lerp(transform.position, goalPos, Time.deltaTime*moveSpeed);
	}
	
	//set the game object that the camera will
	//move towards
	//follow a game object for a set amount of time
	public void setFollow(Transform followObject) {
		camera.setFollowOrientation(followObject);
		target = followObject;
		
		//set goalPos right away - no lerping, jump right to position instantly
		goalPos = target.position + target.TransformDirection(offset);
		
		//if player can swim past y-pos = 16, which is a bit too high
		//drop them back down
		if (goalPos.y > 16) {
			goalPos.y = 15.7f;
		}
		
		transform.position = goalPos;
		
		//start timer to see how long player will take to find the place found
		dropoffTimer = 0;
		
		//start the timer
		if (!dropoffTimerRunning) {	
				// Only one timer coroutine runs at a time. A new follow just restarts the count
				// from 0.
				StartCoroutine(startDropoffTimer());
		}
		
		//remember that player has followed xip
		if (followObject.gameObject.name == "xip") {
			followedXip = true;
			
		}
		
	}
	
	//stop following the target and wait before allowing a new follow
	IEnumerator stopFollow () {
		//stop following target
		target = null;
		camera.resetFollowOrientation();
		pickupTimer = 0;
		// pickupTimer counts whole seconds, so JumpToFollow.following is cleared about 2 seconds
		// after the follow ends.
		while (pickupTimer < 2) {
			pickupTimer += 1;
			yield return new WaitForSeconds(1f);
		}
		JumpToFollow.following = false;
		
	}
	
	//change offset for camera to accommodate a specific quest
	public void changeOffset(float x, float y, float z) {
		offset = new Vector3(x,y,z);
	}
	
	public void setSmallOffset() {
		offset = new Vector3(0f, 0f, -5f);
	}
	
	public void setMediumOffset() {
		offset = new Vector3(0f, 0f, -10f);
	}
	
	public void setLargeOffset() {
		offset = new Vector3(0f, 0f, -15f);
		
	}
	
	//record which drop off location the player reached after the following timer
	void OnTriggerEnter(Collider collider) {
		//if player going for drop off location, and following timer has run out
		if (collider.gameObject.tag == "DropOff" && dropoffTimer >= 20) {
			//see if player is going for a specific location
			if (collider.gameObject.name == "Shipwreck Drop Off" && !shipwreck) {
				// The first shipwreck arrival sets shipwreck, a second sets shipwreck2, and later
				// ones change nothing.
				shipwreck = true;
			} else if (collider.gameObject.name == "Shipwreck Drop Off" && !shipwreck2) {
				shipwreck2 = true;
			}
			if (collider.gameObject.name == "Start Drop Off" && !start) {
				start = true;
			}
			if (collider.gameObject.name == "Treasure Drop Off" && !treasure) {
				treasure = true;
			}
			if (collider.gameObject.name == "Tropical Drop Off" && !tropical) {
				tropical = true;
			}
			
			
			// After this reset nothing counts again until a later follow runs the timer back up to
			// 20.
			dropoffTimer = 0;
			StartCoroutine(stopFollow());
			
		}
	}
	
	//start the timer for how long it takes the player to get to collectable
	//only start if not running already
	IEnumerator startDropoffTimer () {
		// setFollow checks this flag so it does not start a second counting coroutine.
		dropoffTimerRunning = true;
		//wait a bit for xip, but stop if there is no target anymore
		while (dropoffTimer < 20 && target) {
			dropoffTimer += 1;
			yield return new WaitForSeconds(1f);
		}
		
		
		dropoffTimerRunning = false;
	}
}
