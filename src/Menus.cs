using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// The menus' side of the game, on the same GameObject as Game and NDraw: pressed buttons and the
/// frame's touches, the popup, loading and login overlays, scene loading, tuning values, text
/// helpers, links and sharing, and the billing, ad and sign-in services.
/// </summary>
public class Menus : MonoBehaviour
{
	public static int GameMode;
	public static int LastMode;
	public static bool GameEnded;
	public static bool LoadingGame;
	public static int Difficulty;
	public static string PlayerName = string.Empty;
	public static string PlayerID = string.Empty;
	public static GameObject PopupMenu;
	public static GameObject LoadingMenu;
	public static GameObject LoginMenu;
	public static Canvas MainCanvas;
	public static RectTransform MainCanvasRect;
	public static Vector2 ScreenSafeArea;
	public static CustomTouch[] Touches = new CustomTouch[0];
	public static int TouchCount;
	static readonly Dictionary<string, float> Tuning = new Dictionary<string, float>();

	public Canvas UICanvas;
	public Image FadeImage;
	public GameObject PopupBox;
	public Text PopupText;
	public GameObject PopupYes;
	public GameObject PopupNo;
	public GameObject PopupOK;
	public GameObject LoadingBox;
	public Text LoadingText;
	public GameObject LoadingCancel;
	public GameObject LoginBox;
	public InputField LoginName;

	string PressedName = string.Empty;
	string MatchedPrefix = string.Empty;
	Action<bool> PopupCallback;
	int PopupsShown;

	public static string DeviceID
	{
		get { return Settings.DeviceID; }
	}
	public static bool MuteMusic
	{
		get { return Saver.GetBoolean("MuteMusic"); }
		set
		{
			Saver.Set("MuteMusic", value);
			Saver.Save();
		}
	}

	public virtual void Awake()
	{
		// A new game reads its save and starts in the menu, with the overlays hidden.
		Saver.Load();
		PlayerName = Saver.Get("PlayerName");
		GameMode = 0;
		LastMode = 0;
		GameEnded = false;
		LoadingGame = false;
		MainCanvas = UICanvas;
		MainCanvasRect = UICanvas.GetComponent<RectTransform>();
		PopupMenu = PopupBox;
		LoadingMenu = LoadingBox;
		LoginMenu = LoginBox;
		PopupMenu.SetActive(false);
		LoadingMenu.SetActive(false);
		LoginMenu.SetActive(false);
	}

	//buttons
	/// <summary>
	/// A scene button delivers its name here. The name is kept for Begins and Trim, and every script
	/// on this GameObject hears it through ButtonWasPressed.
	/// </summary>
	public virtual void ButtonPressed(string Name)
	{
		PressedName = Name;
		gameObject.SendMessage("ButtonWasPressed", Name, SendMessageOptions.DontRequireReceiver);
	}
	public virtual bool Begins(string Prefix)
	{
		if (!PressedName.StartsWith(Prefix)) return false;
		MatchedPrefix = Prefix;
		return true;
	}
	/// <summary>
	/// The number after the last prefix that Begins matched: "CrewOutTab1" gives 1.
	/// </summary>
	public virtual int Trim()
	{
		int Number;
		int.TryParse(PressedName.Substring(MatchedPrefix.Length), out Number);
		return Number;
	}
	public virtual void ButtonWasPressed(string Name)
	{
		if (Name == "PopupYes") ClosePopup(true);
		else if (Name == "PopupNo" || Name == "PopupOK") ClosePopup(false);
		else if (Name == "LoadingCancel") LoadingMenu.SetActive(false);
		else if (Name == "LoginDone")
		{
			string Entered = KeyboardLetNumSpace(LoginName.text).Trim();
			if (Entered != string.Empty) PlayerName = Entered;
			Saver.Set("PlayerName", PlayerName);
			Saver.Save();
			LoginMenu.SetActive(false);
		}
	}
	/// <summary>
	/// Each button passes its own index to the callback.
	/// </summary>
	public static void AddButtonListener(Button Butt, CompilerGenerated.IndexCallback Callback, int Index)
	{
		Game.CallbackClosure Closure = new Game.CallbackClosure();
		Closure.callback = Callback;
		Closure.index = Index;
		Butt.onClick.AddListener(new Game.CallbackInvoker(Closure).Invoke);
	}

