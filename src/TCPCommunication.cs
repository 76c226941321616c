using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Threading;

//reads the breathing belt's readings, one number a line, over TCP
public class TCPCommunication : MonoBehaviour {
	public string host = "localhost";
	public int port = 5000;

	//every reading in arrival order; the newest is belt_values[running_index-1]
	public List<float> belt_values = new List<float>();
	public int running_index;

	private StreamReader reader;
	//read in the background, waiting for Update
	private List<float> arrived = new List<float>();

	void Start () {
		try {
			reader = new StreamReader(new TcpClient(host, port).GetStream());
			//the breathing scripts need a newest reading from their first Update
			belt_values.Add(float.Parse(reader.ReadLine(), CultureInfo.InvariantCulture));
			running_index = 1;
		} catch (Exception) {
			Debug.LogError("ERROR: Cannot connect to the breathing belt at " + host + ":" + port);
			return;
		}
		Thread thread = new Thread(readBelt);
		thread.IsBackground = true;
		thread.Start();
	}

	//on the main thread, so that no script sees belt_values change while reading it
	void Update () {
		lock (arrived) {
			belt_values.AddRange(arrived);
			arrived.Clear();
		}
		running_index = belt_values.Count;
	}

	private void readBelt () {
		try {
			string line;
			while ((line = reader.ReadLine()) != null) {
				lock (arrived) {
					arrived.Add(float.Parse(line, CultureInfo.InvariantCulture));
				}
			}
		} catch (IOException) {
		}
	}
}
