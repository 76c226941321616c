using UnityEngine;

public class CameraClipping : MonoBehaviour {

	private float [] distances; 
	// Use this for initialization
	void Start () {
	
	}
	
	//set far clipping off when player is above water
	public void clipAboveWater() {
		commenceTheClipping(1000f);
	}
	
	//set far clipping on when player is below water
	public void clipBelowWater() {
		commenceTheClipping(50f);
	}
	
	private void commenceTheClipping(float distanceClip) {
		// A fresh array holds one entry per layer. Layers left at 0 fall back to the camera's far
		// clip plane.
		distances = new float[32];
		//set defaults for camera culling
		//0 = Default layer
		distances[0] = distanceClip;
		
		camera.layerCullDistances = distances;
	}
}
