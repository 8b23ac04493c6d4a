/*
 * A fresh device starts into the tutorial course: mode -2 with both markers and four pieces,
 * ending in the main menu. A currency saved with Saver.Save shows on the ticker after a restart.
 */
using System.Linq;
using Xunit;

[Collection("Game")]
public class StartTest
{
	[Fact]
	public void FirstLaunchPlaysTheTutorialCourseAndASecondLaunchShowsTheMainMenu()
	{
		Device device = new Device().Start();
		Assert.Equal(-2, Menus.GameMode);
		Assert.Equal(new[] { -1, -2, 50, 58, 54, 32 }, Device.Game.BuildTrackCreatedObjects.Select(o => o.Type));
		Device.Until(() => Device.Game.MainMenu.activeSelf, 30);
		Assert.Equal(0, Menus.GameMode);

		Saver.SetInt("Currency", 120);
		Saver.Save();
		device.Start();
		Assert.True(Device.Game.MainMenu.activeSelf);
		Assert.True(Device.Game.TickerMenu.activeSelf);
		Assert.False(Device.Game.InGameMenu.activeSelf);
		Assert.Equal("120", Device.Game.TickerCurrency.text);
		Assert.Empty(UnityEngine.Host.Errors);
	}
}
