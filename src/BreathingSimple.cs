using UnityEngine;
using System;
using System.Linq;

public class BreathingSimple : MonoBehaviour 
{
	private float current_belt_value;
	private TCPCommunication TCPComm;
	private float shift;
	private CharacterController controller;
	private bool isCalibrating;
	private Vector3 temp;
	private ReadPlayerData _playerData;
	private InitDataRow initData;

	void Start () 
	{
		TCPComm = GetComponent<TCPCommunication>();
		controller = GetComponent<CharacterController>();
		
		//find initial data, which will specify how to control player movement via breathing
		_playerData = GetComponent<ReadPlayerData>();
		// if we can't find the data, print a message to the console
		if(!_playerData.initialize("initBreathing.txt")) {
			Debug.LogError("ERROR: Cannot open init file for BreathingSimple: initBreathing.txt");
			return;
		}
		initData = _playerData.getData(0);
	}
	
	void Update() 
	{
		if (isCalibrating) {
			transform.position = temp;
			isCalibrating = false;
		}
		
		//keeps a quest with no vertical limits from
		//	gradually ascending
		temp = transform.position;
		// Snapping to 17 rather than 17.9 leaves a gap before the check trips again.
		if (temp.y > 17.9) {
			temp.y = 17f;
			transform.position = temp;
		}
		
		if (Input.GetKeyDown(KeyCode.A)) {
			temp = transform.position;
			Vector3 newPos = temp;
			newPos.Set(400.0f, 20.0f, 555.0f);
			transform.position = newPos;
		}
		
		
		//most recent belt value
		current_belt_value = TCPComm.belt_values[TCPComm.running_index-1];
		
		//two second pause before moving
		if (Time.time > 2) {
			// initData.offset counts samples back from the newest, so running_index must exceed it
			// to stay in range.
			float previous_belt_value = TCPComm.belt_values[TCPComm.running_index-(int)initData.offset];
			// A reading lower than the earlier one moves the player up. With scaling 10, previous
			// 200 and current 180, the shift is 10*(1-0.9) = 1.
			shift = initData.scaling*(1 - current_belt_value/previous_belt_value);
			
			//restrict small movements up and down
			if (Math.Abs(shift) < initData.threshold) {
				shift = 0;
			}
			
			controller.Move(new Vector3(0f, Time.deltaTime*shift, 0f));
		}
	}
	
}
