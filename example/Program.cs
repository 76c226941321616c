// the start: the host's part, the scene's player run in real time
using UnityEngine;
using System;
using System.Threading;

public class Program {
	//the last line typed, pressed as a key on the next frame
	private static string typed;

	public static void Main(string[] args) {
		run(buildPlayer(args.Length > 0 ? args[0] : "Breathing"), args.Length > 1 ? float.Parse(args[1]) : 30f);
	}

	//the player as the scene holds it, beside the rig that CameraControl finds
	public static GameObject buildPlayer(string breathing) {
		new GameObject("OVRCameraController").AddComponent<OVRCameraController>();
		GameObject player = new GameObject("Player");
		player.AddComponent<CharacterController>();
		player.AddComponent<TCPCommunication>();
		player.AddComponent<ReadPlayerData>();
		if (breathing == "BreathingSimple") {
			player.AddComponent<BreathingSimple>();
		} else {
			player.AddComponent<Breathing>();
		}
		player.AddComponent<CameraControl>();
		return player;
	}

	//prints the time and the player's position each second and when a key is pressed
	public static void run(GameObject player, float seconds) {
		Thread keys = new Thread(readKeys);
		keys.IsBackground = true;
		keys.Start();
		while (Time.time < seconds) {
			string line = Interlocked.Exchange(ref typed, null);
			bool pressed = line != null && line.Trim().ToUpper() == "A";
			if (pressed) {
				Engine.pressKey(KeyCode.A);
			}
			Engine.frame();
			if (pressed || Time.frameCount%50 == 0) {
				Console.WriteLine(Time.time.ToString("0.00") + " " + player.transform.position);
			}
			Thread.Sleep(20);
		}
	}

	private static void readKeys() {
		string line;
		while ((line = Console.ReadLine()) != null) {
			typed = line;
		}
	}
}
