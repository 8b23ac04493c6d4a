using UnityEngine;
using Xunit;

[Collection("Game")]
public class PlayTest
{
	/// <summary>
	/// The start marker is at (0, 3) and the end marker at (0, -2).
	/// </summary>
	const string Drop = "-1,0,300,0,100;-2,0,-200,0,100";
	static Game Game { get { return Device.Game; } }

	static void PlayCode(string code)
	{
		Device.Press("MainPlay");
		Device.Type("PlayCodeInput", code);
		Device.Press("PlayCode");
	}

	[Fact]
	public void ACodedCourseIsPlayedToTheFinishAndItsRecordKept()
	{
		string code = Device.Upload(Drop);
		Device.Ready();
		PlayCode(code);
		Device.Until(() => Game.IntroMenu.activeSelf);
		Assert.Equal("Drop", Game.IntroTrackName.text);
		Assert.EndsWith(code, Game.IntroTrackSharecode.text);
		// The course has no record yet.
		Assert.Equal("-", Game.IntroTrackRecordNames[0].text);
		Device.Until(() => Game.GameOverMenu.activeSelf, 20);
		// First place on an empty table pays 3.
		Assert.Equal("1ST PLACE", Game.GameOverResult.text);
		Assert.Equal("3", Game.GameOverPayoutCurrency.text);
		Assert.Equal(3, Saver.GetInt("Currency"));
		Assert.Equal("3", Game.TickerCurrency.text);

		Device.Press("GameOverBack");
		Device.Until(() => Game.MainMenu.activeSelf);
		PlayCode(code);
		Device.Until(() => Game.IntroMenu.activeSelf);
		// The first run put this player at the top of the record table kept by the server.
		Assert.Equal(Menus.PlayerName, Game.IntroTrackRecordNames[0].text);
		Assert.NotEqual(string.Empty, Game.IntroTrackRecordTimes[0].text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ACourseQuitBeforeItsDropLeavesNothingRunningInTheNextLoad()
	{
		string code = Device.Upload(Drop);
		Device.Ready();
		PlayCode(code);
		Device.Until(() => Game.InGameMenu.activeSelf, 20);
		Device.Press("InGamePause");
		Device.Press("PauseQuit");
		PlayCode(code);
		// The reload must reach the drop: neither the intro nor a game over can still be showing
		// at that point.
		Device.Until(() => Game.Dropped || Game.GameOverMenu.activeSelf, 20);
		Assert.False(Game.IntroMenu.activeSelf);
		Assert.False(Game.GameOverMenu.activeSelf);
		Device.Until(() => Game.GameOverMenu.activeSelf, 20);
		// More than 0.9 seconds of match time pass before the end.
		Assert.True(Game.MatchTime > 0.9f);
	}

	[Fact]
	public void AnUnknownCodeLoadsNothingAndAShortOneCannotBePlayed()
	{
		Device.Ready();
		PlayCode("ZZZZ9999");
		Device.Until(() => Menus.PopupMenu.activeSelf);
		// An eight-character code that the server does not know gives a popup and loads no course.
		Assert.Equal(Loc.L("NoCode"), Scene.Menus.PopupText.text);
		Assert.Equal(0, Menus.GameMode);
		Device.Type("PlayCodeInput", "ZZZZ999");
		// With seven characters, the play button refuses the press.
		Assert.NotNull(Scene.Press("PlayCode"));
	}

	[Fact]
	public void ThePlaceIsTheFirstRecordSlotThatIsEmptyOrSlower()
	{
		Device.Ready();
		// 20 beats 30 for place 0, and 35 lands at place 1. 45 takes the empty slot 2, while 60 is
		// slower than all three full slots and only finishes, at place 3.
		float[][] tables = { new[] { 30f, 40f, 0f }, new[] { 30f, 40f, 0f }, new[] { 30f, 40f, 0f }, new[] { 30f, 40f, 50f } };
		float[] times = { 20, 35, 45, 60 };
		string[] results = { "1ST PLACE", "2ND PLACE", "3RD PLACE", "FINISHED" };
		for (int i = 0; i < times.Length; i++)
		{
			Device.Finish(times[i], tables[i], new[] { "A", "B", i < 3 ? "" : "C" });
			Assert.Equal(i, Game.YourPlace);
			Assert.Equal(results[i], Game.GameOverResult.text);
		}
	}

	[Fact]
	public void ThePayoutPaysThePlacesGainedTheStreakTheDifficultyAndTheCharacterBonus()
	{
		Device.Ready();
		Saver.SetInt("Streak", 2);
		Saver.SetInt("YourCharacter", 5);
		Game.DifficultyCounter = 130;
		// This is first place, with this player's old entry at place 2. The four payout pieces add
		// up to 2 + 2 + 3 + 6 = 13 currency, and the weekly reward is 0 here.
		Device.Finish(10, new[] { 20f, 30f, 40f }, new[] { "A", "B", Menus.PlayerName }, false);
		Assert.Equal(3, Saver.GetInt("Streak"));
		Assert.Equal(new[] { "2", "2", "3", "6" }, System.Array.ConvertAll(Game.GameOverPayoutCurrencyPieces, t => t.text));
		Assert.Equal(13, Game.GameOverCurrencyEarned);
		Assert.Equal(4, Game.GameOverCareerEarned);
		Assert.Equal(0, Game.GameOverWeeklyEarned);
		Assert.Equal(13, Saver.GetInt("Currency"));
		Assert.Equal(4, Saver.GetInt("CareerRewards"));
	}

	[Fact]
	public void TheRecordTableTakesTheNewTimeInItsPlace()
	{
		Device.Ready();
		string me = Menus.PlayerName;
		Device.Finish(25, new[] { 20f, 30f, 40f }, new[] { "A", "B", me });
		// Your old entry leaves the table and 25 goes in at place 1, pushing B down: A, you, B
		// with 20, 25, 30.
		Assert.Equal(new[] { "A", me, "B" }, Game.ActiveTrackRecordNames);
		Assert.Equal(new[] { 20f, 25f, 30f }, Game.ActiveTrackRecordTimes);
		Device.Finish(22, new[] { 20f, 30f, 40f }, new[] { "A", me, "B" });
		// 22 beats your own 30 and replaces it, while B keeps 40.
		Assert.Equal(new[] { "A", me, "B" }, Game.ActiveTrackRecordNames);
		Assert.Equal(new[] { 20f, 22f, 40f }, Game.ActiveTrackRecordTimes);
		Device.Finish(15, new[] { 20f, 30f, 40f }, new[] { "A", me, "B" });
		Assert.Equal(new[] { me, "A", "B" }, Game.ActiveTrackRecordNames);
		Assert.Equal(new[] { 15f, 20f, 40f }, Game.ActiveTrackRecordTimes);
		// 35 is slower than your 20, so the table stays as it was.
		Device.Finish(35, new[] { 20f, 30f, 40f }, new[] { me, "A", "B" });
		Assert.Equal(new[] { 20f, 30f, 40f }, Game.ActiveTrackRecordTimes);
	}

	[Fact]
	public void GoingOutOfBoundsRestartsTheCourse()
	{
		string code = Device.Upload("-1,0,0,0,100;-2,500,0,0,100");
		Device.Ready();
		PlayCode(code);
		// The end marker is five units to the side. The course restarts and stays in mode -1.
		Device.Until(() => Game.TrackRestart, 30);
		Assert.Equal(-1, Menus.GameMode);
		Device.Until(() => Game.Dropped);
		// After the restart, the player drops again from near the start.
		Assert.True(Game.Torso.position.y > -20);
	}
}
