using UnityEngine;
using System;

/// <summary>
/// The device's settings: language, screen density and the id that stands for this install in
/// every request.
/// </summary>
public static class Settings
{
	public static string Language = "English";

	public static float DPI
	{
		get { return Screen.dpi; }
	}
	public static string DeviceID
	{
		get
		{
			if (PlayerPrefs.GetString("DeviceID") == string.Empty) PlayerPrefs.SetString("DeviceID", Guid.NewGuid().ToString("N"));
			return PlayerPrefs.GetString("DeviceID");
		}
	}
}