	//touches
	/// <summary>
	/// Reads the device's touches of this frame; the game calls it first in every Update.
	/// </summary>
	public virtual void CheckButtons()
	{
		Touch[] Current = Input.touches;
		Touches = new CustomTouch[Current.Length];
		for (int i = 0; i < Current.Length; i++) Touches[i] = new CustomTouch(Current[i].fingerId, Current[i].position, Current[i].phase);
		TouchCount = Touches.Length;
	}
	public virtual bool Began(CustomTouch Finger)
	{
		return Finger.phase == TouchPhase.Began;
	}
	public virtual bool Moved(CustomTouch Finger)
	{
		return Finger.phase == TouchPhase.Moved;
	}
	public virtual bool Stationary(CustomTouch Finger)
	{
		return Finger.phase == TouchPhase.Stationary;
	}
	public virtual bool Ended(CustomTouch Finger)
	{
		return Finger.phase == TouchPhase.Ended || Finger.phase == TouchPhase.Canceled;
	}

	//overlays
	public virtual void Popup(string Message)
	{
		ShowPopup(Message, null);
	}
	/// <summary>
	/// Asks a question: Yes calls back with true, No with false.
	/// </summary>
	public virtual void Popup(string Message, Action<bool> Callback)
	{
		ShowPopup(Message, Callback);
	}
	/// <summary>
	/// A notice that closes by itself after that many seconds, unless the player closes it first.
	/// </summary>
	public virtual void Popup(string Message, float Seconds)
	{
		ShowPopup(Message, null);
		StartCoroutine(ClosePopupAfter(PopupsShown, Seconds));
	}
	void ShowPopup(string Message, Action<bool> Callback)
	{
		PopupsShown++;
		PopupCallback = Callback;
		PopupText.text = Message;
		PopupYes.SetActive(Callback != null);
		PopupNo.SetActive(Callback != null);
		PopupOK.SetActive(Callback == null);
		PopupMenu.SetActive(true);
	}
	IEnumerator ClosePopupAfter(int Shown, float Seconds)
	{
		yield return new WaitForSeconds(Seconds);
		if (Shown == PopupsShown && PopupMenu.activeSelf) ClosePopup(false);
	}
	void ClosePopup(bool Choice)
	{
		PopupMenu.SetActive(false);
		Action<bool> Callback = PopupCallback;
		PopupCallback = null;
		if (Callback != null) Callback(Choice);
	}
	/// <summary>
	/// The loading overlay with a cancel button; cancelling closes it.
	/// </summary>
	public virtual void LoadingExit(string Message)
	{
		LoadingText.text = Message;
		LoadingCancel.SetActive(true);
		LoadingMenu.SetActive(true);
	}
	public virtual void LoadingDark(string Message)
	{
		LoadingText.text = Message;
		LoadingCancel.SetActive(false);
		LoadingMenu.SetActive(true);
	}
	public virtual void Login()
	{
		LoginName.text = PlayerName;
		LoginMenu.SetActive(true);
	}
	public virtual IEnumerator Fade(float Alpha, float Duration)
	{
		// Darkens or clears the screen overlay over the duration.
		Color From = FadeImage.color;
		Color To = new Color(0, 0, 0, Alpha);
		for (float t = 0; t < Duration; t += Time.deltaTime)
		{
			FadeImage.color = Color.Lerp(From, To, t / Duration);
			yield return null;
		}
		FadeImage.color = To;
	}
	public virtual void FadeAudio(AudioSource Source, float Volume, float Duration)
	{
		StartCoroutine(FadeVolume(Source, Volume, Duration));
	}
	IEnumerator FadeVolume(AudioSource Source, float Volume, float Duration)
	{
		float From = Source.volume;
		for (float t = 0; t < Duration; t += Time.deltaTime)
		{
			Source.volume = Mathf.Lerp(From, Volume, t / Duration);
			yield return null;
		}
		Source.volume = Volume;
	}

