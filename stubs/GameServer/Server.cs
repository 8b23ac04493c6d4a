// Stand-in for the game's server: the HTTP listener, request dispatch, players, uploaded courses and shared helpers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace GameServer
{
	public class Player
	{
		public int Id;
		public string DeviceId;
		public string Name = "";
		public string Secret;
		public string FaceData;
	}

	public class CourseRecord
	{
		public int Time;
		public string Name;
	}

	public class Course
	{
		public const int MaxRecords = 3;
		public int Id;
		public string Data;
		public string Name;
		public string Creator;
		public string Code;
		public List<CourseRecord> Records = new List<CourseRecord>();
		public int[] Ratings = new int[4]; // indexed by rating: 1 approve, 2 disapprove, 3 report
	}

	public partial class Server : IDisposable
	{
		const string CodeChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
		const string SecretChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

		readonly int Port;
		readonly object Lock = new object();
		readonly Random Rng = new Random();
		readonly Dictionary<string, Func<Dictionary<string, string>, string>> Scripts;
		readonly Dictionary<string, Player> Players = new Dictionary<string, Player>();
		int NextPlayerId = 1;
		readonly List<Course> Courses = new List<Course>();
		int NextCourseId = 1;
		HttpListener Listener;
		Thread Worker;

		public Server(int Port)
		{
			this.Port = Port;
			Scripts = new Dictionary<string, Func<Dictionary<string, string>, string>>(StringComparer.Ordinal)
			{
				["CrewGet.php"] = CrewGet,
				["CrewUnfilled.php"] = CrewUnfilled,
				["CrewSearch.php"] = CrewSearch,
				["CrewJoin.php"] = CrewJoin,
				["CrewCreate.php"] = CrewCreate,
				["CrewLeave.php"] = CrewLeave,
				["CrewKick.php"] = CrewKick,
				["CrewMottoP.php"] = CrewMottoP,
				["CrewBoards.php"] = CrewBoards,
				["GetMessages.php"] = GetMessages,
				["SendMessage.php"] = SendMessage,
				["CrewAdvance.php"] = CrewAdvance,
				["TrackReport.php"] = TrackReport,
				["TrackRetrieve.php"] = TrackRetrieve,
				["TrackEvaluate.php"] = TrackEvaluate,
				["RacerReport.php"] = RacerReport,
			};
		}

		public void Start()
		{
			if (Listener != null)
				throw new InvalidOperationException("The game server stand-in is already started.");
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + S(Port) + "/");
			listener.Start();
			Listener = listener;
			Worker = new Thread(() => Serve(listener)) { IsBackground = true, Name = "GameServer:" + S(Port) };
			Worker.Start();
		}

		public void Dispose()
		{
			HttpListener listener = Listener;
			if (listener == null)
				return;
			Listener = null;
			try
			{
				listener.Stop();
				listener.Close();
			}
			catch (ObjectDisposedException)
			{
			}
			Worker.Join(5000);
			Worker = null;
		}

		void Serve(HttpListener listener)
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return; // the listener was stopped
				}
				ThreadPool.QueueUserWorkItem(_ => Handle(context));
			}
		}

		void Handle(HttpListenerContext context)
		{
			try
			{
				string body;
				using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
					body = reader.ReadToEnd();
				Dictionary<string, string> form = ParseForm(body);
				string path = context.Request.Url.AbsolutePath;
				string script = path.Substring(path.LastIndexOf('/') + 1);
				int status = 200;
				string reply;
				lock (Lock)
				{
					Func<Dictionary<string, string>, string> handler;
					if (!Scripts.TryGetValue(script, out handler))
					{
						status = 404;
						reply = "Unknown script";
					}
					else
					{
						try
						{
							if (form.ContainsKey("DeviceID"))
								GetPlayer(form);
							reply = handler(form);
						}
						catch (Exception e)
						{
							status = 500;
							reply = "Error: " + e.Message;
						}
					}
					string device;
					if (!form.TryGetValue("DeviceID", out device))
						device = "-";
					StringBuilder fields = new StringBuilder();
					foreach (KeyValuePair<string, string> field in form)
						if (field.Key != "DeviceID" && field.Key != "scra") fields.Append(" " + field.Key + "=" + field.Value);
					Console.WriteLine(script + " DeviceID=" + device + fields + (status == 200 ? "" : " status=" + S(status)) + " reply=" + reply);
				}
				byte[] bytes = Encoding.UTF8.GetBytes(reply);
				context.Response.StatusCode = status;
				context.Response.ContentType = "text/plain; charset=utf-8";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			catch (Exception)
			{
				try
				{
					context.Response.Abort();
				}
				catch (Exception)
				{
				}
			}
		}

		static Dictionary<string, string> ParseForm(string body)
		{
			Dictionary<string, string> form = new Dictionary<string, string>(StringComparer.Ordinal);
			foreach (string pair in body.Split('&'))
			{
				if (pair.Length == 0)
					continue;
				int equals = pair.IndexOf('=');
				string key = equals < 0 ? pair : pair.Substring(0, equals);
				string value = equals < 0 ? "" : pair.Substring(equals + 1);
				form[WebUtility.UrlDecode(key)] = WebUtility.UrlDecode(value);
			}
			return form;
		}

		// The player of the request's DeviceID, created with the next id on first sight.
		Player GetPlayer(Dictionary<string, string> form)
		{
			string device = Field(form, "DeviceID");
			Player player;
			if (!Players.TryGetValue(device, out player))
			{
				player = new Player { Id = NextPlayerId++, DeviceId = device };
				Players[device] = player;
			}
			return player;
		}

		// Keeps the latest non-empty name a device sent.
		static void Rename(Player player, string name)
		{
			if (!string.IsNullOrEmpty(name))
				player.Name = name;
		}

		static string Field(Dictionary<string, string> form, string key)
		{
			string value;
			return form.TryGetValue(key, out value) ? value : "";
		}

		static int IntField(Dictionary<string, string> form, string key, int fallback)
		{
			int value;
			return int.TryParse(Field(form, key).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : fallback;
		}

		static string S(int value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		// Uri.EscapeDataString leaves '~' alone, but '~' separates list entries; "%7E" unescapes the same way.
		static string Esc(string text)
		{
			return Uri.EscapeDataString(text ?? "").Replace("~", "%7E");
		}

		static string Unesc(string text)
		{
			return Uri.UnescapeDataString(text ?? "");
		}

		string RandomText(string chars, int length)
		{
			char[] result = new char[length];
			for (int i = 0; i < length; i++)
				result[i] = chars[Rng.Next(chars.Length)];
			return new string(result);
		}

		string NewSecret(Player player)
		{
			player.Secret = RandomText(SecretChars, 16);
			return player.Secret;
		}

		// Seconds until the weekly contest ends: the next Monday 00:00 UTC.
		static int SecondsToWeekEnd()
		{
			DateTime now = DateTime.UtcNow;
			int days = ((int)DayOfWeek.Monday - (int)now.DayOfWeek + 7) % 7;
			DateTime end = now.Date.AddDays(days);
			if (end <= now)
				end = end.AddDays(7);
			return (int)(end - now).TotalSeconds;
		}

		// Keeps each name's best time; the list stays sorted by time and holds the best three.
		static void AddRecord(Course course, int time, string name)
		{
			CourseRecord record = course.Records.Find(r => r.Name == name);
			if (record == null)
				course.Records.Add(new CourseRecord { Time = time, Name = name });
			else if (time < record.Time)
				record.Time = time;
			course.Records = course.Records.OrderBy(r => r.Time).Take(Course.MaxRecords).ToList();
		}

		string TrackReport(Dictionary<string, string> form)
		{
			Player player = GetPlayer(form);
			string data = Field(form, "TrackData");
			if (data.Length == 0)
				return "-1";
			string creator = Unesc(Field(form, "PlayerName"));
			Rename(player, creator);
			string code;
			do
				code = RandomText(CodeChars, 8);
			while (Courses.Any(c => c.Code == code));
			Courses.Add(new Course
			{
				Id = NextCourseId++,
				Data = data,
				Name = Unesc(Field(form, "TrackName")),
				Creator = creator,
				Code = code,
			});
			return "1:" + code;
		}

		string TrackRetrieve(Dictionary<string, string> form)
		{
			string code = Field(form, "TrackInviteCode");
			Course course;
			if (code == "0")
				course = Courses.Count == 0 ? null : Courses[Rng.Next(Courses.Count)];
			else
				course = Courses.Find(c => string.Equals(c.Code, code, StringComparison.OrdinalIgnoreCase));
			if (course == null)
				return "-1";
			List<string> fields = new List<string> { "1", S(course.Id), course.Data, Esc(course.Name), Esc(course.Creator), course.Code };
			for (int i = 0; i < Course.MaxRecords; i++)
				fields.Add(i < course.Records.Count ? S(course.Records[i].Time) + "," + Esc(course.Records[i].Name) : "999999999,");
			return string.Join(":", fields);
		}

		string TrackEvaluate(Dictionary<string, string> form)
		{
			int trackId = IntField(form, "TrackID", 0);
			Course course = Courses.Find(c => c.Id == trackId);
			int rating = IntField(form, "Rating", 0);
			if (course == null || rating < 1 || rating > 3)
				return "-1";
			course.Ratings[rating]++;
			return "1";
		}

		string RacerReport(Dictionary<string, string> form)
		{
			Player player = GetPlayer(form);
			Rename(player, Unesc(Field(form, "PlayerName")));
			player.FaceData = Field(form, "FaceData");
			return "1";
		}
	}
}
