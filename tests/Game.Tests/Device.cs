using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The server stand-in, on a free port of this machine, for every test.
public sealed class ServerFixture : IDisposable
{
	readonly GameServer.Server Server;

	public ServerFixture()
	{
		int port = FreePort();
		Server = new GameServer.Server(port);
		Server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + port);
	}
	public void Dispose()
	{
		Server.Dispose();
	}

	// A port of this machine that nothing listens on.
	public static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<ServerFixture> { }

// A device: its own data folder, on which the game starts as the host example starts it.
public class Device
{
	readonly string Data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	public static Game Game { get { return Scene.Game; } }

	public Device Start()
	{
		Environment.SetEnvironmentVariable("GAME_DATA", Data);
		// A start is a new process, in which NDraw reads its palette anew.
		NDraw.kColors = null;
		Scene.Load();
		Scene.Run(0.1f);
		return this;
	}

	// A device that has played the tutorial, named its player and restarted into the main menu.
	public static Device Ready()
	{
		Device device = new Device().Start();
		Until(() => Menus.LoginMenu.activeSelf, 30);
		Press("LoginDone");
		return device.Start();
	}

	public static void Until(Func<bool> condition, float seconds = 10)
	{
		Assert.True(Scene.RunUntil(condition, seconds), "timed out");
	}

	public static void Press(string name, int index = 0)
	{
		Assert.Null(Scene.Press(name, index));
		Scene.Run(0.05f);
	}

	public static void Type(string name, string text)
	{
		Assert.Null(Scene.Type(name, text));
		Scene.Run(0.05f);
	}

	public static void Touch(TouchPhase phase, Vector2 screen)
	{
		Scene.Touch(phase, screen.x, screen.y);
		Scene.Run(0.05f);
	}

	// Uploads a course through the game's own slot screen, as a player who has beaten it; returns
	// the share code that the server gave.
	public static string Upload(string course)
	{
		Ready();
		Saver.Set("TrackData0", course);
		Saver.Set("TrackName0", "Drop");
		Saver.Set("TrackCleared0", true);
		Saver.Set("TrackNamed0", true);
		Saver.Set("SeenUploadWarning", true);
		Press("MainBuild");
		Press("BuildTrack");
		Press("SlotsSlot0");
		Press("SlotsInfoUpload");
		Until(() => Saver.Get("TrackCode0") != string.Empty);
		return Saver.Get("TrackCode0");
	}

	// Ends a course of mode -1 with that time against that record table.
	public static void Finish(float time, float[] times, string[] names, bool fromCode = true)
	{
		Menus.GameMode = -1;
		Menus.GameEnded = false;
		Game.TrackFromCode = fromCode;
		Game.MatchTime = time;
		Game.ActiveTrackRecordTimes = times;
		Game.ActiveTrackRecordNames = names;
		Game.StartCoroutine(Game.FinishCourse());
	}

	public static void Currency(int amount)
	{
		Game.AddCurrency(amount - Saver.GetInt("Currency"));
	}
}

// Touches on the course, in world positions that the game camera turns into screen points.
public static class Finger
{
	public static Vector2 On(float x, float y)
	{
		return Device.Game.GetComponent<Camera>().WorldToScreenPoint(new Vector3(x, y, 0));
	}

	public static void Tap(Vector2 at)
	{
		Device.Touch(TouchPhase.Began, at);
		Device.Touch(TouchPhase.Ended, at);
	}

	// A drag picks the selected piece up once the finger has moved a few pixels, and keeps the
	// piece's offset from the finger.
	public static void Drag(Vector2 from, Vector2 to)
	{
		Vector2 nudge = new Vector2(6, 0);
		Device.Touch(TouchPhase.Began, from);
		Device.Touch(TouchPhase.Moved, from + nudge);
		Device.Touch(TouchPhase.Moved, to + nudge);
		Device.Touch(TouchPhase.Ended, to + nudge);
		Scene.Run(0.1f);
	}

	// A new piece is held from the start: it follows the finger.
	public static void Hold(Vector2 to)
	{
		Device.Touch(TouchPhase.Began, On(0, 0));
		Device.Touch(TouchPhase.Moved, to);
		Device.Touch(TouchPhase.Ended, to);
		Scene.Run(0.1f);
	}

	public static bool Near(Vector3 a, Vector3 b)
	{
		return Vector3.Distance(a, b) < 1e-4f;
	}
}
