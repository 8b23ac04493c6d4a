/*
 * Runs Game's coroutines as generator classes whose nested Enumerator keeps its locals as fields
 * and tracks progress in _state: 1 means ended, 2 means resume after the last yield, and any other
 * value means the first call. FinishCourseRoutine ends a run by ranking MatchTime against the
 * track's three stored records, showing the board and payout, crediting currency, career and
 * weekly points, and rewriting the board. The upload and clan routines post a WWWForm, yield the
 * WWW and handle the colon-separated reply when resumed. The tab and character routines rebuild
 * menus and wait while a popup is open, and CheckVideoCacheRoutine polls every two seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

public partial class Game : MonoBehaviour
{
	internal sealed partial class FinishCourseRoutine : GenericGenerator<object> {
		/// <summary>
		/// Game whose fields the routine reads and writes; it is handed to each new Enumerator.
		/// </summary>
		internal Game game;
		public FinishCourseRoutine(Game self_)
		{
			game = self_;
		}
		public override IEnumerator<object> GetEnumerator()
		{
			return new Enumerator(game);
		}
		internal sealed partial class Enumerator : GenericGeneratorEnumerator<object>, IEnumerator {
			/// <summary>
			/// Locals of MoveNext kept as fields so they survive between calls; i is reused by
			/// every loop.
			/// </summary>
			internal int i;
			internal int oldPlace;
			internal float oldTime;
			internal int shift;
			internal int[] currencyPieces;
			internal int[] careerPieces;
			internal int[] weeklyPieces;
			internal bool newBest;
			internal int reportedTime;
			internal float[] oldTimes;
			internal string[] oldNames;
			internal Game game;
			public Enumerator(Game self_)
			{
				game = self_;
			}
			public override bool MoveNext()
			{
				// State 1 means the routine has ended, and state 2 means it is resuming after a
				// popup wait on the tutorial path below.
				if (_state == 1)
				{
					return false;
				}
				if (_state != 2)
				{
					// GameEnded lets the finish run once per game: a second start returns at once
					// without touching menus or payouts.
					if (Menus.GameEnded)
					{
						return false;
					}
					Menus.GameEnded = true;
					game.Torso.isKinematic = true;
					game.InGameMenu.SetActive(false);
					game.InGameWorldMenu.SetActive(false);
					game.PauseMenu.SetActive(false);
					game.TickerMenu.SetActive(false);
					game.IntroMenu.SetActive(false);
					if (game.TrackFromCode)
					{
						game.GameOverNext.SetActive(false);
					}
					else
					{
						game.GameOverNext.SetActive(true);
					}
					// Tutorial playthroughs skip ranking and payout and fall through to the popup
					// wait at the end. Every other path returns false inside this block.
					if (!game.TutorialPlaythrough)
					{
						// Mode -2 outside a load marks the visible slot as cleared, saves and
						// reloads the game at once, with no board or payout.
						if (Menus.GameMode == -2 && !Menus.LoadingGame)
						{
							Saver.Set("TrackCleared" + game.VisibleSlot.ToString(), true);
							Saver.Save();
							game.StartCoroutine(Menu.LoadGame(0));
						}
						else
						{
							game.GameOverTimesTrackName.text = game.ActiveTrackName;
							game.GameOverTimesTrackCode.text = Loc.L("Share Code") + ": " + game.ActiveTrackInviteCode;
							// YourPlace is the first record slot that is empty (time 0) or slower
							// than MatchTime, else 3 for no podium place. Example: records 50, 60,
							// 0 with a time of 55 give 1, and a time of 70 gives 2 because slot 2
							// is empty.
							game.YourPlace = 3;
							for (i = 0; i < 3; i++)
							{
								if (game.ActiveTrackRecordTimes[i] == 0 || game.MatchTime < game.ActiveTrackRecordTimes[i])
								{
									game.YourPlace = i;
									break;
								}
							}
							if (game.YourPlace == 0)
							{
								game.GameOverResult.text = Loc.L("Place1");
							}
							if (game.YourPlace == 1)
							{
								game.GameOverResult.text = Loc.L("Place2");
							}
							if (game.YourPlace == 2)
							{
								game.GameOverResult.text = Loc.L("Place3");
							}
							if (game.YourPlace == 3)
							{
								game.GameOverResult.text = Loc.L("FINISHED");
							}
							Saver.SetInt("CoursesDone", Saver.GetInt("CoursesDone") + 1);
							game.LastGameWon = true;
							oldPlace = 3;
							oldTime = 0f;
							// oldPlace is the player's own slot on the stored board (3 if absent),
							// and oldTime is its time (0 if absent).
							for (i = 0; i < 3; i++)
							{
								if (game.ActiveTrackRecordNames[i] == Menus.PlayerName)
								{
									oldTime = game.ActiveTrackRecordTimes[i];
									oldPlace = i;
									break;
								}
							}
							shift = 0;
							// Builds the four-row board with the player inserted at YourPlace. shift
							// becomes 1 once the player's row is written, so later rows read the
							// record one slot back. Example: place 1 shows record 0, player,
							// record 1, record 2.
							for (i = 0; i < 4; i++)
							{
								if (i == game.YourPlace)
								{
									shift = 1;
									game.GameOverTimes[i].text = game.SecondsToBreakdown(game.MatchTime);
									game.GameOverTimesNames[i].text = "<color=#00c605>" + Menus.PlayerName + "</color>";
								}
								else
								{
									game.GameOverTimes[i].text = game.SecondsToBreakdown(game.ActiveTrackRecordTimes[i - shift]);
									game.GameOverTimesNames[i].text = game.ActiveTrackRecordNames[i - shift];
								}
							}
							Menu.Achievement("complete", 100f);
							// The hint is marked seen and saved before it is shown, so it appears
							// at most once, and only in English.
							if (Settings.Language == "English" && !Saver.GetBoolean("SeenGOTutorial"))
							{
								Saver.Set("SeenGOTutorial", true);
								Saver.Save();
								Menu.Popup("Earn diamonds with high scores or by beating multiple tracks in a row without quitting. Earn medals to compete in the Clan Wars.", 2f);
							}
							game.GameOverMenu.SetActive(true);
							game.GameOverMedalInfo.SetActive(false);
							game.GameOverBonusMenu.SetActive(false);
							if (game.YourPlace < 3)
							{
								game.GameOverResult.text = Loc.L("Place" + (game.YourPlace + 1).ToString()).ToUpper();
							}
							else
							{
								game.GameOverResult.text = Loc.L("finished").ToUpper();
							}
							game.GameOverPayoutBoxDetails.SetActive(true);
							// Each payout array has four pieces: 0 for places gained, 1 for the
							// streak, 2 for the character bonus and 3 for difficulty. Only
							// currency pieces are scaled by GameOverCurrencyScalar.
							currencyPieces = new int[4];
							careerPieces = new int[4];
							weeklyPieces = new int[4];
							// Replays earn no difficulty currency. Otherwise DifficultyCounter /
							// 20 is floored, then scaled and rounded: 130 gives 6, and with a
							// scalar of 1.5 it gives 9.
							if (!game.TrackReplay)
							{
								currencyPieces[3] = (int)Mathf.Floor(game.DifficultyCounter / 20);
								currencyPieces[3] = (int)Mathf.Round(currencyPieces[3] * Menus.Tune("GameOverCurrencyScalar"));
							}
							// Places count only when the player moved up. Example: no earlier
							// entry (oldPlace 3) and first place now gives 3 before scaling, while
							// holding or losing a place gives 0.
							if (oldPlace > game.YourPlace)
							{
								currencyPieces[0] = oldPlace - game.YourPlace;
								currencyPieces[0] = (int)Mathf.Round(currencyPieces[0] * Menus.Tune("GameOverCurrencyScalar"));
								careerPieces[0] = oldPlace - game.YourPlace;
								weeklyPieces[0] = oldPlace - game.YourPlace;
							}
							// The streak grows only on tracks that are neither from a code nor
							// replays, and stops at StreakCap; it is not reset here. Its piece is
							// the streak times StreakScalar rounded up, so streak 3 at 0.5 gives
							// 2.
							if (!game.TrackFromCode && !game.TrackReplay)
							{
								if (Saver.GetInt("Streak") < Menus.Tune("StreakCap"))
								{
									Saver.SetInt("Streak", Saver.GetInt("Streak") + 1);
								}
								game.GameOverPayoutTitles[1].text = Loc.L("Streak").ToUpper() + ": " + Saver.GetInt("Streak").ToString();
								currencyPieces[1] = (int)Mathf.Ceil(Saver.GetInt("Streak") * Menus.Tune("StreakScalar"));
								currencyPieces[1] = (int)Mathf.Round(currencyPieces[1] * Menus.Tune("GameOverCurrencyScalar"));
								careerPieces[1] = (int)Mathf.Ceil(Saver.GetInt("Streak") * Menus.Tune("StreakScalar"));
								weeklyPieces[1] = (int)Mathf.Ceil(Saver.GetInt("Streak") * Menus.Tune("StreakScalar"));
							}
							else
							{
								// Tracks from a code or replays show the title without a count and
								// earn no streak piece.
								game.GameOverPayoutTitles[1].text = Loc.L("Streak").ToUpper();
							}
							// The bonus applies only to currency. It is the part of CharacterBonus
							// above 1, taken of the other three already-scaled pieces and rounded
							// up: pieces 3, 2 and 6 with a bonus of 1.25 give ceil(11 × 0.25) = 3.
							currencyPieces[2] = (int)Mathf.Ceil((currencyPieces[0] + currencyPieces[1] + currencyPieces[3]) * 1f * (game.CharacterBonus() - 1f));
							careerPieces[2] = 0;
							weeklyPieces[2] = 0;
							// Without a clan (CrewID 0) the medal note is shown and every weekly
							// piece is zeroed, so nothing weekly is credited or reported.
							if (Saver.GetInt("CrewID") == 0)
							{
								game.GameOverMedalInfo.SetActive(true);
								for (i = 0; i < weeklyPieces.Length; i++)
								{
									weeklyPieces[i] = 0;
								}
							}
							// Totals are summed while each piece is written to its cell, with zero
							// shown as a dash. The currency array's length bounds all three, and
							// each array holds four entries.
							game.GameOverCurrencyEarned = 0;
							game.GameOverCareerEarned = 0;
							game.GameOverWeeklyEarned = 0;
							for (i = 0; i < currencyPieces.Length; i++)
							{
								game.GameOverCurrencyEarned = game.GameOverCurrencyEarned + currencyPieces[i];
								if (currencyPieces[i] == 0)
								{
									game.GameOverPayoutCurrencyPieces[i].text = "-";
								}
								else
								{
									game.GameOverPayoutCurrencyPieces[i].text = currencyPieces[i].ToString();
								}
								game.GameOverCareerEarned = game.GameOverCareerEarned + careerPieces[i];
								if (careerPieces[i] == 0)
								{
									game.GameOverPayoutCareerPieces[i].text = "-";
								}
								else
								{
									game.GameOverPayoutCareerPieces[i].text = careerPieces[i].ToString();
								}
								game.GameOverWeeklyEarned = game.GameOverWeeklyEarned + weeklyPieces[i];
								if (weeklyPieces[i] == 0)
								{
									game.GameOverPayoutWeeklyPieces[i].text = "-";
								}
								else
								{
									game.GameOverPayoutWeeklyPieces[i].text = weeklyPieces[i].ToString();
								}
							}
							// The doubler applies to the currency total after the pieces are
							// shown, so the credited total can be twice their sum. The bonus
							// labels show twice the final totals and only set text here.
							if (Saver.GetBoolean("Doubler"))
							{
								game.GameOverCurrencyEarned = game.GameOverCurrencyEarned * 2;
							}
							game.GameOverPayoutCurrency.text = game.GameOverCurrencyEarned.ToString();
							game.GameOverPayoutCareer.text = game.GameOverCareerEarned.ToString();
							game.GameOverPayoutWeekly.text = game.GameOverWeeklyEarned.ToString();
							game.GameOverPayoutBonusCurrency.text = (game.GameOverCurrencyEarned * 2).ToString();
							game.GameOverPayoutBonusCareer.text = (game.GameOverCareerEarned * 2).ToString();
							game.GameOverPayoutBonusWeekly.text = (game.GameOverWeeklyEarned * 2).ToString();
							game.AddCurrency(game.GameOverCurrencyEarned);
							newBest = false;
							// Counts as a new best if the player placed above their previous slot
							// or beat their own time. With no prior entry oldTime is 0, so only the
							// placing can qualify.
							if (game.YourPlace < oldPlace || game.MatchTime < oldTime)
							{
								Menu.Achievement("champion", 100f);
								newBest = true;
							}
							// MatchTime × 100 is floored, so 63.456 becomes 6345. It is sent as 0
							// when the run is not a new best or the value reaches 999999999.
							reportedTime = (int)Mathf.Floor(game.MatchTime * 100);
							if (reportedTime >= 999999999 || !newBest)
							{
								reportedTime = 0;
							}
							game.CrewReport(game.GameOverWeeklyEarned, game.GameOverCareerEarned, reportedTime);
							game.AddWeekly(game.GameOverWeeklyEarned);
							game.AddCareer(game.GameOverCareerEarned);
							shift = 0;
							// The old board is copied first because the shifting loop reads entry
							// i - 1 after that index has already been overwritten.
							oldTimes = new float[3];
							oldNames = new string[3];
							for (i = 0; i < 3; i++)
							{
								oldTimes[i] = game.ActiveTrackRecordTimes[i];
								oldNames[i] = game.ActiveTrackRecordNames[i];
							}
							if (game.YourPlace != 3)
							{
								// Same slot as before: only the time changes, since the name is
								// already there. A higher slot inserts the player and shifts the
								// rows down to the player's old slot, which drops that old entry
								// (or the last entry when there was none). A lower slot leaves the
								// board unchanged.
								if (game.YourPlace == oldPlace)
								{
									game.ActiveTrackRecordTimes[oldPlace] = game.MatchTime;
								}
								else if (game.YourPlace < oldPlace)
								{
									// Example: with board A, B, C and the player as C (oldPlace
									// 2), first place gives player, A, B. With no earlier entry
									// (oldPlace 3) the loop still stops at index 2, so C drops
									// off.
									for (i = 0; i < 3 && i <= oldPlace; i++)
									{
										if (i == game.YourPlace)
										{
											shift = 1;
											game.ActiveTrackRecordTimes[i] = game.MatchTime;
											game.ActiveTrackRecordNames[i] = Menus.PlayerName;
										}
										else
										{
											game.ActiveTrackRecordTimes[i] = oldTimes[i - shift];
											game.ActiveTrackRecordNames[i] = oldNames[i - shift];
										}
									}
								}
							}
							if (!game.TrackFromCode)
							{
								Menus.Score("randomFinishes");
							}
							// Rating is offered only for tracks that are neither replays nor from
							// a code.
							if (!game.TrackReplay && !game.TrackFromCode)
							{
								game.GameOverRateMenu.SetActive(true);
							}
							else
							{
								game.GameOverRateMenu.SetActive(false);
							}
							// YieldDefault(1) marks the routine ended. Its result is discarded and
							// false is returned, so this path finishes without yielding.
							YieldDefault(1);
						}
						return false;
					}
				}
				// Reached only on a tutorial playthrough, first directly and then on each resume
				// in state 2. It yields null, waiting a frame at a time, while a popup is open,
				// then reloads the game.
				if (Menus.PopupMenu.activeSelf)
				{
					return YieldDefault(2);
				}
				game.StartCoroutine(Menu.LoadGame(0));
				return false;
			}
		}
	}

	/// <summary>
	/// Uploads the track in the visible save slot and saves the code from the reply under TrackCode
	/// plus the slot number.
	/// </summary>
	[Serializable]
	internal sealed class UploadTrackRoutine : GenericGenerator<WWW> {
		internal Game game;

		public UploadTrackRoutine(Game self_)
		{
			game = self_;
		}

		public override IEnumerator<WWW> GetEnumerator()
		{
			return new Enumerator(game);
		}

		[Serializable]
		internal sealed class Enumerator : GenericGeneratorEnumerator<WWW>, IEnumerator {
			internal WWWForm form;
			internal WWW request;
			internal bool failed;
			internal string[] reply;
			internal Game game;

			public Enumerator(Game self_)
			{
				game = self_;
			}

			public override bool MoveNext()
			{
				// The first call builds and posts the form, then yields the WWW so Unity resumes
				// in state 2 once the request is done.
				switch (_state)
				{
					case 1:
						return false;
					case 2:
						break;
					default:
						Menu.LoadingDark(Loc.L("Uploading"));
						form = new WWWForm();
						form.AddField("DeviceID", Settings.DeviceID);
						// Player and track names are escaped with Menus.NEscapeURL both here and
						// inside the scra hash, while the track data is sent and hashed as saved.
						form.AddField("PlayerName", Menus.NEscapeURL(Menus.PlayerName));
						form.AddField("TrackData", Saver.Get(RuntimeServices.op_Addition("TrackData", game.VisibleSlot.ToString())));
						form.AddField("TrackName", Menus.NEscapeURL(Saver.Get(RuntimeServices.op_Addition("TrackName", game.VisibleSlot.ToString()))));
						form.AddField("AppVersion", Application.version);
						// scra hashes in two rounds. The first round covers the device ID, escaped
						// player name and escaped track name joined with fixed strings, and the
						// second covers that hash, another fixed string and the track data.
						form.AddField("scra", Menus.Hash(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Menus.Hash(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("SALT_PLACEHOLDER_1", Settings.DeviceID), "SALT_PLACEHOLDER_2"), Menus.NEscapeURL(Menus.PlayerName)), "SALT_PLACEHOLDER_3"), Menus.NEscapeURL(Saver.Get(RuntimeServices.op_Addition("TrackName", game.VisibleSlot.ToString()))))), "SALT_PLACEHOLDER_4"), Saver.Get(RuntimeServices.op_Addition("TrackData", game.VisibleSlot.ToString())))));
						request = new WWW(RuntimeServices.op_Addition(RuntimeServices.op_Addition("https://game-server.example/System/", App.SystemName), "/TrackReport.php"), form);
						return Yield(2, request);
				}
				// Success needs no network error, at least two colon-separated parts and a first
				// part of 1; the second part is then saved as the slot's code. Any other outcome
				// shows the error popup.
				failed = false;
				if (string.IsNullOrEmpty(request.error))
				{
					reply = Regex.Split(request.text, ":");
					if (Extensions.get_length(reply) >= 2 && reply[0] == "1")
					{
						Menu.Achievement("creative", 100f);
						Saver.Set(RuntimeServices.op_Addition("TrackCode", game.VisibleSlot.ToString()), reply[1]);
						Saver.Save();
					}
					else
					{
						failed = true;
					}
				}
				else
				{
					failed = true;
				}
				if (failed)
				{
					Menu.Popup(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Loc.L("Error"), ". "), Loc.L("TryLater")));
				}
				// The loading screen is hidden and the slot list refreshed after both success and
				// failure.
				Menus.LoadingMenu.SetActive(false);
				game.ShowSlotsInfo();
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Shows the track-object menu filtered to one tab with prices, then restarts
	/// RotateTrackObjects.
	/// </summary>
	[Serializable]
	internal sealed class ShowTrackObjectsTabRoutine : GenericGenerator<object> {
		internal int tab;
		internal Game game;
		public ShowTrackObjectsTabRoutine(int Index, Game self_)
		{
			tab = Index;
			game = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new Enumerator(tab, game);
		}

		[Serializable]
		internal sealed class Enumerator : GenericGeneratorEnumerator<object>, IEnumerator
		{
			internal int i;
			internal int tab;
			internal Game game;
			public Enumerator(int Index, Game self_)
			{
				tab = Index;
				game = self_;
			}

			public override bool MoveNext()
			{
				if (_state == 1)
				{
					return false;
				}
				// Only on the first call, an English player opening any tab but 0 gets
				// Tutorial(10) with the menu hidden. _state becomes 2 so that this same call drops
				// into the wait below.
				if (_state != 2)
				{
					game.TrackObjectsMenu.SetActive(true);
					game.LastObjectsTab = tab;
					if (tab > 0 && Settings.Language == "English")
					{
						game.TrackObjectsMenu.SetActive(false);
						game.Tutorial(10);
						_state = 2;
					}
				}
				// While a popup is open the routine yields each frame in state 2, and once it
				// closes the menu is shown again. If no popup is open, the listing runs in this
				// same call.
				if (_state == 2)
				{
					if (Menus.PopupMenu.activeSelf)
					{
						return YieldDefault(2);
					}
					game.TrackObjectsMenu.SetActive(true);
				}
				// Objects whose set matches the tab are shown at their SetIndexes position, and
				// all others are hidden. The price badge is hidden when the cost is 0 or the T
				// flag for that index is saved. Otherwise it shows the cost, or FREE (0 outside
				// English) while FreeObjects is under 5.
				for (i = 0; i < game.TrackObjects.Icons.Length; i++)
				{
					if (game.TrackObjects.Sets[i] == tab)
					{
						game.TrackObjects.Icons[i].transform.parent.gameObject.SetActive(true);
						game.TrackObjects.Icons[i].transform.parent.SetSiblingIndex(game.TrackObjects.SetIndexes[i]);
						if (game.TrackObjects.Costs[i] == 0 || Saver.GetBoolean(RuntimeServices.op_Addition("T", i.ToString())))
						{
							game.TrackObjects.CostTexts[i].transform.parent.gameObject.SetActive(false);
						}
						else
						{
							game.TrackObjects.CostTexts[i].transform.parent.gameObject.SetActive(true);
							if (Saver.GetInt("FreeObjects") < 5)
							{
								if (Settings.Language == "English")
								{
									game.TrackObjects.CostTexts[i].text = "FREE";
								}
								else
								{
									game.TrackObjects.CostTexts[i].text = "0";
								}
							}
							else
							{
								game.TrackObjects.CostTexts[i].text = game.TrackObjects.Costs[i].ToString();
							}
						}
					}
					else
					{
						game.TrackObjects.Icons[i].transform.parent.gameObject.SetActive(false);
					}
				}
				// The open tab's button is disabled and every other tab button enabled.
				for (i = 0; i < game.TrackObjectsTabs.Length; i++)
				{
					if (i == tab)
					{
						game.TrackObjectsTabs[i].interactable = false;
					}
					else
					{
						game.TrackObjectsTabs[i].interactable = true;
					}
				}
				// Stopping by name before starting keeps a single RotateTrackObjects running,
				// since a coroutine started by string is stopped by that name.
				game.StopCoroutine("RotateTrackObjects");
				game.StartCoroutine("RotateTrackObjects");
				YieldDefault(1);
				return false;
			}
		}
	}
	
	/// <summary>
	/// Shows one character in the select menu, updates every cost badge and the unlock button, and
	/// saves the character as chosen when owned.
	/// </summary>
	[Serializable]
	internal sealed class ShowCharacterRoutine : GenericGenerator<object> {
		internal int index;
		internal Game game;

		public ShowCharacterRoutine(int Index, Game self_)
		{
			index = Index;
			game = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new Enumerator(index, game);
		}

		[Serializable]
		internal sealed class Enumerator : GenericGeneratorEnumerator<object>, IEnumerator {
			internal int i;
			internal int index;
			internal Game game;

			public Enumerator(int Index, Game self_)
			{
				index = Index;
				game = self_;
			}

			public override bool MoveNext()
			{
				if (_state == 1)
				{
					return false;
				}
				// On the first call this stops any video-cache poll, re-enables the unlock button,
				// starts a video fetch and in English shows Tutorial(9). In every language the
				// routine then waits frame by frame in state 2 while a popup is open.
				if (_state != 2)
				{
					game.StopCoroutine("CheckVideoCache");
					game.CharacterUnlockButton.interactable = true;
					Menu.ForceInitialVideoFetch();
					if (Settings.Language == "English")
					{
						game.Tutorial(9);
					}
				}
				if (Menus.PopupMenu.activeSelf)
				{
					return YieldDefault(2);
				}
				game.VisibleCharacter = index;
				game.CharacterName.text = Loc.L(RuntimeServices.op_Addition("Character", index.ToString()));
				// The preview reuses CharParams slot 0. It is rebuilt with the saved flag drawing
				// and shoes, passed to ChangeLayersRecursively, given the idle animator, parented
				// to the menu and set to a fixed local position and scale.
				game.GenerateCharacter(0, index, Saver.Get("flag_Draw"), Saver.GetInt("Shoes"));
				game.ChangeLayersRecursively(game.CharParams[0].Character.transform);
				game.CharParams[0].Anim.runtimeAnimatorController = game.IdleController;
				game.CharParams[0].Character.transform.SetParent(game.CharacterMenu.transform);
				nDraw.DrawPreviewMaterial = game.CharParams[0].Face.GetComponent<Renderer>().sharedMaterial;
				game.CharParams[0].Character.transform.localPosition = new Vector3(349, -271, -58.6f);
				game.CharParams[0].Character.transform.localScale = Vector3.one * 129;
				// Shows the bonus above 1 as a rounded percent, so a bonus of 1.15 reads +15%.
				game.CharacterRecoveryValue.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("+", Mathf.Round((game.CharacterBonus() - 1f) * 100).ToString()), "%");
				// Every button is enabled and its badge hidden, then the badge is shown for
				// unowned characters. It shows the diamond cost when no video count is set, else
				// the videos still needed, the required count minus the CV counter (5 - 2 = 3).
				for (i = 0; i < game.CharacterPrefabs.Length; i++)
				{
					game.CharacterCostValues[i].transform.parent.gameObject.SetActive(false);
					game.CharacterButtons[i].interactable = true;
					if (!game.CharacterOwned(i))
					{
						game.CharacterCostValues[i].transform.parent.gameObject.SetActive(true);
						if (game.CharacterVideoUnlocks[i] == 0)
						{
							game.CharacterCostValues[i].text = game.CharacterCosts[i].ToString();
						}
						else
						{
							game.CharacterCostValues[i].text = (game.CharacterVideoUnlocks[i] - Saver.GetInt(RuntimeServices.op_Addition("CV", i.ToString()))).ToString();
						}
					}
				}
				// Only an owned character is saved as YourCharacter, so viewing an unowned one
				// leaves the saved choice unchanged.
				if (game.CharacterOwned(index))
				{
					game.CharacterUnlockButton.gameObject.SetActive(false);
					Saver.SetInt("YourCharacter", index);
					Saver.Save();
				}
				else
				{
					game.CharacterUnlockButton.gameObject.SetActive(true);
					// A video unlock starts the cache poll, which enables the button only while a
					// video is cached. A diamond unlock shows the cost instead.
					if (game.CharacterVideoUnlocks[index] > 0)
					{
						game.StartCoroutine("CheckVideoCache");
						game.CharacterUnlockDiamondIcon.SetActive(false);
						game.CharacterUnlockVideoIcon.SetActive(true);
						game.CharacterUnlockVideoCounter.text = (game.CharacterVideoUnlocks[index] - Saver.GetInt(RuntimeServices.op_Addition("CV", index.ToString()))).ToString();
						game.CharacterUnlockTitle.text = Loc.L("Watch").ToUpper();
					}
					else
					{
						game.CharacterUnlockDiamondIcon.SetActive(true);
						game.CharacterUnlockVideoIcon.SetActive(false);
						game.CharacterUnlockVideoCounter.text = game.CharacterCosts[index].ToString();
						game.CharacterUnlockTitle.text = Loc.L("Unlock").ToUpper();
					}
				}
				// Restarted by name so only one model rotation runs at a time.
				game.StopCoroutine("RotateCharacterModel");
				game.StartCoroutine("RotateCharacterModel");
				YieldDefault(1);
				return false;
			}
		}
	}
	
	/// <summary>
	/// Every two seconds, enables the character unlock button only while Menu.CachedVideo() is
	/// true. It never sets state 1 itself, so it keeps running until stopped from outside.
	/// </summary>
	[Serializable]
	internal sealed class CheckVideoCacheRoutine : GenericGenerator<WaitForSeconds> {
		internal Game game;
		public CheckVideoCacheRoutine(Game self_)
		{
			game = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new Enumerator(game);
		}

		[Serializable]
		internal sealed class Enumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator {
			internal Game game;
			public Enumerator(Game self_)
			{
				game = self_;
			}

			public override bool MoveNext()
			{
				if (_state == 1)
				{
					return false;
				}
				print(Menu.CachedVideo());
				if (Menu.CachedVideo())
				{
					game.CharacterUnlockButton.interactable = true;
				}
				else
				{
					game.CharacterUnlockButton.interactable = false;
				}
				return Yield(2, new WaitForSeconds(2));
			}
		}
	}

	/// <summary>
	/// Asks the server for the player's clan status, then shows the in-clan view, fetches joinable
	/// clans or reports an error.
	/// </summary>
	[Serializable]
	internal sealed class CrewCheckRoutine : GenericGenerator<WWW> {
		internal Game game;
		public CrewCheckRoutine(Game self_)
		{
			game = self_;
		}

		public override IEnumerator<WWW> GetEnumerator()
		{
			return new Enumerator(game);
		}

		[Serializable]
		internal sealed class Enumerator : GenericGeneratorEnumerator<WWW>, IEnumerator {
			internal WWWForm form;
			internal WWW request;
			internal string[] reply;
			internal Game game;

			public Enumerator(Game self_)
			{
				game = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
					case 1:
						return false;
					case 2:
						break;
					default:
						game.CrewRow.SetActive(false);
						// TimeSinceLastCrewButton spaces the requests. Under 60 the routine ends
						// with the clan row hidden and no request sent; otherwise the counter
						// restarts at 0.
						if (game.TimeSinceLastCrewButton < 60)
						{
							YieldDefault(1);
							return false;
						}
						game.TimeSinceLastCrewButton = 0;
						game.CrewLoadingWheel.SetActive(true);
						game.CrewOutMenu.SetActive(false);
						game.CrewInMenu.SetActive(false);
						form = new WWWForm();
						form.AddField("DeviceID", Settings.DeviceID);
						request = new WWW(RuntimeServices.op_Addition(RuntimeServices.op_Addition("https://game-server.example/System/", App.SystemName), "/CrewCheck.php"), form);
						return Yield(2, request);
				}
				// The reply is colon-separated with the status first. Secret is saved from the
				// second part before the status is checked, so statuses 0 and 00 store it too.
				// Fewer than two parts gives error 01.
				if (string.IsNullOrEmpty(request.error))
				{
					if (game.CrewDebug)
					{
						print(request.text);
					}
					reply = Regex.Split(request.text, ":");
					if (Extensions.get_length(reply) < 2)
					{
						game.CrewFormatError("01");
					}
					else
					{
						Saver.Set("Secret", reply[1]);
						if (reply[0] == "0")
						{
							game.CrewFormatError("A1");
						}
						else if (reply[0] == "00")
						{
							game.CrewFormatError("A2");
						}
						else if (reply[0] == "-1")
						{
							game.CrewChatLastMessageID = 0;
							Saver.Set("CrewID", 0);
							Saver.Set("CrewMembers", 0);
							Saver.Set("Secret", reply[1]);
							Saver.Save();
							game.StartCoroutine(game.CrewUnfilled());
						}
						else if (reply[0] == "1" && game.ParseYourCrew(reply[1]))
						{
							Saver.Set("Secret", reply[2]);
							game.InCrew();
						}
						else
						{
							game.CrewFormatError("1");
						}
					}
				}
				else
				{
					game.CrewConnectionError();
				}
				YieldDefault(1);
				return false;
			}
		}
	}

	/// <summary>
	/// Requests clans with Num set to 6 and lists the ones that parse as joinable.
	/// </summary>
	[Serializable]
	internal sealed class CrewUnfilledRoutine : GenericGenerator<WWW> {
		internal Game game;
		public CrewUnfilledRoutine(Game self_)
		{
			game = self_;
		}

		public override IEnumerator<WWW> GetEnumerator()
		{
			return new Enumerator(game);
		}

		[Serializable]
		internal sealed class Enumerator : GenericGeneratorEnumerator<WWW>, IEnumerator {
			internal WWWForm form;
			internal WWW request;
			internal int i;
			internal Game game;
			public Enumerator(Game self_)
			{
				game = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
					case 1:
						return false;
					case 2:
						break;
					default:
						form = new WWWForm();
						form.AddField("Num", "6");
						request = new WWW(RuntimeServices.op_Addition(RuntimeServices.op_Addition("https://game-server.example/System/", App.SystemName), "/CrewUnfilled.php"), form);
						return Yield(2, request);
				}
				// An empty reply shows a popup, disables and clears search, switches the
				// out-of-clan menu to category 1 and hides every join row. Otherwise ParseUnfilled
				// must accept the text before ListJoinableCrews gets ParsedUnfilledCrew, and a
				// rejected text gives error 0.
				if (string.IsNullOrEmpty(request.error))
				{
					if (game.CrewDebug)
					{
						print(RuntimeServices.op_Addition("CrewUnfilled(): ", request.text));
					}
					if (request.text == string.Empty)
					{
						Menu.Popup("No available clans. Create your own!");
						game.CrewSearchButton.interactable = false;
						game.CrewSearchCancelButton.interactable = false;
						game.CrewSearchInput.text = string.Empty;
						game.CrewLoadingWheel.SetActive(false);
						game.CrewOutMenu.SetActive(true);
						game.ChangeNotInCrewCategory(1);
						for (i = 0; i < game.JoinCrewRows.Length; i++)
						{
							game.JoinCrewRows[i].SetActive(false);
						}
					}
					else if (game.ParseUnfilled(request.text))
					{
						game.CrewSearchButton.interactable = false;
						game.CrewSearchCancelButton.interactable = false;
						game.CrewSearchInput.text = string.Empty;
						game.ListJoinableCrews(game.ParsedUnfilledCrew, false);
					}
					else
					{
						game.CrewFormatError("0");
					}
				}
				else
				{
					game.CrewConnectionError();
				}
				YieldDefault(1);
				return false;
			}
		}
	}
}
