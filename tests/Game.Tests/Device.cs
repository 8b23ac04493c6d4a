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
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Server = new GameServer.Server(port);
		Server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + port);
	}
	public void Dispose()
	{
		Server.Dispose();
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

	public static void Currency(int amount)
	{
		Game.AddCurrency(amount - Saver.GetInt("Currency"));
	}
}
