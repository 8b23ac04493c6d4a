/*
 * Tests the face pad and the character shop. Stroke sends a chain of touches to cell centres.
 * Drawn takes a snapshot of the 64 cells that Scene.Draw holds, and Face reads the cells last
 * saved under flag_Draw. DrawDone writes the pad into the save, but DrawBack leaves the save as it
 * was.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class DrawTest
{
	static Game Game { get { return Device.Game; } }

	// The pad is 8 by 8 cells of 50 pixels, in the middle of the screen; row 0 is at the bottom.
	static Vector2 Cell(int x, int y)
	{
		// Cell (1, 4) lies at half the width minus 125 and half the height minus 25. Its index in
		// the cell array is x + 8 * y, here 33.
		return new Vector2(Screen.width / 2 - 200 + 50 * x + 25, Screen.height / 2 - 200 + 50 * y + 25);
	}

	static void Stroke(params Vector2[] cells)
	{
		Device.Touch(TouchPhase.Began, cells[0]);
		foreach (Vector2 cell in cells.Skip(1)) Device.Touch(TouchPhase.Moved, cell);
		Device.Touch(TouchPhase.Ended, cells[cells.Length - 1]);
	}

	static int[] Face()
	{
		return Saver.Get("flag_Draw").Split(',').Select(int.Parse).ToArray();
	}

	static int[] Drawn()
	{
		// The copy keeps a later stroke from changing what the test compares.
		return (int[])Scene.Draw.CurDraw().Clone();
	}

	static int Swatch()
	{
		// The first swatch shows the colour in use, and it changes when another colour is picked.
		return NDraw.kColorToInt(Scene.Draw.DrawColors[0].color);
	}

	static void OpenPad()
	{
		// The second opening starts from the build menu, so MainBuild is not pressed again.
		if (Game.MainMenu.activeSelf) Device.Press("MainBuild");
		Device.Press("BuildFace");
		Assert.True(Scene.Draw.DrawMenu.activeSelf);
	}

	[Fact]
	public void StrokesChangeTheSavedFaceAndUndoRestoresTheCells()
	{
		Device.Ready();
		int[] before = Face();
		OpenPad();
		int colour = Swatch();
		Stroke(Cell(1, 4), Cell(6, 4));
		Device.Press("DrawDone");
		int[] after = Face();
		// The stroke from (1, 4) to (6, 4) paints indices 33 to 38, and every other cell keeps its
		// saved value.
		for (int i = 0; i < 64; i++) Assert.Equal(i >= 33 && i <= 38 ? colour : before[i], after[i]);
		Assert.True(Game.BuildMenu.activeSelf);

		OpenPad();
		colour = Swatch();
		Device.Press("DrawColor2");
		Assert.NotEqual(colour, Swatch());
		Stroke(Cell(2, 1), Cell(2, 6));
		// The stroke is undone before Done, so the saved face stays as it was after the first
		// stroke.
		Device.Press("DrawUndo");
		Device.Press("DrawDone");
		Assert.Equal(after, Face());
	}

	// The cells that differ between two drawings.
	static int[] Changed(int[] before, int[] after)
	{
		return Enumerable.Range(0, before.Length).Where(i => before[i] != after[i]).ToArray();
	}

	[Fact]
	public void TheSmallBrushPaintsOneCellAndTheLargeOneFour()
	{
		Device.Ready();
		OpenPad();
		int[] before = Drawn();
		// Cell 27 is (3, 3), and it is set to 0 so the eraser has a painted cell to clear to -1.
		before[27] = 0;
		Scene.Draw.LoadDraw(string.Join(",", before));
		Device.Press("DrawEraser");
		Stroke(Cell(3, 3));
		int[] erased = Drawn();
		Assert.Equal(new[] { 27 }, Changed(before, erased));
		Assert.Equal(-1, erased[27]);

		Device.Press("DrawColor1");
		Device.Press("DrawSizerLarge");
		Scene.Draw.LoadDraw(string.Join(",", Enumerable.Repeat(-1, 64)));
		Stroke(Cell(5, 5));
		// The large brush at (5, 5) paints cell 45 = 5 + 8 * 5 and the cells to its right and
		// above it: 46, 53 and 54.
		Assert.Equal(new[] { 45, 46, 53, 54 }, Changed(Enumerable.Repeat(-1, 64).ToArray(), Drawn()));
		Assert.Equal(Swatch(), Drawn()[45]);
	}

	[Fact]
	public void UndoAndRedoAStrokeThatCrossesItself()
	{
		Device.Ready();
		OpenPad();
		int[] before = Drawn();
		int colour = Swatch();
		Stroke(Cell(1, 2), Cell(5, 2), Cell(5, 4), Cell(3, 4), Cell(3, 0));
		int[] stroked = Drawn();
		// The path crosses itself at (3, 2), index 19. One undo clears the whole stroke and one
		// redo brings it back.
		Assert.Equal(colour, stroked[3 + 8 * 2]);
		Device.Press("DrawUndo");
		Assert.Equal(before, Drawn());
		Device.Press("DrawRedo");
		Assert.Equal(stroked, Drawn());
		string saved = Saver.Get("flag_Draw");
		Device.Press("DrawBack");
		Assert.Equal(before, Drawn());
		// DrawBack returns the pad to its state before the stroke and writes nothing.
		Assert.Equal(saved, Saver.Get("flag_Draw"));
	}

	[Fact]
	public void CharacterPricesAreRoundedToTheNearestTen()
	{
		Device.Ready();
		Assert.Equal(new[] { 0, 10, 40, 80, 140, 220, 320, 440 }, Game.CharacterCosts);
		Assert.Equal(new[] { 0, 0, 0, 0, 1, 0, 0, 5 }, Game.CharacterVideoUnlocks);
	}

	[Fact]
	public void APricedCharacterIsBoughtWithEnoughCurrencyAndAVideoOneWaitsForAVideo()
	{
		Device device = Device.Ready();
		Device.Press("MainUpgrade");
		Device.Press("PopupOK");
		Device.Press("CharacterButton2");
		Device.Press("CharacterUnlock");
		// Character 2 costs 40, and the fresh device has no currency.
		Assert.Equal(Loc.L("NotEnough") + ". " + Loc.L("GetMoreNow"), Scene.Menus.PopupText.text);
		Assert.False(Game.CharacterOwned(2));
		Device.Press("PopupNo");

		Device.Currency(50);
		Device.Press("CharacterUnlock");
		Assert.True(Game.CharacterOwned(2));
		// 50 - 40 = 10 is left.
		Assert.Equal(10, Saver.GetInt("Currency"));
		Device.Press("CharacterButton4");
		// Character 4 needs a video, so its unlock button stays closed.
		Assert.False(Game.CharacterUnlockButton.interactable);
		Assert.NotNull(Scene.Press("CharacterUnlock"));

		device.Start();
		Assert.Equal(2, Saver.GetInt("YourCharacter"));
		Assert.True(Game.CharacterOwned(2));
	}
}
