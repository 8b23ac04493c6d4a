// Stand-in for the Unity engine: time, touch input, the screen, logging, the application and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; } = 1f / 60;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time { get; private set; }
		/// <summary>
		/// Equal to time in this stub, unlike Unity, which restarts it at each scene load.
		/// </summary>
		public static float timeSinceLevelLoad { get { return time; } }
		public static int frameCount { get; private set; }

		internal static void Advance(float delta)
		{
			deltaTime = delta;
			time += delta;
			frameCount++;
		}
		internal static void Reset()
		{
			time = 0;
			frameCount = 0;
			deltaTime = 1f / 60;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	// The touches are the ones the host sets. A finger that began or moved stays down as stationary
	// in later frames until it ends.
	public static class Input
	{
		static readonly List<Touch> Current = new List<Touch>();

		public static int touchCount { get { return Current.Count; } }
		public static Touch[] touches { get { return Current.ToArray(); } }
		public static Touch GetTouch(int index)
		{
			return Current[index];
		}
		internal static void Set(TouchPhase phase, Vector2 position)
		{
			Current.RemoveAll(t => t.fingerId == 0);
			Current.Add(new Touch { fingerId = 0, position = position, phase = phase });
		}
		internal static void EndFrame()
		{
			Current.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < Current.Count; i++)
			{
				Touch t = Current[i];
				t.phase = TouchPhase.Stationary;
				Current[i] = t;
			}
		}
		internal static void Reset()
		{
			Current.Clear();
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1920 by 1080 pixels and 300 dpi in this stub, unlike Unity, which reports the
		/// device's screen.
		/// </summary>
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
		public static float dpi { get { return 300; } }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	public static class Application
	{
		public static string version { get { return "1.0"; } }

		// GAME_DATA names the folder that stands for the device's storage.
		public static string persistentDataPath
		{
			get
			{
				// Uses GAME_DATA or a GameData folder under the working directory, unlike Unity,
				// which uses a platform folder.
				string path = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA") ?? "GameData");
				Directory.CreateDirectory(path);
				return path;
			}
		}
		public static void OpenURL(string url)
		{
			Console.WriteLine("[OpenURL] " + url);
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> Values;

		static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		static Dictionary<string, string> Load()
		{
			if (Values != null) return Values;
			Values = new Dictionary<string, string>();
			if (System.IO.File.Exists(File))
				foreach (string line in System.IO.File.ReadAllLines(File))
				{
					int tab = line.IndexOf('\t');
					if (tab > 0) Values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
				}
			return Values;
		}
		static void Write()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in Values) lines.Add(Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(pair.Value));
			System.IO.File.WriteAllLines(File, lines);
		}
		public static int GetInt(string key)
		{
			string value;
			int result;
			return Load().TryGetValue(key, out value) && int.TryParse(value, out result) ? result : 0;
		}
		public static void SetInt(string key, int value)
		{
			SetString(key, value.ToString());
		}
		public static string GetString(string key)
		{
			string value;
			return Load().TryGetValue(key, out value) ? value : string.Empty;
		}
		public static void SetString(string key, string value)
		{
			Load()[key] = value;
			// This stub writes the file on every set, unlike Unity, which writes on
			// PlayerPrefs.Save or at quit.
			Write();
		}
		internal static void Reset()
		{
			Values = null;
		}
	}

	public static class RenderSettings
	{
		public static Color ambientLight;
	}
}