	//game
	/// <summary>
	/// Mode 0 is the menu, -1 a course from the server and -2 the visible slot's own course.
	/// </summary>
	public virtual IEnumerator LoadGame(int Mode)
	{
		LastMode = GameMode;
		GameMode = Mode;
		GameEnded = false;
		// The previous course's routines end here, the caller runs on until it yields, and a fade that
		// they leave halfway is cleared.
		Game.TheGame.StopAllCoroutines();
		FadeImage.color = new Color(0, 0, 0, 0);
		return SetUpGame(new Game.LoadGameRoutine(Mode, Game.TheGame).GetEnumerator());
	}
	IEnumerator SetUpGame(IEnumerator Routine)
	{
		// LoadingGame holds while the routine sets the course or the menu up.
		LoadingGame = true;
		while (Routine.MoveNext()) yield return Routine.Current;
		LoadingGame = false;
	}
	/// <summary>
	/// Reports a finished course, its clan points and its time, to the server. The game hears back
	/// through CrewAdvanceSucceeded or CrewAdvanceFailed.
	/// </summary>
	public virtual IEnumerator CrewAdvance(WWWForm Form)
	{
		WWW Call = new WWW("https://game-server.example/System/" + App.SystemName + "/CrewAdvance.php", Form);
		yield return Call;
		if (string.IsNullOrEmpty(Call.error) && Call.text == "1")
			gameObject.SendMessage("CrewAdvanceSucceeded", SendMessageOptions.DontRequireReceiver);
		else
			gameObject.SendMessage("CrewAdvanceFailed", SendMessageOptions.DontRequireReceiver);
	}
	public static float Tune(string Key)
	{
		float Value;
		return Tuning.TryGetValue(Key, out Value) ? Value : 0;
	}
	/// <summary>
	/// Registers a tuning value's default; a value already registered stays.
	/// </summary>
	public static void TuneAdd(string Key, float Value)
	{
		if (!Tuning.ContainsKey(Key)) Tuning[Key] = Value;
	}

	//text
	public static string Hash(string Text)
	{
		byte[] Digest = MD5.HashData(Encoding.UTF8.GetBytes(Text));
		return Convert.ToHexString(Digest).ToLowerInvariant();
	}
	public static string NEscapeURL(string Text)
	{
		return Uri.EscapeDataString(Text);
	}
	public static string NUnEscapeURL(string Text)
	{
		return Uri.UnescapeDataString(Text);
	}
	public virtual string KeyboardLetNum(string Text)
	{
		return Regex.Replace(Text, "[^A-Za-z0-9]", string.Empty);
	}
	public virtual string KeyboardLetNumSpace(string Text)
	{
		return Regex.Replace(Text, "[^A-Za-z0-9 ]", string.Empty);
	}
	/// <summary>
	/// Drops the characters that the UI would read as markup, and control characters.
	/// </summary>
	public static string StripBadCharacters(string Text)
	{
		return Regex.Replace(Text, @"[<>\p{C}]", string.Empty);
	}
	/// <summary>
	/// The server writes its dates in UTC; they are shown as dates of the device's time zone.
	/// </summary>
	public static string FixDateDiscrepancy(string Date)
	{
		DateTime Parsed;
		if (!DateTime.TryParse(Date.Replace("\"", string.Empty), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out Parsed)) return Date;
		return Parsed.ToLocalTime().ToString("MMM d, yyyy", CultureInfo.InvariantCulture);
	}
	/// <summary>
	/// A new player gets a name, which Login lets them change, and a friend code.
	/// </summary>
	public static void InitializePlayerName()
	{
		PlayerName = "Player" + UnityEngine.Random.Range(1000, 10000).ToString();
		Saver.Set("PlayerName", PlayerName);
		Saver.Set("code", Hash(Settings.DeviceID).Substring(0, 8).ToUpperInvariant());
	}
	public static void ToggleMusic()
	{
		MuteMusic = !MuteMusic;
	}

	//links
	static string StudioURL
	{
		get { return "https://studio.example/" + App.EvbebexURL + "/"; }
	}
	public static string GenerateAllLinks()
	{
		return "Android: " + StudioURL + "android\niOS: " + StudioURL + "ios\n";
	}
	public static void SendEmail(string Subject, string Body)
	{
		Application.OpenURL("mailto:?subject=" + NEscapeURL(Subject) + "&body=" + NEscapeURL(Body));
	}
	public static void SendText(string Body)
	{
		Application.OpenURL("sms:?body=" + NEscapeURL(Body));
	}
	public virtual void ShareFacebook(string Link)
	{
		Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=" + NEscapeURL(Link));
	}
	public virtual void ShareTwitter(string Message)
	{
		Application.OpenURL("https://twitter.com/intent/tweet?text=" + NEscapeURL(Message));
	}
	public virtual void MoreLink(string Key)
	{
		MoreLinkOpen(int.Parse(Key.Substring("More".Length)));
	}
	public virtual void MoreLinkOpen(int Index)
	{
		Application.OpenURL("https://studio.example/more/" + Index.ToString());
	}
	/// <summary>
	/// The store page opens once; RatedIt keeps it from opening again.
	/// </summary>
	public virtual void Rate()
	{
		if (Saver.GetBoolean("RatedIt")) return;
		Saver.Set("RatedIt", true);
		Saver.Save();
		Application.OpenURL(StudioURL + "store");
	}
	public virtual void RateApp()
	{
		Popup(Loc.L("Enjoying the game? Rate it!"), RateAnswered);
	}
	void RateAnswered(bool Yes)
	{
		if (Yes) Rate();
	}

