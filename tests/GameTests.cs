/*
 * Tests the game's scripts against the engine's frame loop. Each test starts from an empty scene,
 * builds the player as Program does, serves belt readings from a local TCP listener, then steps
 * frames and checks position, follow state or camera settings. Engine.frame advances Time by 0.02
 * seconds, so 50 frames make one second.
 */
using UnityEngine;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

public class GameTests {
	private GameObject player;
	private Task<StreamWriter> belt;

	/// <summary>
	/// xUnit makes a new instance for each test, so this runs before every one. The static
	/// following flag must be cleared, or a follow left over from another test would block every
	/// touch.
	/// </summary>
	public GameTests() {
		Engine.newScene();
		JumpToFollow.following = false;
		// Each test gets a fresh temporary folder, so the relative initBreathing.txt below and any
		// deletion of it stay within that test.
		Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
		//BreathingSimple's earlier reading: belt_values[running_index-2]
		File.WriteAllText("initBreathing.txt", "offset scaling threshold\n2 10 0.5\n");
	}

	//the player as the start builds it, started, its belt serving the readings on a free port
	private void build(string breathing, string readings) {
		player = Program.buildPlayer(breathing);
		// Port 0 lets the system pick a free port. It is written into TCPCommunication before the
		// first frame runs its Start, which connects to host and port.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		player.GetComponent<TCPCommunication>().port = ((IPEndPoint)listener.LocalEndpoint).Port;
		// The accept runs on a task so that Start can connect from this thread. AutoFlush sends
		// each write at once, and the writer is kept so send can add readings later.
		belt = Task.Run(() => {
			StreamWriter writer = new StreamWriter(listener.AcceptTcpClient().GetStream());
			writer.AutoFlush = true;
			writer.Write(readings);
			return writer;
		});
		// The first frame runs every Start, and TCPCommunication reads the first reading there.
		// The sleep gives its background thread time to queue the rest for a later Update.
		Engine.frame();
		Thread.Sleep(100);
	}

	private void send(string readings) {
		belt.Result.Write(readings);
		Thread.Sleep(100);
	}

	private static void frames(int count) {
		for (int i = 0; i < count; i++) {
			Engine.frame();
		}
	}

	private string position() {
		return player.transform.position.ToString();
	}

	private float y() {
		return player.transform.position.y;
	}

	private static GameObject creature(string name, float x, float y, float z) {
		GameObject creature = new GameObject(name);
		creature.AddComponent<JumpToFollow>();
		creature.transform.position = new Vector3(x, y, z);
		return creature;
	}

	private void touch(GameObject creature) {
		creature.SendMessage("OnTriggerEnter", player.GetComponent<CharacterController>());
	}

	private static OVRCameraController rig() {
		return GameObject.Find("OVRCameraController").GetComponent<OVRCameraController>();
	}

	[Fact]
	public void breathingRisesAboveTheThresholdAndSinksAtHalfTheRateAfterFiveSeconds() {
		//min 100, max 200: the threshold is 160
		build("Breathing", string.Concat(Enumerable.Repeat("100\n200\n", 150)));
		frames(100);
		send("100\n");
		frames(150);
		Assert.Equal(0f, y());
		//.5*.4*(100 - 160)/100 a second for a second
		frames(50);
		// The third argument compares to three decimal places, since the float sums carry rounding
		// error.
		Assert.Equal(-0.12f, y(), 3);
		send("200\n");
		//.4*(200 - 160)/100
		frames(50);
		Assert.Equal(0.04f, y(), 3);
	}

	[Theory]
	[InlineData("Breathing", "(0.0, 0.0, 0.0)")]
	[InlineData("BreathingSimple", "(400.0, 17.0, 555.0)")]
	public void keyAPutsThePlayerAtTheCalibrationPlace(string breathing, string nextFrame) {
		build(breathing, "100\n");
		// Engine.frame clears the key at its end, so the second frame below runs with A released.
		Engine.pressKey(KeyCode.A);
		Engine.frame();
		Assert.Equal("(400.0, 20.0, 555.0)", position());
		//Breathing puts the player back; BreathingSimple leaves it, snapped from over 17.9 to 17
		Engine.frame();
		Assert.Equal(nextFrame, position());
	}

	[Fact]
	public void breathingSimpleMovesByScalingAfterTwoSecondsAndIgnoresSmallShifts() {
		build("BreathingSimple", "200\n180\n");
		frames(100);
		Assert.Equal(0f, y());
		//10*(1 - 180/200) a second for a second
		frames(50);
		Assert.Equal(1f, y(), 3);
		//10*(1 - 178/180) is under the threshold
		send("178\n");
		frames(50);
		Assert.Equal(1f, y(), 3);
	}

