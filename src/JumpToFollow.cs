using UnityEngine;

//a creature the player can follow: touching it starts the follow
public class JumpToFollow : MonoBehaviour {
	//true while a follow runs; CameraControl clears it after the follow ends
	public static bool following;

	void OnTriggerEnter(Collider collider) {
		CameraControl player = collider.GetComponent<CameraControl>();
		//only the player starts a follow, and only one at a time
		if (player && !following) {
			following = true;
			player.setFollow(transform);
		}
	}
}
