using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

//reads a data file: a line naming the columns offset, scaling and threshold, then a row a line
public class ReadPlayerData : MonoBehaviour {
	private List<InitDataRow> rows = new List<InitDataRow>();

	//false when the file can't be opened
	public bool initialize(string fileName) {
		string[] lines;
		try {
			lines = File.ReadAllLines(fileName);
		} catch (IOException) {
			return false;
		}
		for (int i = 1; i < lines.Length; i++) {
			string[] values = lines[i].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			InitDataRow row = new InitDataRow();
			row.offset = float.Parse(values[0], CultureInfo.InvariantCulture);
			row.scaling = float.Parse(values[1], CultureInfo.InvariantCulture);
			row.threshold = float.Parse(values[2], CultureInfo.InvariantCulture);
			rows.Add(row);
		}
		return true;
	}

	public InitDataRow getData(int i) {
		return rows[i];
	}
}
