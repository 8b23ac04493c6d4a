using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class ClanTest
{
	static Game Game { get { return Device.Game; } }

	static void OpenClans()
	{
		// The clan, or else the list of open clans (a popup when there is none), comes from the server.
		Device.Press("MainTeam");
		// The reply comes later, so this waits for any of three outcomes: your own clan, a list of
		// clans, or the no-clans popup.
		Device.Until(() => Game.CrewInMenu.activeSelf || Game.UnfilledCrews.Count > 0 || Scene.Menus.PopupText.text.StartsWith("No available clans"));
		if (Menus.PopupMenu.activeSelf) Device.Press("PopupOK");
	}

	static void Create(string name, string tag, bool closed = false)
	{
		OpenClans();
		// Device.Press fails the test when a button is not interactable, so the create tab is
		// pressed only when it can be.
		if (Game.CrewOutTabs[1].interactable) Device.Press("CrewOutTab1");
		Device.Type("CrewCreateName", name);
		Device.Type("CrewCreateTag", tag);
		if (closed) Device.Press("CrewCreatePrivacy");
		Device.Press("CrewCreateButton");
		// This waits for either outcome, so a refused creation, such as a taken tag, can be
		// checked by the caller.
		Device.Until(() => Game.CrewInMenu.activeSelf || Menus.PopupMenu.activeSelf);
	}

	[Fact]
	public void ClansAreCreatedJoinedByCodeTalkedInAndLeft()
	{
		Device leader = Device.Ready();
		Create("Hammer Heads", "hmr", true);
		Assert.True(Game.CrewMineMenu.activeInHierarchy);
		Assert.True(Game.YourCrew.IsPrivate);
		// The tag typed as hmr is shown in capitals.
		Assert.Equal("HMR", Game.CrewMineTag.text);
		Assert.Equal("1/50", Game.CrewMineMembersValue.text);
		string code = Game.CrewMineInviteCodeValue.text;
		Assert.Matches("^[A-Z0-9]{8}$", code);

		// A second device means a new data folder and a new player on the same server.
		Device member = Device.Ready();
		OpenClans();
		Device.Type("CrewJoinSearchInput", code);
		Device.Press("CrewJoinSearchButton");
		Device.Until(() => Game.ViewingSearchResults);
		Assert.Equal("Hammer Heads", Game.JoinCrewNames[0].text);
		Device.Press("PurchaseCenter", 0);
		Device.Until(() => Game.CrewInMenu.activeSelf);
		Assert.Equal("2/50", Game.CrewMineMembersValue.text);
		Device.Press("CrewInTab1");
		Device.Until(() => Game.CrewChatMenu.activeInHierarchy && !Game.CrewLoadingWheel.activeSelf);
		Device.Type("CrewChatInput", "Hello, clan: climb!");
		Device.Press("CrewChatSend");
		Device.Until(() => Game.CrewChatMessages.Count == 1);

		leader.Start();
		OpenClans();
		Device.Press("CrewInTab1");
		Device.Until(() => Game.CrewChatMessages.Count == 1);
		Assert.Equal("Hello, clan: climb!", Game.CrewChatMessages[0]);
		Assert.Contains("Hello, clan: climb!", Game.CrewChatMessageObjects[0].text);

		member.Start();
		OpenClans();
		Device.Press("CrewMineLeave");
		Device.Press("PopupYes");
		Device.Until(() => Game.CrewOutMenu.activeSelf);
		Assert.Equal(0, Saver.GetInt("CrewID"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheLeaderKicksAMemberAndChangesTheMotto()
	{
		Device leader = Device.Ready();
		Create("Kick Club", "KCC");
		string code = Game.CrewMineInviteCodeValue.text;
		Device member = Device.Ready();
		OpenClans();
		Device.Type("CrewJoinSearchInput", code);
		Device.Press("CrewJoinSearchButton");
		Device.Until(() => Game.ViewingSearchResults);
		Device.Press("PurchaseCenter", 0);
		Device.Until(() => Game.CrewInMenu.activeSelf);
		// The member sees the kick button but cannot press it, and Scene.Press reports the
		// refusal.
		Assert.NotNull(Scene.Press("CrewMineKick"));

		leader.Start();
		OpenClans();
		Device.Press("CrewMineKick");
		Device.Press("KickButton1");
		// Kicking the member in row 1 brings the count back to one.
		Device.Until(() => Game.CrewMineMembersValue.text == "1/50");
		Device.Press("CrewMineMotto");
		Device.Type("CrewMottoSubmitBox", "We climb");
		Device.Press("CrewMottoSubmit");
		Device.Until(() => !Game.CrewMottoMenu.activeSelf);
		Assert.EndsWith("- \"We climb\"", Game.CrewMineMessage.text);

		member.Start();
		OpenClans();
		// After the restart, the kicked member has no clan id and lands on the join screen.
		Assert.Equal(0, Saver.GetInt("CrewID"));
		Assert.True(Game.CrewJoinMenu.activeInHierarchy);
		Assert.False(Game.CrewInMenu.activeSelf);
	}

	[Fact]
	public void MembersAreSortedByCareerThenWeeklyAndYouAndTheLeaderFollowThem()
	{
		Device.Ready();
		Game.YourCrew = new Crew();
		string members = "7,Ann,10,200,0^9,Bob,5,300,2^4,Cid,30,200,1";
		Assert.True(Game.ParseYourCrew("3;Clan;0;2;" + members + ";ABCD1234;3;1;TAG;Motto;1;2026-01-05;100;2"));
		// Bob has the highest fourth field (300). Cid and Ann tie at 200, and Cid's 30 in the
		// third field beats Ann's 10. Career sums the fourth fields, 200 + 300 + 200 = 700, and
		// Weekly sums the third, 10 + 5 + 30 = 45.
		Assert.Equal(new[] { "Bob", "Cid", "Ann" }, Game.YourCrew.Members.Select(m => m.Name));
		Assert.Equal(2, Game.YourCrew.IndexYou);
		Assert.Equal(1, Game.YourCrew.IndexAdmin);
		// You are Ann at index 2 and the leader is Cid at index 1, so IsAdmin is false.
		Assert.False(Game.YourCrew.IsAdmin);
		Assert.Equal("Cid", Game.YourCrew.AdminName);
		Assert.Equal(700, Game.YourCrew.Career);
		Assert.Equal(45, Game.YourCrew.Weekly);
		Assert.True(Game.YourCrew.IsPrivate);
		Assert.Equal(200, Saver.GetInt("CareerRewards"));
		// A string cut short after four fields is rejected.
		Assert.False(Game.ParseYourCrew("3;Clan;0;2"));
	}

	[Fact]
	public void AnEmptySlotIsADefaultClanAndAMalformedEntryStopsTheList()
	{
		Device.Ready();
		string clan = "Ann;Clan;12;2;TAG;Motto;5;ABCD1234;0;30,400";
		// Entries are split at '~', and the bare 0 gives a default Crew whose Name is null.
		Assert.True(Game.ParseUnfilled(clan + "~0"));
		Assert.Equal(2, Game.ParsedUnfilledCrew.Count);
		// The clan has twelve members from its third field and a career of 400 from the last pair.
		Assert.Equal(12, Game.ParsedUnfilledCrew[0].Members.Length);
		Assert.Equal(400, Game.ParsedUnfilledCrew[0].Career);
		Assert.Null(Game.ParsedUnfilledCrew[1].Name);
		// A short entry makes the whole parse fail, and only the entries before it stay in the
		// list.
		Assert.False(Game.ParseUnfilled(clan + "~Bob;Short"));
		Assert.Single(Game.ParsedUnfilledCrew);
	}

	[Fact]
	public void ANameNeedsFourCharactersATagThreeAndADuplicateTagOrALostServerIsToldToThePlayer()
	{
		Device.Ready();
		Create("Tag Owners", "DUP");
		Device.Ready();
		OpenClans();
		Device.Press("CrewOutTab1");
		Device.Type("CrewCreateName", "Abc");
		// A three-letter name keeps the tag field closed.
		Assert.False(Game.CrewCreateTag.interactable);
		Device.Type("CrewCreateTag", "dupe");
		// The tag keeps three characters and turns them into capitals.
		Assert.Equal("DUP", Game.CrewCreateTag.text);
		Assert.NotNull(Scene.Press("CrewCreateButton"));
		Device.Type("CrewCreateName", "Abc!d");
		// Characters such as '!' are dropped from the name.
		Assert.Equal("Abcd", Game.CrewCreateName.text);
		Device.Type("CrewCreateTag", "DU");
		// Typing DU first makes DUP a new value, since the field already held DUP.
		Device.Type("CrewCreateTag", "DUP");
		Device.Press("CrewCreateButton");
		Device.Until(() => Menus.PopupMenu.activeSelf);
		// The first device's clan already owns the tag DUP.
		Assert.Equal("Clan tag exists already. Pick a different one.", Scene.Menus.PopupText.text);
		Device.Press("PopupOK");

		string server = Environment.GetEnvironmentVariable("GAME_SERVER");
		Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + ServerFixture.FreePort());
		try
		{
			Device.Press("CrewBack");
			OpenClans();
			Device.Until(() => Menus.PopupMenu.activeSelf);
			Assert.Equal(Loc.L("Error") + ". " + Loc.L("TryLater") + ".", Scene.Menus.PopupText.text);
		}
		finally
		{
			Environment.SetEnvironmentVariable("GAME_SERVER", server);
		}
	}

	[Fact]
	public void TheBoardsEndWithTheClansAboveYoursAndBelowIt()
	{
		Device.Ready();
		List<Crew> crews = new List<Crew>();
		for (int i = 0; i < 6; i++) crews.Add(new Crew { Name = "C" + i, Tag = "T" + i, Weekly = 60 - i });
		crews.Add(new Crew());
		Game.BoardToShow = 0;
		// The list holds six named clans with weekly 60 down to 55, then an empty Crew, and the
		// second argument is 9.
		Game.ShowBoards(crews, 9);
		// Rows 0 to 3 number the top four clans 1 to 4, and row 4 stays hidden.
		Assert.Equal(new[] { "1", "2", "3", "4" }, Game.CrewBoardsNumbers.Take(4).Select(t => t.text));
		Assert.Equal("C3", Game.CrewBoardsNames[3].text);
		Assert.False(Game.CrewBoardsRows[4].activeSelf);
		// Rows 15 and 16 show C4 and C5 as 8 and 9, with C5's weekly at 60 - 5 = 55, and row 17
		// stays hidden.
		Assert.Equal(new[] { "8", "9" }, new[] { Game.CrewBoardsNumbers[15].text, Game.CrewBoardsNumbers[16].text });
		Assert.Equal(new[] { "C4", "C5" }, new[] { Game.CrewBoardsNames[15].text, Game.CrewBoardsNames[16].text });
		Assert.Equal("55", Game.CrewBoardsValues[16].text);
		Assert.False(Game.CrewBoardsRows[17].activeSelf);
	}
}
