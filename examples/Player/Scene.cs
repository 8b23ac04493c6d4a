// The host's part of the game: it loads the unwritten scene as blank placeholders, with the few parts
// that the scripts walk or test built explicitly, and offers the player's input to runs and tests.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
	public const float FrameTime = 1f / 60;
	public static GameObject Root;
	public static Game Game;
	public static Menus Menus;
	public static NDraw Draw;

	// The catalogue has 64 pieces (the tutorial uses types up to 58), in 4 sets of 16.
	const int Pieces = 64;
	const int Sets = 4;
	// Eight characters, so that the video characters 4 and 7 exist.
	const int Characters = 8;
	static readonly string[] CharacterArrays = { "CharacterButtonIcons", "CharacterCostBoxes", "CharacterCostDiamondIcons", "CharacterCostVideoIcons", "CharacterPrefabs", "CharacterCostValues" };

	public static void Load()
	{
		Host.Reset();
		// The UI layer collides with nothing, as in the project's physics settings.
		for (int layer = 0; layer < 32; layer++) Physics.IgnoreLayerCollision(5, layer, true);
		Root = new GameObject("Game");
		Root.SetActive(false);
		Root.AddComponent<Camera>();
		Menus = Root.AddComponent<Menus>();
		Draw = Root.AddComponent<NDraw>();
		Game = Root.AddComponent<Game>();
		BuildParts();
		Game.SlotsInfoName = (InputField)Host.Placeholder(typeof(InputField), "SlotsInfoName");
		Game.TrackReportInput = Game.SlotsInfoName;
		foreach (KeyValuePair<string, string> pair in SceneNames)
			typeof(Game).GetField(pair.Key).SetValue(Game, Host.Placeholder(typeof(Game).GetField(pair.Key).FieldType, pair.Value));
		foreach (string name in CharacterArrays) Array(name, name, Characters);
		Array("CharacterButtons", "CharacterButton", Characters);
		foreach (KeyValuePair<string, string> pair in SceneArrayNames) Array(pair.Key, pair.Value, Host.PlaceholdersPerArray);
		Host.Fill(Game);
		// A scene holds nothing that the player drags or has selected.
		Game.DraggingObject = null;
		Game.FlashingHolder = null;
		Game.FlashingMeshes = null;
		Host.Fill(Menus);
		Host.Fill(Draw);
		Wire(Game);
		Wire(Menus);
		Wire(Draw);
		// The store rows' buttons send their handlers' names to the game, and the main menu's profile
		// button opens the profile menu: no script does either.
		foreach (KeyValuePair<string, string> pair in new Dictionary<string, string> { { "StoreRowRate", "StoreRatePressed" }, { "StoreRowFacebook", "StoreFacebookPressed" }, { "StoreRowTwitter", "StoreTwitterPressed" } })
			Field(pair.Key).GetComponent<Button>().onClick.AddListener(() => Root.SendMessage(pair.Value));
		Host.Blank("MainProfile").GetComponent<Button>().onClick.AddListener(() => Game.ProfileMenu.SetActive(true));
		foreach (KeyValuePair<string, string> pair in Nested) Field(pair.Key).transform.SetParent(Field(pair.Value).transform);
		Game.TrackObjectHolder.transform.parent.SetParent(Game.TrackObjectsMenu.transform);
		// The drawing pad stands in the middle of the screen, 400 pixels square.
		Draw.DrawSpace.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		Draw.DrawSpace.rectTransform.sizeDelta = new Vector2(400, 400);
		Root.SetActive(true);
	}

	// The scene objects that the fields point at, where the buttons deliver another name than the
	// field's: the names that the scripts' button handlers and input checks expect.
	static readonly Dictionary<string, string> SceneNames = new Dictionary<string, string>
	{
		{ "CrewSearchInput", "CrewJoinSearchInput" }, { "CrewSearchButton", "CrewJoinSearchButton" },
		{ "CrewSearchCancelButton", "CrewJoinSearchCancel" }, { "CrewMineKickButton", "CrewMineKick" },
		{ "CrewMineMottoButton", "CrewMineMotto" }, { "CharacterUnlockButton", "CharacterUnlock" },
		{ "IntroReportButton", "IntroReport" }, { "TrackDelete", "TrackFlashingDelete" },
	};
	static readonly Dictionary<string, string> SceneArrayNames = new Dictionary<string, string>
	{
		{ "CrewOutTabs", "CrewOutTab" }, { "CrewInTabs", "CrewInTab" }, { "TrackObjectsTabs", "TrackObjectsTab" },
	};

	// The menus that stand inside others, as the scripts' tab switching implies: a tab hides and
	// shows its siblings, and closing the outer menu hides what is inside it.
	static readonly Dictionary<string, string> Nested = new Dictionary<string, string>
	{
		{ "CrewMainMenu", "CrewMenu" }, { "CrewOutMenu", "CrewMainMenu" }, { "CrewInMenu", "CrewMainMenu" },
		{ "CrewJoinMenu", "CrewOutMenu" }, { "CrewCreateMenu", "CrewOutMenu" }, { "CrewMineMenu", "CrewInMenu" },
		{ "CrewBoardsMenu", "CrewInMenu" }, { "CrewChatMenu", "CrewInMenu" }, { "CrewKickMenu", "CrewMenu" },
		{ "CrewMottoMenu", "CrewMenu" }, { "CrewChooseIconMenu", "CrewMenu" }, { "SlotsInfoMenu", "SlotsMenu" },
		{ "TrackObjectsMenu", "TrackMenu" }, { "GameOverRateMenu", "GameOverMenu" },
		{ "GameOverBonusMenu", "GameOverMenu" }, { "InGameBoxMenu", "InGameMenu" }, { "StoreRowRate", "ShopMenu" },
		{ "StoreRowFacebook", "ShopMenu" }, { "StoreRowTwitter", "ShopMenu" },
	};

	static GameObject Field(string name)
	{
		return (GameObject)typeof(Game).GetField(name).GetValue(Game);
	}

	static void Array(string field, string name, int length)
	{
		FieldInfo f = typeof(Game).GetField(field);
		Array array = System.Array.CreateInstance(f.FieldType.GetElementType(), length);
		for (int i = 0; i < length; i++) array.SetValue(Host.Placeholder(f.FieldType.GetElementType(), name + i), i);
		f.SetValue(Game, array);
	}

	static GameObject Part(string name, Transform parent, int layer)
	{
		GameObject go = new GameObject(name);
		go.layer = layer;
		if (parent != null) go.transform.SetParent(parent);
		return go;
	}

	static void Trigger(GameObject go)
	{
		go.AddComponent<Collider>().isTrigger = true;
		go.AddComponent<ReportStartOrEndIntersection>().Gam = Game;
	}

	// The parts that the scripts walk child by child, or test for a missing component.
	static void BuildParts()
	{
		GameObject catalogue = Part("TrackObjectParents", null, 0);
		for (int i = 0; i < Pieces; i++)
		{
			GameObject holder = Part("Piece" + i, catalogue.transform, 0);
			Trigger(Part("Trigger", holder.transform, 0));
			Part("Mesh", holder.transform, 0).AddComponent<MeshRenderer>();
		}
		Game.TrackObjectParents = catalogue;
		Game.ObstacleSets = new ObstacleSet[Sets];
		for (int a = 0; a < Sets; a++)
		{
			Game.ObstacleSets[a] = new ObstacleSet { Name = "Set" + a, Obstacles = new GameObject[Pieces / Sets] };
			for (int b = 0; b < Pieces / Sets; b++) Game.ObstacleSets[a].Obstacles[b] = catalogue.transform.GetChild(a * Pieces / Sets + b).gameObject;
		}
		// The piece buttons' template lies far from the course, as the UI canvas does.
		GameObject content = Part("TrackObjectsContent", null, 5);
		content.transform.position = new Vector3(0, 10000, 0);
		GameObject template = Part("TrackObjectHolder", content.transform, 5);
		template.AddComponent<Button>();
		Part("Cost", Part("CostBox", template.transform, 5).transform, 5).AddComponent<Text>();
		template.SetActive(false);
		Game.TrackObjectHolder = template;
		Game.TrackStart = Part("TrackStart", null, 12);
		Game.TrackEnd = Part("TrackEnd", null, 13);
		foreach (GameObject marker in new[] { Game.TrackStart, Game.TrackEnd })
		{
			Trigger(marker);
			marker.AddComponent<MeshRenderer>();
		}
		GameObject torso = Part("Torso", null, 8);
		torso.AddComponent<Collider>().size = new Vector3(0.5f, 1, 0.5f);
		Game.Torso = torso.AddComponent<Rigidbody>();
		Game.Hammer = Part("Hammer", null, 0).AddComponent<Rigidbody>();
	}

	// A scene's menus start hidden, and a changed input field tells the scripts its name.
	static void Wire(object component)
	{
		foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			object value = f.GetValue(component);
			if (value is GameObject go && f.Name.EndsWith("Menu")) go.SetActive(false);
			if (value is InputField field)
			{
				string name = field.name;
				field.onValueChanged.AddListener(text => Root.SendMessage("InputFieldChanged", name, SendMessageOptions.DontRequireReceiver));
			}
		}
	}

	// Runs frames of simulated time; requests to the server go on meanwhile.
	public static void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += FrameTime) Host.Frame(FrameTime);
	}

	// Runs frames until the condition holds, giving replies from the server real time to arrive.
	public static bool RunUntil(Func<bool> condition, float seconds = 10)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (!condition())
		{
			if (DateTime.Now > end) return false;
			Host.Frame(FrameTime);
			Thread.Sleep(1);
		}
		return true;
	}

	// A live button with listeners is tapped and a live toggle flips; any other name is delivered
	// through Menus as a scene button. A button or toggle that is not interactable, or that stands in
	// a hidden menu, takes no press.
	public static string Press(string name, int index = 0)
	{
		List<Selectable> buttons = Host.Components<Selectable>(name).FindAll(s => s is Button || s is Toggle);
		if (buttons.Count > index && !buttons[index].interactable) return name + " is not interactable";
		GameObject named = buttons.Count > index ? buttons[index].gameObject : Host.Objects.Find(go => go.name == name);
		if (named != null && !named.activeInHierarchy) return name + " is hidden";
		GameObject menu = named != null ? MenuOf(named, AllMenus()) : MenuNamed(name, AllMenus());
		if (menu != null && !menu.activeInHierarchy) return name + " is in the hidden " + menu.name;
		if (buttons.Count > index && buttons[index] is Toggle toggle) toggle.isOn = !toggle.isOn;
		else if (buttons.Count <= index || !Host.Click((Button)buttons[index])) Menus.ButtonPressed(name);
		return null;
	}

	public static string Type(string name, string text)
	{
		List<InputField> fields = Host.Components<InputField>(name);
		if (fields.Count == 0) return "no input field " + name;
		fields[0].text = text;
		return null;
	}

	public static void Touch(TouchPhase phase, float x, float y)
	{
		Host.Touch(phase, new Vector2(x, y));
	}

	static bool IsMenu(GameObject go)
	{
		return go.name.EndsWith("Menu") || go == Menus.PopupMenu || go == Menus.LoadingMenu || go == Menus.LoginMenu;
	}

	static string Prefix(GameObject menu)
	{
		string name = menu.name;
		foreach (string end in new[] { "Menu", "Box" })
			if (name.EndsWith(end)) return name.Substring(0, name.Length - end.Length);
		return name;
	}

	// A text belongs to the nearest menu above it, or else to the menu whose name begins its root's
	// name the most closely.
	static GameObject MenuOf(GameObject go, List<GameObject> menus)
	{
		Transform t = go.transform;
		while (true)
		{
			if (IsMenu(t.gameObject)) return t.gameObject;
			if (Host.Parent(t) == null) break;
			t = Host.Parent(t);
		}
		return MenuNamed(t.name, menus);
	}

	static GameObject MenuNamed(string name, List<GameObject> menus)
	{
		GameObject best = null;
		foreach (GameObject menu in menus)
			if (name.StartsWith(Prefix(menu)) && (best == null || Prefix(menu).Length > Prefix(best).Length)) best = menu;
		return best;
	}

	static List<GameObject> AllMenus()
	{
		List<GameObject> menus = new List<GameObject>();
		foreach (GameObject go in Host.Objects)
			if (IsMenu(go)) menus.Add(go);
		return menus;
	}

	// The active menus and the texts that they show.
	public static string Show()
	{
		List<GameObject> menus = AllMenus();
		StringBuilder s = new StringBuilder();
		foreach (GameObject menu in menus)
		{
			if (!menu.activeInHierarchy) continue;
			s.AppendLine("[" + menu.name + "]");
			// Texts of one name, as in a list's rows, share a line.
			Dictionary<string, List<string>> texts = new Dictionary<string, List<string>>();
			foreach (Text text in Host.Components<Text>(null))
				if (text.text != string.Empty && text.gameObject.activeInHierarchy && MenuOf(text.gameObject, menus) == menu)
				{
					if (!texts.ContainsKey(text.name)) texts[text.name] = new List<string>();
					texts[text.name].Add(text.text.Replace("\n", " / "));
				}
			foreach (KeyValuePair<string, List<string>> pair in texts) s.AppendLine("  " + pair.Key + ": " + string.Join(" | ", pair.Value));
			foreach (InputField field in Host.Components<InputField>(null))
				if (field.gameObject.activeInHierarchy && MenuOf(field.gameObject, menus) == menu)
					s.AppendLine("  " + field.name + " (input): " + field.text);
		}
		return s.ToString();
	}
}