	//sign-in
	public virtual void Achievement(string Id, float Progress)
	{
		Social.ReportProgress(Id, Progress, null);
	}
	/// <summary>
	/// Counts the player's entries on a board and reports the new count.
	/// </summary>
	public static void Score(string Board)
	{
		int Count = Saver.GetInt("Score" + Board) + 1;
		Saver.SetInt("Score" + Board, Count);
		Saver.Save();
		Social.ReportScore(Count, Board, null);
	}
	public virtual void ShowAchievements()
	{
		Social.localUser.Authenticate(SignedIn);
	}
	public virtual void ShowLeaderboards()
	{
		Social.localUser.Authenticate(SignedIn);
	}
	void SignedIn(bool Success)
	{
		if (!Success) Popup(Loc.L("Could not sign in") + ". " + Loc.L("TryLater") + ".");
	}

	//billing
	public virtual string PurchasableItemCost(string Id)
	{
		return Store.Price(Id);
	}
	public virtual void Purchase(string Id)
	{
		Store.Buy(Id, Purchased);
	}
	/// <summary>
	/// A paid purchase grants TuneIAPAmount n for "diamonds n", or the doubler.
	/// </summary>
	void Purchased(string Id, bool Paid)
	{
		if (!Paid)
		{
			Popup(Loc.L("The purchase failed") + ". " + Loc.L("TryLater") + ".");
			return;
		}
		if (Id == "doubler") Saver.Set("Doubler", true);
		else Game.TheGame.AddCurrency((int)Mathf.Ceil(Tune("TuneIAPAmount" + Id.Substring("diamonds".Length))));
		Saver.Save();
		Game.TheGame.ShowShop();
	}
	public virtual void Restore()
	{
		Store.Restore(Restored);
	}
	void Restored(string[] Ids)
	{
		foreach (string Id in Ids)
			if (Id == "doubler") Saver.Set("Doubler", true);
		Saver.Save();
		Popup(Ids.Length.ToString() + " " + Loc.L("purchases restored"));
	}

	//ads
	public virtual bool CachedVideo()
	{
		return Advertisement.IsReady();
	}
	public virtual void ForceInitialVideoFetch()
	{
		Advertisement.Load();
	}
	public virtual void FirstAd()
	{
		ShowAd();
	}
	public virtual void MenuReturnAd()
	{
		ShowAd();
	}
	void ShowAd()
	{
		if (Advertisement.IsReady()) Advertisement.Show(null);
	}
	public virtual void RunVideo()
	{
		if (!Advertisement.IsReady())
		{
			Popup(Loc.L("No video is ready") + ". " + Loc.L("TryLater") + ".");
			return;
		}
		Advertisement.Show(VideoFinished);
	}
	/// <summary>
	/// A video watched on the character screen counts toward that character ("CV" plus its index);
	/// one watched after a course pays its currency again.
	/// </summary>
	void VideoFinished(bool Finished)
	{
		if (!Finished) return;
		Game TheGame = Game.TheGame;
		if (TheGame.CharacterMenu.activeSelf)
		{
			string Key = "CV" + TheGame.VisibleCharacter.ToString();
			Saver.SetInt(Key, Saver.GetInt(Key) + 1);
			Saver.Save();
			TheGame.StartCoroutine(TheGame.ShowCharacter(TheGame.VisibleCharacter));
		}
		else
		{
			TheGame.AddCurrency(TheGame.GameOverCurrencyEarned);
			TheGame.GameOverBonusMenu.SetActive(false);
		}
	}
}
