// Stand-in for the Unity engine: WWW and WWWForm send a real HTTP POST on a background task. The
// setting GAME_SERVER sends every request to that base URL instead, keeping the path.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<string> Fields = new List<string>();

		public void AddField(string fieldName, string value)
		{
			Fields.Add(WebUtility.UrlEncode(fieldName) + "=" + WebUtility.UrlEncode(value ?? string.Empty));
		}
		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}
		internal string Encoded { get { return string.Join("&", Fields); } }
	}

	public class WWW : IDisposable
	{
		/// <summary>
		/// A request in this stub gives up after 30 seconds; Unity's WWW has no timeout setting.
		/// </summary>
		static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		readonly CancellationTokenSource Cancel = new CancellationTokenSource();
		volatile bool Done;
		string Text = string.Empty;
		string Error;

		public WWW(string url, WWWForm form)
		{
			string target = Redirect(url);
			string body = form.Encoded;
			Task.Run(() => Send(target, body));
		}

		internal static string Redirect(string url)
		{
			string server = Environment.GetEnvironmentVariable("GAME_SERVER");
			if (string.IsNullOrEmpty(server)) return url;
			return server.TrimEnd('/') + new Uri(url).PathAndQuery;
		}

		async Task Send(string url, string body)
		{
			try
			{
				HttpResponseMessage response = await Client.PostAsync(url, new StringContent(body, Encoding.UTF8, "application/x-www-form-urlencoded"), Cancel.Token);
				string text = await response.Content.ReadAsStringAsync();
				if (response.IsSuccessStatusCode) Text = text;
				else Error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				Error = e is HttpRequestException ? "Cannot connect to destination host" : e.Message;
			}
			finally
			{
				Done = true;
			}
		}

		public bool isDone { get { return Done; } }
		public string text { get { return Done ? Text : string.Empty; } }
		public string error { get { return Done ? Error : null; } }
		public void Dispose()
		{
			Cancel.Cancel();
		}
	}
}
