/*
 * Game is the central scene component. Start publishes static references to itself and its Menus
 * and NDraw siblings, writes first-launch save values, and builds the piece catalogue from
 * TrackObjectParents, giving each piece a button, a set, a set position and a price. It then
 * prices characters and slots and starts the tutorial or normal game load. Currency, weekly and
 * career totals live in Saver and are copied to their ticker texts after each change. The track
 * builder turns save strings into BuildTrackCreatedObjects, places pieces dragged from the
 * catalogue and tints overlapping ones red. The coroutine methods at the end pass their work to
 * routine objects that hold this Game.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
#pragma warning disable 219
#pragma warning disable 414
using UnityScript.Lang;
using Boo.Lang.Runtime;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Type = System.Type;
using String = System.String;
public partial class Game : MonoBehaviour
{
	public float ActiveTrackBestTime;
	public float[] ActiveTrackBestTimeHolder;
	public string ActiveTrackCreatorName;
	public string ActiveTrackData;
	public int ActiveTrackID;
	public string ActiveTrackInviteCode;
	public float ActiveTrackLength;
	public float ActiveTrackMatched;
	public string ActiveTrackName;
	public string[] ActiveTrackRecordNames;
	public float[] ActiveTrackRecordTimes;
	public float Activity;
	public Vector2 BigPoint;
	public int BoardToShow;
	public float BuildDefaultSize = 5;
	public float BuildLimit = 20;
	public GameObject BuildMenu;
	/// <summary>
	/// The pieces of the course being built, in list order. After ReorderObjects, the object at
	/// index i is named "TrackObject" plus i.
	/// </summary>
	public List<BuildTrackObject> BuildTrackCreatedObjects = new List<BuildTrackObject>();
	public List<GameObject> BuildTrackWarningObjects = new List<GameObject>();
	public Vector2 CamInertia;
	public Vector2 CamOffset;
	public int CareerEarned;
	public Image[] CharacterButtonIcons;
	public Button[] CharacterButtons;
	public Image[] CharacterCostBoxes;
	public Image[] CharacterCostDiamondIcons;
	/// <summary>
	/// Filled in Start with one entry per character button. Character i costs CharacterCosts[i]
	/// unless CharacterVideoUnlocks[i] is non-zero.
	/// </summary>
	public int[] CharacterCosts;
	public Text[] CharacterCostValues;
	public Image[] CharacterCostVideoIcons;
	public Sprite CharacterDiamondBox;
	public GameObject CharacterMenu;
	public Text CharacterName;
	public GameObject[] CharacterPrefabs;
	public Text CharacterRecoveryValue;
	public Button CharacterUnlockButton;
	public GameObject CharacterUnlockDiamondIcon;
	public Text CharacterUnlockTitle;
	public Text CharacterUnlockVideoCounter;
	public GameObject CharacterUnlockVideoIcon;
	public Sprite CharacterVideoBox;
	public int[] CharacterVideoUnlocks;
	public CharParam[] CharParams;
	public Transform CloudHolder;
	public GameObject[] CloudPrefabs;
	public GameObject[] Clouds;
	public int ConquestSecondsRemaining;
	public float Counter;
	public GameObject CrewBoardsCareerBanner;
	public Sprite CrewBoardsCareerBox;
	public Text CrewBoardsConquestEnds;
	public Image[] CrewBoardsIcons;
	public GameObject CrewBoardsMenu;
	public Text[] CrewBoardsNames;
	public Text[] CrewBoardsNumbers;
	public GameObject[] CrewBoardsRewardHeaders;
	public GameObject[] CrewBoardsRows;
	public int CrewBoardsRowsRequested;
	public ScrollRect CrewBoardsScroll;
	public Text[] CrewBoardsTags;
	public Image[] CrewBoardsValueBoxes;
	public Text[] CrewBoardsValues;
	public GameObject CrewBoardsWeeklyBanner;
	public Sprite CrewBoardsWeeklyBox;
	public Text[] CrewBoardsWeeklyPrizeAmounts;
	public float CrewBonusPercentage = 0.5f;
	public int CrewCategory;
	public InputField CrewChatInput;
	public int CrewChatLastMessageID;
	public GameObject CrewChatMenu;
	public string CrewChatMessage;
	public GameObject CrewChatMessageObject;
	public List<Text> CrewChatMessageObjects = new List<Text>();
	public List<string> CrewChatMessages = new List<string>();
	public List<string> CrewChatPlayers = new List<string>();
	public Button CrewChatSendButton;
	public GameObject[] CrewChatToggles;
	public Button CrewChooseIconButton;
	public GameObject CrewChooseIconMenu;
	public Button CrewCreateButton;
	public int CrewCreateCost;
	public Button CrewCreateIcon;
	public Image CrewCreateIconImage;
	public int CrewCreateIconIndex;
	public Text CrewCreateIconTag;
	public GameObject CrewCreateMenu;
	public InputField CrewCreateMotto;
	public InputField CrewCreateName;
	public Text CrewCreateNameError;
	public Toggle CrewCreatePrivacy;
	public InputField CrewCreateTag;
	public Text CrewCreateTagError;
	public int CrewDataVersion;
	public bool CrewDebug;
	public int CrewIcon;
	public Sprite[] CrewIcons;
	public int CrewIDRequest;
	public GameObject CrewInMenu;
	public Button[] CrewInTabs;
	public GameObject CrewJoinMenu;
	public RectTransform CrewJoinPurchaseCenter;
	public RectTransform CrewJoinPurchaseCenterMessageMask;
	public GameObject CrewJoinRow;
	public RectTransform CrewJoinTopParent;
	public RectTransform CrewJoinTopRect;
	public RectTransform CrewJoinTopRect2;
	public Button[] CrewKickButtons;
	public Text[] CrewKickButtonTexts;
	public GameObject CrewKickMenu;
	public GameObject CrewLoadingWheel;
	public GameObject CrewMainMenu;
	public int CrewMembers;
	public int CrewMembersLimit = 50;
	public GameObject CrewMenu;
	public Text CrewMineCareer;
	public Text CrewMineDescription;
	public Image CrewMineIcon;
	public Text CrewMineInviteCodeValue;
	public Button CrewMineKickButton;
	public Image[] CrewMineMemberRows;
	public Text[] CrewMineMembersCareer;
	public Text[] CrewMineMembersNames;
	public GameObject CrewMineMembersRow;
	public Text CrewMineMembersValue;
	public Text[] CrewMineMembersWeekly;
	public GameObject CrewMineMenu;
	public Text CrewMineMessage;
	public Text CrewMineMessage2;
	public RectTransform CrewMineMessageParent;
	public RectTransform CrewMineMessageRect;
	public RectTransform CrewMineMessageRect2;
	public Button CrewMineMottoButton;
	public Text CrewMineName;
	public Text CrewMineProductionFormula;
	public Text CrewMineProductionValue;
	public Text CrewMineTag;
	public Text CrewMineWeekly;
	public string CrewMotto;
	public GameObject CrewMottoMenu;
	public Toggle CrewMottoPrivacy;
	public InputField CrewMottoSubmitBox;
	public string CrewName;
	public bool CrewNameApproved;
	public GameObject CrewOutMenu;
	public Button[] CrewOutTabs;
	public int CrewPublic;
	public CrewRewards CrewRewards;
	public GameObject CrewRow;
	public Button CrewSearchButton;
	public Button CrewSearchCancelButton;
	public InputField CrewSearchInput;
	public string CrewTag;
	public bool CrewTagApproved;
	public float DifficultyCounter;
	/// <summary>
	/// The z coordinate given to every piece that BuildTrackFromSave or ObjectDragged places.
	/// </summary>
	public float DistanceForBuild;
	public GameObject DraggingObject;
	public int DraggingObjectType;
	public Transform DrawPreviewRotatingObject;
	public bool Dropped;
	public bool FacebookButtonOnce;
	public float FakeOpponentTime;
	public bool FakeOpponentWins;
	public RectTransform FinishIndicator;
	public GameObject FinishIndicatorMenu;
	public bool FirstMen;
	public GameObject FlashingHolder;
	public MeshRenderer[] FlashingMeshes;
	public GameObject GameOverBonusMenu;
	public int GameOverCareerEarned;
	public int GameOverCurrencyEarned;
	public GameObject GameOverMedalInfo;
	public GameObject GameOverMenu;
	public GameObject GameOverNext;
	public Text GameOverPayoutBonusCareer;
	public Text GameOverPayoutBonusCurrency;
	public Text GameOverPayoutBonusWeekly;
	public GameObject GameOverPayoutBoxDetails;
	public Text GameOverPayoutCareer;
	public Text[] GameOverPayoutCareerPieces;
	public Text GameOverPayoutCurrency;
	public Text[] GameOverPayoutCurrencyPieces;
	public Text[] GameOverPayoutTitles;
	public Text GameOverPayoutWeekly;
	public Text[] GameOverPayoutWeeklyPieces;
	public GameObject GameOverRateMenu;
	public Text GameOverResult;
	public Text[] GameOverTimes;
	public Text[] GameOverTimesNames;
	public Text GameOverTimesTrackCode;
	public Text GameOverTimesTrackName;
	public int GameOverWeeklyEarned;
	public Gran GranScript;
	public Rigidbody Hammer;
	public Transform HammerDummy;
	public Transform HandPosition;
	public bool Heavy;
	public RuntimeAnimatorController IdleController;
	public int InCrewCategory;
	public Text InCrewYourCareer;
	public Text InCrewYourWeekly;
	public RectTransform InGameBox;
	public GameObject InGameBoxMenu;
	public RectTransform InGameJoystickPointer;
	public GameObject InGameMenu;
	public GameObject InGamePause;
	public Text[] InGameTimes;
	public Rigidbody InGameWorldHammerFollow;
	public GameObject InGameWorldMenu;
	public bool Intro;
	public GameObject IntroMenu;
	public Button IntroReportButton;
	public Text IntroTrackCreatorName;
	public Text IntroTrackName;
	public Text[] IntroTrackRecordNames;
	public Text[] IntroTrackRecordTimes;
	public Text IntroTrackSharecode;
	public bool IsBuilding;
	public bool IsGameOver;
	public Text[] JoinCrewCareer;
	public Image[] JoinCrewIcons;
	public Text[] JoinCrewMembers;
	public Text[] JoinCrewNames;
	public GameObject[] JoinCrewRows;
	public Text[] JoinCrewTags;
	public Text[] JoinCrewTops;
	public Text[] JoinCrewTops2;
	public Text[] JoinCrewWeekly;
	public RectTransform JoystickLeft;
	public RectTransform JoystickRight;
	public RectTransform JoystickToUse;
	public int LastCareerBoardUpdate = 60;
	public List<Crew> LastCareerMessage = new List<Crew>();
	public int LastCareerRank;
	public int LastConquestBoardUpdate = 60;
	public List<Crew> LastConquestMessage = new List<Crew>();
	public int LastConquestRank;
	public float LastCrewChatUpdate = 9999;
	public bool LastGameWon;
	public int LastObjectsTab;
	public List<Crew> ListedCrews = new List<Crew>();
	public GameObject MainMenu;
	public GameObject MainRate;
	public bool ManipulatingObject;
	public float MatchTime;
	public int MaxADV;
	public int MaxBuild;
	public float MaxDistanceFromTorsoToHammer;
	public int MaxHTS;
	public static Menus Menu;
	public Vector3 MouseDifferenceLast;
	public bool MouseHeldLastFrame;
	public Vector2 MouseLast;
	public Vector2 MousePos;
	public MultiBoard MultiBoard;
	public AudioSource MusicSource;
	public float MyCompletionTime;
	public int MyCompletionTimeInt;
	public static NDraw nDraw;
	public bool NeedToSubtractCost;
	public GameObject NewRecordText;
	public GameObject NewRecordUpdateText;
	public int NumberOfJoinableCrews = 6;
	/// <summary>
	/// The running number used in new piece names. ReorderObjects resets it to the piece count, so
	/// the next dragged piece continues the sequence.
	/// </summary>
	public int ObjectsCreated;
	public GameObject[] ObjectsToHide;
	public ObstacleSet[] ObstacleSets;
	public bool OutOfBoundsing;
	public bool PannedOrZoomed;
	public List<Crew> ParsedUnfilledCrew = new List<Crew>();
	public GameObject PauseMenu;
	public GameObject PauseSkip;
	public Text PauseSkipCost;
	public Vector2 PieceDragOffset;
	public Transform PlaceholderCharacter;
	public Button PlayCode;
	public InputField PlayCodeInput;
	public GameObject PlayMenu;
	public Vector2 PosToUse;
	public GameObject ProfileMenu;
	public int Prog;
	public int Prog2;
	public int ProgVis;
	public int ProgVis2;
	public Text RandomPrompt;
	public bool ReportedThisTrack;
	public GameObject Score;
	public List<Crew> SearchedCrews = new List<Crew>();
	public Text SettingsFriendCode;
	public Text SettingsLeftHanded;
	public GameObject SettingsMenu;
	public GameObject SettingsMusicMuted;
	public Button ShopDoubler;
	public Text ShopDoublerPrice;
	public GameObject ShopFacebook;
	public Text ShopIAP0Value;
	public Text ShopIAP1Value;
	public Text ShopIAP2Value;
	public Text ShopIAP3Value;
	public Text ShopIAP4Value;
	public GameObject ShopMenu;
	public Text ShopPrice0;
	public Text ShopPrice1;
	public Text ShopPrice2;
	public Text ShopPrice3;
	public Text ShopPrice4;
	public Button ShopRestore;
	public GameObject ShopTwitter;
	public bool SkipFrame;
	public bool Skipping;
	public int Skips;
	public Transform SkyDome;
	public Material SkyMat;
	public int SlidingFinger;
	public bool SlidThisFrame;
	/// <summary>
	/// Filled in Start with one rounded price per save slot.
	/// </summary>
	public int[] SlotCosts;
	public Text SlotsInfoCode;
	public Button SlotsInfoEdit;
	public Button SlotsInfoEditName;
	public GameObject SlotsInfoMenu;
	public InputField SlotsInfoName;
	public GameObject SlotsInfoShare;
	public Button SlotsInfoUpload;
	public GameObject SlotsInfoUploadApproved;
	public GameObject SlotsMenu;
	public Text[] SlotsNames;
	public Text[] SlotsUnlockCosts;
	public GameObject[] SlotsUploadedIcons;
	public AudioClip[] Songs;
	public AudioSource SongsSource;
	public RectTransform StartIndicator;
	public bool StoreFacebookPressedYet;
	public bool StoreRatePressedYet;
	public GameObject StoreRowFacebook;
	public GameObject StoreRowRate;
	public GameObject StoreRowTwitter;
	public bool StoreTwitterPressedYet;
	public Vector3 TargetPos;
	public float TheC;
	public Canvas TheCanvas;
	/// <summary>
	/// Set in Start. Other code reaches this instance, Menu and nDraw through these statics, so
	/// they are null until Start has run.
	/// </summary>
	public static Game TheGame;
	public Text TickerCareer;
	public Text TickerCurrency;
	public GameObject TickerMenu;
	public Text TickerWeekly;
	public int TimeSinceLastCrewButton = 60;
	public int TimeSinceLastCrewChat;
	public Rigidbody Torso;
	public bool TouchedYet;
	public Vector2 TouchLastFrame;
	public Vector2 TouchStart;
	public Button TrackDelete;
	public GameObject TrackEnd;
	public Vector3 TrackEndPos;
	public GameObject TrackFlashingPanel;
	public bool TrackFromCode;
	public GameObject TrackMenu;
	public Button TrackObjectDelete;
	public GameObject TrackObjectEndBox;
	public GameObject TrackObjectHolder;
	public GameObject TrackObjectParents;
	public Button TrackObjectRotate;
	/// <summary>
	/// The piece catalogue. Each array is indexed by the piece's child index under
	/// TrackObjectParents, and the same index is used as the piece type in save strings.
	/// </summary>
	public TrackRoad TrackObjects;
	public GameObject TrackObjectsMenu;
	public Button[] TrackObjectsTabs;
	public bool TrackReplay;
	public InputField TrackReportInput;
	public bool TrackRestart;
	public GameObject TrackStart;
	public Vector3 TrackStartPos;
	public GameObject TrackUnselectedPanel;
	public bool TutorialPlaythrough;
	public bool TwitterButtonOnce;
	public float TwoFingersAngleLastFrame;
	public float TwoFingersDistanceLastFrame;
	public Vector2[] TwoFingersLastFrame;
	public Camera UICam;
	public List<Crew> UnfilledCrews = new List<Crew>();
	public Vector3 Val;
	public bool ViewingSearchResults;
	public int VisibleCharacter;
	public int VisibleSlot;
	public int WeeklyEarned;
	public Crew YourCrew;
	public int YourPlace;

    public virtual void Start()
    {
		// These three statics must be assigned before any call below, since later steps go through
		// Menu and nDraw.
		Menu = (Menus)GetComponent(typeof(Menus));
		nDraw = (NDraw)GetComponent(typeof(NDraw));
		TheGame = this;
		RenderSettings.ambientLight = new Color(0.639F, 0.639F, 0.639F);
		nDraw.Initialize(new Vector2(8f, 8f));
		// In debug builds the saved currency is reset to zero on every start.
		if (Debug.isDebugBuild)
		{
			Saver.SetInt("Currency", 0);
		}
		CrewStart();
		// An amount of zero changes nothing saved; it only copies each saved total onto its ticker
		// text.
		AddWeekly(0);
		AddCareer(0);
		AddCurrency(0);
		// The LaunchedBefore flag is saved inside this block, so the block runs only until one
		// save has completed.
		if (!Saver.GetBoolean("LaunchedBefore"))
		{
			Saver.SetInt("StartingTurn", -1);
			var startingGrid = "-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,21,21,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,0,11,-1,-1,11,0,-1,-1,0,0,-1,-1,0,0,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1,-1";
			startingGrid = startingGrid.Replace("X", (((nDraw.ColorGridSize / 2) + (nDraw.ColorGridSize * UnityEngine.Random.Range(1, nDraw.ColorGridSize)))).ToString());
			Saver.Set("flag_Draw", startingGrid);
			Saver.Set("LaunchedBefore", true);
			Menus.InitializePlayerName();
			Saver.Save();
		}
		// All six arrays get the same length, one slot per child of TrackObjectParents.
		TrackObjects = new TrackRoad();
		TrackObjects.Holders = new GameObject[TrackObjectParents.transform.childCount];
		TrackObjects.Meshes = new GameObject[TrackObjectParents.transform.childCount];
		TrackObjects.Sets = new int[TrackObjectParents.transform.childCount];
		TrackObjects.SetIndexes = new int[TrackObjectParents.transform.childCount];
		TrackObjects.Costs = new int[TrackObjectParents.transform.childCount];
		TrackObjects.CostTexts = new Text[TrackObjectParents.transform.childCount];
		{
			for (int i = 0; i < TrackObjectParents.transform.childCount; i++)
			{
				// -1 means the piece is not yet in any obstacle set. The set loop below assigns a
				// set only while the value is still -1.
				TrackObjects.Sets[i] = -1;
				TrackObjects.Holders[i] = TrackObjectParents.transform.GetChild(i).gameObject;
				// The piece's mesh is taken to be its first child without a Collider. The loop
				// stops at that child.
				var adt1 = UnityRuntimeServices.GetEnumerator(TrackObjects.Holders[i].transform);
				while (adt1.MoveNext())
				{
					Transform mesh = (Transform)adt1.Current;
					if ((!mesh.GetComponent(typeof(Collider))))
					{
						TrackObjects.Meshes[i] = mesh.gameObject;
						break;
					}
				}
			}
		}
		TrackObjects.Icons = new Transform[TrackObjectParents.transform.childCount];
		// The source pieces are hidden so that only instantiated copies appear in the scene.
		TrackObjectParents.SetActive(false);
		{
			// Makes one catalogue button per piece by copying the TrackObjectHolder template into
			// the template's parent.
			for (int i = 0; i < TrackObjects.Holders.Length; i++)
			{
				var gameObject = (GameObject)Instantiate(TrackObjectHolder);
				gameObject.SetActive(true);
				gameObject.transform.SetParent(TrackObjectHolder.transform.parent);
				// Setting the sibling index to i keeps the buttons in the same order as the piece
				// indexes.
				gameObject.transform.SetSiblingIndex(i);
				gameObject.transform.localScale = Vector3.one;
				var zPosTemp = 0;
				gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, zPosTemp);
				// The first child under the button's first child that has a Text becomes the
				// piece's cost label. Its parent is moved to z -150, while the button stays at 0
				// and the icon at -50.
				var adt2 = UnityRuntimeServices.GetEnumerator(gameObject.transform.GetChild(0));
				while (adt2.MoveNext())
				{
					Transform child = (Transform)adt2.Current;
					var text = (Text)(child.GetComponent(typeof(Text)));
					if ((text))
					{
						TrackObjects.CostTexts[i] = text;
						zPosTemp = -150;
						child.parent.localPosition = new Vector3(child.parent.localPosition.x, child.parent.localPosition.y, zPosTemp);
						break;
					}
				}
				// The button is wired to ObjectDragged with this piece's index i.
				Menus.AddButtonListener((Button)(gameObject.GetComponent(typeof(Button))), this.ObjectDragged, i);
				var obstacle = (GameObject)Instantiate(TrackObjects.Holders[i]);
				GameObject g2 = null;
				var adt3 = UnityRuntimeServices.GetEnumerator(obstacle.transform);
				while (adt3.MoveNext())
				{
					Transform child = (Transform)adt3.Current;
					if ((!child.GetComponent(typeof(Collider))))
					{
						g2 = child.gameObject;
						break;
					}
				}
				obstacle.transform.SetParent(gameObject.transform);
				// The icon is turned 180 degrees about y, the same turn BuildTrackFromSave and
				// ObjectDragged give to placed pieces.
				obstacle.transform.localEulerAngles = new Vector3(0, 180, 0);
				TrackObjects.Icons[i] = obstacle.transform;
				// Icons are shown at eight times their size. The three stepped office buildings
				// get 8 × 0.8 = 6.4.
				obstacle.transform.localScale = Vector3.one * 8;
				if ((TrackObjects.Meshes[i].name == "Building_OfficeStepped_Grey") || (TrackObjects.Meshes[i].name == "Building_OfficeStepped_Brown") || (TrackObjects.Meshes[i].name == "Building_OfficeStepped_Blue"))
				{
					obstacle.transform.localScale = obstacle.transform.localScale * 0.8F;
				}
				obstacle.transform.localPosition = new Vector3(0, 0, -50);
				ChangeLayersRecursively(obstacle.transform);
			}
		}
		{
			// Gives each catalogue piece the first set that lists it, together with its index
			// inside that set. The inner break stops after the first matching child.
			for (int a = 0; a < ObstacleSets.Length; a++)
			{
				{
					for (int b = 0; b < ObstacleSets[a].Obstacles.Length; b++)
					{
						{
							for (int i = 0; i < TrackObjectParents.transform.childCount; i++)
							{
								if (((TrackObjects.Sets[i] == -1) && (ObstacleSets[a].Obstacles[b] == TrackObjectParents.transform.GetChild(i).gameObject)))
								{
									TrackObjects.Sets[i] = a;
									TrackObjects.SetIndexes[i] = b;
									// Set 0 is free. Sets 1 and 2 are free for their first two
									// entries and cost 50 after that, and every set 3 piece costs
									// 100. A piece found in no set keeps Sets -1 and cost 0, so
									// ObjectDragged treats it as free.
									if (a == 0)
									{
									}
									else if (a == 1)
									{
										if (b > 1)
										{
											TrackObjects.Costs[i] = 50;
										}
									}
									else if (a == 2)
									{
										if (b > 1)
										{
											TrackObjects.Costs[i] = 50;
										}
									}
									else if (a == 3)
									{
										TrackObjects.Costs[i] = 100;
									}
									// The base price is scaled by the tuning value and rounded.
									// For example, 50 × 1.5 gives 75, while a base of 0 stays 0.
									TrackObjects.Costs[i] = (int)(Mathf.Round(((TrackObjects.Costs[i]) * (Menus.Tune("TrackObjectCostScalar")))));
									break;
								}
							}
						}
					}
				}
			}
		}
		CharacterCosts = new int[CharacterButtonIcons.Length];
		CharacterVideoUnlocks = new int[CharacterButtonIcons.Length];
		{
			for (int i = 0; i < CharacterCosts.Length; i++)
			{
				// The price is base + (i × scalar)^exponent, rounded and then rounded to the
				// nearest ten. For example, a raw value of 123 gives Round(12.3) = 12, which
				// becomes 120.
				CharacterCosts[i] = (int)(UnityEngine.Mathf.Round(Menus.Tune("CharacterCostBase") + UnityEngine.Mathf.Pow(i * Menus.Tune("CharacterCostScalar"), Menus.Tune("CharacterCostExponent"))));
				CharacterCosts[i] = (int)(UnityEngine.Mathf.Round(CharacterCosts[i] * 0.1F) * 10);
				// Only the indexes listed here get a video count. Every other character stays at 0
				// and is bought with currency.
				if (i == 4)
				{
					CharacterVideoUnlocks[i] = 1;
				}
				else if (i == 7)
				{
					CharacterVideoUnlocks[i] = 5;
				}
				else if (i == 11)
				{
					CharacterVideoUnlocks[i] = 10;
				}
				else if (i == 11)
				{
					CharacterVideoUnlocks[i] = 15;
				}
				else if (i == 15)
				{
					CharacterVideoUnlocks[i] = 20;
				}
				else if (i == 21)
				{
					CharacterVideoUnlocks[i] = 25;
				}
				else if (i == 24)
				{
					CharacterVideoUnlocks[i] = 30;
				}
				else if (i == 24)
				{
					CharacterVideoUnlocks[i] = 35;
				}
				else if (i == 27)
				{
					CharacterVideoUnlocks[i] = 40;
				}
				else if (i == 30)
				{
					CharacterVideoUnlocks[i] = 50;
				}
				// A character with a video count gets the video icon and box, and every other
				// character gets the diamond ones. The three icon and box arrays must be at least
				// as long as CharacterButtonIcons.
				if (CharacterVideoUnlocks[i] != 0)
				{
					CharacterCostVideoIcons[i].gameObject.SetActive(true);
					CharacterCostDiamondIcons[i].gameObject.SetActive(false);
					CharacterCostBoxes[i].sprite = CharacterVideoBox;
				}
				else
				{
					CharacterCostVideoIcons[i].gameObject.SetActive(false);
					CharacterCostDiamondIcons[i].gameObject.SetActive(true);
					CharacterCostBoxes[i].sprite = CharacterDiamondBox;
				}
			}
		}
		// The store rows pay once: a saved flag hides its row, and Facebook reveals the Twitter row.
		StoreRatePressedYet = Saver.GetBoolean("HasRated2");
		StoreFacebookPressedYet = Saver.GetBoolean("FacebookFollow");
		StoreTwitterPressedYet = Saver.GetBoolean("TwitterFollow");
		StoreRowRate.SetActive(!StoreRatePressedYet);
		StoreRowFacebook.SetActive(!StoreFacebookPressedYet);
		StoreRowTwitter.SetActive(StoreFacebookPressedYet && !StoreTwitterPressedYet);
		TrackStart.SetActive(false);
		TrackEnd.SetActive(false);
		SlotCosts = new int[SlotsNames.Length];
		{
			for (int i = 0; i < SlotsNames.Length; i++)
			{
				// Uses the same curve as the character prices but rounds to tens in one step. For
				// example, a raw value of 347 gives Round(34.7) = 35, which becomes 350.
				SlotCosts[i] = (int)(UnityEngine.Mathf.Round((Menus.Tune("SlotCostBase") + UnityEngine.Mathf.Pow(i * Menus.Tune("SlotCostScalar"), Menus.Tune("SlotCostExponent"))) * 0.1F) * 10);
			}
		}
		{
			for (int i = 0; i < ObjectsToHide.Length; i++)
			{
				ObjectsToHide[i].SetActive(false);
			}
		}
		// The integer Random.Range excludes its upper bound, so the sky turns by a whole number of
		// degrees from 0 to 359.
		SkyDome.Rotate(new Vector3(0, Random.Range(0, 360), 0), Space.World);
		// On the first play, FirstEverOpen and PlayedBefore are both saved. The tutorial course is
		// then loaded as type -2.
		if (!Saver.GetBoolean("PlayedBefore"))
		{
			Saver.Set("FirstEverOpen", true);
			Saver.Set("PlayedBefore", true);
			Saver.Save();
			// The tutorial course uses the BuildTrackFromSave format and lists the start and
			// finish markers first. For example, "-1,-500,336,0,100" puts the start at (-5, 3.36)
			// with scale 1.
			ActiveTrackData = "-1,-500,336,0,100;-2,125,338,0,100;50,-181,-130,0,100;58,-1082,292,0,100;54,742,424,0,100;32,-182,213,11,25";
			TutorialPlaythrough = true;
			StartCoroutine(Menu.LoadGame(-2));
		}
		else
		{
			// FirstEverOpen is set only in the first-play branch above. When PlayedBefore is saved
			// but FirstEverOpen is not, every catalogue piece is marked owned, and this repeats on
			// each launch while the flag stays unset.
			if (!Saver.GetBoolean("FirstEverOpen"))
			{
				{
					for (int i = 0; i < TrackObjects.Icons.Length; i++)
					{
						Saver.Set("T" + Convert.ToString(i), true);
					}
				}
				Saver.Save();
			}
			StartCoroutine(Menu.LoadGame(0));
		}
	}
	/// <summary>
	/// Each listener captures its own copy of the i argument, so every entry passes its own index
	/// to Func. The event data is ignored.
	/// </summary>
	public static void AddTestCallback(EventTrigger.Entry Butt, Action<int> Func, int i)
	{
		Butt.callback.AddListener((e) => Func(i));
	}

	/// <summary>
	/// Sets up the clan screens and the tuning values, which Start reads next.
	/// </summary>
	public virtual void CrewStart()
	{
		InitializeTune();
		AddCrewMenus();
		AddCrewKickButtons();
	}
	public virtual void AddCurrency(int Amount)
	{
		AddToTicker("Currency", Amount, TickerCurrency);
	}
	public virtual void AddWeekly(int Amount)
	{
		AddToTicker("WeeklyRewards", Amount, TickerWeekly);
	}
	public virtual void AddCareer(int Amount)
	{
		AddToTicker("CareerRewards", Amount, TickerCareer);
	}
	/// <summary>
	/// Adds to a saved total and shows the new total on its ticker text.
	/// </summary>
	public virtual void AddToTicker(string Key, int Amount, Text Ticker)
	{
		// The total is read, changed, saved and then read again for display, so the ticker shows
		// the value Saver holds.
		Saver.SetInt(Key, Saver.GetInt(Key) + Amount);
		Saver.Save();
		Ticker.text = Saver.GetInt(Key).ToString();
	}
	/// <summary>
	/// Spends the cost if the currency covers it. Otherwise the NotEnough popup offers the shop.
	/// </summary>
	public virtual bool EnoughGold(int Cost)
	{
		// A cost equal to the balance is accepted and leaves zero.
		if (Saver.GetInt("Currency") >= Cost)
		{
			AddCurrency(-Cost);
			return true;
		}
		// The popup hands the player's yes or no to NotEnoughStore, which opens the shop only on
		// yes.
		Menu.Popup(Loc.L("NotEnough") + ". " + Loc.L("GetMoreNow"), NotEnoughStore);
		return false;
	}
	public virtual void NotEnoughStore(bool Choice)
	{
		if (Choice) ShowShop();
	}
	/// <summary>
	/// Builds a course from its save string, "type,x*100,y*100,rot*10,scale*100;...". Types -1 and -2
	/// are the start and finish markers, and an empty course starts with the two markers alone.
	/// </summary>
	public virtual void BuildTrackFromSave(string Data)
	{
		// An empty string becomes a course with the start at (-3, 0) and the finish at (3, 0).
		// Both have no rotation and scale 1.
		if (Data == string.Empty) Data = "-1,-300,0,0,100;-2,300,0,0,100";
		// The list is replaced rather than cleared.
		BuildTrackCreatedObjects = new List<BuildTrackObject>();
		foreach (string Piece in Data.Split(';'))
		{
			// Each piece must have at least five comma-separated integers. int.Parse throws on a
			// non-number, and a short piece throws on the missing index.
			string[] Values = Piece.Split(',');
			int Type = int.Parse(Values[0]);
			GameObject Obj;
			if (Type == -1) Obj = Instantiate(TrackStart);
			else if (Type == -2) Obj = Instantiate(TrackEnd);
			else Obj = Instantiate(TrackObjects.Holders[Type]);
			Obj.SetActive(true);
			// Positions are stored in hundredths. For example, -182 and 213 become (-1.82, 2.13).
			Vector2 Pos = new Vector2(int.Parse(Values[1]) * 0.01f, int.Parse(Values[2]) * 0.01f);
			float Scale = int.Parse(Values[4]) * 0.01f;
			Obj.transform.position = new Vector3(Pos.x, Pos.y, DistanceForBuild);
			// Rotation is stored in tenths of a degree, so 11 becomes 1.1 degrees about z.
			Obj.transform.eulerAngles = new Vector3(0, 180, int.Parse(Values[3]) * 0.1f);
			// Scale is stored in hundredths and applied to x and y only. The prefab's own z scale
			// is kept; for example, 25 gives 0.25.
			Obj.transform.localScale = new Vector3(Scale, Scale, Obj.transform.localScale.z);
			// The marker positions are kept with z set to 0, not the build depth.
			if (Type == -1) TrackStartPos = new Vector3(Pos.x, Pos.y, 0);
			else if (Type == -2) TrackEndPos = new Vector3(Pos.x, Pos.y, 0);
			// The angle is read back from eulerAngles, which Unity reports from 0 to 360, and the
			// cast to int drops the fraction. For example, 1.1 is stored as 1.
			BuildTrackCreatedObjects.Add(new BuildTrackObject(Obj, Pos, (int)Obj.transform.eulerAngles.z, Obj.transform.localScale, Type, true));
		}
		ReorderObjects();
	}
	/// <summary>
	/// Numbers the course's objects by their place in the list, which a deletion shifts.
	/// </summary>
	public virtual void ReorderObjects()
	{
		for (int i = 0; i < BuildTrackCreatedObjects.Count; i++) BuildTrackCreatedObjects[i].Obj.name = "TrackObject" + i.ToString();
		// Keeping this counter equal to the list length means the next piece from ObjectDragged
		// gets the next unused number.
		ObjectsCreated = BuildTrackCreatedObjects.Count;
	}
	/// <summary>
	/// A piece's button places that piece in the middle of the view, held for dragging. It is free
	/// if it costs nothing, is owned ("T" plus its index) or is one of the first five priced pieces;
	/// otherwise it is bought once.
	/// </summary>
	public virtual void ObjectDragged(int Index)
	{
		// Payment is checked only for a priced piece that is not yet saved as owned.
		if (TrackObjects.Costs[Index] != 0 && !Saver.GetBoolean("T" + Index.ToString()))
		{
			// A free use is counted on each press but does not mark the piece owned. Pressing the
			// same priced piece twice uses two of the five free uses.
			if (Saver.GetInt("FreeObjects") < 5) Saver.SetInt("FreeObjects", Saver.GetInt("FreeObjects") + 1);
			else if (EnoughGold(TrackObjects.Costs[Index])) Saver.Set("T" + Index.ToString(), true);
			else return;
			// This save runs only when a free use was counted or a purchase was recorded. A
			// refused purchase returns before it.
			Saver.Save();
		}
		StopFlashingPiece();
		TrackObjectsMenu.SetActive(false);
		// The new piece is named from ObjectsCreated and placed at this object's x and y at the
		// build depth, unrotated apart from the 180-degree turn about y.
		DraggingObject = Instantiate(TrackObjects.Holders[Index]);
		DraggingObject.SetActive(true);
		DraggingObject.name = "TrackObject" + ObjectsCreated.ToString();
		ObjectsCreated++;
		DraggingObjectType = Index;
		DraggingObject.transform.position = new Vector3(transform.position.x, transform.position.y, DistanceForBuild);
		DraggingObject.transform.eulerAngles = new Vector3(0, 180, 0);
		PieceDragOffset = Vector2.zero;
		// The coroutine is started by its method name, so FlashPiece must keep that name. Unity's
		// StopCoroutine with a string stops only coroutines that were started with a string.
		StartCoroutine("FlashPiece", DraggingObject);
	}
	/// <summary>
	/// Overlapping pieces are listed and shown in red until the overlap ends; a drop is refused while
	/// the list holds any.
	/// </summary>
	public virtual void AddBuildTrackWarningObjects(GameObject Obj)
	{
		// The check keeps each object in the list once.
		if (BuildTrackWarningObjects.Contains(Obj)) return;
		BuildTrackWarningObjects.Add(Obj);
		Renderer Rend = (Renderer)Obj.GetComponent(typeof(Renderer));
		// Reading Renderer.material gives this object its own material copy, so only this object
		// turns red.
		if (Rend) Rend.material.color = Color.red;
	}
	public virtual void RemoveBuildTrackWarningObjects(GameObject Obj)
	{
		BuildTrackWarningObjects.Remove(Obj);
		// The null test covers an object destroyed while listed. Unity's overloaded bool treats it
		// as missing, so no tint is attempted.
		Renderer Rend = Obj ? (Renderer)Obj.GetComponent(typeof(Renderer)) : null;
		if (Rend) Rend.material.color = Color.white;
	}
	/// <summary>
	/// Each pass removes index 0 and sets that object back to white, so the list shrinks by one per
	/// pass until it is empty.
	/// </summary>
	public virtual void RemoveAllBuildTrackWarningObjects()
	{
		while (BuildTrackWarningObjects.Count > 0) RemoveBuildTrackWarningObjects(BuildTrackWarningObjects[0]);
	}
	/// <summary>
	/// Builds a character from its prefab into CharParams[Slot], with the drawn face on its face
	/// material. The character that stood in the slot before is destroyed.
	/// </summary>
	public virtual void GenerateCharacter(int Slot, int Index, string Face, int Shoes)
	{
		// The old character is destroyed before its CharParam is replaced. Otherwise the old
		// object would no longer be referenced from CharParams.
		DestroyCharacter(Slot);
		CharParams[Slot] = new CharParam();
		CharParams[Slot].Character = Instantiate(CharacterPrefabs[Index]);
		CharParams[Slot].Character.SetActive(true);
		CharParams[Slot].Anim = (Animator)CharParams[Slot].Character.GetComponent(typeof(Animator));
		// The prefab must have a child named "Face". Its renderer's material gets the texture
		// nDraw builds from the Face string.
		CharParams[Slot].Face = CharParams[Slot].Character.transform.Find("Face").gameObject;
		((Renderer)CharParams[Slot].Face.GetComponent(typeof(Renderer))).material.mainTexture = nDraw.DrawStrToTexture(Face);
	}
	public virtual void DestroyCharacter(int Slot)
	{
		// An empty slot or an already destroyed character is skipped.
		if (CharParams[Slot] != null && CharParams[Slot].Character) Destroy(CharParams[Slot].Character);
	}
	/// <summary>
	/// A character that costs nothing is owned from the start; others are bought ("C" plus the index)
	/// or unlocked by watching their number of videos ("CV" plus the index).
	/// </summary>
	public virtual bool CharacterOwned(int Index)
	{
		// Only a character with neither a price nor a video count is owned without a save entry.
		if (CharacterCosts[Index] == 0 && CharacterVideoUnlocks[Index] == 0) return true;
		if (Saver.GetBoolean("C" + Index.ToString())) return true;
		// For example, character 4 needs 1 video, so a saved "CV4" of 1 or more makes it owned.
		return CharacterVideoUnlocks[Index] > 0 && Saver.GetInt("CV" + Index.ToString()) >= CharacterVideoUnlocks[Index];
	}
	/// <summary>
	/// The selected character's payout multiplier: each character gives 5% more than the one before.
	/// </summary>
	public virtual float CharacterBonus()
	{
		// Character 4 gives 1 + 0.05 × 4 = 1.2, and character 0 gives 1.
		return 1f + 0.05f * Saver.GetInt("YourCharacter");
	}
	/// <summary>
	/// Joins the clan that is stored with the signed-in account, as the only listed clan.
	/// </summary>
	public virtual void CrewJoinFromID(int ID)
	{
		// Creates a Crew with only its ID set and makes it the whole listed set. JoinCrew(0) then
		// works on that entry, and any earlier listing is dropped.
		Crew Stored = new Crew();
		Stored.ID = ID;
		ListedCrews = new List<Crew>();
		ListedCrews.Add(Stored);
		StartCoroutine(JoinCrew(0));
	}
	/// <summary>
	/// Turns the previewed character about its vertical axis until it is replaced.
	/// </summary>
	public virtual IEnumerator RotateCharacterModel()
	{
		// The model is read once at the start. When GenerateCharacter destroys it, Unity's bool
		// test becomes false and the loop ends instead of turning the new model.
		GameObject Model = CharParams[0].Character;
		while (Model)
		{
			// At 45 degrees per second, a full turn takes 8 seconds.
			Model.transform.Rotate(new Vector3(0, 45 * Time.deltaTime, 0), Space.World);
			yield return null;
		}
	}
	/// <summary>
	/// Each coroutine method from here on creates a routine object holding its arguments and this
	/// Game, and returns that object's enumerator for StartCoroutine to run.
	/// </summary>
	public virtual IEnumerator FinishCourse()
	{
		return new FinishCourseRoutine(this).GetEnumerator();
	}
	public virtual IEnumerator GetTrackReport(string Code)
	{
		return new GetTrackReportRoutine(Code, this).GetEnumerator();
	}
	/// <summary>
	/// ObjectDragged starts this method by the name "FlashPiece", so renaming it stops that call
	/// from finding it.
	/// </summary>
	public virtual IEnumerator FlashPiece(GameObject Obj)
	{
		return new TimeChangeRoutine(Obj, this).GetEnumerator();
	}
	public virtual IEnumerator ShowTrackObjectsTab(int Index)
	{
		return new ShowTrackObjectsTabRoutine(Index, this).GetEnumerator();
	}
	public virtual IEnumerator UploadTrack()
	{
		return new UploadTrackRoutine(this).GetEnumerator();
	}
	public virtual IEnumerator ShowCharacter(int Index)
	{
		return new ShowCharacterRoutine(Index, this).GetEnumerator();
	}
	public virtual IEnumerator CheckVideoCache()
	{
		return new CheckVideoCacheRoutine(this).GetEnumerator();
	}
	public virtual IEnumerator CrewBoards(int Board)
	{
		return new CrewBoardsRoutine(Board, this).GetEnumerator();
	}
}
