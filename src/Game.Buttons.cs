/*
 * Turns one button press into game actions. The press is sorted first by the menu group its name
 * belongs to, then by the exact button name. Each branch shows or hides menu objects, reads or
 * writes saved values through Saver, starts coroutines on the Game instance, or posts forms to the
 * server. MoveNext runs as a resumable generator: most presses are handled in a single call, but
 * the share buttons yield on a screenshot coroutine and finish the share when resumed. Fields such
 * as form, request, slot, i, placeText, subject and body live on the enumerator, so they keep
 * their values between calls.
 */
using UnityEngine;

public partial class Game : MonoBehaviour
{
	internal sealed partial class ButtonWasPressedRoutine : Boo.Lang.GenericGenerator<Coroutine>
	{
		internal sealed partial class Enumerator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, System.Collections.IEnumerator
		{
			public override bool MoveNext()
			{
				// _state picks where this call resumes. 0 means a fresh press, so the code falls
				// through to the dispatch. 1 means the routine has already finished. 2, 3 and 4
				// are the points after a screenshot yield, one for each kind of share.
				switch (_state)
				{
				case 0:
					break;
				// Once YieldDefault(1) has run, any later MoveNext call lands here and keeps
				// reporting that the routine is over.
				case 1:
					return false;
				case 2:
					// Resumed from GameOverShare with a top-three finish. placeText already holds the
					// place text, for example "2nd Place on course ...".
					NativeShare.Share(placeText + " on course " + game.ActiveTrackInviteCode +
									  " in #climbyhammer! studio.example/climby-hammer/", Application.persistentDataPath + "/" + "ClimbyHammer",
						string.Empty, "My Climby Hammer Victory", "image/png", true, string.Empty);
					// Records state 1, and the return false that follows ends the routine, so the
					// share is never sent twice.
					YieldDefault(1);
					return false;
				case 3:
					NativeShare.Share("I beat course " + game.ActiveTrackInviteCode +
									  " in #climbyhammer! studio.example/climby-hammer/", Application.persistentDataPath + "/" + "ClimbyHammer",
						string.Empty, "My Climby Hammer Victory", "image/png", true, string.Empty);
					YieldDefault(1);
					return false;
				case 4:
					NativeShare.Share("Challenge my course in #climbyhammer with code " +
									  Saver.Get("TrackCode" + game.VisibleSlot.ToString()) +
									  "! studio.example/climby-hammer/", Application.persistentDataPath + "/" + "ClimbyHammer",
						string.Empty, "My Climby Hammer Course", "image/png", true, string.Empty);
					// The objects were built from the saved slot by SlotsInfoShare only so they
					// would appear in the screenshot. Once the share has been sent they are
					// destroyed again.
					if (game.BuildTrackCreatedObjects != null)
					{
						i = 0;
						for (; i < game.BuildTrackCreatedObjects.Count; i++)
							Destroy(game.BuildTrackCreatedObjects[i].Obj);
					}
					YieldDefault(1);
					return false;
				}

				// The groups are tested top to bottom and only the first match runs. A name that
				// fits two groups is therefore handled by whichever group comes first.
				if (Menu.Begins("Crew"))
				{
					if (buttonName == "CrewBack")
					{
						game.TickerMenu.SetActive(true);
						game.CrewMenu.SetActive(false);
						game.MainMenu.SetActive(true);
					}
					if (Menu.Begins("CrewOut"))
					{
						if (Menu.Begins("CrewOutTab"))
							game.ChangeNotInCrewCategory(Menu.Trim());
					}
					else if (Menu.Begins("CrewJoin"))
					{
						if (buttonName == "CrewJoinSearchCancel")
							game.SearchCrewCancel();
						else if (buttonName == "CrewJoinSearchButton")
							game.StartCoroutine(game.SearchCrew());
					}
					else if (Menu.Begins("CrewCreate"))
					{
						if (buttonName == "CrewCreateIcon")
							game.CrewChooseIconMenu.SetActive(true);
						else if (buttonName == "CrewCreateButton")
							game.StartCoroutine(game.CrewCreate());
					}
					else if (Menu.Begins("CrewIn"))
					{
						if (Menu.Begins("CrewInTab"))
							game.ChangeInCrewCategory(Menu.Trim());
					}
					else if (Menu.Begins("CrewMine"))
					{
						if (buttonName == "CrewMineLeave")
							game.CrewLeaveButtonEvent();
						else if (buttonName == "CrewMineKick")
							game.CrewKickMenu.SetActive(true);
						else if (buttonName == "CrewMineMotto")
						{
							game.CrewMottoMenu.SetActive(true);
							// Fills the motto editor from YourCrew, so it opens with the current
							// privacy flag and motto.
							game.CrewMottoPrivacy.isOn = game.YourCrew.IsPrivate;
							game.CrewMottoSubmitBox.text = game.YourCrew.Motto;
						}
						else if (buttonName == "CrewMineInviteEmail")
						{
							// subject and body are composed in steps because the email body adds
							// the list of links from Menus.GenerateAllLinks. The text-message and
							// tweet variants send one fixed link instead.
							subject = "Join my clan in " + App.Name;
							body = "Join my clan in " + App.Name + " with invite code " + Saver.Get("CrewInviteCode") +
								". It's free!\n";
							body = body + Menus.GenerateAllLinks();
							Menus.SendEmail(subject, body);
						}
						else if (buttonName == "CrewMineInviteText")
							Menus.SendText("Join my clan in " + App.Name + " with invite code " +
								Saver.Get("CrewInviteCode") + ". It's free! https://studio.example/" +
								App.EvbebexURL + "/");
						else if (buttonName == "CrewMineInviteTweet")
							Menu.ShareTwitter("Join my clan in " + App.Name + " with invite code " +
								Saver.Get("CrewInviteCode") + ". It's free! https://studio.example/" +
								App.EvbebexURL + "/");
						else if (buttonName == "CrewMineInviteShare")
							Menu.ShareFacebook("https://studio.example/" + App.EvbebexURL + "/");
					}
					else if (buttonName == "CrewChatSend")
					{
						// An empty box or a single space ends the routine at once, so nothing is
						// sent.
						if (game.CrewChatInput.text == string.Empty || game.CrewChatInput.text == " ")
							return false;
						game.StartCoroutine(game.SendMessage());
					}
					else if (buttonName == "CrewMottoSubmit")
						game.StartCoroutine(game.CrewMottoSubmitExecute());
				}
				else if (Menu.Begins("Main"))
				{
					if (buttonName == "MainBuild")
					{
						game.BuildMenu.SetActive(true);
						game.MainMenu.SetActive(false);
					}
					else if (buttonName == "MainPlay")
						game.ShowPlay();
					else if (buttonName == "MainRate")
					{
						Menu.Rate();
						// Saves RatedIt once the store rating page has been opened, and hides the
						// rate button.
						Saver.Set("RatedIt", true);
						game.MainRate.SetActive(false);
					}
					else if (buttonName == "MainShop")
						game.ShowShop();
					else if (buttonName == "MainSettings")
						game.ShowSettings();
					else if (buttonName == "MainTeam")
					{
						game.CrewMenu.SetActive(true);
						game.MainMenu.SetActive(false);
						game.TickerMenu.SetActive(false);
						game.StartCoroutine(game.CheckCrew());
						// The crew tutorial step only appears when the language is English.
						if (Settings.Language == "English")
							game.Tutorial(8);
					}
					else if (buttonName == "MainUpgrade")
					{
						game.CharacterMenu.SetActive(true);
						game.StartCoroutine(game.ShowCharacter(Saver.GetInt("YourCharacter")));
						game.MainMenu.SetActive(false);
					}
				}
				else if (Menu.Begins("Settings"))
				{
					if (buttonName == "SettingsBack")
					{
						game.SettingsMenu.SetActive(false);
						game.ReturnToMain();
					}
					else if (buttonName == "SettingsLeftHanded")
						game.ToggleLeftHanded();
					else if (buttonName == "SettingsHelp")
						Application.OpenURL("https://studio.example/" + App.EvbebexURL + "/support/");
					else if (buttonName == "SettingsAchievements")
						Menu.ShowAchievements();
					else if (buttonName == "SettingsLeaderboards")
						Menu.ShowLeaderboards();
					else if (buttonName == "SettingsMusic")
					{
						// The mute state is toggled first and the music source is then made to
						// match it. ShowSettings redraws the settings screen so the button shows
						// the new state.
						Menus.ToggleMusic();
						if (Menus.MuteMusic)
							game.MusicSource.Stop();
						else
							game.MusicSource.Play();
						game.ShowSettings();
					}
				}
				else if (Menu.Begins("More"))
				{
					if (buttonName == "MoreGunCrafter")
						Menu.MoreLinkOpen(6);
					if (buttonName == "MoreMonsterCrafter")
						Menu.MoreLinkOpen(7);
					if (buttonName == "MoreCivCrafter")
						Menu.MoreLinkOpen(4);
					if (buttonName == "MoreShootingShowdown")
						Menu.MoreLinkOpen(3);
					if (buttonName == "MoreCivMiner")
						Menu.MoreLinkOpen(5);
					if (buttonName == "MoreSoccerShowdown")
						Menu.MoreLinkOpen(2);
				}
				else if (Menu.Begins("Play"))
				{
					if (buttonName == "PlayBack")
					{
						game.PlayMenu.SetActive(false);
						game.MainMenu.SetActive(true);
					}
					else if (buttonName == "PlayRandom")
					{
						// Skipping is cleared so this fetch is not treated as a paid skip. Track
						// code "0" asks for a random track.
						game.Skipping = false;
						game.StartCoroutine(game.GetTrackReport("0"));
						game.TrackFromCode = false;
					}
					else if (buttonName == "PlayCode")
					{
						// Uses the typed code and sets TrackFromCode. That flag later hides the
						// pause skip button and stops the streak-loss warnings from appearing.
						game.Skipping = false;
						game.StartCoroutine(game.GetTrackReport(game.PlayCodeInput.text));
						game.TrackFromCode = true;
					}
				}
				else if (Menu.Begins("GameOver"))
				{
					if (buttonName == "GameOverRateApprove")
					{
						// The three rating buttons post the same form and differ only in Rating: 1
						// for approve, 2 for disapprove, 3 for report. A Unity WWW request starts
						// when it is constructed. Its result is never read here, and the rating
						// menu closes straight away.
						form = new WWWForm();
						form.AddField("DeviceID", Settings.DeviceID);
						form.AddField("TrackID", game.ActiveTrackID.ToString());
						form.AddField("Rating", "1");
						request = new WWW("https://studio.example/System/" + App.SystemName + "/TrackEvaluate.php", form);
						game.GameOverRateMenu.SetActive(false);
					}
					else if (buttonName == "GameOverRateDisapprove")
					{
						form = new WWWForm();
						form.AddField("DeviceID", Settings.DeviceID);
						form.AddField("TrackID", game.ActiveTrackID.ToString());
						form.AddField("Rating", "2");
						request = new WWW("https://studio.example/System/" + App.SystemName + "/TrackEvaluate.php", form);
						game.GameOverRateMenu.SetActive(false);
					}
					else if (buttonName == "GameOverRateReport")
					{
						form = new WWWForm();
						form.AddField("DeviceID", Settings.DeviceID);
						form.AddField("TrackID", game.ActiveTrackID.ToString());
						form.AddField("Rating", "3");
						request = new WWW("https://studio.example/System/" + App.SystemName + "/TrackEvaluate.php", form);
						game.GameOverRateMenu.SetActive(false);
					}
					else if (buttonName == "GameOverRetry")
					{
						// Sets TrackRestart and TrackReplay before reloading with mode -1. The
						// pause menu's restart sets only TrackRestart.
						game.GameOverMenu.SetActive(false);
						game.TrackRestart = true;
						game.TrackReplay = true;
						game.StartCoroutine(Menu.LoadGame(-1));
					}
					else if (buttonName == "GameOverNext")
					{
						game.Skipping = false;
						game.StartCoroutine(game.GetTrackReport("0"));
					}
					else if (buttonName == "GameOverBack")
					{
						// Warns about losing the streak only for English play on a track that was
						// not entered by code. In every other case it goes straight to mode 0.
						if (Settings.Language == "English" && !game.TrackFromCode)
							Menu.Popup("Are you sure you want to quit? You will lose your win streak!",
								game.AreYouSureQuit);
						else
							game.StartCoroutine(Menu.LoadGame(0));
					}
					else if (buttonName == "GameOverShare")
					{
						if (game.YourPlace >= 3)
							return Yield(3, game.StartCoroutine(game.TakeScreen()));
						if (game.YourPlace == 0)
							placeText = "1st Place";
						else if (game.YourPlace == 1)
							placeText = "2nd Place";
						else if (game.YourPlace == 2)
							placeText = "3rd Place";
						return Yield(2, game.StartCoroutine(game.TakeScreen()));
					}
					else if (buttonName == "GameOverBonusVideo")
						Menu.RunVideo();
					else if (buttonName == "GameOverBonusExit")
					{
					}
				}
				else if (Menu.Begins("Build"))
				{
					if (buttonName == "BuildFace")
					{
						game.ShowDrawFace();
						game.BuildMenu.SetActive(false);
						game.TickerMenu.SetActive(false);
					}
					else if (buttonName == "BuildTrack")
					{
						game.ShowSlots();
						game.BuildMenu.SetActive(false);
					}
					else if (buttonName == "BuildBack")
					{
						game.BuildMenu.SetActive(false);
						game.MainMenu.SetActive(true);
					}
				}
				else if (Menu.Begins("Slots"))
				{
					if (Menu.Begins("SlotsSlot"))
					{
						// Slot 0 is always usable. Any other slot must have its saved "Slot" flag
						// set. If the flag is missing, the slot is bought for SlotCosts[slot] when
						// EnoughGold agrees, and the slot list is redrawn.
						slot = Menu.Trim();
						if (slot == 0 || Saver.GetBoolean("Slot" + slot.ToString()))
						{
							game.VisibleSlot = Menu.Trim();
							// A slot with no saved track data opens the builder directly. A slot
							// that has data opens its info panel instead.
							if (Saver.Get("TrackData" + game.VisibleSlot.ToString()) == string.Empty)
							{
								game.ShowBuildTrack(game.VisibleSlot);
								game.TickerMenu.SetActive(false);
								game.SlotsMenu.SetActive(false);
							}
							else
								game.ShowSlotsInfo();
						}
						else if (game.EnoughGold(game.SlotCosts[slot]))
						{
							Saver.Set("Slot" + slot.ToString(), true);
							Saver.Save();
							game.ShowSlots();
						}
					}
					else if (buttonName == "SlotsInfoEditName")
					{
						game.CheckTrackReportInput();
						game.TrackReportInput.Select();
					}
					else if (buttonName == "SlotsBack")
					{
						game.BuildMenu.SetActive(true);
						game.SlotsMenu.SetActive(false);
					}
					else if (buttonName == "SlotsInfoDelete")
					{
						Menu.Popup(Loc.L("UnlockSure"), game.DeleteSlot);
					}
					else if (buttonName == "SlotsInfoPlay")
					{
						// The track name typed into TrackReportInput is saved before leaving the
						// info panel. Play, Edit, Upload and Back all do this, so the name is
						// never lost.
						Saver.Set("TrackName" + game.VisibleSlot.ToString(), game.TrackReportInput.text);
						Saver.Save();
						game.SlotsMenu.SetActive(false);
						// Loads the slot's saved track into ActiveTrackData before the game loads
						// in mode -2.
						game.ActiveTrackData = Saver.Get("TrackData" + game.VisibleSlot);
						game.StartCoroutine(Menu.LoadGame(-2));
					}
					else if (buttonName == "SlotsInfoEdit")
					{
						Saver.Set("TrackName" + game.VisibleSlot.ToString(), game.TrackReportInput.text);
						Saver.Save();
						game.ShowBuildTrack(game.VisibleSlot);
						game.TickerMenu.SetActive(false);
						game.SlotsMenu.SetActive(false);
					}
					else if (buttonName == "SlotsInfoShare")
					{
						// The saved track is rebuilt in the scene before the screenshot is taken.
						// The share itself finishes at state 4.
						game.BuildTrackFromSave(Saver.Get("TrackData" + game.VisibleSlot.ToString()));
						return Yield(4, game.StartCoroutine(game.TakeScreen()));
					}
					else if (buttonName == "SlotsInfoUpload")
					{
						Saver.Set("TrackName" + game.VisibleSlot.ToString(), game.TrackReportInput.text);
						Saver.Save();
						// An upload takes several presses. The slot must first have its
						// TrackCleared flag. The first press after that only marks the track as
						// named and focuses the name box. For English players, the next press
						// shows a one-time warning about losing edit access. The press after that
						// uploads. Players in other languages skip the warning press.
						if (Saver.GetBoolean("TrackCleared" + game.VisibleSlot.ToString()))
						{
							if (!Saver.GetBoolean("TrackNamed" + game.VisibleSlot.ToString()))
							{
								Saver.Set("TrackNamed" + game.VisibleSlot.ToString(), true);
								Saver.Save();
								game.TrackReportInput.Select();
							}
							else if (Settings.Language == "English" &&
									 !Saver.GetBoolean("SeenUploadWarning"))
							{
								Saver.Set("SeenUploadWarning", true);
								Saver.Save();
								Menu.Popup(
									"You will no longer be able to edit the track once it has been uploaded");
							}
							else
								game.StartCoroutine(game.UploadTrack());
						}
						else
							Menu.Popup(Loc.L("You must play and beat your track in order to upload"));
					}
					else if (buttonName == "SlotsInfoBack")
					{
						Saver.Set("TrackName" + game.VisibleSlot.ToString(), game.TrackReportInput.text);
						Saver.Save();
						game.SlotsInfoMenu.SetActive(false);
					}
				}
				else if (Menu.Begins("Track"))
				{
					if (buttonName == "TrackFlashingConfirm")
					{
						game.Tutorial(0);
						game.StopFlashingPiece();
					}
					else if (buttonName == "TrackFlashingDelete")
					{
						// Looks for the created object that is the flashing piece's holder, but
						// only when FlashingMeshes exists and its first entry is still a live
						// Unity object.
						i = 0;
						for (; i < game.BuildTrackCreatedObjects.Count; i++)
							if (game.FlashingMeshes != null && (bool)game.FlashingMeshes[0] &&
								game.BuildTrackCreatedObjects[i].Obj == game.FlashingHolder.gameObject)
							{
								Destroy(game.BuildTrackCreatedObjects[i].Obj);
								// The loop breaks right after RemoveAt, because removing an entry
								// shifts the later indices. ObjectsCreated is lowered to match the
								// shorter list before ReorderObjects runs.
								game.BuildTrackCreatedObjects.RemoveAt(i);
								game.ObjectsCreated = game.ObjectsCreated - 1;
								game.StopFlashingPiece();
								game.ReorderObjects();
								break;
							}
					}
					else if (buttonName == "TrackObject")
						game.StartCoroutine(game.ShowTrackObjectsTab(game.LastObjectsTab));
					else if (buttonName == "TrackObjectsBack")
						game.TrackObjectsMenu.SetActive(false);
					else if (buttonName == "TrackBack")
					{
						// Scans every created object for the ones on layers 12 and 13. startPos
						// and endPos are filled from their x and y positions.
						startPos = new Vector2();
						endPos = new Vector2();
						i = 0;
						for (; i < game.BuildTrackCreatedObjects.Count; i++)
							if (game.BuildTrackCreatedObjects[i].Obj.layer == 12)
								startPos = new Vector2(game.BuildTrackCreatedObjects[i].Obj.transform.position.x,
									game.BuildTrackCreatedObjects[i].Obj.transform.position.y);
							else if (game.BuildTrackCreatedObjects[i].Obj.layer == 13)
								endPos = new Vector2(game.BuildTrackCreatedObjects[i].Obj.transform.position.x,
									game.BuildTrackCreatedObjects[i].Obj.transform.position.y);
						// The track is saved and the builder closed before the slot list and then
						// the info panel are shown. Because SlotsInfoBack only hides the info
						// panel, the slot list stays visible underneath it.
						game.SaveTrackData();
						game.ExitTrackBuild();
						game.ShowSlots();
						game.ShowSlotsInfo();
					}
					else if (Menu.Begins("TrackObjectsTab"))
						game.StartCoroutine(game.ShowTrackObjectsTab(Menu.Trim()));
				}
				else if (Menu.Begins("Draw"))
				{
					if (buttonName == "DrawBack")
					{
						game.BuildMenu.SetActive(true);
						game.TickerMenu.SetActive(true);
					}
				}
				else if (Menu.Begins("Character"))
				{
					if (buttonName == "CharacterBack")
					{
						// Stopping by a string name only affects a coroutine that was started with
						// the same string.
						game.StopCoroutine("CheckVideoCache");
						game.ReturnToMain();
						game.CharacterMenu.SetActive(false);
					}
					else if (buttonName == "CharacterUnlock")
					{
						print("00000000");
						// A character with video unlocks left is unlocked by watching a video.
						// Otherwise it is bought with gold, saved under "C" plus its index, and
						// the character view is redrawn.
						if (game.CharacterVideoUnlocks[game.VisibleCharacter] > 0)
						{
							print("111111111");
							Menu.RunVideo();
						}
						else if (game.EnoughGold(game.CharacterCosts[game.VisibleCharacter]))
						{
							Saver.Set("C" + game.VisibleCharacter.ToString(), true);
							Saver.Save();
							game.StartCoroutine(game.ShowCharacter(game.VisibleCharacter));
						}
					}
					else if (Menu.Begins("CharacterButton"))
						game.StartCoroutine(game.ShowCharacter(Menu.Trim()));
				}
				else if (Menu.Begins("Shop"))
				{
					if (buttonName == "ShopVideo")
					{
					}
					else if (buttonName == "ShopDoubler")
						Menu.Purchase("doubler");
					else if (Menu.Begins("ShopIAP"))
						Menu.Purchase("diamonds" + Menu.Trim());
					else if (buttonName == "ShopRestore")
						Menu.Restore();
					else if (buttonName == "ShopFacebook")
					{
						// FacebookButtonOnce stops a second press in the same session from
						// granting another 20 currency. SharedFacebook records the share in saved
						// data. The Twitter branch follows the same pattern.
						if (game.FacebookButtonOnce == false)
						{
							game.FacebookButtonOnce = true;
							Saver.Set("SharedFacebook", true);
							game.AddCurrency(20);
							game.ShopFacebook.SetActive(false);
							Application.OpenURL("http://facebook.com/examplestudio");
						}
					}
					else if (buttonName == "ShopTwitter")
					{
						if (game.TwitterButtonOnce == false)
						{
							game.TwitterButtonOnce = true;
							Saver.Set("SharedTwitter", true);
							game.AddCurrency(20);
							game.ShopTwitter.SetActive(false);
							Application.OpenURL("http://twitter.com/examplestudio");
						}
					}
					else if (buttonName == "ShopBack")
						game.ShopMenu.SetActive(false);
				}
				else if (Menu.Begins("InGame"))
				{
					if (buttonName == "InGamePause")
					{
						game.PauseMenu.SetActive(true);
						game.TickerMenu.SetActive(true);
						// Outside mode -2, the intro panel and its report button are shown. The
						// report button is only interactable while ReportedThisTrack is false,
						// which allows one report per track.
						if (Menus.GameMode != -2)
						{
							game.IntroMenu.SetActive(true);
							game.IntroReportButton.gameObject.SetActive(true);
							if (game.ReportedThisTrack)
								game.IntroReportButton.interactable = false;
							else
								game.IntroReportButton.interactable = true;
						}
						if (!game.TrackFromCode && Menus.GameMode != -2)
						{
							game.PauseSkip.SetActive(true);
							// The skip cost shown is Skips times the tuned SkipCostScalar,
							// rounded. For example, 3 skips at 1.4 gives 4.2, shown as 4.
							// PauseSkip checks the player's currency against the same rounded
							// value.
							game.PauseSkipCost.text =
								Mathf.Round(game.Skips * Menus.Tune("SkipCostScalar")).ToString();
						}
						else
							game.PauseSkip.SetActive(false);
					}
				}
				else if (buttonName == "IntroReport")
				{
					// Disables the button and sets ReportedThisTrack before posting Rating 3, so
					// reopening the pause menu keeps it disabled.
					game.IntroReportButton.interactable = false;
					game.ReportedThisTrack = true;
					form = new WWWForm();
					form.AddField("DeviceID", Settings.DeviceID);
					form.AddField("TrackID", game.ActiveTrackID.ToString());
					form.AddField("Rating", "3");
					request = new WWW("https://studio.example/System/" + App.SystemName + "/TrackEvaluate.php", form);
				}
				else if (Menu.Begins("Pause"))
				{
					if (buttonName == "PauseResume")
					{
						game.PauseMenu.SetActive(false);
						game.TickerMenu.SetActive(false);
						game.IntroMenu.SetActive(false);
					}
					else if (buttonName == "PauseRestart")
					{
						game.TrackRestart = true;
						game.StartCoroutine(Menu.LoadGame(Menus.GameMode));
					}
					else if (buttonName == "PauseSkip")
					{
						// When the player cannot afford the skip, a popup leads to the store.
						// Otherwise Skipping is set and a random track is fetched.
						if (Saver.GetInt("Currency") < Mathf.Round(game.Skips * Menus.Tune("SkipCostScalar")))
							Menu.Popup(Loc.L("NotEnough") + ". " + Loc.L("GetMoreNow"),
								game.NotEnoughStore);
						else
						{
							game.Skipping = true;
							game.StartCoroutine(game.GetTrackReport("0"));
						}
					}
					else if (buttonName == "PauseQuit")
					{
						// The streak warning appears only for English play outside mode -2, with a
						// streak above zero, on a track not entered by code. Otherwise the pause,
						// ticker and intro panels are hidden before returning to mode 0.
						if (Settings.Language == "English" && Menus.GameMode != -2 && Saver.GetInt("Streak") > 0 &&
							!game.TrackFromCode)
							Menu.Popup("Are you sure you want to quit? You will lose your win streak!",
								game.AreYouSureQuit);
						else
						{
							game.PauseMenu.SetActive(false);
							game.TickerMenu.SetActive(false);
							game.IntroMenu.SetActive(false);
							game.StartCoroutine(Menu.LoadGame(0));
						}
					}
				}
				else if (Menu.Begins("Profile"))
				{
					if (buttonName == "ProfileBack")
						game.ProfileMenu.SetActive(false);
					else if (buttonName == "ProfileLeaderboards")
						Menu.ShowLeaderboards();
					else if (buttonName == "ProfileAchievements")
						Menu.ShowAchievements();
					else if (buttonName == "ProfileMusic")
						Saver.Set("MuteMusic", !Saver.GetBoolean("MuteMusic"));
					else if (buttonName == "ProfileSound")
						Saver.Set("MuteSound", !Saver.GetBoolean("MuteSound"));
					else if (buttonName == "ProfileName")
						Menu.Login();
					else if (buttonName == "ProfileHelp")
						Application.OpenURL("https://studio.example/" + App.EvbebexURL + "/support/");
					else if (buttonName == "ProfileMoreFootballShowdown2015")
						Menu.MoreLink("More0");
					else if (buttonName == "ProfileMoreBasketballShowdown2015")
						Menu.MoreLink("More1");
					else if (buttonName == "ProfileMoreSoccerShowdown2015")
						Menu.MoreLink("More2");
					else if (buttonName == "ProfileMoreShootingShowdown2")
						Menu.MoreLink("More3");
					else if (buttonName == "ProfileMoreCivCrafter")
						Menu.MoreLink("More4");
					else if (buttonName == "ProfileMoreCivMiner")
						Menu.MoreLink("More5");
					else if (buttonName == "ProfileMoreGuncrafter")
						Menu.MoreLink("More6");
					else if (buttonName == "ProfileMoreMonsterCrafter")
						Menu.MoreLink("More7");
					else if (buttonName == "ProfileMoreFootballClicker")
						Menu.MoreLink("More8");
					else if (buttonName == "ProfileMoreSoccerClicker")
						Menu.MoreLink("More9");
					else if (buttonName == "ProfileMoreBasketballClicker")
						Menu.MoreLink("More10");
				}

				// Every press that falls out of the dispatch ends the routine the same way.
				YieldDefault(1);
				return false;
			}
		}
	}
}
