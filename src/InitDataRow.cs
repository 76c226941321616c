//one row of a player's data file: how breathing moves the player
public class InitDataRow {
	//how far back the earlier reading lies
	public float offset;
	public float scaling;
	//smaller shifts are ignored
	public float threshold;
}
