using UnityEngine;
using System.Linq;

public class Breathing : MonoBehaviour 
{
	private float current_belt_value;
	private TCPCommunication TCPComm;
	private float offset;
	private float min;
	private float max;
	private float shift;
	private CharacterController controller;
	private bool isCalibrating;
	private Vector3 temp;


	
	void Start () 
	{
		TCPComm = GetComponent<TCPCommunication>();
		controller = GetComponent<CharacterController>();
	}
	
	void Update() 
	{
		if (isCalibrating) {
			transform.position = temp;
			isCalibrating = false;
		}

		// running_index must be at least 1 here, or the index falls below zero.
		current_belt_value = TCPComm.belt_values[TCPComm.running_index-1];
		//iterate at start of game and find max and min of breathing signal
		if (Time.frameCount == 3) {
			min = current_belt_value;
			max = current_belt_value;
		}
		if (Time.time < 5 && Time.frameCount > 3) {
			if (current_belt_value < min) {
				min = current_belt_value;
			}
			if (current_belt_value > max) {
				max = current_belt_value;
			}
		}
		
		if (Input.GetKeyDown(KeyCode.A)) {
			temp = transform.position;
			Vector3 newPos = temp;
			newPos.Set(400.0f, 20.0f, 555.0f);
			transform.position = newPos;
			isCalibrating = true;
			
		}
		
		
		//start of the window of recent values used for calibration
		int look_ahead = TCPComm.running_index-300;
		//wait 5 seconds before calibration, otherwise buggy individual outliers will mess up values, so consider values
		//from the last 300 samples up to 200 samples later
		if (Time.time > 5) {
			// The window ends 100 samples before the newest one, so the latest readings never
			// widen the range.
			max = TCPComm.belt_values.Skip(look_ahead).Take(200).Max();
			min = TCPComm.belt_values.Skip(look_ahead).Take(200).Min();
		}

		// Threshold sits 60% of the way from min to max: min 100, max 200 gives 160. Readings
		// above it make the shift positive, and readings below it make it negative.
		offset = (max - min)*.6f + min;
		
		shift = .4f*(current_belt_value - offset)/100;
		
		// Sinking runs at half the rate of rising for the same distance from the threshold.
		if (shift < 0) {
			shift *= .5f;
		}
		
		//five second pause before moving
		if (Time.time > 5) {
			controller.Move(new Vector3(0f, Time.deltaTime*shift, 0f));
		}
	}
	
}
