/*
 * Drives the course builder through its own buttons and touches. OpenSlot and Place reach the
 * builder and put pieces down, Finger turns world positions into screen points through the game
 * camera, and the asserts read the course string from Saver and the builder's object list. Each
 * test begins with Device.Ready on a fresh data folder. The string keeps positions in hundredths
 * of a world unit, so a piece placed at (2, 3) is saved as 200,300.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class BuildTest
{
	static Game Game { get { return Device.Game; } }

	/// <summary>
	/// Slot 0 is open on a fresh device, while slot 1 must be bought first, as the last test shows.
	/// </summary>
	static void OpenSlot(int slot)
	{
		Device.Press("MainBuild");
		Device.Press("BuildTrack");
		Device.Press("SlotsSlot" + slot);
	}

	// Presses the piece's button; the new piece stands in the middle of the view, held for dragging.
	static void Place(int piece, float x, float y)
	{
		Device.Press("TrackObject");
		Device.Press("TrackObjectHolder(Clone)", piece);
		// The hold starts at the middle of the view, where the new piece stands, and ends at (x,
		// y) before the confirm.
		Finger.Hold(Finger.On(x, y));
		Device.Press("TrackFlashingConfirm");
	}

	[Fact]
	public void ACourseIsBuiltSavedRebuiltAndPlayedToTheFinish()
	{
		Device.Ready();
		OpenSlot(0);
		Place(1, 2, 3);
		Place(2, 2, -2);
		Place(3, 0, 2);
		Finger.Tap(Finger.On(0, 2));
		// The tap at (0, 2) selected piece 3, so the delete leaves it out of the saved string
		// below.
		Device.Press("TrackFlashingDelete");
		Finger.Tap(Finger.On(3, 0));
		Finger.Drag(Finger.On(3, 0), Finger.On(-3, -4.2f));
		// With nothing selected, a drag across empty space pans the view, and the start marker is
		// tapped at its new place.
		Device.Press("TrackFlashingConfirm");
		Device.Touch(TouchPhase.Began, new Vector2(960, 540));
		Device.Touch(TouchPhase.Moved, new Vector2(860, 540));
		Device.Touch(TouchPhase.Ended, new Vector2(860, 540));
		Scene.Run(2);
		// The touches moved 100 pixels to the left, and the camera moved right.
		Assert.True(Game.transform.position.x > 1);
		Finger.Tap(Finger.On(-3, 0));
		Assert.Equal(12, Game.FlashingHolder.layer);
		Device.Press("TrackBack");
		// Markers -1 and -2 come first, then pieces 1 and 2 in placing order, and the deleted
		// piece 3 is gone.
		string saved = "-1,-300,0,0,100;-2,-300,-420,0,100;1,200,300,0,100;2,200,-200,0,100";
		Assert.Equal(saved, Saver.Get("TrackData0"));
		Assert.True(Game.SlotsInfoMenu.activeSelf);

		Device.Press("SlotsInfoEdit");
		// Editing rebuilds the list from the saved string in the same order, so index 3 is piece 2
		// at (2, -2).
		Assert.Equal(new[] { -1, -2, 1, 2 }, Game.BuildTrackCreatedObjects.Select(o => o.Type));
		Assert.True(Finger.Near(new Vector3(2, -2, 0), Game.BuildTrackCreatedObjects[3].Obj.transform.position));
		Device.Press("TrackBack");
		Assert.Equal(saved, Saver.Get("TrackData0"));

		Device.Press("SlotsInfoPlay");
		Assert.Equal(-2, Menus.GameMode);
		Device.Until(() => Saver.GetBoolean("TrackCleared0"));
		Device.Until(() => Menus.GameMode == 0 && Game.SlotsInfoMenu.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheSaveStringOfACourseRebuildsTheSameCourse()
	{
		Device.Ready();
		OpenSlot(0);
		string course = "-1,-500,336,0,100;-2,125,338,0,100;5,125,-200,900,150;17,-30,40,1234,25";
		Game.ExitTrackBuild();
		Game.BuildTrackFromSave(course);
		Assert.True(Finger.Near(new Vector3(-5, 3.36f, 0), Game.TrackStartPos));
		Assert.True(Finger.Near(new Vector3(1.25f, 3.38f, 0), Game.TrackEndPos));
		Game.SaveTrackData();
		Assert.Equal(course, Saver.Get("TrackData0"));
	}

	[Fact]
	public void APieceDroppedOntoAnotherIsRefusedAndAMovedOneGoesBack()
	{
		Device.Ready();
		OpenSlot(0);
		Place(1, 1, 2);
		Device.Press("TrackObject");
		Device.Press("TrackObjectHolder(Clone)", 2);
		Finger.Hold(Finger.On(1.3f, 2.2f));
		// The list holds two markers and the first piece, because the piece held onto (1.3, 2.2)
		// overlaps piece 1 and is not kept.
		Assert.Equal(3, Game.BuildTrackCreatedObjects.Count);
		Assert.Empty(Game.BuildTrackWarningObjects);

		Place(2, -1, -2);
		Finger.Tap(Finger.On(-1, -2));
		// A piece dragged onto piece 1 returns to (-1, -2), while a drag to the free spot (-2, 2)
		// moves it there.
		Finger.Drag(Finger.On(-1, -2), Finger.On(0.8f, 1.6f));
		Assert.True(Finger.Near(new Vector3(-1, -2, 0), Game.BuildTrackCreatedObjects[3].Obj.transform.position));
		Finger.Drag(Finger.On(-1, -2), Finger.On(-2, 2));
		Assert.True(Finger.Near(new Vector2(-2, 2), Game.BuildTrackCreatedObjects[3].Pos));
	}

	[Fact]
	public void ALockedSlotIsBoughtOnlyWithEnoughCurrency()
	{
		Device.Ready();
		Device.Press("MainBuild");
		Device.Press("BuildTrack");
		Device.Press("SlotsSlot1");
		Assert.True(Menus.PopupMenu.activeSelf);
		Assert.False(Saver.GetBoolean("Slot1"));
		// The slot costs more than the fresh device has, so Yes leads to the shop.
		Device.Press("PopupYes");
		Assert.True(Game.ShopMenu.activeSelf);

		Device.Currency(25);
		Device.Press("SlotsSlot1");
		Assert.True(Saver.GetBoolean("Slot1"));
		Assert.Equal(25 - Game.SlotCosts[1], Saver.GetInt("Currency"));
		Device.Press("SlotsSlot1");
		Assert.True(Game.TrackMenu.activeSelf);
	}
}
