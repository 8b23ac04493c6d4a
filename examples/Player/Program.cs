// The host example: it loads the scene, runs frames in real time at 60 per second and reads one
// command per line from standard input: press, type, touch, wait, show and quit.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Real time since startup, in seconds; Frame compares it with NextFrame, the time at which the
	/// next frame is due.
	/// </summary>
	static readonly Stopwatch Clock = Stopwatch.StartNew();
	static double NextFrame;

	public static void Main()
	{
		BlockingCollection<string> commands = new BlockingCollection<string>();
		// Console.ReadLine blocks, so a background thread queues the lines while the main loop
		// keeps running frames; at end of input it queues quit, which ends Main.
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) commands.Add(line);
			commands.Add("quit");
		}) { IsBackground = true }.Start();
		Scene.Load();
		Frame();
		while (true)
		{
			string command;
			// TryTake does not block, so at most one command runs between two frames.
			if (commands.TryTake(out command) && !Run(command.Trim())) return;
			Frame();
		}
	}

	static void Frame()
	{
		// The schedule advances by whole frames rather than from the clock. With FrameTime 1/60,
		// the third frame is due at 0.05 s, so at 0.04 s the loop sleeps 0.01 s; a late frame gets
		// no sleep, and the frames after it catch up.
		NextFrame += Scene.FrameTime;
		double wait = NextFrame - Clock.Elapsed.TotalSeconds;
		if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
		Host.Frame(Scene.FrameTime);
	}

	static bool Run(string command)
	{
		if (command == string.Empty || command.StartsWith("#")) return true;
		Console.WriteLine("> " + command);
		// At most three words, so the text for type keeps its spaces; touch splits again to get
		// its four words.
		string[] words = command.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		string result = null;
		switch (words[0])
		{
			case "press":
				result = Scene.Press(words[1], words.Length > 2 ? int.Parse(words[2]) : 0);
				break;
			case "type":
				result = Scene.Type(words[1], words.Length > 2 ? words[2] : string.Empty);
				break;
			case "touch":
				string[] touch = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				Scene.Touch(Enum.Parse<TouchPhase>(touch[1], true), float.Parse(touch[2], CultureInfo.InvariantCulture), float.Parse(touch[3], CultureInfo.InvariantCulture));
				break;
			case "wait":
				double end = Clock.Elapsed.TotalSeconds + double.Parse(words[1], CultureInfo.InvariantCulture);
				while (Clock.Elapsed.TotalSeconds < end) Frame();
				break;
			case "show":
				Console.Write(Scene.Show());
				break;
			case "quit":
				return false;
			default:
				result = "unknown command: " + words[0];
				break;
		}
		if (result != null) Console.WriteLine(result);
		return true;
	}
}
