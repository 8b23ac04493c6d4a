// Stand-in for the game's server: clans ("crews"), their boards and their chat.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GameServer
{
	public class Member
	{
		public Player Player;
		public int Weekly;
		public int Career;
	}

	public class ChatMessage
	{
		public int Number;
		public string Name;
		public string Text;
	}

	public class Clan
	{
		public const int MaxMembers = 50;
		public int Id;
		public string Name;
		public string Tag;
		public string Motto;
		public int Icon;
		public bool Private;
		public int League;
		public string Founded;
		public string InviteCode;
		public Player Leader;
		public List<Member> Members = new List<Member>();
		public List<ChatMessage> Messages = new List<ChatMessage>();

		public int Weekly { get { return Members.Sum(m => m.Weekly); } }
		public int Career { get { return Members.Sum(m => m.Career); } }
		public bool Full { get { return Members.Count >= MaxMembers; } }

		public Member Find(Player player)
		{
			return Members.Find(m => m.Player == player);
		}

		public int IndexOf(Player player)
		{
			return Members.FindIndex(m => m.Player == player);
		}
	}

	public partial class Server
	{
		readonly List<Clan> Clans = new List<Clan>();
		int NextClanId = 1;

		Clan ClanOf(Player player)
		{
			return Clans.Find(c => c.Find(player) != null);
		}

		Clan ClanById(Dictionary<string, string> form)
		{
			int id = IntField(form, "CrewID", 0);
			return Clans.Find(c => c.Id == id);
		}

		// The 14-field clan record, from the viewpoint of the given player.
		static string ClanRecord(Clan clan, Player viewer)
		{
			IEnumerable<string> members = clan.Members.Select(m =>
				S(m.Player.Id) + "," + Esc(m.Player.Name) + "," + S(m.Weekly) + "," + S(m.Career) + ",1");
			return string.Join(";", new string[]
			{
				S(clan.Id), Esc(clan.Name), S(clan.IndexOf(viewer)), S(clan.IndexOf(clan.Leader)),
				string.Join("^", members), clan.InviteCode, S(clan.Members.Count), S(clan.Icon),
				Esc(clan.Tag), Esc(clan.Motto), clan.Private ? "1" : "0", clan.Founded,
				S(SecondsToWeekEnd()), S(clan.League),
			});
		}

		// The 10-field list entry of a clan.
		static string ListEntry(Clan clan)
		{
			return string.Join(";", new string[]
			{
				Esc(clan.Leader.Name), Esc(clan.Name), S(clan.Members.Count), S(clan.Icon), Esc(clan.Tag),
				Esc(clan.Motto), S(clan.Id), clan.InviteCode, clan.Private ? "1" : "0",
				S(clan.Weekly) + "," + S(clan.Career),
			});
		}

		string CrewGet(Dictionary<string, string> form)
		{
			Player player = GetPlayer(form);
			Clan clan = ClanById(form);
			if (clan == null || clan.Find(player) == null)
				return "0";
			return ClanRecord(clan, player);
		}

		string CrewUnfilled(Dictionary<string, string> form)
		{
			int num = IntField(form, "Num", 6);
			IEnumerable<Clan> open = Clans.Where(c => !c.Private && !c.Full).Take(Math.Max(num, 0));
			return string.Join("~", open.Select(ListEntry));
		}

		string CrewSearch(Dictionary<string, string> form)
		{
			string code = Field(form, "InviteCode");
			Clan clan = Clans.Find(c => string.Equals(c.InviteCode, code, StringComparison.OrdinalIgnoreCase));
			return clan == null ? "0" : ListEntry(clan);
		}

		// The player name of CrewJoin and CrewCreate comes reversed and escaped once.
		static string ReversedName(Dictionary<string, string> form)
		{
			char[] name = Unesc(Field(form, "Name")).ToCharArray();
			Array.Reverse(name);
			return new string(name);
		}

		string CrewJoin(Dictionary<string, string> form)
		{
			Player player = GetPlayer(form);
			Rename(player, ReversedName(form));
			if (ClanOf(player) != null)
				return "-1";
			Clan clan = ClanById(form);
			if (clan == null)
				return "-3";
			if (clan.Full)
				return "-4";
			int league = IntField(form, "League", 0);
			if (league > clan.League)
				return "-2";
			if (clan.League > league)
				return "-5";
			clan.Members.Add(new Member { Player = player });
			return ClanRecord(clan, player);
		}

		string CrewCreate(Dictionary<string, string> form)
		{
			Player player = GetPlayer(form);
			Rename(player, ReversedName(form));
			if (ClanOf(player) != null)
				return "-1";
			string name = Field(form, "CrewName");
			string tag = Field(form, "CrewTag");
			if (Clans.Any(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase)))
				return "-2";
			if (Clans.Any(c => string.Equals(c.Tag, tag, StringComparison.OrdinalIgnoreCase)))
				return "-3";
			string code;
			do
				code = RandomText(CodeChars, 8);
			while (Clans.Any(c => c.InviteCode == code));
			Clan clan = new Clan
			{
				Id = NextClanId++,
				Name = name,
				Tag = tag,
				Motto = Field(form, "CrewMotto"),
				Icon = IntField(form, "CrewIcon", 0),
				Private = Field(form, "CrewPublic") == "0",
				League = IntField(form, "League", 0),
				Founded = DateTime.UtcNow.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
				InviteCode = code,
				Leader = player,
			};
			clan.Members.Add(new Member { Player = player });
			Clans.Add(clan);
			return ClanRecord(clan, player);
		}

		string CrewLeave(Dictionary<string, string> form)
		{
			Player player = GetPlayer(form);
			Clan clan = ClanOf(player);
			if (clan == null)
				return "0";
			clan.Members.Remove(clan.Find(player));
			if (clan.Members.Count == 0)
				Clans.Remove(clan);
			else if (clan.Leader == player)
				clan.Leader = clan.Members[0].Player;
			return "1";
		}

		string CrewKick(Dictionary<string, string> form)
		{
			Player player = GetPlayer(form);
			Clan clan = ClanById(form);
			if (clan == null || clan.Leader != player)
				return "-1";
			int kick = IntField(form, "KickNum", 0);
			Member member = clan.Members.Find(m => m.Player.Id == kick);
			if (member == null || member.Player == clan.Leader)
				return "-2";
			clan.Members.Remove(member);
			return ClanRecord(clan, player);
		}

		string CrewMottoP(Dictionary<string, string> form)
		{
			Player player = GetPlayer(form);
			Clan clan = ClanById(form);
			if (clan == null || clan.Leader != player)
				return "-1";
			if (form.ContainsKey("CrewPrivacy"))
				clan.Private = Field(form, "CrewPrivacy") == "1";
			if (form.ContainsKey("CrewMotto"))
				clan.Motto = Unesc(Field(form, "CrewMotto"));
			return "1";
		}

		string CrewBoards(Dictionary<string, string> form)
		{
			Player player = GetPlayer(form);
			bool career = Field(form, "IsCareer") == "1";
			List<Clan> order = Clans.OrderByDescending(c => career ? c.Career : c.Weekly).ThenBy(c => c.Id).ToList();
			string top = string.Join("~", order.Take(Math.Max(IntField(form, "Num", 10), 0)).Select(ListEntry));
			Clan mine = ClanOf(player);
			int index = mine == null ? -1 : order.IndexOf(mine);
			string around = "0~0~0";
			if (index >= 0)
				around = ListEntry(mine) + "~" + (index > 0 ? ListEntry(order[index - 1]) : "0") + "~"
					+ (index + 1 < order.Count ? ListEntry(order[index + 1]) : "0");
			return string.Join("`", top, around, S(index + 1), S(order.Count), S(SecondsToWeekEnd()));
		}

		// "1:<newest>:<messages after lastMid>:<new secret>".
		string MessagesReply(Clan clan, Player player, int lastMid)
		{
			IEnumerable<string> messages = clan.Messages.Where(m => m.Number > lastMid).Select(m => Esc(m.Name) + "," + Esc(m.Text));
			int newest = clan.Messages.Count > 0 ? clan.Messages[clan.Messages.Count - 1].Number : lastMid;
			return "1:" + S(newest) + ":" + string.Join(";", messages) + ":" + NewSecret(player);
		}

		string GetMessages(Dictionary<string, string> form)
		{
			Player player = GetPlayer(form);
			Clan clan = ClanById(form);
			if (clan == null || clan.Find(player) == null)
				return "-1:" + NewSecret(player);
			return MessagesReply(clan, player, IntField(form, "LastMID", 0));
		}

		string SendMessage(Dictionary<string, string> form)
		{
			Player player = GetPlayer(form);
			Clan clan = ClanById(form);
			if (clan == null || clan.Find(player) == null || player.Secret == null || Field(form, "Secret") != player.Secret)
				return "-1:" + NewSecret(player);
			string name = Unesc(Field(form, "PlayerName"));
			Rename(player, name);
			clan.Messages.Add(new ChatMessage { Number = clan.Messages.Count + 1, Name = name, Text = Unesc(Field(form, "Message")) });
			return MessagesReply(clan, player, IntField(form, "LastMID", 0));
		}

		string CrewAdvance(Dictionary<string, string> form)
		{
			Player player = GetPlayer(form);
			string name = Unesc(Field(form, "PlayerName"));
			Rename(player, name);
			Clan clan = ClanOf(player);
			if (clan != null)
			{
				Member member = clan.Find(player);
				member.Weekly += IntField(form, "Progress", 0);
				member.Career += IntField(form, "Progress2", 0);
			}
			int trackId = IntField(form, "TrackID", 0);
			Course course = Courses.Find(c => c.Id == trackId);
			int time = IntField(form, "Time", 0);
			if (course != null && time > 0)
				AddRecord(course, time, name);
			return "1";
		}
	}
}