	[Fact]
	public void breathingSimpleWithoutItsInitFileSaysSo() {
		File.Delete("initBreathing.txt");
		StringWriter error = new StringWriter();
		Console.SetError(error);
		build("BreathingSimple", "100\n");
		Assert.Contains("ERROR: Cannot open init file for BreathingSimple: initBreathing.txt", error.ToString());
	}

	[Fact]
	public void beltReadingsLandInOrder() {
		build("Breathing", "1.5\n2\n3\n");
		// This frame's Update moves the queued readings 2 and 3 into belt_values behind the 1.5
		// that Start read.
		Engine.frame();
		TCPCommunication tcp = player.GetComponent<TCPCommunication>();
		Assert.Equal(new float[] { 1.5f, 2f, 3f }, tcp.belt_values);
		Assert.Equal(3, tcp.running_index);
	}

	[Fact]
	public void touchingACreatureJumpsThePlayerBesideItAndFixedStepsCloseTheGap() {
		build("Breathing", "100\n");
		GameObject xip = creature("xip", 10, 20, 30);
		touch(xip);
		//20 + 2.5 is over 16: dropped to 15.7
		Assert.Equal("(10.0, 15.7, 25.0)", position());
		Assert.Same(xip.transform, rig().followOrientation);
		CameraControl control = player.GetComponent<CameraControl>();
		Assert.True(control.dropoffTimerRunning && control.followedXip);
		// The first touch left following set, so a second creature can't start another follow.
		touch(creature("other", 0, 0, 0));
		Assert.Equal("(10.0, 15.7, 25.0)", position());

		xip.transform.position = new Vector3(20, 30, 30);
		Engine.frame();
		// The test expects one frame to move x a fiftieth of the way from 10 toward the creature's
		// 20.
		Assert.Equal(10.2f, player.transform.position.x, 3);
		Assert.Equal(15.7f, y(), 3);
	}

	[Fact]
	public void offsetSettersChangeTheOffsetFromTheFollowedCreature() {
		// A bare CameraControl, never framed, so only the setters act on its offset.
		CameraControl control = new GameObject("Player").AddComponent<CameraControl>();
		control.setSmallOffset();
		Assert.Equal("(0.0, 0.0, -5.0)", control.offset.ToString());
		control.setMediumOffset();
		Assert.Equal("(0.0, 0.0, -10.0)", control.offset.ToString());
		control.setLargeOffset();
		Assert.Equal("(0.0, 0.0, -15.0)", control.offset.ToString());
		control.changeOffset(1, 2, 3);
		Assert.Equal("(1.0, 2.0, 3.0)", control.offset.ToString());
	}

	[Fact]
	public void aDropOffIsRecordedOnlyAfterTwentySecondsAndEndsTheFollow() {
		build("Breathing", "100\n");
		CameraControl control = player.GetComponent<CameraControl>();
		GameObject xip = creature("xip", 0, 0, 0);
		GameObject shipwreck = new GameObject("Shipwreck Drop Off");
		shipwreck.tag = "DropOff";
		Collider dropOff = shipwreck.AddComponent<Collider>();
		touch(xip);
		// The touch came one frame after build, so 950 frames are 19 seconds into the follow,
		// under twenty.
		frames(950);
		player.SendMessage("OnTriggerEnter", dropOff);
		Assert.False(control.shipwreck);

		frames(50);
		player.SendMessage("OnTriggerEnter", dropOff);
		Assert.True(control.shipwreck);
		Assert.Null(rig().followOrientation);
		Assert.True(JumpToFollow.following);
		// 110 frames are 2.2 seconds, within which the follow flag must clear.
		frames(110);
		Assert.False(JumpToFollow.following);

		touch(xip);
		frames(1000);
		player.SendMessage("OnTriggerEnter", dropOff);
		Assert.True(control.shipwreck2);
	}

	[Fact]
	public void waterClippingCullsLayerZeroAtTheWatersDistance() {
		GameObject view = new GameObject("Camera");
		Camera camera = view.AddComponent<Camera>();
		CameraClipping clipping = view.AddComponent<CameraClipping>();
		clipping.clipAboveWater();
		Assert.Equal(1000f, camera.layerCullDistances[0]);
		// A sum equal to layer zero's value shows that no other of the 32 layers got a distance.
		Assert.Equal(1000f, camera.layerCullDistances.Sum());
		clipping.clipBelowWater();
		Assert.Equal(50f, camera.layerCullDistances[0]);
	}

	[Fact]
	public void theStartPrintsThePositionEachSecondAndPressesATypedA() {
		build("Breathing", "100\n");
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		// Input is replaced before run starts its key thread, so the thread reads this A. The line
		// printed on the pressed frame shows the calibration place. At frame 50, time 1.00, the
		// player is back at the origin.
		Console.SetIn(new StringReader("A\n"));
		Program.run(player, 1.1f);
		Assert.Contains(" (400.0, 20.0, 555.0)", output.ToString());
		Assert.Contains("1.00 (0.0, 0.0, 0.0)", output.ToString());
	}
}
