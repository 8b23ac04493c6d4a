// Stand-ins for the services that the game calls and that can't be had here: sign-in (Social), billing,
// video ads and the share sheet. Sign-in never has a user, billing answers unpaid, and ads have no
// video ready, unless a test's own call says otherwise.
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		sealed class NoUser : SocialPlatforms.ILocalUser
		{
			public bool authenticated { get { return false; } }
			public void Authenticate(Action<bool> callback)
			{
				Console.WriteLine("[Sign-in stand-in] no user can sign in");
				callback?.Invoke(false);
			}
		}

		public static SocialPlatforms.ILocalUser localUser { get; } = new NoUser();

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Console.WriteLine("[Sign-in stand-in] not signed in: achievement " + achievementID + " not reported");
			callback?.Invoke(false);
		}
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Console.WriteLine("[Sign-in stand-in] not signed in: score " + score + " on " + board + " not reported");
			callback?.Invoke(false);
		}
	}
}

namespace UnityEngine.Purchasing
{
	// The billing stand-in: its catalogue, and purchases that stay unpaid unless a test sets Pays.
	public static class Store
	{
		public static bool Pays;
		static readonly Dictionary<string, string> Prices = new Dictionary<string, string>
		{
			{ "diamonds0", "$0.99" }, { "diamonds1", "$2.99" }, { "diamonds2", "$9.99" },
			{ "diamonds3", "$19.99" }, { "diamonds4", "$49.99" }, { "doubler", "$3.99" },
		};

		public static string Price(string productId)
		{
			string price;
			return Prices.TryGetValue(productId, out price) ? price : string.Empty;
		}
		public static void Buy(string productId, Action<string, bool> done)
		{
			bool paid = Pays && Prices.ContainsKey(productId);
			Console.WriteLine("[Billing stand-in] " + productId + ": " + (paid ? "paid" : "not paid"));
			done(productId, paid);
		}
		// No purchase of this user is on record with the stand-in, so nothing comes back.
		public static void Restore(Action<string[]> done)
		{
			done(new string[0]);
		}
	}
}

namespace UnityEngine.Advertisements
{
	// The video ads stand-in: no video is ready unless a test sets VideoReady.
	public static class Advertisement
	{
		public static bool VideoReady;

		public static bool IsReady()
		{
			return VideoReady;
		}
		public static void Load()
		{
			Console.WriteLine("[Ads stand-in] " + (VideoReady ? "a video is ready" : "no video to fetch"));
		}
		public static void Show(Action<bool> finished)
		{
			Console.WriteLine("[Ads stand-in] " + (VideoReady ? "video shown" : "no video to show"));
			finished?.Invoke(VideoReady);
		}
	}
}

// The namespaces that the scripts import, though nothing in them is used.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}

namespace UnityEngine.UI.Extensions
{
	public static class Extensions { }
}

// Stand-in for the share-sheet plug-in: it writes what it would share.
public static class NativeShare
{
	public static void Share(string body, string filePath, string url, string subject, string mimeType, bool chooser, string chooserText)
	{
		Console.WriteLine("[Share] " + subject + ": " + body + " " + filePath);
	}
}
