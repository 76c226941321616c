// stand-in for the Oculus Rift camera rig: it only keeps the transform whose orientation the view
// follows. No tracking, no rendering.
using UnityEngine;

public class OVRCameraController : MonoBehaviour {
	public Transform followOrientation;

	public void setFollowOrientation(Transform follow) {
		followOrientation = follow;
	}

	public void resetFollowOrientation() {
		followOrientation = null;
	}
}
