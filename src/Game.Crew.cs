/*
 * Drives the clan screens against the game server: coroutines post WWWForm requests, parse the
 * replies into the shared YourCrew or ParsedUnfilledCrew state, and draw them with InCrew or
 * ListJoinableCrews. CheckCrew is the entry point. It picks between three paths: joining from the
 * stored PGSCrewID, showing the join and create tabs, or fetching the player's clan. CrewLeave and
 * a "0" reply both lead back into CheckCrew. Join, create and kick replies use the same semicolon
 * format as the clan fetch, so each success goes through ParseYourCrew and then InCrew. Failures
 * end in CrewConnectionError or CrewFormatError, which close the menus and show a popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;

public partial class Game : MonoBehaviour
{
	/// <summary>
	/// Parses a semicolon record: 0 ID, 1 name, 2 and 3 the player's and the leader's positions in
	/// the member list, 4 members, 5 invite code, 7 icon, 8 tag, 9 motto, 10 privacy flag, 11
	/// founding date, 12 conquest seconds, and an optional 13 league. Returns false only when fewer
	/// than 13 fields arrive; a non-numeric field makes int.Parse throw instead. Several values are
	/// also written through Saver and saved at the end.
	/// </summary>
	public virtual bool ParseYourCrew(string Data)
	{
		if(CrewDebug){print("ParseYourCrew(): "+Data);}
		string[] Pieces=Regex.Split(Data,";");
		if(Pieces.Length>=13)
		{
			YourCrew.ID=int.Parse(Pieces[0]);
			Saver.Set("CrewID",YourCrew.ID);
			YourCrew.Name=Menus.NUnEscapeURL(Pieces[1]);
			
			YourCrew.IndexYou=int.Parse(Pieces[2]);
			YourCrew.IndexAdmin=int.Parse(Pieces[3]);
			// Leadership is decided by position: the player is the leader when both server indices
			// point at the same member.
			if(YourCrew.IndexYou==YourCrew.IndexAdmin)
				YourCrew.IsAdmin=true;
			else
				YourCrew.IsAdmin=false;
			
			// Members are separated by ^ and each holds ID,name,weekly,career,level; a member with
			// fewer parts keeps the defaults for the missing ones.
			string[] Members=Regex.Split(Pieces[4],@"\^");
			// Clan totals are rebuilt from zero as the sum of member scores, e.g. members with
			// career 5, 30 and 12 give 47.
			YourCrew.Career=0;
			YourCrew.Weekly=0;
			List<CrewMember> CrewSort=new List<CrewMember>();
			
			for(int i=0;i<Members.Length;i++)
			{
				string[] Pieces2=Regex.Split(Members[i],",");
				CrewMember Member=new CrewMember();
				for(int j=0;j<Pieces2.Length;j++)
				{
					if(j==0)
						Member.ID=int.Parse(Pieces2[j]);
					else if(j==1)
						Member.Name=Menus.NUnEscapeURL(Pieces2[j]);
					else if(j==2)
						Member.Weekly=int.Parse(Pieces2[j]);
					else if(j==3)
						Member.Career=int.Parse(Pieces2[j]);
					else if(j==4)
					{
						Member.Level=int.Parse(Pieces2[j]);
						// A level of 0 is stored as 1.
						if(Member.Level==0)
							Member.Level=1;
					}
				}
				// IndexYou still refers to the server order here, so the player's own scores are
				// taken before sorting changes positions.
				if(i==YourCrew.IndexYou)
				{
					YourCrew.IDYou=Member.ID;
					Saver.Set("CareerRewards",Member.Career);
					Saver.Set("WeeklyRewards",Member.Weekly);
					TickerWeekly.text=Member.Weekly.ToString();
					TickerCareer.text=Member.Career.ToString();
				}
				if(i==YourCrew.IndexAdmin)
				{
					YourCrew.IDAdmin=Member.ID;
					YourCrew.AdminName=Member.Name;
				}
				CrewSort.Add(Member);
				
				YourCrew.Career=YourCrew.Career+Member.Career;
				YourCrew.Weekly=YourCrew.Weekly+Member.Weekly;
			}
			// Sorting changes positions, so the IDs captured above are used below to find the new
			// IndexYou and IndexAdmin. Example: careers 5, 30, 12 with IndexYou 0 sort to 30, 12,
			// 5, and IndexYou becomes 2.
			CrewSort.Sort(CrewSortMembers);
			YourCrew.Members=new CrewMember[CrewSort.Count];
			for(int i=0;i<CrewSort.Count;i++)
			{
				// Copies each member into a fresh array in sorted order; only ID, name, career and
				// weekly are carried over.
				YourCrew.Members[i]=new CrewMember();
				YourCrew.Members[i].ID=CrewSort[i].ID;
				YourCrew.Members[i].Name=CrewSort[i].Name;
				YourCrew.Members[i].Career=CrewSort[i].Career;
				YourCrew.Members[i].Weekly=CrewSort[i].Weekly;
				if(YourCrew.Members[i].ID==YourCrew.IDYou)
					YourCrew.IndexYou=i;
				if(YourCrew.Members[i].ID==YourCrew.IDAdmin)
					YourCrew.IndexAdmin=i;
			}
			CrewMembers=YourCrew.Members.Length;
			// The fullClan achievement fires only when the count equals CrewMembersLimit exactly.
			if(YourCrew.Members.Length==CrewMembersLimit)
			{
				Menu.Achievement("fullClan",100);
			}
			Saver.Set("CrewMembers",CrewMembers);
			
			YourCrew.InviteCode=Pieces[5];
			Saver.Set("CrewInviteCode",YourCrew.InviteCode);
			// The icon index is clamped into CrewIcons so InCrew and ListJoinableCrews can index
			// the sprite array directly, e.g. 99 with 10 icons becomes 9.
			YourCrew.Icon=Mathf.Clamp(int.Parse(Pieces[7]),0,CrewIcons.Length-1);
			YourCrew.Tag=Menus.NUnEscapeURL(Pieces[8]);
			YourCrew.Motto=Menus.NUnEscapeURL(Pieces[9]);
			
			YourCrew.FoundingDate=Menus.FixDateDiscrepancy(Pieces[11]);
			// Double quotes are removed from the date after FixDateDiscrepancy.
			YourCrew.FoundingDate=YourCrew.FoundingDate.Replace("\"","");
			print("YourCrew.FoundingDate: " + YourCrew.FoundingDate);
			
			// Cleaning runs after unescaping, so the stored and shown texts are the cleaned ones.
			YourCrew.Tag=Menus.StripBadCharacters(YourCrew.Tag);
			YourCrew.Name=Menus.StripBadCharacters(YourCrew.Name);
			YourCrew.Motto=Menus.StripBadCharacters(YourCrew.Motto);
			
			Saver.Set("CrewTag",YourCrew.Tag);
			Saver.Set("CrewIcon",YourCrew.Icon);
			Saver.Set("CrewName",YourCrew.Name);
			// Only the exact string 1 marks the clan private.
			if(Pieces[10]=="1")
				YourCrew.IsPrivate=true;
			else
				YourCrew.IsPrivate=false;
		
			// CheckCrew uses these seconds to decide whether to fetch again and how long to wait.
			ConquestSecondsRemaining=int.Parse(Pieces[12]);
			if(Pieces.Length>13)
			{
				Saver.SetInt("CrewLeague",int.Parse(Pieces[13]));
				print("Piece 13: " + Pieces[13]);
			}
			Saver.SetInt("CrewDuration",PlayerPrefs.GetInt("ModeDuration"));
			print("ModeDuration: " + PlayerPrefs.GetInt("ModeDuration"));
			// One Save call at the end persists all the Set calls above.
			Saver.Save();
		}
		else
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// Comparison for List.Sort that orders by career descending and falls back to weekly when
	/// careers tie. Example: a career 10 against b career 20 gives 20.CompareTo(10) = 1, so a goes
	/// after b; at equal careers, weekly 7 against 3 puts the 7 first.
	/// </summary>
	public virtual int CrewSortMembers(CrewMember a,CrewMember b)
	{
		int s=a.Career;
		int l=b.Career;
		if(s==l)
		{
			s=a.Weekly;
			l=b.Weekly;
		}
		return l.CompareTo(s);
	}
	/// <summary>
	/// Fills ParsedUnfilledCrew from ~ separated entries. An entry of exactly 0 adds a blank Crew.
	/// Any other entry needs at least 10 ; fields (0 leader name, 1 name, 2 member count, 3 icon, 4
	/// tag, 5 motto, 6 ID, 8 privacy, 9 weekly,career), or the whole parse returns false at once
	/// with a partly filled list. Returns true only if at least one entry was added; an empty
	/// string splits to one empty entry and returns false.
	/// </summary>
	public virtual bool ParseUnfilled(string Data)
	{
		ParsedUnfilledCrew=new List<Crew>();
		string[] Pieces=Regex.Split(Data,"~");
		for(int i=0;i<Pieces.Length;i++)
		{
			Crew Cr;
			if(Pieces[i]=="0")
			{
				Cr=new Crew();
				ParsedUnfilledCrew.Add(Cr);
			}
			else
			{
				string[] Pieces2=Regex.Split(Pieces[i],";");
				if(Pieces2.Length>=10)
				{
					Cr=new Crew();
					Cr.AdminName=Menus.NUnEscapeURL(Pieces2[0]);
					Cr.Name=Menus.NUnEscapeURL(Pieces2[1]);
					// Only the member count is known here, so an array of that length is allocated
					// and its Length is what the join list shows.
					Cr.Members=new CrewMember[int.Parse(Pieces2[2])];
					Cr.Icon=Mathf.Clamp(int.Parse(Pieces2[3]),0,CrewIcons.Length-1);
					Cr.Tag=Menus.NUnEscapeURL(Pieces2[4]);
					Cr.Motto=Menus.NUnEscapeURL(Pieces2[5]);
					Cr.ID=int.Parse(Pieces2[6]);
					if(Pieces2[8]=="1")
					{
						Cr.IsPrivate=true;
					}
					string[] Stats=Regex.Split(Pieces2[9],",");
					Cr.Weekly=int.Parse(Stats[0]);
					Cr.Career=int.Parse(Stats[1]);
					
					Cr.Tag=Menus.StripBadCharacters(Cr.Tag);
					Cr.Name=Menus.StripBadCharacters(Cr.Name);
					Cr.Motto=Menus.StripBadCharacters(Cr.Motto);
					
					
					ParsedUnfilledCrew.Add(Cr);
				}
				else
				{
					return false;
				}
			}
		}
		if(ParsedUnfilledCrew.Count>0)
			return true;
		else
			return false;
	}
	/// <summary>
	/// Shared path for network errors: clears the pending cost flag, hides the loading wheel and
	/// both clan menus, and shows a localized try-later popup.
	/// </summary>
	public virtual void CrewConnectionError()
	{
		print("CrewConnectionError()");
		NeedToSubtractCost=false;
		CrewLoadingWheel.SetActive(false);
		CrewOutMenu.SetActive(false);
		CrewInMenu.SetActive(false);
		Menu.Popup(Loc.L("Error")+". "+Loc.L("TryLater")+".");
		// Setting the counter to 55 leaves it 5 short of the 60 that CheckCrew needs before it
		// forces a fresh fetch.
		TimeSinceLastCrewButton=55;
		LastConquestBoardUpdate=55;
		LastCareerBoardUpdate=55;
	}
	/// <summary>
	/// Same reset as CrewConnectionError, but for a reply that could not be parsed; the code passed
	/// in names the calling request in the popup.
	/// </summary>
	public virtual void CrewFormatError(string ErrorCode)
	{
		NeedToSubtractCost=false;
		CrewLoadingWheel.SetActive(false);
		CrewOutMenu.SetActive(false);
		CrewInMenu.SetActive(false);
		Menu.Popup(Loc.L("Error")+". "+Loc.L("TryLater")+". ("+ErrorCode+")");
		TimeSinceLastCrewButton=55;
		LastConquestBoardUpdate=55;
		LastCareerBoardUpdate=55;
	}
	/// <summary>
	/// Marks the clan feature unlocked and opens the clan screen at once.
	/// </summary>
	public virtual void GainedCrewUpgrade()
	{
		Saver.Set("UnlockedCrew",true);
		StartCoroutine(CheckCrew());
	}
	/// <summary>
	/// Switches the not-in-clan tabs; the selected tab is made non-interactable so it reads as
	/// active. Category 0 shows joining, category 1 resets and shows the create form, and other
	/// values only update the tabs.
	/// </summary>
	public virtual void ChangeNotInCrewCategory(int Cat)
	{
		CrewCategory=Cat;
		for(int i=0;i<CrewOutTabs.Length;i++)
		{
			if(i==Cat)
			{
				CrewOutTabs[i].interactable=false;
			}
			else
			{
				CrewOutTabs[i].interactable=true;
			}
		}
	
		if(Cat==0)
		{
			CrewCreateMenu.SetActive(false);
			CrewJoinMenu.SetActive(true);
		}
		else if(Cat==1)
		{
			CrewCreateReset();
			CrewCreateMenu.SetActive(true);
			CrewJoinMenu.SetActive(false);
		}
	}
	/// <summary>
	/// Switches the in-clan tabs. All three panels are hidden and the chat refresh stopped first,
	/// so each switch starts from a clean state.
	/// </summary>
	public virtual void ChangeInCrewCategory(int Cat)
	{
		InCrewCategory=Cat;
		for(int i=0;i<CrewInTabs.Length;i++)
		{
			if(i==Cat)
			{
				CrewInTabs[i].interactable=false;
			}
			else
			{
				CrewInTabs[i].interactable=true;
			}
		}
	
		CrewMineMenu.SetActive(false);
		CrewBoardsMenu.SetActive(false);
		CrewChatMenu.SetActive(false);
		// Stopping by name only affects a ChatRefresh coroutine that was started by name.
		StopCoroutine("ChatRefresh");
		if(Cat==0)
		{
			CrewMineMenu.SetActive(true);
		}
		else if(Cat==1)
		{
			// The chat and boards panels are not activated here; CheckChat and CrewBoards handle
			// that.
			StartCoroutine(CheckChat());
		}
		else if(Cat==2)
		{
			StartCoroutine(CrewBoards(0));
		}
		else if(Cat==3)
		{
			StartCoroutine(CrewBoards(1));
		}
	}
	/// <summary>
	/// Entry point for the clan screen. A fetch is forced once the button counter has reached 60,
	/// and the counter is then reset to 0, so the next forced fetch needs it to climb again.
	/// </summary>
	public virtual IEnumerator CheckCrew()
	{
		if(CrewDebug){print("CheckCrew()");}
		
		bool AllowFlip=false;
		if(TimeSinceLastCrewButton>=60)
		{
			TimeSinceLastCrewButton=0;
			AllowFlip=true;
		}
		// NoMenus records that the screen was closed on entry, so the reward tab colours are reset
		// only when the screen opens.
		bool NoMenus=false;
		if(CrewMainMenu.activeInHierarchy==false)
		{
			CrewMainMenu.SetActive(true);
			NoMenus=true;
		}
		// When the player is signed in and a nonzero PGSCrewID differs from the local CrewID, the
		// clan with that stored ID is joined instead of loading the local one.
		if (Social.localUser.authenticated && (Saver.GetInt("PGSCrewID") != null && Saver.GetInt("PGSCrewID") != 0) && Saver.GetInt("CrewID") != Saver.GetInt("PGSCrewID"))
		{
			CrewJoinFromID(Saver.GetInt("PGSCrewID"));
		}
		else if(Saver.GetInt("CrewID")==0)
		{
			// Not in a clan: shows the join tab with an empty search box and starts loading the
			// open clans.
			CrewOutMenu.SetActive(true);
			CrewLoadingWheel.SetActive(false);
			ChangeNotInCrewCategory(0);
			CrewSearchInput.text=string.Empty;
			StartCoroutine(new CrewUnfilledRoutine(this).GetEnumerator());
		}
		else
		{
			// YourCrew is replaced before any request, so it holds a blank Crew until a reply is
			// parsed.
			CrewLoadingWheel.SetActive(true);
			YourCrew=new Crew();
			bool Call=false;
			if(AllowFlip)
				Call=true;
			else if(LocalClock.IsLocalTimeFilled(ConquestSecondsRemaining))
				Call=true;
			if(Call)
			{
				WWWForm Form=new WWWForm();
				Form.AddField("DeviceID",Menus.DeviceID);
				Form.AddField("CrewID",Saver.GetInt("CrewID"));
				// The scra field is a hash over the device ID and clan ID with fixed strings
				// around them, so the same pair always gives the same value.
				string scra=Menus.Hash(Settings.DeviceID+"<CREW_GET_SALT_1>"+Saver.GetInt("CrewID")+"<CREW_GET_SALT_2>");
				Form.AddField("scra",scra);
				WWW Call2=new WWW("https://game-server.example/System/"+App.SystemName+"/CrewGet.php",Form);
				yield return Call2;
				if(String.IsNullOrEmpty(Call2.error))
				{
					
					if(CrewDebug){print(Call2.text);}
					if(Call2.text=="0")
					{
						// The server no longer lists this player in the clan, as after a kick.
						Saver.Set("CrewID",0);
						// CrewID is cleared and saved before recursing, so the new CheckCrew takes
						// the not-in-clan branch.
						Saver.Save();
						ChangeNotInCrewCategory(0);
						StartCoroutine(CheckCrew());
					}
					else if(ParseYourCrew(Call2.text))
					{
						InCrew();
					}
					else
					{
						// Code 3 marks an unparsable clan fetch.
						CrewFormatError("3");
					}
				}
				else
				{
					CrewConnectionError();
				}
			}
			else
			{
				// Without a fetch, both menus stay hidden while the coroutine waits
				// ConquestSecondsRemaining seconds and then runs CheckCrew again.
				CrewOutMenu.SetActive(false);
				CrewInMenu.SetActive(false);
				yield return new WaitForSeconds(ConquestSecondsRemaining);
				print("CheckingCrew after first attempt timeout");
				StartCoroutine(CheckCrew());
			}
		}
		// This tail runs after whichever branch finishes, including after the wait above.
		if(BuildingTicker.NowTime==0)
			BuildingTicker.UpdateTime();
		if(NoMenus)
		{
			CrewSearchInput.text=string.Empty;
			// The Normal reward tab is reset to full opacity and Extra to half, both on a frame
			// with 0.7 alpha.
			CrewRewards.Normal.GetComponent<Text>().color=new Color(1.0f,1.0f,1.0f,1.0f);
			CrewRewards.Normal.GetComponent<Image>().color=new Color(1.0f,1.0f,1.0f,1.0f);
			CrewRewards.Normal.transform.parent.GetComponent<Image>().color=new Color(1.0f,1.0f,1.0f,0.7f);

			CrewRewards.Extra.GetComponent<Text>().color=new Color(1.0f,1.0f,1.0f,0.5f);
			CrewRewards.Extra.GetComponent<Image>().color=new Color(1.0f,1.0f,1.0f,0.5f);
			CrewRewards.Extra.transform.parent.GetComponent<Image>().color=new Color(1.0f,1.0f,1.0f,0.7f);
		}

		CrewMainMenu.SetActive(true);
	}
	public virtual void CrewAdvanceFailed()
	{
	}
	public virtual void CrewAdvanceSucceeded()
	{
	}
	/// <summary>
	/// Loads the list of open clans. ViewingSearchResults is cleared before the request so the
	/// cancel button logic treats the view as a plain listing.
	/// </summary>
	public virtual IEnumerator CrewUnfilled()
	{
		CrewOutMenu.SetActive(false);
		CrewLoadingWheel.SetActive(true);
		ChangeNotInCrewCategory(0);
		ViewingSearchResults=false;
		
		WWWForm Form=new WWWForm();
		Form.AddField("DeviceID",Menus.DeviceID);
		string scra=Menus.Hash(Settings.DeviceID+"<CREW_UNFILLED_SALT>");
		Form.AddField("scra",scra);
		WWW Call=new WWW("https://game-server.example/System/"+App.SystemName+"/CrewUnfilled.php",Form);
		yield return Call;
		if(String.IsNullOrEmpty(Call.error))
		{
			if(CrewDebug){print(Call.text);}
			// A reply of -1 means the server reported a data error.
			if(Call.text=="-1")
			{
				Menu.Popup("Data error.");
			}
			else if(ParseUnfilled(Call.text))
			{
				// Both search buttons start disabled; CrewCheckSearchCode enables them again as
				// the player types.
				CrewSearchButton.interactable=false;
				CrewSearchCancelButton.interactable=false;
				ListJoinableCrews(ParsedUnfilledCrew,false);
			}
			else
			{
				CrewFormatError("13");
			}
		}
		else
		{
			CrewConnectionError();
		}
	}
	/// <summary>
	/// Looks up a clan by the typed invite code. The request carries only the code, with no scra
	/// hash.
	/// </summary>
	public virtual IEnumerator SearchCrew()
	{
		CrewOutMenu.SetActive(false);
		CrewLoadingWheel.SetActive(true);
		CrewSearchButton.interactable=false;
		string InviteCode=CrewSearchInput.text;
		if(CrewDebug){print("SearchCrew(): "+InviteCode);}
		
		WWWForm Form=new WWWForm();
		Form.AddField("InviteCode",InviteCode);
		WWW Call=new WWW("https://game-server.example/System/"+App.SystemName+"/CrewSearch.php",Form);
		yield return Call;
		if(String.IsNullOrEmpty(Call.error))
		{
			// A reply of 0 means no clan has that code, so the cached open list is shown again.
			if(Call.text=="0")
			{
				Menu.Popup(Loc.L("NoCode"));
				CrewSearchButton.interactable=false;
				ListJoinableCrews(UnfilledCrews,false);
			}
			else if(ParseUnfilled(Call.text))
			{
				CrewSearchButton.interactable=false;
				// A found clan is listed as a search result, which keeps cancel usable so
				// SearchCrewCancel can return to the cached list.
				ListJoinableCrews(ParsedUnfilledCrew,true);
			}
			else
			{
				CrewFormatError("2");
			}
		}
		else
		{
			CrewConnectionError();
		}
	}
	/// <summary>
	/// Clears the search and shows the cached open clans again without a request.
	/// </summary>
	public virtual void SearchCrewCancel()
	{
		CrewSearchButton.interactable=false;
		CrewSearchCancelButton.interactable=false;
		CrewSearchInput.text=string.Empty;
		ListJoinableCrews(UnfilledCrews,false);
	}
	/// <summary>
	/// Runs as the search text changes. The text is passed through KeyboardLetNum. Cancel is
	/// enabled while there is text or a search result is shown. Search is enabled only for exactly
	/// 8 characters, so 7 leaves it disabled.
	/// </summary>
	public virtual void CrewCheckSearchCode()
	{
		CrewSearchInput.text=Menu.KeyboardLetNum(CrewSearchInput.text);
		if(CrewSearchInput.text.Length>0 || ViewingSearchResults)
			CrewSearchCancelButton.interactable=true;
		else
			CrewSearchCancelButton.interactable=false;
		if(CrewSearchInput.text.Length==8)
			CrewSearchButton.interactable=true;
		else
			CrewSearchButton.interactable=false;
	}
	/// <summary>
	/// Fills the join rows. The wheel is hidden and the menu shown before the empty check, so a
	/// null or empty list leaves the rows from the last listing. The list is stored in ListedCrews,
	/// which JoinCrew indexes by row, and cached either as search results or as the open list.
	/// </summary>
	public virtual void ListJoinableCrews(List<Crew> Crews,bool IsSearchResult)
	{
		CrewLoadingWheel.SetActive(false);
		CrewOutMenu.SetActive(true);
		if(Crews==null || Crews.Count==0)
			return;
		ListedCrews=Crews;
		if(IsSearchResult)
		{
			ViewingSearchResults=true;
			SearchedCrews=Crews;
		}
		else
		{
			ViewingSearchResults=false;
			UnfilledCrews=Crews;
		}
		// Rows beyond the list are hidden, and crews beyond the number of rows are not shown.
		for(int i=0;i<JoinCrewRows.Length;i++)
		{
			if(i<Crews.Count)
			{
				JoinCrewRows[i].SetActive(true);
				string a=string.Empty;
				string b=string.Empty;
				// The motto is quoted only when present, e.g. tag AB, leader Z1 and motto Win give
				// (AB) Lord Z1 - "Win", with Lord localized.
				if(Crews[i].Motto!=string.Empty)
				{
					a=" - \"";
					b="\"";
				}
				JoinCrewTops[i].text="("+Crews[i].Tag+") "+Loc.L("Lord")+" "+Crews[i].AdminName+a+Crews[i].Motto+b;
				// The second text holds the same line so the marquee can draw two copies.
				JoinCrewTops2[i].text=JoinCrewTops[i].text;
				JoinCrewNames[i].text=Crews[i].Name;
				JoinCrewCareer[i].text=Crews[i].Career.ToString();
				JoinCrewWeekly[i].text=Crews[i].Weekly.ToString();
				// Members.Length is the count from ParseUnfilled, e.g. 12 members show as 12/
				// followed by CrewMembersLimit.
				JoinCrewMembers[i].text=Crews[i].Members.Length.ToString()+"/"+CrewMembersLimit.ToString();
				JoinCrewIcons[i].sprite=CrewIcons[Crews[i].Icon];
				JoinCrewTags[i].text=Crews[i].Tag;
			}
			else
			{
				JoinCrewRows[i].SetActive(false);
			}
		}
		// The scroller is started by name so that StopCoroutine by name can end the previous one
		// before the new one starts.
		StopCoroutine("ScrollCrewJoinMottos");
		StartCoroutine("ScrollCrewJoinMottos");
	}
	/// <summary>
	/// Marquee for the join header text; it reads sizes one frame after the text is set. Text more
	/// than 70 units narrower than the parent is centred, and the copy is parked at x 9999, out of
	/// view. Wider text scrolls left forever.
	/// </summary>
	public virtual IEnumerator ScrollCrewJoinMottos()
	{
		yield return null;
		if(CrewJoinTopRect.sizeDelta.x < CrewJoinTopParent.sizeDelta.x-70)
		{
			CrewJoinTopRect.anchoredPosition=new Vector2(CrewJoinTopParent.sizeDelta.x/2-CrewJoinTopRect.sizeDelta.x/2,CrewJoinTopRect.anchoredPosition.y);
			CrewJoinTopRect2.anchoredPosition=new Vector2(9999,CrewJoinTopRect2.anchoredPosition.y);
		}
		else
		{
			// Scrolling starts at x 100, with the copy placed 70 units after the first text ends;
			// a width of 800 puts the copy at 970.
			CrewJoinTopRect.anchoredPosition=new Vector2(100,CrewJoinTopRect.anchoredPosition.y);
			CrewJoinTopRect2.anchoredPosition=new Vector2(CrewJoinTopRect.anchoredPosition.x+CrewJoinTopRect.sizeDelta.x+70,CrewJoinTopRect.anchoredPosition.y);
			while(true)
			{
				// Speed is 50 units per second scaled by the canvas scale factor.
				CrewJoinTopRect.anchoredPosition=new Vector2(CrewJoinTopRect.anchoredPosition.x - 50*Time.deltaTime*TheCanvas.scaleFactor,CrewJoinTopRect.anchoredPosition.y);
				CrewJoinTopRect2.anchoredPosition=new Vector2(CrewJoinTopRect2.anchoredPosition.x - 50*Time.deltaTime*TheCanvas.scaleFactor,CrewJoinTopRect2.anchoredPosition.y);
				// A text that has fully left on the left jumps to the right of the other copy or
				// to the parent's right edge, whichever is further.
				if(CrewJoinTopRect.anchoredPosition.x < -CrewJoinTopRect.sizeDelta.x)
				{
					CrewJoinTopRect.anchoredPosition=new Vector2(Mathf.Max(CrewJoinTopParent.sizeDelta.x,CrewJoinTopRect2.anchoredPosition.x+CrewJoinTopRect2.sizeDelta.x+70),CrewJoinTopRect.anchoredPosition.y);
				}
				if(CrewJoinTopRect2.anchoredPosition.x < -CrewJoinTopRect2.sizeDelta.x)
					CrewJoinTopRect2.anchoredPosition=new Vector2(Mathf.Max(CrewJoinTopParent.sizeDelta.x,CrewJoinTopRect.anchoredPosition.x+CrewJoinTopRect.sizeDelta.x),CrewJoinTopRect2.anchoredPosition.y);
				yield return null;
			}
		}
	}
	/// <summary>
	/// Joins the clan at the given row of ListedCrews, so the index must match the last
	/// ListJoinableCrews call. Refuses at once if a CrewID is already stored.
	/// </summary>
	public virtual IEnumerator JoinCrew(int Index)
	{
		if(Saver.GetInt("CrewID")!=0)
		{
			Menu.Popup("You're already in a clan. Leave it first and then join.");
			yield break;
		}
		if(CrewDebug){print("ForceJoinCrew()");}
		CrewLoadingWheel.SetActive(true);
		CrewIDRequest=ListedCrews[Index].ID;
		int AdID=0;
		// AdID is 12 once any ad has been used, and 0 otherwise.
		if(Saver.GetInt("AdsUsed")>0)
			AdID=12;
		
		WWWForm Form=new WWWForm();
		Form.AddField("DeviceID",Menus.DeviceID);
		Form.AddField("CrewID",ListedCrews[Index].ID);
		Form.AddField("Level",ML.Level);
		Form.AddField("ArmyLevel",ArmyProgress.Level);
		Form.AddField("Trophies",ML.Trophies);
		Form.AddField("AdID",AdID);
		Form.AddField("League",Conquest.League);
		// The player name is sent reversed and then escaped, e.g. Abc becomes cbA.
		Form.AddField("Name",Menus.NEscapeURL(new string(Menus.PlayerName.ToCharArray().Reverse().ToArray())));
		Form.AddField("PGSID",Menus.PlayerID);
		// The scra hash covers the device ID and the target clan ID.
		string scra=Menus.Hash(Settings.DeviceID+"<CREW_JOIN_SALT>"+ListedCrews[Index].ID);
		Form.AddField("scra",scra);
		WWW Call=new WWW("https://game-server.example/System/"+App.SystemName+"/CrewJoin.php",Form);
		yield return Call;
		if(String.IsNullOrEmpty(Call.error))
		{
			if(CrewDebug){print(Call.text);}
			// Negative replies are server refusals shown as popups; only -3 reloads the open list,
			// since that clan no longer exists.
			if(Call.text=="-1")
			{
				Menu.Popup("You are already a member of a clan. Leave it first."); 
			}
			else if(Call.text=="-2")
			{
				Menu.Popup("You can't switch league members. (join a different clan in the same league)");
			}
			else if(Call.text=="-4")
			{
				Menu.Popup("This clan already has 50 members"); 
			}
			else if(Call.text=="-5")
			{
				Menu.Popup("This clan has already advanced. Tell them to reload their clan page.");
			}
			else if(Call.text=="-3")
			{
				Menu.Popup("This clan has been deleted.");
				StartCoroutine(CrewUnfilled());
			}
			else if(ParseYourCrew(Call.text))
			{
				InCrew();
			}
			else
			{
				// Code 4 marks an unparsable join reply.
				CrewFormatError("4");
			}
		}
		else
		{
			CrewConnectionError();
		}
	}
	public virtual void JoinCrewButton(int Index)
	{
		StartCoroutine(JoinCrew(Index));
	}
	/// <summary>
	/// Creates a clan from the form. Name and motto lose ~ and ; because those characters separate
	/// entries and fields in the clan replies. Local checks run in order: already in a clan, empty
	/// name, empty tag, too few coins. The request is sent only after all of them pass. CrewPublic
	/// is 0 when the privacy toggle is on.
	/// </summary>
	public virtual IEnumerator CrewCreate()
	{
		CrewName=CrewCreateName.text;
		CrewTag=CrewCreateTag.text;
		CrewMotto=CrewCreateMotto.text;
		CrewIcon=CrewCreateIconIndex;
		CrewPublic=CrewCreatePrivacy.isOn?0:1;
		CrewName=CrewName.Replace("~","");
		CrewMotto=CrewMotto.Replace("~","");
		CrewName=CrewName.Replace(";","");
		CrewMotto=CrewMotto.Replace(";","");
		if(Saver.GetInt("CrewID")!=0)
		{
			Menu.Popup("You are already a member of a clan. Leave it first."); 
		}
		else if(CrewName==string.Empty)
		{
			Menu.Popup(Loc.L("Enter")+" "+Loc.L("CrewName")+".");
		}
		else if(CrewTag==string.Empty)
		{
			Menu.Popup(Loc.L("Enter")+" "+Loc.L("CrewTag")+".");
		}
		else if(Saver.GetSecureInt("Coins")<CrewCreateCost)
		{
			if(Settings.Language!="English")
				Menu.Popup("Error. "+Loc.L("NotEnough")+" "+Loc.L("Coins")+". "+Loc.L("TryLater")+".");
			else
				Menu.Popup("Error. Not enough Coins. Try again later.");
		}
		else
		{
			CrewLoadingWheel.SetActive(true);
			int AdID=0;
			// AdID is 29 once any ad has been used.
			if(Saver.GetInt("AdsUsed")>0)
				AdID=29;
			
			WWWForm Form=new WWWForm();
			Form.AddField("DeviceID",Menus.DeviceID);
			Form.AddField("CrewName",CrewName);
			Form.AddField("CrewMotto",CrewMotto);
			Form.AddField("CrewTag",CrewTag);
			Form.AddField("CrewIcon",CrewIcon);
			Form.AddField("Level",ML.Level);
			Form.AddField("ArmyLevel",ArmyProgress.Level);
			Form.AddField("Trophies",ML.Trophies);
			Form.AddField("AdID",AdID);
			Form.AddField("CrewPublic",CrewPublic);
			Form.AddField("Version","057");
			Form.AddField("League",Conquest.League);
			Form.AddField("Name",Menus.NEscapeURL(new string(Menus.PlayerName.ToCharArray().Reverse().ToArray())));
			Form.AddField("PGSID",Menus.PlayerID);
			// The hash covers motto, name and tag after stripping, matching the values sent.
			string scra=Menus.Hash(Settings.DeviceID+"<CREW_CREATE_SALT>"+CrewMotto+CrewName+CrewTag);
			Form.AddField("scra",scra);
			WWW Call=new WWW("https://game-server.example/System/"+App.SystemName+"/CrewCreate.php",Form);
			yield return Call;
			if(String.IsNullOrEmpty(Call.error))
			{
				if(Call.text=="-1")
				{
					Menu.Popup("You are already a member of a clan. Leave it first."); 
				}
				else if(Call.text=="-2")
				{
					// Replies -2 and -3 are name and tag clashes; the wheel is hidden so the form
					// can be edited.
					Menu.Popup("Clan name exists already. Pick a different one.");
					CrewLoadingWheel.SetActive(false);
				}
				else if(Call.text=="-3")
				{
					Menu.Popup("Clan tag exists already. Pick a different one.");
					CrewLoadingWheel.SetActive(false);
				}
				else if(ParseYourCrew(Call.text))
				{
					// Coins are deducted only after the reply parses as the new clan, so a refused
					// or failed request costs nothing.
					Saver.Set("Coins",Saver.GetSecureInt("Coins")-CrewCreateCost);
					InCrew();
				}
				else
				{
					print(Call.text);
					CrewFormatError("5");
				}
			}
			else
			{
				CrewConnectionError();
			}
		}
	}
	/// <summary>
	/// Leaves the clan on the server, then clears the chat state and the locally stored clan data
	/// and reopens the screen through CheckCrew.
	/// </summary>
	public virtual IEnumerator CrewLeave()
	{
		if(CrewDebug){print("CrewLeave()");}
		CrewLoadingWheel.SetActive(true);
		CrewInMenu.SetActive(false);
		
		WWWForm Form=new WWWForm();
		Form.AddField("DeviceID",Menus.DeviceID);
		string scra=Menus.Hash(Settings.DeviceID+"<CREW_LEAVE_SALT>");
		Form.AddField("scra",scra);
		WWW Call=new WWW("https://game-server.example/System/"+App.SystemName+"/CrewLeave.php",Form);
		yield return Call;
		if(String.IsNullOrEmpty(Call.error))
		{
			CrewChatPlayers=null;
			CrewChatMessages=null;
			CrewChatLastMessageID=0;
			PlayerPrefs.SetInt("IndicatorEnabled", 0);
			Saver.Set("WeeklyRewards",0);
			Saver.Set("CrewID",0);
			TickerWeekly.text="0";
			Saver.Set("CrewMembers",0);
			CrewMembers=0;
			// A value of 60 lets the next CheckCrew force a fetch at once.
			TimeSinceLastCrewButton=60;
			// PGSCrewID is cleared so that CheckCrew's first branch does not rejoin the old clan.
			Saver.Set("PGSCrewID", 0);
			Saver.Save();

			
			StartCoroutine(CheckCrew());
		}
		else
		{
			CrewConnectionError();
		}
	}

	/// <summary>
	/// Asks for confirmation; only a true answer in CrewLeaveConfirm starts CrewLeave.
	/// </summary>
	public virtual void CrewLeaveButtonEvent()
	{
		if(Settings.Language!="English")
			Menu.Popup(Loc.L("Leave")+"?",CrewLeaveConfirm);
		else
			Menu.Popup("Are you sure you want to leave your clan?",CrewLeaveConfirm);
	}
	public virtual void CrewLeaveConfirm(bool Which)
	{
		if(Which)
			StartCoroutine(CrewLeave());
	}
	/// <summary>
	/// Kicks the member at Index in the sorted YourCrew.Members; the member's ID, not the index, is
	/// sent. The scra value nests a hash of the device and clan ID with a hash over the member ID
	/// plus 3002, e.g. ID 15 contributes 3017. The kick menu is closed whatever the outcome.
	/// </summary>
	public virtual IEnumerator CrewKick(int Index)
	{
		if(CrewDebug){print("KickCrew: "+Index);}
		WWWForm Form=new WWWForm();
		Form.AddField("DeviceID",Menus.DeviceID);
		Form.AddField("CrewID",Saver.GetInt("CrewID"));
		Form.AddField("KickNum",YourCrew.Members[Index].ID);
		
		string scra=Menus.Hash(Menus.Hash(Settings.DeviceID+"<CREW_GET_SALT_1>"+Saver.GetInt("CrewID"))+"<CREW_GET_SALT_2>"+Menus.Hash("<CREW_KICK_SALT>"+(YourCrew.Members[Index].ID+3002)));
		Form.AddField("scra",scra);
		WWW Call=new WWW("https://game-server.example/System/"+App.SystemName+"/CrewKick.php",Form);
		yield return Call;
		if(String.IsNullOrEmpty(Call.error))
		{
		if(CrewDebug){print(Call.text);}
			if(Call.text=="-1")
			{
				Menu.Popup("You are not the clan leader.");
			}
			else if(Call.text=="-2")
			{
				Menu.Popup("Could not find player with that name in your clan.");
			}
			else if(ParseYourCrew(Call.text))
			{
				InCrew();
			}
			else
			{
				CrewFormatError("6");
			}
		}
		else
		{
			CrewConnectionError();
		}
		CrewKickMenu.SetActive(false);
	}
	public virtual void CrewKickButtonEvent(int Index)
	{
		StartCoroutine(CrewKick(Index));
	}
	/// <summary>
	/// Draws the in-clan panel from YourCrew, so it must run after ParseYourCrew succeeds. It
	/// restarts the motto marquee, shows the leader-only buttons and fills CrewMembersLimit rows.
	/// The row, text and kick button arrays therefore need at least that many entries.
	/// </summary>
	public virtual void InCrew()
	{
		if(CrewDebug){print("InCrew(): "+Saver.GetInt("CrewLeague"));}
		CrewLoadingWheel.SetActive(false);
		CrewOutMenu.SetActive(false);
		CrewInMenu.SetActive(true);
		ChangeInCrewCategory(0);
		StopCoroutine("ScrollMessage");
		StartCoroutine("ScrollMessage");
		
		if(NeedToSubtractCost)
		{
		}
		if(YourCrew.IsAdmin)
		{
			// The leader's kick button only appears when someone else is in the clan.
			if(YourCrew.Members.Length>1)
				CrewMineKickButton.gameObject.SetActive(true);
			else
				CrewMineKickButton.gameObject.SetActive(false);
			CrewMineMottoButton.gameObject.SetActive(true);
		}
		else
		{
			CrewMineKickButton.gameObject.SetActive(false);
			CrewMineMottoButton.gameObject.SetActive(false);
		}
		CrewMineTag.text=YourCrew.Tag;
		CrewMineName.text=YourCrew.Name;
		string Founded;
		// Only English gets the Founded prefix; other languages show the date after a space.
		if(Settings.Language=="English")
			Founded="Founded";
		else
			Founded=string.Empty;
		CrewMineDescription.text=Founded+" "+YourCrew.FoundingDate;
		CrewMineMembersValue.text=YourCrew.Members.Length.ToString()+"/"+CrewMembersLimit.ToString();
		CrewMineInviteCodeValue.text=YourCrew.InviteCode;
		CrewMineIcon.sprite=CrewIcons[YourCrew.Icon];
		CrewMineCareer.text=YourCrew.Career.ToString();
		CrewMineWeekly.text=YourCrew.Weekly.ToString();
		// The bonus is members times CrewBonusPercentage with one decimal, e.g. 12 members at 0.5
		// give +6.0%.
		CrewMineProductionValue.text="+"+(YourCrew.Members.Length*CrewBonusPercentage).ToString("F1")+"%";
		CrewMineProductionFormula.text=YourCrew.Members.Length.ToString()+"/20";
		CrewMineShowMotto();
		for(int i=0;i<CrewMembersLimit;i++)
		{
			// Every row is reset to grey first so an earlier red highlight does not stay on a row
			// that is no longer the player's.
			CrewMineMembersNames[i].color=new Color32(135,135,135,255);
			if(i<YourCrew.Members.Length)
			{
				if(i==YourCrew.IndexYou)
				{
					CrewMineMembersNames[i].color=Color.red;
					// InCrewYourCareer and InCrewYourWeekly keep references to the player's own
					// row texts.
					InCrewYourCareer=CrewMineMembersCareer[i];
					InCrewYourWeekly=CrewMineMembersWeekly[i];
				}
				if(i==YourCrew.IndexAdmin)
					CrewMineMembersNames[i].text="["+Loc.L("Lord")+"] "+YourCrew.Members[i].Name;
				else
					CrewMineMembersNames[i].text=YourCrew.Members[i].Name;
				// Alpha goes back to 1 because empty slots are set to half alpha below.
				Color C;
				C=CrewMineMembersNames[i].color;
				C.a=1.0f;
				CrewMineMembersNames[i].color=C;
				// A leader gets a kick button on every filled row except the one whose name equals
				// the player's name.
				if(YourCrew.IsAdmin)
					if(YourCrew.Members[i].Name==Menus.PlayerName)
						CrewKickButtons[i].gameObject.SetActive(false);
					else
					{
						CrewKickButtons[i].gameObject.SetActive(true);
						CrewKickButtonTexts[i].text=YourCrew.Members[i].Name;
					}
				C=CrewMineMemberRows[i].color;
				C.a=1.0f;
				CrewMineMemberRows[i].color=C;
				CrewMineMembersWeekly[i].text=YourCrew.Members[i].Weekly.ToString();
				CrewMineMembersCareer[i].text=YourCrew.Members[i].Career.ToString();
			}
			else
			{
				if(YourCrew.IsAdmin) 
					CrewKickButtons[i].gameObject.SetActive(false);
				CrewKickButtons[i].gameObject.SetActive(false);
				// Empty slots are half transparent and show their number and dashes, e.g. slot
				// index 12 reads 13.
				Color C;
				C=CrewMineMemberRows[i].color;
				C.a=0.5f;
				CrewMineMemberRows[i].color=C;
				C=CrewMineMembersNames[i].color;
				C.a=0.5f;
				CrewMineMembersNames[i].color=C;
				CrewMineMembersNames[i].text=(i+1).ToString()+".";
				CrewMineMembersWeekly[i].text="-";
				CrewMineMembersCareer[i].text="-";
			}
		}
	}
	/// <summary>
	/// The same marquee as ScrollCrewJoinMottos, applied to the motto line of the in-clan panel.
	/// </summary>
	public virtual IEnumerator ScrollMessage()
	{
		yield return null;
		if(CrewMineMessageRect.sizeDelta.x < CrewMineMessageParent.sizeDelta.x-70)
		{
			CrewMineMessageRect.anchoredPosition=new Vector2(CrewMineMessageParent.sizeDelta.x/2-CrewMineMessageRect.sizeDelta.x/2,CrewMineMessageRect.anchoredPosition.y);
			CrewMineMessageRect2.anchoredPosition=new Vector2(9999,CrewMineMessageRect2.anchoredPosition.y);
		}
		else
		{
			CrewMineMessageRect.anchoredPosition=new Vector2(100,CrewMineMessageRect.anchoredPosition.y);
			CrewMineMessageRect2.anchoredPosition=new Vector2(CrewMineMessageRect.anchoredPosition.x+CrewMineMessageRect.sizeDelta.x+70,CrewMineMessageRect2.anchoredPosition.y);
			while(true)
			{
				CrewMineMessageRect.anchoredPosition=new Vector2(CrewMineMessageRect.anchoredPosition.x - 50*Time.deltaTime*TheCanvas.scaleFactor,CrewMineMessageRect.anchoredPosition.y);
				CrewMineMessageRect2.anchoredPosition=new Vector2(CrewMineMessageRect2.anchoredPosition.x - 50*Time.deltaTime*TheCanvas.scaleFactor,CrewMineMessageRect2.anchoredPosition.y);
				if(CrewMineMessageRect.anchoredPosition.x < -CrewMineMessageRect.sizeDelta.x)
				{
					CrewMineMessageRect.anchoredPosition=new Vector2(Mathf.Max(CrewMineMessageParent.sizeDelta.x,CrewMineMessageRect2.anchoredPosition.x+CrewMineMessageRect2.sizeDelta.x+70),CrewMineMessageRect.anchoredPosition.y);
				}
				if(CrewMineMessageRect2.anchoredPosition.x < -CrewMineMessageRect2.sizeDelta.x)
					CrewMineMessageRect2.anchoredPosition=new Vector2(Mathf.Max(CrewMineMessageParent.sizeDelta.x,CrewMineMessageRect.anchoredPosition.x+CrewMineMessageRect.sizeDelta.x),CrewMineMessageRect2.anchoredPosition.y);
				yield return null;
			}
		}
	}
	/// <summary>
	/// Builds the leader and motto line, quoting the motto only when it is set, and copies it to
	/// the second text used by ScrollMessage.
	/// </summary>
	public virtual void CrewMineShowMotto()
	{
		string a=string.Empty;
		string b=string.Empty;
		if(YourCrew.Motto!=string.Empty)
		{
			a=" - \"";
			b="\"";
		}
		CrewMineMessage.text="["+Loc.L("Lord")+"] "+YourCrew.AdminName+a+YourCrew.Motto+b;
		CrewMineMessage2.text=CrewMineMessage.text;
	}
}
