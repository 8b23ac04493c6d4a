using UnityEngine;

public partial class Game : MonoBehaviour
{
	internal sealed partial class ca : Boo.Lang.GenericGenerator<Coroutine>
	{
		internal sealed partial class cb : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, System.Collections.IEnumerator
		{
			/// <summary>
			/// This is a generator step, so one press is handled per run. State 0 dispatches the
			/// press. States 2, 3 and 4 resume after the TakeScreen coroutine handed to Yield has
			/// finished. State 1 means finished, so any later call ends at once.
			/// </summary>
			public override bool MoveNext()
			{
				// Every branch ends with YieldDefault(1) and returns false. Only the share
				// branches return through Yield, which suspends this generator until the
				// screenshot is ready.
				switch (_state)
				{
				case 0:
					break;
				case 1:
					return false;
				case 2:
					// Resumed from GameOverShare with a top-three finish. qx already holds the
					// place text, for example "2nd Place on course ...".
					NativeShare.Share(qx + " on course " + rd.ActiveTrackInviteCode +
									  " in #climbyhammer! studio.example/climby-hammer/", Application.persistentDataPath + "/" + "ClimbyHammer",
						string.Empty, "My Climby Hammer Victory", "image/png", true, string.Empty);
					YieldDefault(1);
					return false;
				case 3:
					// Resumed from GameOverShare when YourPlace is 3 or more, so no place is
					// named.
					NativeShare.Share("I beat course " + rd.ActiveTrackInviteCode +
									  " in #climbyhammer! studio.example/climby-hammer/", Application.persistentDataPath + "/" + "ClimbyHammer",
						string.Empty, "My Climby Hammer Victory", "image/png", true, string.Empty);
					YieldDefault(1);
					return false;
				case 4:
					// Resumed from SlotsInfoShare once the screenshot of the rebuilt course
					// exists. The code shared is the one saved under TrackCode plus the visible
					// slot.
					NativeShare.Share("Challenge my course in #climbyhammer with code " +
									  Saver.Get("TrackCode" + rd.VisibleSlot.ToString()) +
									  "! studio.example/climby-hammer/", Application.persistentDataPath + "/" + "ClimbyHammer",
						string.Empty, "My Climby Hammer Course", "image/png", true, string.Empty);
					// The pieces built by BuildTrackFromSave just for the screenshot are destroyed
					// here, so they do not stay in the scene behind the slots menu.
					if (rd.BuildTrackCreatedObjects != null)
					{
						qz = 0;
						for (; qz < rd.BuildTrackCreatedObjects.Count; qz++)
							Destroy(rd.BuildTrackCreatedObjects[qz].Obj);
					}
					YieldDefault(1);
					return false;
				}

				if (Menu.Begins("Crew"))
				{
					if (rc == "CrewBack")
					{
						rd.TickerMenu.SetActive(true);
						rd.CrewMenu.SetActive(false);
						rd.MainMenu.SetActive(true);
					}
					if (Menu.Begins("CrewOut"))
					{
						if (Menu.Begins("CrewOutTab"))
							rd.ChangeNotInCrewCategory(Menu.Trim());
					}
					else if (Menu.Begins("CrewJoin"))
					{
						if (rc == "CrewJoinSearchCancel")
							rd.SearchCrewCancel();
						else if (rc == "CrewJoinSearchButton")
							rd.StartCoroutine(rd.SearchCrew());
					}
					else if (Menu.Begins("CrewCreate"))
					{
						if (rc == "CrewCreateIcon")
							rd.CrewChooseIconMenu.SetActive(true);
						else if (rc == "CrewCreateButton")
							rd.StartCoroutine(rd.CrewCreate());
					}
					else if (Menu.Begins("CrewIn"))
					{
						if (Menu.Begins("CrewInTab"))
							rd.ChangeInCrewCategory(Menu.Trim());
					}
					else if (Menu.Begins("CrewMine"))
					{
						if (rc == "CrewMineLeave")
							rd.CrewLeaveButtonEvent();
						else if (rc == "CrewMineKick")
							rd.CrewKickMenu.SetActive(true);
						else if (rc == "CrewMineMotto")
						{
							rd.CrewMottoMenu.SetActive(true);
							rd.CrewMottoPrivacy.isOn = rd.YourCrew.IsPrivate;
							rd.CrewMottoSubmitBox.text = rd.YourCrew.Motto;
						}
						else if (rc == "CrewMineInviteEmail")
						{
							qt = "Join my clan in " + App.Name;
							qu = "Join my clan in " + App.Name + " with invite code " + Saver.Get("CrewInviteCode") +
								". It's free!\n";
							qu = qu + Menus.GenerateAllLinks();
							Menus.SendEmail(qt, qu);
						}
						else if (rc == "CrewMineInviteText")
							Menus.SendText("Join my clan in " + App.Name + " with invite code " +
								Saver.Get("CrewInviteCode") + ". It's free! https://studio.example/" +
								App.EvbebexURL + "/");
						else if (rc == "CrewMineInviteTweet")
							Menu.ShareTwitter("Join my clan in " + App.Name + " with invite code " +
								Saver.Get("CrewInviteCode") + ". It's free! https://studio.example/" +
								App.EvbebexURL + "/");
						else if (rc == "CrewMineInviteShare")
							Menu.ShareFacebook("https://studio.example/" + App.EvbebexURL + "/");
					}
					else if (rc == "CrewChatSend")
					{
						// An empty input, or one made of a single space, ends the step without
						// sending anything.
						if (rd.CrewChatInput.text == string.Empty || rd.CrewChatInput.text == " ")
							return false;
						rd.StartCoroutine(rd.SendMessage());
					}
					else if (rc == "CrewMottoSubmit")
						rd.StartCoroutine(rd.CrewMottoSubmitExecute());
				}
				else if (Menu.Begins("Main"))
				{
					if (rc == "MainBuild")
					{
						rd.BuildMenu.SetActive(true);
						rd.MainMenu.SetActive(false);
					}
					else if (rc == "MainPlay")
						rd.ShowPlay();
					else if (rc == "MainRate")
					{
						Menu.Rate();
						// RatedIt is saved so the rate prompt can be kept hidden later, and the
						// button is hidden right away.
						Saver.Set("RatedIt", true);
						rd.MainRate.SetActive(false);
					}
					else if (rc == "MainShop")
						rd.ShowShop();
					else if (rc == "MainSettings")
						rd.ShowSettings();
					else if (rc == "MainTeam")
					{
						rd.CrewMenu.SetActive(true);
						rd.MainMenu.SetActive(false);
						rd.TickerMenu.SetActive(false);
						rd.StartCoroutine(rd.CheckCrew());
						// Tutorial step 8 runs only for English.
						if (Settings.Language == "English")
							rd.Tutorial(8);
					}
					else if (rc == "MainUpgrade")
					{
						rd.CharacterMenu.SetActive(true);
						rd.StartCoroutine(rd.ShowCharacter(Saver.GetInt("YourCharacter")));
						rd.MainMenu.SetActive(false);
					}
				}
				else if (Menu.Begins("Settings"))
				{
					if (rc == "SettingsBack")
					{
						rd.SettingsMenu.SetActive(false);
						rd.ReturnToMain();
					}
					else if (rc == "SettingsLeftHanded")
						rd.ToggleLeftHanded();
					else if (rc == "SettingsHelp")
						Application.OpenURL("https://studio.example/" + App.EvbebexURL + "/support/");
					else if (rc == "SettingsAchievements")
						Menu.ShowAchievements();
					else if (rc == "SettingsLeaderboards")
						Menu.ShowLeaderboards();
					else if (rc == "SettingsMusic")
					{
						// The music source follows the new mute state. ShowSettings is then called
						// again so the settings screen redraws to match.
						Menus.ToggleMusic();
						if (Menus.MuteMusic)
							rd.MusicSource.Stop();
						else
							rd.MusicSource.Play();
						rd.ShowSettings();
					}
				}
				else if (Menu.Begins("More"))
				{
					// These are separate ifs, not else-ifs, but the names are distinct, so at most
					// one of them runs.
					if (rc == "MoreGunCrafter")
						Menu.MoreLinkOpen(6);
					if (rc == "MoreMonsterCrafter")
						Menu.MoreLinkOpen(7);
					if (rc == "MoreCivCrafter")
						Menu.MoreLinkOpen(4);
					if (rc == "MoreShootingShowdown")
						Menu.MoreLinkOpen(3);
					if (rc == "MoreCivMiner")
						Menu.MoreLinkOpen(5);
					if (rc == "MoreSoccerShowdown")
						Menu.MoreLinkOpen(2);
				}
				else if (Menu.Begins("Play"))
				{
					if (rc == "PlayBack")
					{
						rd.PlayMenu.SetActive(false);
						rd.MainMenu.SetActive(true);
					}
					else if (rc == "PlayRandom")
					{
						rd.Skipping = false;
						rd.StartCoroutine(rd.GetTrackReport("0"));
						rd.TrackFromCode = false;
					}
					else if (rc == "PlayCode")
					{
						rd.Skipping = false;
						rd.StartCoroutine(rd.GetTrackReport(rd.PlayCodeInput.text));
						rd.TrackFromCode = true;
					}
				}
				else if (Menu.Begins("GameOver"))
				{
					if (rc == "GameOverRateApprove")
					{
						// Rating codes sent to TrackEvaluate are 1 to approve, 2 to disapprove and
						// 3 to report.
						qv = new WWWForm();
						qv.AddField("DeviceID", Settings.DeviceID);
						qv.AddField("TrackID", rd.ActiveTrackID.ToString());
						qv.AddField("Rating", "1");
						qw = new WWW("https://studio.example/System/" + App.SystemName + "/TrackEvaluate.php", qv);
						rd.GameOverRateMenu.SetActive(false);
					}
					else if (rc == "GameOverRateDisapprove")
					{
						qv = new WWWForm();
						qv.AddField("DeviceID", Settings.DeviceID);
						qv.AddField("TrackID", rd.ActiveTrackID.ToString());
						qv.AddField("Rating", "2");
						qw = new WWW("https://studio.example/System/" + App.SystemName + "/TrackEvaluate.php", qv);
						rd.GameOverRateMenu.SetActive(false);
					}
					else if (rc == "GameOverRateReport")
					{
						qv = new WWWForm();
						qv.AddField("DeviceID", Settings.DeviceID);
						qv.AddField("TrackID", rd.ActiveTrackID.ToString());
						qv.AddField("Rating", "3");
						qw = new WWW("https://studio.example/System/" + App.SystemName + "/TrackEvaluate.php", qv);
						rd.GameOverRateMenu.SetActive(false);
					}
					else if (rc == "GameOverRetry")
					{
						rd.GameOverMenu.SetActive(false);
						// TrackRestart and TrackReplay are both set before LoadGame(-1), which
						// replays the same course.
						rd.TrackRestart = true;
						rd.TrackReplay = true;
						rd.StartCoroutine(Menu.LoadGame(-1));
					}
					else if (rc == "GameOverNext")
					{
						rd.Skipping = false;
						rd.StartCoroutine(rd.GetTrackReport("0"));
					}
					else if (rc == "GameOverBack")
					{
						// Games started from a code carry no streak, so they skip the warning.
						if (Settings.Language == "English" && !rd.TrackFromCode)
							Menu.Popup("Are you sure you want to quit? You will lose your win streak!",
								rd.AreYouSureQuit);
						else
							rd.StartCoroutine(Menu.LoadGame(0));
					}
					else if (rc == "GameOverShare")
					{
						// YourPlace counts from 0, so 0 to 2 are the podium places. Anything else
						// shares the generic text.
						if (rd.YourPlace >= 3)
							return Yield(3, rd.StartCoroutine(rd.TakeScreen()));
						if (rd.YourPlace == 0)
							qx = "1st Place";
						else if (rd.YourPlace == 1)
							qx = "2nd Place";
						else if (rd.YourPlace == 2)
							qx = "3rd Place";
						return Yield(2, rd.StartCoroutine(rd.TakeScreen()));
					}
					else if (rc == "GameOverBonusVideo")
						Menu.RunVideo();
					else if (rc == "GameOverBonusExit")
					{
					}
				}
				else if (Menu.Begins("Build"))
				{
					if (rc == "BuildFace")
					{
						rd.ShowDrawFace();
						rd.BuildMenu.SetActive(false);
						rd.TickerMenu.SetActive(false);
					}
					else if (rc == "BuildTrack")
					{
						rd.ShowSlots();
						rd.BuildMenu.SetActive(false);
					}
					else if (rc == "BuildBack")
					{
						rd.BuildMenu.SetActive(false);
						rd.MainMenu.SetActive(true);
					}
				}
				else if (Menu.Begins("Slots"))
				{
					if (Menu.Begins("SlotsSlot"))
					{
						qy = Menu.Trim();
						// Slot 0 is always open. Any other slot needs its purchased flag
						// "Slot<n>".
						if (qy == 0 || Saver.GetBoolean("Slot" + qy.ToString()))
						{
							rd.VisibleSlot = Menu.Trim();
							// A slot with no saved TrackData is new and opens straight in the
							// editor. A slot with saved data opens its info panel.
							if (Saver.Get("TrackData" + rd.VisibleSlot.ToString()) == string.Empty)
							{
								rd.ShowBuildTrack(rd.VisibleSlot);
								rd.TickerMenu.SetActive(false);
								rd.SlotsMenu.SetActive(false);
							}
							else
								rd.ShowSlotsInfo();
						}
						else if (rd.EnoughGold(rd.SlotCosts[qy]))
						{
							Saver.Set("Slot" + qy.ToString(), true);
							Saver.Save();
							rd.ShowSlots();
						}
					}
					else if (rc == "SlotsInfoEditName")
					{
						rd.CheckTrackReportInput();
						rd.TrackReportInput.Select();
					}
					else if (rc == "SlotsBack")
					{
						rd.BuildMenu.SetActive(true);
						rd.SlotsMenu.SetActive(false);
					}
					else if (rc == "SlotsInfoDelete")
					{
						Menu.Popup(Loc.L("UnlockSure"), rd.DeleteSlot);
					}
					else if (rc == "SlotsInfoPlay")
					{
						// Every way out of the info panel saves the typed name first, so the name
						// survives whichever button is used.
						Saver.Set("TrackName" + rd.VisibleSlot.ToString(), rd.TrackReportInput.text);
						Saver.Save();
						rd.SlotsMenu.SetActive(false);
						rd.ActiveTrackData = Saver.Get("TrackData" + rd.VisibleSlot);
						// Mode -2 plays the slot's own course. The pause menu checks for -2 to
						// hide reporting and skipping.
						rd.StartCoroutine(Menu.LoadGame(-2));
					}
					else if (rc == "SlotsInfoEdit")
					{
						Saver.Set("TrackName" + rd.VisibleSlot.ToString(), rd.TrackReportInput.text);
						Saver.Save();
						rd.ShowBuildTrack(rd.VisibleSlot);
						rd.TickerMenu.SetActive(false);
						rd.SlotsMenu.SetActive(false);
					}
					else if (rc == "SlotsInfoShare")
					{
						rd.BuildTrackFromSave(Saver.Get("TrackData" + rd.VisibleSlot.ToString()));
						return Yield(4, rd.StartCoroutine(rd.TakeScreen()));
					}
					else if (rc == "SlotsInfoUpload")
					{
						Saver.Set("TrackName" + rd.VisibleSlot.ToString(), rd.TrackReportInput.text);
						Saver.Save();
						// Uploading is allowed only after the course has been beaten, which is
						// marked by TrackCleared<n>. The steps go in order across presses: the
						// first press marks the course as named and focuses the name field, the
						// next shows the one-time warning in English, and only a later press calls
						// ReportTrack.
						if (Saver.GetBoolean("TrackCleared" + rd.VisibleSlot.ToString()))
						{
							if (!Saver.GetBoolean("TrackNamed" + rd.VisibleSlot.ToString()))
							{
								Saver.Set("TrackNamed" + rd.VisibleSlot.ToString(), true);
								Saver.Save();
								rd.TrackReportInput.Select();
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
								rd.StartCoroutine(rd.UploadTrack());
						}
						else
							Menu.Popup(Loc.L("You must play and beat your track in order to upload"));
					}
					else if (rc == "SlotsInfoBack")
					{
						Saver.Set("TrackName" + rd.VisibleSlot.ToString(), rd.TrackReportInput.text);
						Saver.Save();
						rd.SlotsInfoMenu.SetActive(false);
					}
				}
				else if (Menu.Begins("Track"))
				{
					if (rc == "TrackFlashingConfirm")
					{
						rd.Tutorial(0);
						rd.StopFlashingPiece();
					}
					else if (rc == "TrackFlashingDelete")
					{
						qz = 0;
						// Only the piece whose object is the flashing holder is removed. The break
						// after RemoveAt stops the loop before the shifted indices are read.
						// ObjectsCreated goes down by one here so it keeps matching the list.
						for (; qz < rd.BuildTrackCreatedObjects.Count; qz++)
							if (rd.FlashingMeshes != null && (bool)rd.FlashingMeshes[0] &&
								rd.BuildTrackCreatedObjects[qz].Obj == rd.FlashingHolder.gameObject)
							{
								Destroy(rd.BuildTrackCreatedObjects[qz].Obj);
								rd.BuildTrackCreatedObjects.RemoveAt(qz);
								rd.ObjectsCreated = rd.ObjectsCreated - 1;
								rd.StopFlashingPiece();
								rd.ReorderObjects();
								break;
							}
					}
					else if (rc == "TrackObject")
						rd.StartCoroutine(rd.ShowTrackObjectsTab(rd.LastObjectsTab));
					else if (rc == "TrackObjectsBack")
						rd.TrackObjectsMenu.SetActive(false);
					else if (rc == "TrackBack")
					{
						ra = new Vector2();
						rb = new Vector2();
						qz = 0;
						// If there are several objects on layer 12 or layer 13, the last one in
						// the list wins.
						for (; qz < rd.BuildTrackCreatedObjects.Count; qz++)
							if (rd.BuildTrackCreatedObjects[qz].Obj.layer == 12)
								ra = new Vector2(rd.BuildTrackCreatedObjects[qz].Obj.transform.position.x,
									rd.BuildTrackCreatedObjects[qz].Obj.transform.position.y);
							else if (rd.BuildTrackCreatedObjects[qz].Obj.layer == 13)
								rb = new Vector2(rd.BuildTrackCreatedObjects[qz].Obj.transform.position.x,
									rd.BuildTrackCreatedObjects[qz].Obj.transform.position.y);
						// The course is saved before the editor closes. The slots view is then
						// rebuilt with the info panel open on the same slot.
						rd.SaveTrackData();
						rd.ExitTrackBuild();
						rd.ShowSlots();
						rd.ShowSlotsInfo();
					}
					else if (Menu.Begins("TrackObjectsTab"))
						rd.StartCoroutine(rd.ShowTrackObjectsTab(Menu.Trim()));
				}
				else if (Menu.Begins("Draw"))
				{
					if (rc == "DrawBack")
					{
						rd.BuildMenu.SetActive(true);
						rd.TickerMenu.SetActive(true);
					}
				}
				else if (Menu.Begins("Character"))
				{
					if (rc == "CharacterBack")
					{
						// Stopping by name affects only a coroutine that was started by the name
						// "CheckVideoCache".
						rd.StopCoroutine("CheckVideoCache");
						rd.ReturnToMain();
						rd.CharacterMenu.SetActive(false);
					}
					else if (rc == "CharacterUnlock")
					{
						print("00000000");
						// Characters with video unlocks left are unlocked by video. Otherwise gold
						// is spent and the "C<n>" flag is saved.
						if (rd.CharacterVideoUnlocks[rd.VisibleCharacter] > 0)
						{
							print("111111111");
							Menu.RunVideo();
						}
						else if (rd.EnoughGold(rd.CharacterCosts[rd.VisibleCharacter]))
						{
							Saver.Set("C" + rd.VisibleCharacter.ToString(), true);
							Saver.Save();
							rd.StartCoroutine(rd.ShowCharacter(rd.VisibleCharacter));
						}
					}
					else if (Menu.Begins("CharacterButton"))
						rd.StartCoroutine(rd.ShowCharacter(Menu.Trim()));
				}
				else if (Menu.Begins("Shop"))
				{
					if (rc == "ShopVideo")
					{
					}
					else if (rc == "ShopDoubler")
						Menu.Purchase("doubler");
					else if (Menu.Begins("ShopIAP"))
						Menu.Purchase("diamonds" + Menu.Trim());
					else if (rc == "ShopRestore")
						Menu.Restore();
					else if (rc == "ShopFacebook")
					{
						// The in-memory flag stops a second reward of 20 within this session.
						// SharedFacebook keeps the record across sessions.
						if (rd.FacebookButtonOnce == false)
						{
							rd.FacebookButtonOnce = true;
							Saver.Set("SharedFacebook", true);
							rd.AddCurrency(20);
							rd.ShopFacebook.SetActive(false);
							Application.OpenURL("http://facebook.com/examplestudio");
						}
					}
					else if (rc == "ShopTwitter")
					{
						// Same as the Facebook reward: 20 currency once, with the flag in memory
						// and the saved SharedTwitter flag.
						if (rd.TwitterButtonOnce == false)
						{
							rd.TwitterButtonOnce = true;
							Saver.Set("SharedTwitter", true);
							rd.AddCurrency(20);
							rd.ShopTwitter.SetActive(false);
							Application.OpenURL("http://twitter.com/examplestudio");
						}
					}
					else if (rc == "ShopBack")
						rd.ShopMenu.SetActive(false);
				}
				else if (Menu.Begins("InGame"))
				{
					if (rc == "InGamePause")
					{
						rd.PauseMenu.SetActive(true);
						rd.TickerMenu.SetActive(true);
						// Reporting is not offered while playing the slot's own course in mode -2.
						if (Menus.GameMode != -2)
						{
							rd.IntroMenu.SetActive(true);
							rd.IntroReportButton.gameObject.SetActive(true);
							if (rd.ReportedThisTrack)
								rd.IntroReportButton.interactable = false;
							else
								rd.IntroReportButton.interactable = true;
						}
						// Skipping is offered only for random matches outside mode -2. The cost
						// shown uses the same formula that PauseSkip checks. For example, Skips 3
						// with a SkipCostScalar of 10 gives 30.
						if (!rd.TrackFromCode && Menus.GameMode != -2)
						{
							rd.PauseSkip.SetActive(true);
							rd.PauseSkipCost.text =
								Mathf.Round(rd.Skips * Menus.Tune("SkipCostScalar")).ToString();
						}
						else
							rd.PauseSkip.SetActive(false);
					}
				}
				else if (rc == "IntroReport")
				{
					// The button is disabled and ReportedThisTrack is set, so the pause menu keeps
					// it disabled and the course can be reported only once.
					rd.IntroReportButton.interactable = false;
					rd.ReportedThisTrack = true;
					qv = new WWWForm();
					qv.AddField("DeviceID", Settings.DeviceID);
					qv.AddField("TrackID", rd.ActiveTrackID.ToString());
					qv.AddField("Rating", "3");
					qw = new WWW("https://studio.example/System/" + App.SystemName + "/TrackEvaluate.php", qv);
				}
				else if (Menu.Begins("Pause"))
				{
					if (rc == "PauseResume")
					{
						rd.PauseMenu.SetActive(false);
						rd.TickerMenu.SetActive(false);
						rd.IntroMenu.SetActive(false);
					}
					else if (rc == "PauseRestart")
					{
						rd.TrackRestart = true;
						rd.StartCoroutine(Menu.LoadGame(Menus.GameMode));
					}
					else if (rc == "PauseSkip")
					{
						// The check reads the balance only. If the balance is too low, the popup
						// leads to the store.
						if (Saver.GetInt("Currency") < Mathf.Round(rd.Skips * Menus.Tune("SkipCostScalar")))
							Menu.Popup(Loc.L("NotEnough") + ". " + Loc.L("GetMoreNow"),
								rd.NotEnoughStore);
						else
						{
							rd.Skipping = true;
							rd.StartCoroutine(rd.GetTrackReport("0"));
						}
					}
					else if (rc == "PauseQuit")
					{
						// The warning appears only when there is a streak to lose. Otherwise the
						// menus close and the game loads mode 0.
						if (Settings.Language == "English" && Menus.GameMode != -2 && Saver.GetInt("Streak") > 0 &&
							!rd.TrackFromCode)
							Menu.Popup("Are you sure you want to quit? You will lose your win streak!",
								rd.AreYouSureQuit);
						else
						{
							rd.PauseMenu.SetActive(false);
							rd.TickerMenu.SetActive(false);
							rd.IntroMenu.SetActive(false);
							rd.StartCoroutine(Menu.LoadGame(0));
						}
					}
				}
				else if (Menu.Begins("Profile"))
				{
					if (rc == "ProfileBack")
						rd.ProfileMenu.SetActive(false);
					else if (rc == "ProfileLeaderboards")
						Menu.ShowLeaderboards();
					else if (rc == "ProfileAchievements")
						Menu.ShowAchievements();
					else if (rc == "ProfileMusic")
						Saver.Set("MuteMusic", !Saver.GetBoolean("MuteMusic"));
					else if (rc == "ProfileSound")
						Saver.Set("MuteSound", !Saver.GetBoolean("MuteSound"));
					else if (rc == "ProfileName")
						Menu.Login();
					else if (rc == "ProfileHelp")
						Application.OpenURL("https://studio.example/" + App.EvbebexURL + "/support/");
					else if (rc == "ProfileMoreFootballShowdown2015")
						Menu.MoreLink("More0");
					else if (rc == "ProfileMoreBasketballShowdown2015")
						Menu.MoreLink("More1");
					else if (rc == "ProfileMoreSoccerShowdown2015")
						Menu.MoreLink("More2");
					else if (rc == "ProfileMoreShootingShowdown2")
						Menu.MoreLink("More3");
					else if (rc == "ProfileMoreCivCrafter")
						Menu.MoreLink("More4");
					else if (rc == "ProfileMoreCivMiner")
						Menu.MoreLink("More5");
					else if (rc == "ProfileMoreGuncrafter")
						Menu.MoreLink("More6");
					else if (rc == "ProfileMoreMonsterCrafter")
						Menu.MoreLink("More7");
					else if (rc == "ProfileMoreFootballClicker")
						Menu.MoreLink("More8");
					else if (rc == "ProfileMoreSoccerClicker")
						Menu.MoreLink("More9");
					else if (rc == "ProfileMoreBasketballClicker")
						Menu.MoreLink("More10");
				}

				YieldDefault(1);
				return false;
			}
		}
	}
}
