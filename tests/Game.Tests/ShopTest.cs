/*
 * Tests the shop and the settings. Store.Pays decides whether an in-app purchase is paid, rewards
 * land in Saver's Currency and on the ticker, and device.Start checks what a restart keeps.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[Collection("Game")]
public class ShopTest
{
	static Game Game { get { return Device.Game; } }

	[Fact]
	public void APurchaseGrantsItsAmountOnlyWhenItIsPaid()
	{
		Device.Ready();
		Device.Press("MainShop");
		Assert.Equal("+1500", Game.ShopIAP1Value.text);
		Assert.Equal(Store.Price("diamonds1"), Game.ShopPrice1.text);
		Device.Press("ShopIAP1");
		Assert.True(Menus.PopupMenu.activeSelf);
		// Unpaid, the purchase only shows a popup.
		Assert.Equal(0, Saver.GetInt("Currency"));
		Device.Press("PopupOK");
		Store.Pays = true;
		try
		{
			Device.Press("ShopIAP1");
			Device.Press("ShopDoubler");
		}
		finally
		{
			// This is reset even when the test fails, so later tests see an unpaid store.
			Store.Pays = false;
		}
		Assert.Equal(1500, Saver.GetInt("Currency"));
		Assert.Equal("1500", Game.TickerCurrency.text);
		Assert.True(Saver.GetBoolean("Doubler"));
		Assert.False(Game.ShopDoubler.interactable);
	}

	[Fact]
	public void TheDoublerDoublesTheCurrencyOfACourse()
	{
		Device.Ready();
		Saver.Set("Doubler", true);
		Device.Finish(10, new[] { 20f, 0f, 0f }, new[] { "A", "", "" });
		// The single payout piece of 3 is doubled to 6.
		Assert.Equal("3", Game.GameOverPayoutCurrencyPieces[0].text);
		Assert.Equal(6, Game.GameOverCurrencyEarned);
		Assert.Equal(6, Saver.GetInt("Currency"));
	}

	[Fact]
	public void TheSocialRewardsArePaidOnce()
	{
		Device device = Device.Ready();
		Device.Press("MainShop");
		Device.Press("ShopFacebook");
		// A second press is refused. Each of the two rewards pays 20 once, and the second one
		// opens the next row.
		Assert.NotNull(Scene.Press("ShopFacebook"));
		Assert.Equal(20, Saver.GetInt("Currency"));
		Assert.False(Game.StoreRowTwitter.activeSelf);
		Device.Press("StoreRowFacebook");
		Assert.NotNull(Scene.Press("StoreRowFacebook"));
		Assert.True(Game.StoreRowTwitter.activeSelf);
		Assert.Equal(40, Saver.GetInt("Currency"));

		device.Start();
		Device.Press("MainShop");
		Assert.NotNull(Scene.Press("ShopFacebook"));
		Assert.NotNull(Scene.Press("StoreRowFacebook"));
		Assert.True(Game.StoreRowTwitter.activeSelf);
		// Called directly after the restart, it still pays nothing, and the 40 stays.
		Game.StartCoroutine(Game.StoreFacebookPressed());
		Assert.Equal(40, Saver.GetInt("Currency"));
	}

	[Fact]
	public void TheHandAndTheMusicAreKeptAfterARestart()
	{
		Device device = Device.Ready();
		Device.Press("MainSettings");
		Device.Press("SettingsLeftHanded");
		Device.Press("SettingsMusic");
		Assert.True(Game.SettingsMusicMuted.activeSelf);
		Assert.False(Game.MusicSource.isPlaying);
		device.Start();
		Device.Press("MainSettings");
		Assert.Equal("LEFT HANDED", Game.SettingsLeftHanded.text);
		// The music stays muted after the restart.
		Assert.True(Menus.MuteMusic);
		Device.Press("SettingsLeftHanded");
		Assert.Equal("RIGHT HANDED", Game.SettingsLeftHanded.text);
	}
}
