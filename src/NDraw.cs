/*
 * Runs an in-game pixel editor on a Unity UI. Touches are mapped onto a grid of kPixelsWidth by
 * kPixelsHeight cells, each holding a palette index or -1 for transparent, and are painted into a
 * point-filtered texture shown as a sprite. Initialize must run first: it builds a ColorGridSize
 * square of color buttons whose colors become the shared static palette kColors, sizes the grid
 * lines and allocates the pixel array. ShowDraw then resets the undo history and picks starting
 * swatches, while TakeTouches groups each stroke into one DrawAction for Undo and Redo. Drawings
 * travel as comma-separated index strings that can be rebuilt as a texture, a sprite or a box
 * mesh.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class NDraw : MonoBehaviour {

	/// <summary>
	/// Grid dimensions are shared by every instance and set by Initialize. Every pixel array here
	/// holds kPixelsWidth*kPixelsHeight entries, row-major, with row 0 at the texture's bottom.
	/// </summary>
	[System.NonSerialized]
	public static int kPixelsWidth;
	[System.NonSerialized]
	public static int kPixelsHeight;
	/// <summary>
	/// The palette is shared across instances and filled once by ColorLoad from the color buttons.
	/// A pixel value indexes into it, laid out as row*ColorGridSize+column of the button grid.
	/// </summary>
	[System.NonSerialized]
	public static Color[] kColors = null;

	//	****************************
	//	PUBLIC VARIABLES OF INTEREST
	//	****************************

	public Canvas UICanvas;
	public GameObject DrawMenu;
	public RectTransform DrawSpacePanel;
	public Image DrawSpace;
	public Image[] DrawColors;
	public Button DrawUndo;
	public Button DrawRedo;
	public GameObject DrawSizerSmallHighlight;
	public GameObject DrawSizerLargeHighlight;
	public Image DrawPreviewDraw;
	public Material DrawPreviewMaterial;
	public GameObject DrawPreview3D;
	public GameObject ColorMenu;
	public GameObject ColorHolder;
	public GameObject GridHorizontal;
	public GameObject GridVertical;
	public GameObject DrawColorPickerButton;
	public Toggle OffsetToggle;

	//	***************************
	//	PRIVATE VARIABLES OF INTEREST
	//	***************************

	Menus Menu;

	/// <summary>
	/// Holds the palette index per pixel, or -1 for transparent. ColorLoad allocates it once and
	/// DrawSetPixel changes it in place.
	/// </summary>
	int[] curDraw;
	/// <summary>
	/// Mirrors curDraw. DrawSetPixel writes into it, but only UpdatedDrawing uploads it with Apply.
	/// </summary>
	Texture2D curTex;
	/// <summary>
	/// 0 paints single cells and 1 paints a 2x2 block in DrawAt.
	/// </summary>
	int curSize;
	Stack<DrawAction> undoStack;
	Stack<DrawAction> redoStack;
	/// <summary>
	/// Per-stroke record: allDrawColors[0] is the stroke's color, and allDrawColors[k+1] is the
	/// color allDrawSpots[k] had before being painted, which is the layout Undo and Redo index
	/// into.
	/// </summary>
	List<int> allDrawSpots = new List<int>();
	List<int> allDrawColors = new List<int>();
	DrawCallbacksCompleted curDrawCallback;
	int curActionColor;
	/// <summary>
	/// Set to -1 by ColorPickerShow, so the next pick goes to curColorCallback instead of the
	/// swatch row.
	/// </summary>
	int curColorChooser;
	ColorCallbacksCompleted curColorCallback;

	// Draw Menu:
	public GameObject DrawEraserHighlight;
	public GameObject DrawColor0Highlight;
	public GameObject DrawBack;
	/// <summary>
	/// DrawStrToMesh skips cells by comparing against this, so any palette color equal to it
	/// produces no box.
	/// </summary>
	public Color TransparentColor = new Color(0,0,0,0);

	Mesh PreviewMesh;
	/// <summary>
	/// Side of the color button grid. Initialize adds ColorGridSize squared minus one copies of the
	/// first button.
	/// </summary>
	public int ColorGridSize = 12;

	//	* * * * * * * * * * *
	//	PUBLIC FUNCTIONS
	//	* * * * * * * * * * *

	virtual public void TakeTouches (CustomTouch[] touches) {
		// Input is ignored unless the draw menu is open and the color menu is closed.
		if (!DrawMenu.activeSelf || ColorMenu.activeSelf) return;

		Vector2 curPos = new Vector2();
		foreach (CustomTouch t in touches) {
			curPos = t.position;
			if (t.phase == TouchPhase.Began) {
				// A new stroke starts here. The color in slot 0 becomes the action color, or -1
				// while the eraser highlight is on, and it is stored first in allDrawColors.
				// kColorToInt falls back to index 0 if the swatch color is not in the palette.
				allDrawSpots.Clear();
				allDrawColors.Clear();

				Vector2 spot;

				Color color = DrawColors[0].color;
				curActionColor = kColorToInt(color);
				if (DrawEraserHighlight.activeSelf) curActionColor = -1;
				allDrawColors.Add(curActionColor);
				// Converts the screen point into DrawSpace's local space, the coordinates that
				// DrawAt bounds-checks and maps to cells.
				RectTransformUtility.ScreenPointToLocalPointInRectangle(DrawSpace.rectTransform, curPos, UICanvas.worldCamera, out spot);

				DrawAt(spot, curActionColor, allDrawSpots, allDrawColors);
			}
			else if (t.phase == TouchPhase.Moved) {
				Vector2 spot;

				RectTransformUtility.ScreenPointToLocalPointInRectangle(DrawSpace.rectTransform, curPos, UICanvas.worldCamera, out spot);
				DrawAt(spot, curActionColor, allDrawSpots, allDrawColors);
			}
			else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
				// A stroke that never landed on the canvas pushes nothing. Otherwise the whole
				// stroke becomes one undo step and any redo history is dropped.
				if (allDrawSpots.Count <= 0) return;
				undoStack.Push(new DrawAction(allDrawSpots.ToArray(), allDrawColors.ToArray()));
				redoStack.Clear();
				DrawUndo.interactable = true;
				DrawRedo.interactable = false;
				// Resets the sentinel so the next stroke does not draw a line from where this one
				// ended.
				lastTouchPos.x = -11339911;
			}
		}
	}

	virtual public string CurDrawString () {
		return DrawToStr(curDraw);
	}
	virtual public int[] CurDraw () {
		return curDraw;
	}
	virtual public Sprite CurSprite () {
		return DrawSpace.sprite;
	}
	virtual public Texture2D CurTex () {
		return curTex;
	}
	virtual public void ColorPickerShow (ColorCallbacksCompleted callback) {
		curColorChooser = -1;
		curColorCallback = callback;
		ColorMenu.SetActive(true);
	}

	/// <summary>
	/// Parses a comma-separated drawing into pixels in place and returns the same array. Entries
	/// missing past the end of the string, or empty, get a random palette index. Present entries go
	/// through int.Parse with no range check, so -1 stays transparent and non-numeric text throws.
	/// Example with 4 pixels and "3,,5": the result is 3, random, 5, random.
	/// </summary>
	public static int[] ADrawLoad(int[] pixels, string str) {
		string[] vals = str.Split(","[0]);
		for (int i=0; i<pixels.Length; i++)
			if (i >= vals.Length || string.IsNullOrEmpty(vals[i]) || vals[i] == string.Empty)
				pixels[i] = Random.Range(0, kColors.Length);
			else
				pixels[i] = int.Parse(vals[i]);
		return pixels;
	}

	/// <summary>
	/// Builds one colored box per non-transparent pixel on the XZ plane, with pixel rows running
	/// along +Z. The grid is centred on the origin and scaled so the drawing is one unit wide, and
	/// each box is also one pixel tall.
	/// </summary>
	virtual public Mesh DrawStrToMesh (string drawStr) {
		Mesh m = new Mesh();

		float w = 1f; // width of the part of the mesh
		float h = 1f; // height of the part of the mesh
		float l = 1f; // length of the part of the mesh

		List<Vector3> allVerts = new List<Vector3>();
		List<Vector3> allNormals = new List<Vector3>();
		List<int> allTris = new List<int>();
		List<Color> allColors = new List<Color>();

		int[] pixels = new int[kPixelsWidth*kPixelsHeight];

		ADrawLoad(pixels, drawStr);

		Color[] pixelsC = new Color[pixels.Length];
		for (int o=0; o<pixels.Length; o++)
			if (pixels[o] == -1)
				pixelsC[o] = TransparentColor;
			else
				pixelsC[o] = kColors[pixels[o]];

		// Cell size in mesh units. Depth uses the same unit, so a non-square grid keeps its
		// proportions instead of being stretched to one unit deep.
		float unit = 1.0f/kPixelsWidth;

		int place = 0;
		for (int j=0; j<kPixelsHeight; j++) {
			for (int i=0; i<kPixelsWidth; i++) {
				if (pixelsC[i+(j*kPixelsWidth)] == TransparentColor) continue;

				// The box centre for column i is (i - kPixelsWidth/2 + 0.5)*unit with integer
				// division. For a 16-wide grid, column 0 sits at -7.5/16 and column 15 at 7.5/16.
				Vector3 v0 = new Vector3(-w*0.5f + i - kPixelsWidth/2 + 0.5f, -h*0.5f, l*0.5f + j - kPixelsHeight/2 + 0.5f) * unit;
				Vector3 v1 = new Vector3(w*0.5f + i - kPixelsWidth/2 + 0.5f, -h*0.5f, l*0.5f + j - kPixelsHeight/2 + 0.5f) * unit;
				Vector3 v2 = new Vector3(w*0.5f + i - kPixelsWidth/2 + 0.5f, -h*0.5f, -l*0.5f + j - kPixelsHeight/2 + 0.5f) * unit;
				Vector3 v3 = new Vector3(-w*0.5f + i - kPixelsWidth/2 + 0.5f, -h*0.5f, -l*0.5f + j - kPixelsHeight/2 + 0.5f) * unit;
				
				Vector3 v4 = new Vector3(-w*0.5f + i - kPixelsWidth/2 + 0.5f, h*0.5f, l*0.5f + j - kPixelsHeight/2 + 0.5f) * unit;
				Vector3 v5 = new Vector3(w*0.5f + i - kPixelsWidth/2 + 0.5f, h*0.5f, l*0.5f + j - kPixelsHeight/2 + 0.5f) * unit;
				Vector3 v6 = new Vector3(w*0.5f + i - kPixelsWidth/2 + 0.5f, h*0.5f, -l*0.5f + j - kPixelsHeight/2 + 0.5f) * unit;
				Vector3 v7 = new Vector3(-w*0.5f + i - kPixelsWidth/2 + 0.5f, h*0.5f, -l*0.5f + j - kPixelsHeight/2 + 0.5f) * unit;
				
				// Each face gets its own four vertices so it can carry a flat normal. That makes
				// 24 per box, matched face by face with norm below.
				Vector3[] verts = new Vector3[] {
					v0, v1, v2, v3, 
					v7, v4, v0, v3, 
					v4, v5, v1, v0, 
					v6, v7, v3, v2, 
					v5, v6, v2, v1, 
					v7, v6, v5, v4
				};
				
				for (int v=0; v<verts.Length; v++)
					allVerts.Add(verts[v]);

				for (int v=0; v<verts.Length; v++)
					allColors.Add(pixelsC[i+(j*kPixelsWidth)]);

				Vector3 up = Vector3.up;
				Vector3 down = Vector3.down;
				Vector3 front = Vector3.forward;
				Vector3 back = Vector3.back;
				Vector3 left = Vector3.left;
				Vector3 right = Vector3.right;
				
				Vector3[] norm = new Vector3[] {
					down, down, down, down, 
					left, left, left, left, 
					front, front, front, front, 
					back, back, back, back, 
					right, right, right, right, 
					up, up, up, up
				};
				
				for (int v=0; v<norm.Length; v++)
					allNormals.Add(norm[v]);

				int[] tris = new int[] {
					3, 1, 0, 
					3, 2, 1,			// Bottom
					7, 5, 4,
					7, 6, 5,			// Left
					11, 9, 8,
					11, 10, 9,		// Front
					15, 13, 12,
					15, 14, 13, 	// Back
					19, 17, 16,
					19, 18, 17, 	// Right
					23, 21, 20, 
					23, 22, 21, 	// Top
				};

				// Face indices are local to one box, so they are shifted by 24 for each box
				// already emitted. place counts only drawn boxes, not skipped cells.
				for (int t=0; t<tris.Length; t++)
					allTris.Add(tris[t] + place*24);

				place++;
			}
		}

		m.vertices = allVerts.ToArray();
		m.normals = allNormals.ToArray();
		m.triangles = allTris.ToArray();
		m.colors = allColors.ToArray();
		m.RecalculateBounds();

		return m;
	}

	/// <summary>
	/// Uses the same decoding as DrawStrToMesh but writes into a new point-filtered texture. The
	/// caller owns it, and nothing here destroys it.
	/// </summary>
	virtual public Texture2D DrawStrToTexture(string drawStr) {
		int[] pixels = new int[kPixelsWidth*kPixelsHeight];

		ADrawLoad(pixels, drawStr);

		Texture2D t = new Texture2D(kPixelsWidth, kPixelsHeight, TextureFormat.ARGB32, false);
		t.filterMode = FilterMode.Point;
		t.wrapMode = TextureWrapMode.Clamp;

		Color[] pixelsC = new Color[pixels.Length];
		for (int o=0; o<pixels.Length; o++)
			if (pixels[o] == -1)
				pixelsC[o] = TransparentColor;
			else
				pixelsC[o] = kColors[pixels[o]];

		t.SetPixels(pixelsC);
		t.Apply();

		return t;
	}

	virtual public Sprite DrawStrToSprite(string drawStr) {
		// Pixels-per-unit equals the width, so the sprite is one world unit wide.
		return Sprite.Create(DrawStrToTexture(drawStr), new Rect(0,0,kPixelsWidth,kPixelsHeight), new Vector2(0.5f, 0.5f), kPixelsWidth);
	}

	/// <summary>
	/// Inverse of ADrawLoad: for example, {2,-1,0} gives "2,-1,0".
	/// </summary>
	public static string DrawToStr(int[] pixels) {
		string str = string.Empty;
		for (int p=0; p<pixels.Length; p++) {
			if (str.Length != 0) str += ",";
			str += pixels[p];
		}
		return str;
	}

	/// <summary>
	/// Linear search with exact Color equality. A color not in the palette returns 0, the same as
	/// the first entry.
	/// </summary>
	public static int kColorToInt(Color compCol) {
		int place=0;
		foreach (Color col in kColors) {
			if (compCol == col)
				return place;
			place++;
		}
		return 0;
	}

	//	****************************
	//	CONTROLLER/MENU FUNCTIONS
	//	****************************

	virtual public void ButtonWasPressed (string name) {
		// Cancel undoes every action of this session, so curDraw and the texture return to what
		// was loaded. It then notifies via SendMessage without saving.
		if (name == "DrawBack") {
			for (int i=undoStack.Count; i>0; i--)
				Undo ();

			gameObject.SendMessage("DrawClosedNoSave", SendMessageOptions.DontRequireReceiver);
			DrawMenu.SetActive(false);

		} else if (name == "DrawDone") {
			// Keeps the edits in curDraw and curTex and invokes the callback if one was given.
			if (curDrawCallback != null) curDrawCallback();
			DrawMenu.SetActive(false);

		} else if (name == "DrawColorPicker") {
			ColorMenu.SetActive(true);
			DrawMenu.SetActive(false);

		} else if (Menu.Begins("DrawColor") && name != "DrawColorPicker") {
			HitDrawColor(Menu.Trim());


		} else if (name == "DrawSizerSmall") {
			SetSize(0);
		} else if (name == "DrawSizerLarge") {
			SetSize(1);

		} else if (name == "DrawUndo") {
			Undo ();
		} else if (name == "DrawRedo") {
			Redo ();

		} else if (name == "ColorPickerMenu") {
			// ColorPickerHide sends ColorPickerClosedNoSave before the draw menu returns.
			ColorPickerHide();
			DrawMenu.SetActive(true);

		} else if (name == "DrawEraser") {
			// The eraser only swaps highlights. TakeTouches reads DrawEraserHighlight when a
			// stroke begins.
			DrawEraserHighlight.SetActive(true);
			DrawColor0Highlight.SetActive(false);

		}
	}

	virtual public void Initialize(Vector2 PixelsPerSide) {
		// Must be called before ShowDraw or LoadDraw. It sets the static grid size, builds the
		// color buttons and, through ColorLoad, allocates curDraw and the palette.
		Menu = (Menus)gameObject.GetComponent(typeof(Menus));

		kPixelsWidth = (int)PixelsPerSide.x;
		kPixelsHeight = (int)PixelsPerSide.y;

		// Prepare Color Menu Buttons (do this BEFORE colormenu call)
		GameObject[] cMenus = new GameObject[ColorGridSize*ColorGridSize];
		(ColorHolder.GetComponent(typeof(GridLayoutGroup)) as GridLayoutGroup).constraintCount = ColorGridSize;

		// Button j sits at column j%ColorGridSize and row j/ColorGridSize. Child 0 is both the
		// first button and the template for the rest. Each button passes j to ColorPickerPick, so
		// j is its palette index.
		cMenus[0] = ColorHolder.transform.GetChild(0).gameObject;
		for (int j=0; j<cMenus.Length; j++) {
			int i = (j)%ColorGridSize;
			int row = (int)Mathf.Floor((1f*j)/ColorGridSize);
			
			// First one is the template for the rest...
			if (j != 0) {
				cMenus[j] = Instantiate(cMenus[0]);
				cMenus[j].transform.SetParent(ColorHolder.transform);
				cMenus[j].transform.localPosition = Vector3.zero;
				cMenus[j].transform.localScale = Vector3.one;
			}
			
			cMenus[j].name = "ColorPicker"+j;
			Menus.AddButtonListener((cMenus[j].GetComponent(typeof(Button)) as Button), ColorPickerPick, j);
			
			// Hue steps with the row. Across a row, the HSVToRGB argument after hue rises from
			// 0.15 to 1 at the middle column and falls back, while the third argument stays 1
			// until the middle and then drops. With ColorGridSize 12, column 6 gets 1 and 1, the
			// brightest and fullest entry in each row, which ShowDraw relies on.
			float grd = (row-1)*1f/(ColorGridSize-1);
			float lum;
			if (i < (int)Mathf.Floor(ColorGridSize/2)) {
				lum = Mathf.Lerp(0.15f,1f,i*2f/ColorGridSize);
			} else {
				lum = Mathf.Lerp(1f,0.15f,i*2f/ColorGridSize-1);
			}
			float sat = Mathf.Clamp(Mathf.Lerp(2,0,(i)*1f/ColorGridSize),0,1);
			
			// Black and White
			if (row == 0) {
				lum = 0;
				sat = 1f-(i)*1f/ColorGridSize;
			}
			
			(cMenus[j].GetComponent(typeof(Image)) as Image).color = Color.HSVToRGB(grd, lum, sat);
		}


		// Prepare the grid, starting with one element, then adding the rest.
		GameObject grid0element = GridHorizontal.transform.GetChild(0).gameObject;
		// Only kPixelsHeight-1 horizontal and kPixelsWidth-1 vertical lines are needed, the
		// borders between cells. The template counts as the first.
		GameObject grid1element = GridVertical.transform.GetChild(0).gameObject;
		for (int i=1; i<kPixelsHeight-1; i++) {
			GameObject obj = Instantiate(grid0element);
			obj.transform.SetParent(GridHorizontal.transform);
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
		}
		for (int i=1; i<kPixelsWidth-1; i++) {
			GameObject obj = Instantiate(grid1element);
			obj.transform.SetParent(GridVertical.transform);
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
		}
		// Lines span the full panel. Spacing is one cell's pitch minus the line thickness, so line
		// n lands on the border after cell n.
		float ww = (GridHorizontal.GetComponent(typeof(RectTransform)) as RectTransform).rect.width;
		(GridHorizontal.GetComponent(typeof(GridLayoutGroup)) as GridLayoutGroup).cellSize = new Vector2 (ww, (GridHorizontal.GetComponent(typeof(GridLayoutGroup)) as GridLayoutGroup).cellSize.y);
		(GridHorizontal.GetComponent(typeof(GridLayoutGroup)) as GridLayoutGroup).spacing = new Vector2 (0, 
		                                                                                                (GridHorizontal.GetComponent(typeof(RectTransform)) as RectTransform).rect.height/kPixelsHeight
		                                                                                                - (GridHorizontal.GetComponent(typeof(GridLayoutGroup)) as GridLayoutGroup).cellSize.y);
		float hh = (GridVertical.GetComponent(typeof(RectTransform)) as RectTransform).rect.height;
		(GridVertical.GetComponent(typeof(GridLayoutGroup)) as GridLayoutGroup).cellSize = new Vector2 ((GridVertical.GetComponent(typeof(GridLayoutGroup)) as GridLayoutGroup).cellSize.x, hh);
		(GridVertical.GetComponent(typeof(GridLayoutGroup)) as GridLayoutGroup).spacing = new Vector2 ((GridVertical.GetComponent(typeof(RectTransform)) as RectTransform).rect.width/kPixelsWidth
		                                                                                              - (GridVertical.GetComponent(typeof(GridLayoutGroup)) as GridLayoutGroup).cellSize.x,
		                                                                                              0);


		ColorLoad();
	}

	void ColorLoad() {
		// kColors is static and is read only once for every NDraw. Later calls keep the first
		// palette.
		if (curDraw == null) curDraw = new int[kPixelsWidth*kPixelsHeight];
		if (kColors != null) return;

		// The palette takes every child of ColorHolder in sibling order, so it must be read after
		// Initialize has created the buttons.
		kColors = new Color[ColorHolder.transform.childCount];
		for (int i=0; i<kColors.Length; i++) {
			Image img = (Image)ColorHolder.transform.GetChild(i).gameObject.GetComponent(typeof(Image));
			kColors[i] = img.color;
		}
			
	}


	/// <summary>
	/// Overwrites curDraw in place and rebuilds curTex and the sprite from it, destroying the old
	/// texture. It does not touch the undo history or the previews.
	/// </summary>
	virtual public void LoadDraw(string drawStr) {
		curDraw = ADrawLoad(curDraw, drawStr);

		if (curTex) Destroy (curTex);
		curTex = new Texture2D(kPixelsWidth, kPixelsHeight, TextureFormat.ARGB32, false);
		curTex.filterMode = FilterMode.Point;
		curTex.wrapMode = TextureWrapMode.Clamp;

		Color[] pixels = new Color[kPixelsWidth*kPixelsHeight];
		// Bounded by both lengths because curDraw was sized when ColorLoad first ran.
		for (int o=0; o<curDraw.Length && o<pixels.Length; o++)
			if (curDraw[o] == -1)
				pixels[o] = TransparentColor;
			else
				pixels[o] = kColors[curDraw[o]];

		curTex.SetPixels(pixels);
		curTex.Apply();

		DrawSpace.sprite = Sprite.Create(curTex, new Rect(0,0,kPixelsWidth,kPixelsHeight), new Vector2(0.5f, 0.5f), kPixelsWidth);
	}


	virtual public void ShowDraw(DrawCallbacksCompleted callback) {
		ShowDraw (true, callback);
	}
	/// <summary>
	/// Opens the editor on the current drawing with the small brush, the eraser off, empty undo and
	/// redo stacks, and fresh swatches.
	/// </summary>
	virtual public void ShowDraw(bool ShowBackButton, DrawCallbacksCompleted callback) {
		curDrawCallback = callback;

		SetSize(0);

		lastTouchPos.x = -11339911;

		if (DrawBack != null)
			DrawBack.SetActive(ShowBackButton);
		DrawEraserHighlight.SetActive(false);

		DrawUndo.interactable = false;
		DrawRedo.interactable = false;

		if (undoStack == null) {
			undoStack = new Stack<DrawAction>();
			redoStack = new Stack<DrawAction>();
		}
		undoStack.Clear();
		redoStack.Clear();

		// Colors
		int[] hits = new int[DrawColors.Length];
		// Picks a distinct random row from 1 to ColorGridSize-1 for each swatch and uses that
		// row's middle column. hits starts as zeros, so the grays of row 0 are never picked. The
		// loop can only finish while DrawColors.Length is at most ColorGridSize-1. With 12, row 3
		// gives kColors[6+36], which is kColors[42].
		for (int i=0; i<DrawColors.Length; i++) {
			int hit = 0;
			bool badHit = true;
			while (badHit) {
				badHit = false;
				hit = Random.Range(1, ColorGridSize);
				for (int j=0; j<hits.Length; j++)
					if (hits[j] == hit)
						badHit = true;
			}
			hits[i] = hit;
			DrawColors[i].color = kColors[(ColorGridSize/2) + (ColorGridSize*hit)];
		}
		
		// UpdatePreview
		UpdatePreview();

		DrawMenu.SetActive(true);
	}

	/// <summary>
	/// Writes one cell to curDraw and curTex; on a 16-wide grid, index 37 is column 5, row 2. The
	/// texture is not uploaded here.
	/// </summary>
	void DrawSetPixel(int aspot, int col) {
		int xx = aspot%kPixelsWidth;
		int yy = aspot/kPixelsWidth;
		
		curDraw[aspot] = col;
		
		Color pixelColor = new Color();
		if (col == -1) {
			pixelColor = TransparentColor;
		} else {
			pixelColor = kColors[col];
		}
		
		curTex.SetPixel(xx,yy,pixelColor);
	}

	/// <summary>
	/// Cell touched by the previous DrawAt. An x of -11339911 marks that there is none, so the next
	/// point starts fresh instead of joining a line.
	/// </summary>
	Vector2 lastTouchPos;
	/// <summary>
	/// Paints from the cell under dpt back to the previous cell, so fast drags leave no gaps. Each
	/// cell is recorded with its old color for undo.
	/// </summary>
	void DrawAt(Vector2 dpt, int whichCol, List<int> allSpots, List<int> allColors) {
		// if off the map, no point in drawing
		if (dpt.x <= -DrawSpace.rectTransform.sizeDelta.x/2) { lastTouchPos.x = -11339911; return; }
		if (dpt.x >= DrawSpace.rectTransform.sizeDelta.x/2) { lastTouchPos.x = -11339911; return; }
		if (dpt.y <= -DrawSpace.rectTransform.sizeDelta.y/2) { lastTouchPos.x = -11339911; return; }
		if (dpt.y >= DrawSpace.rectTransform.sizeDelta.y/2) { lastTouchPos.x = -11339911; return; }

		float xInc = DrawSpace.rectTransform.sizeDelta.x/kPixelsWidth;
		float yInc = DrawSpace.rectTransform.sizeDelta.y/kPixelsHeight;


		// No clue but this is hte right mapping!
		int xx = (int)((dpt.x - DrawSpace.rectTransform.rect.x)/xInc);
		int yy = (int)((dpt.y - DrawSpace.rectTransform.rect.y)/yInc);
	
		Vector2 newTouchPos = new Vector2(xx, yy);

		// The same cell as last time means there is nothing to paint. On a fresh start, the line
		// shrinks to the single cell.
		if (lastTouchPos == newTouchPos) return;
		if (lastTouchPos.x == -11339911) lastTouchPos = newTouchPos;

		// Get the spots...
		List<int> myAllSpots = new List<int>();

		// delta points from the new cell back to the previous one. The loops walk from the new
		// cell in steps of a and b toward it.
		Vector2 delta = lastTouchPos - newTouchPos;
		float err = -1f;

		// Which direction is faster, x or y? We also want to grab that slope.
		float slope = 0;
		if (delta.x != 0) slope = Mathf.Abs(delta.y / delta.x); // bottom shouldn't be 0 here, but hey

		// a,b define directions for 0 to go, depending on how which direction we are going.
		int a = 1;
		int b = 1;
		
		if (delta.x > 0)
			a = 1;
		else if (delta.x == 0)
			a = 0;
		else
			a = -1;

		if (delta.y >= 0)
			b = 1;
		else
			b = -1;

		// The end mark is moved one step past the previous cell, so the loops include that cell
		// and stop on the next one. On a fresh start, this makes the single-cell case stop after
		// one pass.
		lastTouchPos += new Vector2(a,b);
		
		// x-wise changes...
		if (slope <= 1 && delta.x != 0) {
			while (true) {
				int or = xx, op = yy;
				int iwhere = 0; // during horizontal color line
				if (xx == 0 || xx == kPixelsWidth-1) iwhere = 1; // out of bounds
				if (yy == 0 || yy == kPixelsHeight-1) iwhere += 2; // out of bounds twice

				
				// The large brush paints a 2x2 block. With the offset toggle on or absent, the
				// block shifts left or down when the touch is in the cell's left or lower half,
				// except on the first or last column or row. It is also pulled in from the far
				// edge so it stays on the grid.
				if (curSize == 1) {
					if (OffsetToggle == null || OffsetToggle.isOn) {
						Vector2 offsets = new Vector2((dpt.x-DrawSpace.rectTransform.rect.x)/xInc-xx, (dpt.y-DrawSpace.rectTransform.rect.y)/yInc-yy);
						if (offsets.x < 0.5f && iwhere%2 != 1) 
							or--;
						if (offsets.y < 0.5f && iwhere < 2)
							op--;

						if (or == kPixelsWidth-1)
							or--;
						if (op == kPixelsHeight-1)
							op--;
					}

					// Neighbour cells are added only when they are inside the grid, so a block at
					// the far edge shrinks instead of wrapping.
					if (or+1 < kPixelsWidth) {
						myAllSpots.Add(or+1 + op*kPixelsWidth);
						if (op+1 < kPixelsHeight)
							myAllSpots.Add(or+1 + (op+1)*kPixelsWidth);
					}
					if (op+1 < kPixelsHeight)
						myAllSpots.Add(or + (op+1)*kPixelsWidth);
				}

				myAllSpots.Add(or + op*kPixelsWidth);

				
				err += slope;
				
				if (err >= 0) {
					yy += b;
					err -= 1;
				}
				xx += a;

				if (xx == lastTouchPos.x) {
					break;
				}
			}
		} else {
			// Steep lines swap roles: y steps on every pass and x follows the slope.
			if (delta.y != 0) slope = Mathf.Abs(delta.x / delta.y); // "" here
			else slope = 0;
			while (true) {
				int or = xx, op = yy;
				int iwhere = 0; // during horizontal color line
				if (xx == 0 || xx == kPixelsWidth-1) iwhere = 1; // out of bounds
				if (yy == 0 || yy == kPixelsHeight-1) iwhere += 2; // out of bounds twice
				
				if (curSize == 1) {
					if (OffsetToggle == null || OffsetToggle.isOn) {
						Vector2 offsets = new Vector2((dpt.x-DrawSpace.rectTransform.rect.x)/xInc-xx, (dpt.y-DrawSpace.rectTransform.rect.y)/yInc-yy);

						if (offsets.x < 0.5f && iwhere%2 != 1) 
							or--;
						if (offsets.y < 0.5f && iwhere < 2)
							op--;

						if (or == kPixelsWidth-1)
							or--;
						if (op == kPixelsHeight-1)
							op--;
					}

					if (or+1 < kPixelsWidth) {
						myAllSpots.Add(or+1 + op*kPixelsWidth);
						if (op+1 < kPixelsHeight)
							myAllSpots.Add(or+1 + (op+1)*kPixelsWidth);
					}
					if (op+1 < kPixelsHeight)
						myAllSpots.Add(or + (op+1)*kPixelsWidth);
				}
				
				myAllSpots.Add(or + op*kPixelsWidth);
				
				err += slope;
				
				if (err >= 0) {
					xx += a;
					err -= 1;
				}
				
				yy += b;
				
				if (yy == lastTouchPos.y) {
					break;
				}
			}			
		}
			
		// A cell can appear twice, and its second record then stores the stroke's own color. Undo
		// handles this by restoring in reverse order.
		foreach (int aspot in myAllSpots) {
			allSpots.Add(aspot);
			allColors.Add(curDraw[aspot]);

			DrawSetPixel(aspot, whichCol);
		}

		// Uploads once per call rather than once per cell.
		UpdatedDrawing();

		// Update this spot
		lastTouchPos = newTouchPos;
	}

	/// <summary>
	/// Uploads curTex, wraps it in a new sprite and refreshes the previews. Call it after any batch
	/// of DrawSetPixel.
	/// </summary>
	virtual public void UpdatedDrawing() {
		curTex.Apply();
		DrawSpace.sprite = Sprite.Create(curTex, new Rect(0,0,kPixelsWidth,kPixelsHeight), new Vector2(0.5f, 0.5f), kPixelsWidth);

		UpdatePreview();
	}

	virtual public void UpdatePreview() {
		// 2D
		if (DrawPreviewDraw != null)
			DrawPreviewDraw.sprite = DrawSpace.sprite;
		
		// 3D
		if (DrawPreviewMaterial != null)
			DrawPreviewMaterial.mainTexture = curTex;
		
		// The 3D preview rebuilds the whole mesh from a string of curDraw on every update and
		// destroys the previous mesh.
		if (DrawPreview3D != null) {
			if (PreviewMesh) Destroy(PreviewMesh);
			PreviewMesh = DrawStrToMesh(CurDrawString());
			(DrawPreview3D.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh = PreviewMesh;
		}
	}
	virtual public void ColorPickerHide() {
		gameObject.SendMessage("ColorPickerClosedNoSave", SendMessageOptions.DontRequireReceiver);
		ColorMenu.SetActive(false);
	}
	/// <summary>
	/// In callback mode, set by ColorPickerShow, the picked index goes to the callback. Otherwise
	/// the color moves to swatch 0 and the others shift right, either from its current slot if it
	/// is already a swatch, or from the last slot, which drops that color. Example: swatches A,B,C
	/// and new X give X,A,B.
	/// </summary>
	virtual public void ColorPickerPick(int col) {
		if (curColorChooser < 0 && curColorCallback != null)
			curColorCallback(col);
		else {
			// First, find the location, put it in "emH"
			int emH=0;
			for (emH=0; emH<DrawColors.Length; emH++)
				if (DrawColors[emH].color == kColors[col])
					break;
			if (emH == DrawColors.Length) emH--;
			
			// Reposition all the colors back...
			for (int i=emH; i>0; i--) DrawColors[i].color = DrawColors[i-1].color;
			// (now just zero)
			DrawColors[0].color = kColors[col];
			// Select 0 (to make sure its set...)
			HitDrawColor(0);
		}
		ColorMenu.SetActive(false);
		DrawMenu.SetActive(true);
	}

	/// <summary>
	/// Restores the last stroke's cells in reverse order, each to cols[i+1], its color before the
	/// stroke. Because of the reverse order, a cell painted twice ends at its first-recorded color.
	/// </summary>
	virtual public void Undo() {
		NDraw realNDraw = this;

		int count = undoStack.Count;
		if (count <= 0) return;

		DrawAction a = undoStack.Pop();
		for (int i=a.spots.Length-1; i>=0; i--)
			realNDraw.DrawSetPixel(a.spots[i], a.cols[i+1]);

		UpdatedDrawing();

		// count was taken before the pop, so 1 means the stack is now empty.
		if (count <= 1)
			DrawUndo.interactable = false;

		redoStack.Push(a);
		DrawRedo.interactable = true;
	}
	
	virtual public void Redo() {
		NDraw realNDraw = this;

		int count = redoStack.Count;
		if (count <= 0) return;
		
		DrawAction a = redoStack.Pop();
		// Reapplies the stroke by painting every recorded cell with cols[0], the stroke's color or
		// -1 for erase.
		for (int i=0; i<a.spots.Length; i++)
			realNDraw.DrawSetPixel(a.spots[i], a.cols[0]);
		
		UpdatedDrawing();
		
		if (count <= 1)
			DrawRedo.interactable = false;
		
		undoStack.Push(a);
		DrawUndo.interactable = true;
	}
	
	virtual public void SetSize(int Size) {
		curSize = Size;

		if (DrawSizerSmallHighlight != null && DrawSizerLargeHighlight != null)
			if (Size == 0) {
				DrawSizerSmallHighlight.SetActive(true);
				DrawSizerLargeHighlight.SetActive(false);
			} else {
				DrawSizerSmallHighlight.SetActive(false);
				DrawSizerLargeHighlight.SetActive(true);
			}
	}
	
	/// <summary>
	/// While erasing, any swatch press just turns the eraser off. Otherwise, swatch 0 opens the
	/// color menu when no separate picker button exists, and any other swatch moves to slot 0.
	/// Example: A,B,C,D with colDr 2 gives C,A,B,D.
	/// </summary>
	virtual public void HitDrawColor(int colDr) {
		if (DrawEraserHighlight.activeSelf) {
			DrawColor0Highlight.SetActive(true);
			DrawEraserHighlight.SetActive(false);
		} else if (colDr == 0) {
			// Color Dialog
			curColorChooser = colDr;
			if (DrawColorPickerButton == null) ColorMenu.SetActive(true);
		} else {
			// First, find where it started...
			Color startColor = DrawColors[colDr].color;
			
			// Then, rearrange everything so it ends at 0...
			for (int i=colDr; i>0; i--)
				DrawColors[i].color = DrawColors[i-1].color;
			DrawColors[0].color = startColor;
		}
	}
}
