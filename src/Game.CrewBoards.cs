/*
 * Coroutine bodies for the Game class, each written as a generator whose nested Enumerator keeps
 * its locals as fields so they survive between MoveNext calls. MoveNext switches on _state: the
 * default branch runs on the first call, Yield or YieldDefault with state 2 hands a value to Unity
 * and resumes after the switch on the next call, and state 1 means finished. One routine loads
 * crew leaderboards from the server or reuses the last result, and one submits the crew motto with
 * a hashed signature. Three run one-time store rewards guarded by flags on game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public partial class Game : MonoBehaviour
{
	internal sealed partial class CrewBoardsRoutine : Boo.Lang.GenericGenerator<WWW>
	{
		/// <summary>
		/// Zero selects the conquest board, with reward headers and 10 rows; any other value
		/// selects the career board, with 15 rows.
		/// </summary>
		internal int boardIndex;

		internal Game game;

		public CrewBoardsRoutine(int List, Game self_)
		{
			boardIndex = List;
			game = self_;
		}

		/// <summary>
		/// Each call builds a fresh Enumerator from the stored arguments, so the same routine
		/// object can be started again.
		/// </summary>
		public override IEnumerator<WWW> GetEnumerator()
		{
			return new Enumerator(boardIndex, game);
		}

		[Serializable]
		internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, IEnumerator
		{
			/// <summary>
			/// Loop counter kept as a field, like every local here, because the state machine
			/// rebuilds nothing between calls.
			/// </summary>
			internal int index;

			internal WWWForm form;

			internal WWW request;

			internal string[] parts;

			internal List<Crew> crews;

			/// <summary>
			/// Set to 1 because a normalized y of 1 is the top of a Unity ScrollRect, so a newly
			/// shown board starts scrolled to the top.
			/// </summary>
			internal float scrollTop;

			internal Vector2 scrollPosition;

			internal int boardIndex;

			internal Game game;

			public Enumerator(int List, Game self_)
			{
				boardIndex = List;
				game = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
					default:
						// The loading wheel goes up and the other crew menus are hidden before
						// deciding between cached and fetched data.
						game.CrewLoadingWheel.SetActive(true);
						game.CrewInMenu.SetActive(false);
						game.CrewBoardsMenu.SetActive(false);
						game.CrewChatMenu.SetActive(false);
						// Unity's bool conversion is false when the ScrollRect is missing or
						// destroyed, so the scroll reset is skipped.
						if ((bool)game.CrewBoardsScroll)
						{
							scrollTop = 1f;
							scrollPosition = game.CrewBoardsScroll.normalizedPosition;
							scrollPosition.y = scrollTop;
							game.CrewBoardsScroll.normalizedPosition = scrollPosition;
						}
						game.BoardToShow = boardIndex;
						if (boardIndex == 0)
						{
							game.CrewBoardsRowsRequested = 10;
							for (index = 0; index < game.CrewBoardsRewardHeaders.Length; index++)
							{
								game.CrewBoardsRewardHeaders[index].SetActive(true);
							}
							// With the counter below 60 the stored message and rank are shown
							// again with no request, and the routine ends at once; otherwise the
							// counter is cleared to 0 and a request is sent.
							if (game.LastConquestBoardUpdate < 60)
							{
								game.ShowBoards(game.LastConquestMessage, game.LastConquestRank);
								return false;
							}
							game.LastConquestBoardUpdate = 0;
						}
						else
						{
							game.CrewBoardsRowsRequested = 15;
							for (index = 0; index < game.CrewBoardsRewardHeaders.Length; index++)
							{
								game.CrewBoardsRewardHeaders[index].SetActive(false);
							}
							if (game.LastCareerBoardUpdate < 60)
							{
								game.ShowBoards(game.LastCareerMessage, game.LastCareerRank);
								return false;
							}
							game.LastCareerBoardUpdate = 0;
						}
						print(Menus.PlayerName);
						form = new WWWForm();
						form.AddField("DeviceID", Settings.DeviceID);
						form.AddField("IsCareer", boardIndex);
						form.AddField("Num", game.CrewBoardsRowsRequested.ToString());
						// Yield(2, request) hands the WWW to Unity, which resumes this coroutine
						// when the download finishes; the next MoveNext then enters state 2 and
						// falls through to the parsing below.
						request = new WWW("https://game-server.example/System/" + App.SystemName + "/CrewBoards.php", form);
						return Yield(2, request);
					case 1:
						return false;
					case 2:
						break;
				}
				// An empty or null error means success; any error text goes to the connection
				// error handler instead.
				if (string.IsNullOrEmpty(request.error))
				{
					if (game.CrewDebug)
					{
						print(request.text);
					}
					// The reply must split on backticks into exactly five fields: fields 0 and 1
					// are crew lists, field 2 is the rank, and fields 3 and 4 are not read here.
					parts = Regex.Split(request.text, "`");
					// ParsedUnfilledCrew holds the output of the latest ParseUnfilled call, and
					// after this check that is the second list, so each list is parsed again just
					// before it is copied.
					if (parts.Length == 5 && game.ParseUnfilled(parts[0]) && game.ParseUnfilled(parts[1]))
					{
						crews = new List<Crew>();
						game.ParseUnfilled(parts[0]);
						for (index = 0; index < game.ParsedUnfilledCrew.Count; index++)
						{
							crews.Add(game.ParsedUnfilledCrew[index]);
						}
						game.ParseUnfilled(parts[1]);
						for (index = 0; index < game.ParsedUnfilledCrew.Count; index++)
						{
							// The first two entries of the second list swap places and the rest
							// keep their order: A, B, C is appended as B, A, C, and A alone as A.
							if (index == 0 && game.ParsedUnfilledCrew.Count > 1)
							{
								crews.Add(game.ParsedUnfilledCrew[1]);
							}
							else if (index == 1)
							{
								crews.Add(game.ParsedUnfilledCrew[0]);
							}
							else
							{
								crews.Add(game.ParsedUnfilledCrew[index]);
							}
						}
						// parts[2] must be integer text, or int.Parse throws a FormatException.
						game.ShowBoards(crews, int.Parse(parts[2]));
					}
					else
					{
						game.CrewFormatError("7");
					}
				}
				else
				{
					game.CrewConnectionError();
				}
				// State 1 makes any later MoveNext return false.
				YieldDefault(1);
				return false;
			}
		}
	}

	[Serializable]
	internal sealed class CrewMottoSubmitRoutine : Boo.Lang.GenericGenerator<WWW>
	{
		internal Game game;

		public CrewMottoSubmitRoutine(Game self_)
		{
			game = self_;
		}

		public override IEnumerator<WWW> GetEnumerator()
		{
			return new Enumerator(game);
		}

		[Serializable]
		internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<WWW>, IEnumerator
		{
			internal WWWForm form;

			/// <summary>
			/// Sent as 1 when the privacy toggle is on and as 0 otherwise.
			/// </summary>
			internal int privacy;

			internal int crewId;

			internal string motto;

			internal string signature;

			internal WWW request;

			internal Game game;

			public Enumerator(Game self_)
			{
				game = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
					default:
						form = new WWWForm();
						privacy = 0;
						if (game.CrewMottoPrivacy.isOn)
						{
							privacy = 1;
						}
						crewId = Saver.GetInt("CrewID");
						// The motto is escaped before hashing, so the signature covers the same
						// text that is sent.
						motto = Menus.NEscapeURL(game.CrewMottoSubmitBox.text);
						// Nested hashes tie the device ID, the escaped motto and the privacy flag
						// to fixed strings; the server gets the result as the "scra" field.
						signature = Menus.Hash(Menus.Hash("SALT_PLACEHOLDER_1" + Settings.DeviceID + "SALT_PLACEHOLDER_2") + "SALT_PLACEHOLDER_3" + Menus.Hash(motto + "SALT_PLACEHOLDER_4" + privacy.ToString()));
						form.AddField("DeviceID", Settings.DeviceID);
						form.AddField("CrewID", Saver.GetInt("CrewID").ToString());
						form.AddField("CrewPrivacy", privacy.ToString());
						form.AddField("CrewMotto", motto);
						form.AddField("scra", signature);
						// The local crew takes the new privacy value before any reply arrives.
						game.YourCrew.IsPrivate = game.CrewMottoPrivacy.isOn;
						request = new WWW("https://game-server.example/System/" + App.SystemName + "/CrewMottoP.php", form);
						return Yield(2, request);
					case 1:
						return false;
					case 2:
						break;
				}
				// The menu closes and the shown motto is set from the unescaped text box once the
				// request completes; request.error is not checked, so this happens whether or not
				// an error came back.
				if (game.CrewDebug)
				{
					print(request.text);
				}
				game.CrewMottoMenu.SetActive(false);
				game.YourCrew.Motto = game.CrewMottoSubmitBox.text;
				game.CrewMineShowMotto();
				YieldDefault(1);
				return false;
			}
		}
	}

	[Serializable]
	internal sealed class StoreRatePressedRoutine : Boo.Lang.GenericGenerator<object>
	{
		internal Game game;

		public StoreRatePressedRoutine(Game self_)
		{
			game = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new Enumerator(game);
		}

		[Serializable]
		internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<object>, IEnumerator
		{
			internal Game game;

			public Enumerator(Game self_)
			{
				game = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
					default:
						// After the first press, later runs skip straight to finishing and do not
						// open the rating again.
						if (game.StoreRatePressedYet)
						{
							break;
						}
						game.StoreRatePressedYet = true;
						// The flag is saved at once, so the choice persists even if the game
						// closes during the wait.
						Saver.Set("HasRated2", true);
						Saver.Save();
						Menu.Rate();
						// YieldDefault(2) yields null, so Unity resumes next frame in state 2 and
						// hides the rate row then.
						return YieldDefault(2);
					case 1:
						return false;
					case 2:
						game.StoreRowRate.SetActive(false);
						break;
				}
				YieldDefault(1);
				return false;
			}
		}
	}

	[Serializable]
	internal sealed class StoreFacebookPressedRoutine : Boo.Lang.GenericGenerator<object>
	{
		internal Game game;

		public StoreFacebookPressedRoutine(Game self_)
		{
			game = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new Enumerator(game);
		}

		[Serializable]
		internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<object>, IEnumerator
		{
			internal Game game;

			public Enumerator(Game self_)
			{
				game = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
					default:
						// The flag stops a second reward; without it each press would add another
						// 20 currency.
						if (game.StoreFacebookPressedYet)
						{
							break;
						}
						game.StoreFacebookPressedYet = true;
						Saver.Set("FacebookFollow", true);
						Saver.Save();
						game.AddCurrency(20);
						Application.OpenURL("http://facebook.com/examplestudio");
						// One frame later the Facebook row is hidden and the Twitter row is shown,
						// so the two offers appear one after the other.
						return YieldDefault(2);
					case 1:
						return false;
					case 2:
						game.StoreRowFacebook.SetActive(false);
						game.StoreRowTwitter.SetActive(true);
						break;
				}
				YieldDefault(1);
				return false;
			}
		}
	}

	[Serializable]
	internal sealed class StoreTwitterPressedRoutine : Boo.Lang.GenericGenerator<object>
	{
		internal Game game;

		public StoreTwitterPressedRoutine(Game self_)
		{
			game = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new Enumerator(game);
		}

		[Serializable]
		internal sealed class Enumerator : Boo.Lang.GenericGeneratorEnumerator<object>, IEnumerator
		{
			internal Game game;

			public Enumerator(Game self_)
			{
				game = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
					default:
						if (game.StoreTwitterPressedYet)
						{
							break;
						}
						// Same once-only pattern as the Facebook routine: flag set and saved, 20
						// currency granted, page opened, and the row hidden on the next frame.
						game.StoreTwitterPressedYet = true;
						Saver.Set("TwitterFollow", true);
						Saver.Save();
						game.AddCurrency(20);
						Application.OpenURL("http://twitter.com/examplestudio");
						return YieldDefault(2);
					case 1:
						return false;
					case 2:
						game.StoreRowTwitter.SetActive(false);
						break;
				}
				YieldDefault(1);
				return false;
			}
		}
	}

	[Serializable]
	internal sealed partial class ButtonWasPressedRoutine : Boo.Lang.GenericGenerator<Coroutine>
	{
		/// <summary>
		/// Copied into each new Enumerator, which decides what to do from this name.
		/// </summary>
		internal string buttonName;

		internal Game game;

		public ButtonWasPressedRoutine(string Name, Game self_)
		{
			buttonName = Name;
			game = self_;
		}

		public override IEnumerator<Coroutine> GetEnumerator()
		{
			return new Enumerator(buttonName, game);
		}

		[Serializable]
		internal sealed partial class Enumerator : Boo.Lang.GenericGeneratorEnumerator<Coroutine>, IEnumerator
		{
			internal string subject;

			internal string body;

			internal WWWForm form;

			internal WWW request;

			internal string placeText;

			internal int slot;

			internal int i;

			internal Vector2 startPos;

			internal Vector2 endPos;

			internal string buttonName;

			internal Game game;

			/// <summary>
			/// Only stores the arguments; every other field keeps its default until the state
			/// machine sets it.
			/// </summary>
			public Enumerator(string Name, Game self_)
			{
				buttonName = Name;
				game = self_;
			}
		}
	}
}
