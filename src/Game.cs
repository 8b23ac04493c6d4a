using UnityEngine;
using System;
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
    public virtual void Start()
    {
		Menu = (Menus)GetComponent(typeof(Menus));
		nDraw = (NDraw)GetComponent(typeof(NDraw));
		TheGame = this;
		RenderSettings.ambientLight = new Color(0.639F, 0.639F, 0.639F);
		nDraw.Initialize(new Vector2(8f, 8f));
		if (Debug.isDebugBuild)
		{
			// Debug builds reset currency on every start, before AddCurrency(0) runs.
			Saver.SetInt("Currency", 0);
		}
		CrewStart();
		AddWeekly(0);
		AddCareer(0);
		AddCurrency(0);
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
		TrackObjects = new TrackRoad();
		// All TrackObjects arrays share one index, which is the child order under
		// TrackObjectParents.
		TrackObjects.Holders = new GameObject[TrackObjectParents.transform.childCount];
		TrackObjects.Meshes = new GameObject[TrackObjectParents.transform.childCount];
		TrackObjects.Sets = new int[TrackObjectParents.transform.childCount];
		TrackObjects.SetIndexes = new int[TrackObjectParents.transform.childCount];
		TrackObjects.Costs = new int[TrackObjectParents.transform.childCount];
		TrackObjects.CostTexts = new Text[TrackObjectParents.transform.childCount];
		{
			for (int i = 0; i < TrackObjectParents.transform.childCount; i++)
			{
				TrackObjects.Sets[i] = -1;
				TrackObjects.Holders[i] = TrackObjectParents.transform.GetChild(i).gameObject;
				var adt1 = UnityRuntimeServices.GetEnumerator(TrackObjects.Holders[i].transform);
				while (adt1.MoveNext())
				{
					Transform mesh = (Transform)adt1.Current;
					// The first child without a Collider is taken as the visible mesh. Each holder
					// needs one, because the name check further down reads Meshes[i].name.
					if ((!mesh.GetComponent(typeof(Collider))))
					{
						TrackObjects.Meshes[i] = mesh.gameObject;
						break;
					}
				}
			}
		}
		TrackObjects.Icons = new Transform[TrackObjectParents.transform.childCount];
		// The source holders are hidden only after their children have been cached. Later
		// Instantiate calls still copy from them.
		TrackObjectParents.SetActive(false);
		{
			for (int i = 0; i < TrackObjects.Holders.Length; i++)
			{
				var gameObject = (GameObject)Instantiate(TrackObjectHolder);
				gameObject.SetActive(true);
				gameObject.transform.SetParent(TrackObjectHolder.transform.parent);
				// The sibling index keeps each button in the same position as its index i. The
				// drag listener passes that i back.
				gameObject.transform.SetSiblingIndex(i);
				gameObject.transform.localScale = Vector3.one;
				var zPosTemp = 0;
				gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, zPosTemp);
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
				Menus.AddButtonListener((Button)(gameObject.GetComponent(typeof(Button))), this.ObjectDragged, i);
				var obstacle = (GameObject)Instantiate(TrackObjects.Holders[i]);
				GameObject g2 = null;
				var adt3 = UnityRuntimeServices.GetEnumerator(obstacle.transform);
				while (adt3.MoveNext())
				{
					Transform child = (Transform)adt3.Current;
					// This uses the same rule as the Meshes scan: the icon copy's first
					// collider-less child is picked.
					if ((!child.GetComponent(typeof(Collider))))
					{
						g2 = child.gameObject;
						break;
					}
				}
				obstacle.transform.SetParent(gameObject.transform);
				obstacle.transform.localEulerAngles = new Vector3(0, 180, 0);
				TrackObjects.Icons[i] = obstacle.transform;
				obstacle.transform.localScale = Vector3.one * 8;
				if ((TrackObjects.Meshes[i].name == "Building_OfficeStepped_Grey") || (TrackObjects.Meshes[i].name == "Building_OfficeStepped_Brown") || (TrackObjects.Meshes[i].name == "Building_OfficeStepped_Blue"))
				{
					// These stepped office meshes are drawn at 8 * 0.8 = 6.4 instead of 8.
					obstacle.transform.localScale = obstacle.transform.localScale * 0.8F;
				}
				obstacle.transform.localPosition = new Vector3(0, 0, -50);
				ChangeLayersRecursively(obstacle.transform);
			}
		}
		{
			for (int a = 0; a < ObstacleSets.Length; a++)
			{
				{
					for (int b = 0; b < ObstacleSets[a].Obstacles.Length; b++)
					{
						{
							for (int i = 0; i < TrackObjectParents.transform.childCount; i++)
							{
								// The Sets[i] == -1 test makes the first set that lists an
								// obstacle win. Any later set listing the same object is ignored.
								// The break stops once one match is found for this entry.
								if (((TrackObjects.Sets[i] == -1) && (ObstacleSets[a].Obstacles[b] == TrackObjectParents.transform.GetChild(i).gameObject)))
								{
									TrackObjects.Sets[i] = a;
									TrackObjects.SetIndexes[i] = b;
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
									// Set 0 and the first two entries of sets 1 and 2 keep cost 0,
									// so they stay free after scaling. Paid ones scale, e.g. 50 *
									// 1.5 = 75.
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
				CharacterCosts[i] = (int)(UnityEngine.Mathf.Round(Menus.Tune("CharacterCostBase") + UnityEngine.Mathf.Pow(i * Menus.Tune("CharacterCostScalar"), Menus.Tune("CharacterCostExponent"))));
				// This rounds to the nearest 10, e.g. 137 -> 13.7 -> 14 -> 140. Mathf.Round sends
				// halves to the even number, so 125 becomes 120.
				CharacterCosts[i] = (int)(UnityEngine.Mathf.Round(CharacterCosts[i] * 0.1F) * 10);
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
				// Any nonzero video count shows the video price style instead of diamonds. The
				// three icon/box arrays must be at least as long as CharacterButtonIcons.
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
		TrackStart.SetActive(false);
		TrackEnd.SetActive(false);
		SlotCosts = new int[SlotsNames.Length];
		{
			for (int i = 0; i < SlotsNames.Length; i++)
			{
				// This uses the same nearest-10 rounding as characters. When i = 0, Pow gives 0
				// for a positive exponent, so the first slot costs only the rounded base.
				SlotCosts[i] = (int)(UnityEngine.Mathf.Round((Menus.Tune("SlotCostBase") + UnityEngine.Mathf.Pow(i * Menus.Tune("SlotCostScalar"), Menus.Tune("SlotCostExponent"))) * 0.1F) * 10);
			}
		}
		{
			for (int i = 0; i < ObjectsToHide.Length; i++)
			{
				ObjectsToHide[i].SetActive(false);
			}
		}
		SkyDome.Rotate(new Vector3(0, Random.Range(0, 360), 0), Space.World);
		if (!Saver.GetBoolean("PlayedBefore"))
		{
			Saver.Set("FirstEverOpen", true);
			Saver.Set("PlayedBefore", true);
			Saver.Save();
			ActiveTrackData = "-1,-500,336,0,100;-2,125,338,0,100;50,-181,-130,0,100;58,-1082,292,0,100;54,742,424,0,100;32,-182,213,11,25";
			TutorialPlaythrough = true;
			// -2 loads the tutorial track set in ActiveTrackData, and 0 loads the normal game.
			StartCoroutine(Menu.LoadGame(-2));
		}
		else
		{
			// FirstEverOpen is set only on the launch that starts the tutorial. Players who are
			// past PlayedBefore but lack it get every T flag unlocked.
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
	public static void AddTestCallback(EventTrigger.Entry Butt, Action<int> Func, int i)
	{
		// i is a parameter, so each listener keeps its own index rather than a shared loop
		// variable.
		Butt.callback.AddListener((e) => Func(i));
	}
}
