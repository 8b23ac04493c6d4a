/*
 * Drives the crew, store and settings screens of the game's UI. Crew code builds its row objects
 * once (AddCrewMenus, AddCrewKickButtons) and later fills them from server data: chat arrives as
 * one delimited string, leaderboards as Crew lists, and a counter decremented by CrewTick feeds
 * the conquest countdown. Crew creation is a gated chain where the name and tag checks both end in
 * CrewCheckBadge, which calls CrewCheckCreate, so the create button enables only when both inputs
 * pass. The store reward buttons and the handedness toggle write their flags through Saver and
 * save them, so the choices persist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Security;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public partial class Game : MonoBehaviour
{
    #region Crew.js

    //getting actual messages
    public virtual void CrewShowMessages(string Mess)
    {
        int i;
        // The message string is a ";"-separated list of "player,message" pairs with URL-escaped
        // fields. Neither delimiter is a regex metacharacter, so Regex.Split behaves like a plain
        // split here.
        string[] Arrays = System.Text.RegularExpressions.Regex.Split(Mess, ";");
        for (i = 0; i < Arrays.Length; i++)
        {
            string[] MessSplit = System.Text.RegularExpressions.Regex.Split(Arrays[i], ",");
            // Entries that do not split into exactly two fields are skipped. For example, a
            // trailing ";" yields an empty entry that splits to a single field.
            if (MessSplit.Length == 2)
            {
                // Parsed pairs are appended, not replaced, so the player and message lists grow
                // across calls and every stored message is redrawn below.
                CrewChatPlayers.Add(Menus.NUnEscapeURL(MessSplit[0]));
                CrewChatMessages.Add(Menus.NUnEscapeURL(MessSplit[1]));
            }
        }

        // The pool of Text rows only grows: rows are cloned from the template until there is one
        // per stored message, and surplus rows are deactivated further down rather than destroyed.
        while (CrewChatMessageObjects.Count < CrewChatPlayers.Count)
        {
            GameObject newRow = GameObject.Instantiate<GameObject>(CrewChatMessageObject);
            // SetParent keeps the world transform, so the clone's scale, depth and rotation are
            // reset to fit the parent's local space.
            newRow.transform.SetParent(CrewChatMessageObject.transform.parent);
            newRow.transform.localScale = Vector3.one;
            int zCoords = 0;
            Vector3 posCoords = newRow.transform.localPosition;
            posCoords.z = zCoords;
            newRow.transform.localPosition = posCoords;
            newRow.transform.localRotation = Quaternion.identity;
            CrewChatMessageObjects.Add(newRow.GetComponent<Text>());
        }

        for (i = 0; i < CrewChatMessageObjects.Count; i++)
        {
            if (i < CrewChatPlayers.Count)
            {
                CrewChatMessageObjects[i].gameObject.SetActive(true);
                // Each row shows the player name in a light grey and the message in a darker grey
                // using rich-text color tags.
                CrewChatMessageObjects[i].text = "<color=#959595>" + CrewChatPlayers[i] + "</color>  <color=#464646>" + CrewChatMessages[i] + "</color>";
            }
            else
            {
                CrewChatMessageObjects[i].gameObject.SetActive(false);
            }
        }

        // The refresh coroutine is started by name, so each call to this method starts another
        // instance of ChatRefresh.
        StartCoroutine("ChatRefresh");
    }

    public virtual void ShowBoards(List<Crew> Crews, int YourCrewRank)
    {
        CrewLoadingWheel.SetActive(false);
        CrewInMenu.SetActive(true);
        CrewBoardsMenu.SetActive(true);
        CrewBoardsWeeklyBanner.SetActive(false);
        CrewBoardsCareerBanner.SetActive(false);
        CrewChatMenu.SetActive(false);
        // BoardToShow 0 selects the weekly conquest board; any other value selects the career
        // board. The received list and rank are cached per board in the Last* fields.
        if (BoardToShow == 0)
        {
            LastConquestMessage = Crews;
            LastConquestRank = YourCrewRank;
            CrewBoardsWeeklyBanner.SetActive(true);
            CrewUpdateConquestSecondsRemaining();
            CrewBoardsWeeklyPrizeAmounts[0].text = "50";
            CrewBoardsWeeklyPrizeAmounts[1].text = "30";
            CrewBoardsWeeklyPrizeAmounts[2].text = "20";
            CrewBoardsWeeklyPrizeAmounts[3].text = "10";
            CrewBoardsConquestEnds.gameObject.SetActive(true);
            // Prize labels come from tuning values rounded to whole numbers. For example, a tuned
            // 49.6 gives "1st: +50".
            CrewBoardsWeeklyPrizeAmounts[0].text = "1st: +" + Mathf.Round(Menus.Tune("TuneWeeklyPrize1"));
            CrewBoardsWeeklyPrizeAmounts[1].text = "2nd: +" + Mathf.Round(Menus.Tune("TuneWeeklyPrize2"));
            CrewBoardsWeeklyPrizeAmounts[2].text = "3rd: +" + Mathf.Round(Menus.Tune("TuneWeeklyPrize3"));
            CrewBoardsWeeklyPrizeAmounts[3].text = "4-10th: +" + Mathf.Round(Menus.Tune("TuneWeeklyPrize4"));
        }
        else
        {
            LastCareerMessage = Crews; 
            LastCareerRank = YourCrewRank;
            CrewBoardsCareerBanner.SetActive(true);
            CrewBoardsConquestEnds.gameObject.SetActive(false);
        }
        print(Crews.Count);
        print(CrewBoardsRowsRequested);
        for (int i = 0; i < CrewBoardsRows.Length; i++)
        {
            CrewBoardsRows[i].SetActive(true);
            int j = 0;

            // Row layout: the first Crews.Count-3 entries fill rows from the top with ranks i+1,
            // and the last three rows show the final three list entries as your crew and its
            // neighbours. For example, with 13 crews and 18 rows, rows 0–9 show ranks 1–10, rows
            // 10–14 are hidden, and rows 15–17 show Crews[10..12] labelled YourCrewRank-1,
            // YourCrewRank and YourCrewRank+1. With more than 20 crews every row takes the first
            // branch.
            if (i < Crews.Count - 3)
            {
                j = i;
                CrewBoardsNumbers[i].text = (i+1) + "";
            }
            else if (i == CrewBoardsRows.Length - 1)
            {
                j = Crews.Count - 1;
                CrewBoardsNumbers[i].text = (YourCrewRank + 1) + "";
            }
            else if (i == CrewBoardsRows.Length - 2)
            {
                j = Crews.Count - 2;
                CrewBoardsNumbers[i].text = YourCrewRank + "";
            } 
            else if (i == CrewBoardsRows.Length - 3)
            {
                j = Crews.Count - 3;
                CrewBoardsNumbers[i].text = (YourCrewRank - 1) + "";
            }
            else
            {
                CrewBoardsRows[i].SetActive(false);
                continue;
            }

            // An entry with an empty name hides its row, so padding entries in the list leave gaps
            // instead of blank rows.
            if (string.IsNullOrEmpty(Crews[j].Name))
            {
                CrewBoardsRows[i].SetActive(false);
            }
            else
            {
                CrewBoardsNames[i].text = Crews[j].Name;
                if (BoardToShow == 0)
                {
                    CrewBoardsValueBoxes[i].sprite = CrewBoardsWeeklyBox;
                    CrewBoardsValues[i].text = Crews[j].Weekly + "";
                }
                else
                {
                    CrewBoardsValueBoxes[i].sprite = CrewBoardsCareerBox;
                    CrewBoardsValues[i].text = Crews[j].Career + "";
                }
                CrewBoardsTags[i].text = Crews[j].Tag;
                // The icon index from the server is used directly as an index into CrewIcons, so
                // it must lie within the array.
                CrewBoardsIcons[i].sprite = CrewIcons[Crews[j].Icon];
            }
        }
    }

    public virtual void CrewUpdateConquestSecondsRemaining()
    {
        // ConquestSecondsRemaining is split into days, hours, minutes and seconds with integer
        // arithmetic. For example, 90061 gives 1 day, remainder 3661, then 1 hour, 1 minute and 1
        // second.
        int Days = Mathf.FloorToInt(ConquestSecondsRemaining / 86400);
        int Hours = Mathf.FloorToInt((ConquestSecondsRemaining % 86400) / 3600);
        int Minutes = Mathf.FloorToInt((ConquestSecondsRemaining % 86400 % 3600) / 60);
        int Seconds = (ConquestSecondsRemaining % 86400 % 3600) % 60;
        // Unit letters are drawn at 70% of the label's font size, rounded up. For example,
        // fontSize 40 gives size 28.
        string SmallSize = Mathf.Ceil(CrewBoardsConquestEnds.fontSize * 0.7f) + "";
        CrewBoardsConquestEnds.text = Days + "<size=" + SmallSize + ">d</size> " + Hours + "<size=" + SmallSize + ">h</size> " + Minutes + "<size=" + SmallSize + ">m</size> " +
            Seconds + "<size=" + SmallSize + ">s</size> ";
    }

    /// <summary>
    /// Puts the creation form back to its starting state: all text is cleared and every control
    /// after the name field is disabled until the checks re-enable it.
    /// </summary>
    public virtual void CrewCreateReset()
    {
        CrewNameApproved = false;
        CrewTagApproved = false;
        CrewCreateName.text = string.Empty;
        CrewCreateNameError.gameObject.SetActive(false);
        CrewCreateTag.interactable = false;
        CrewCreateTag.text = string.Empty;
        CrewCreateTagError.gameObject.SetActive(false);
        CrewCreatePrivacy.interactable = false;
        CrewCreateIcon.interactable = false;
        CrewCreateButton.interactable = false;
        CrewCreateMotto.interactable = false;
        CrewCreateIconTag.text = string.Empty;
    }

    //check if CrewCreateName is valid
    public virtual void CrewCheckName()
    {
        // The name is filtered by Menu.KeyboardLetNumSpace, then each double space is replaced by
        // one. Because this runs on each edit, runs of spaces keep collapsing as the user types.
        CrewCreateName.text = Menu.KeyboardLetNumSpace(CrewCreateName.text);
        CrewCreateName.text = CrewCreateName.text.Replace("  ", " ");
        if (CrewCreateName.text.Length == 1 && CrewCreateName.text == " ")
        {
            CrewCreateName.text = string.Empty;
        }
        // Names shorter than 4 characters fail. A failed name also locks the tag field and the
        // create button, but it leaves CrewTagApproved unchanged.
        if (CrewCreateName.text.Length < 4)
        {
            CrewNameApproved = false;
            CrewCreateNameError.gameObject.SetActive(true);
            CrewCreateTag.interactable = false;
            CrewCreateButton.interactable = false;
        }
        else
        {
            CrewNameApproved = true;
            CrewCreateNameError.gameObject.SetActive(false);
            CrewCreateTag.interactable = true;
        }
        CrewCheckBadge();
    }

    //check if tag is valid
    public virtual void CrewCheckTag()
    {
        CrewCreateTag.text = Menu.KeyboardLetNumSpace(CrewCreateTag.text);
        CrewCreateTag.text = CrewCreateTag.text.Replace("  ", " ");
        // Tags are forced to upper case before they are measured.
        CrewCreateTag.text = CrewCreateTag.text.ToUpper();

        if (CrewCreateTag.text.Length == 1 && CrewCreateTag.text == " ")
        {
            CrewCreateTag.text = string.Empty;
        }
        // Approval is decided before truncation, so a 5-character entry counts as valid and is
        // then cut to its first 3 characters. The tag is therefore exactly 3 characters whenever
        // it is approved.
        if (CrewCreateTag.text.Length < 3)
        {
            CrewTagApproved = false;
            CrewCreateButton.interactable = false;
            CrewCreateTagError.gameObject.SetActive(true);
        }
        else
        {
            CrewTagApproved = true;
            CrewCreateTagError.gameObject.SetActive(false);
        }
        if (CrewCreateTag.text.Length > 3) CrewCreateTag.text = CrewCreateTag.text.Substring(0, 3);
        // The tag is mirrored onto the badge preview so the chosen icon shows the current tag.
        CrewCreateIconTag.text = CrewCreateTag.text;
        CrewCheckBadge();
    }

    //check if crew's information is correct
    public virtual void CrewCheckBadge()
    {
        // Privacy, icon and motto controls unlock only when both name and tag are approved. This
        // method then always defers to CrewCheckCreate for the button.
        if (CrewNameApproved && CrewTagApproved)
        {
            CrewCreatePrivacy.interactable = true;
            CrewCreateIcon.interactable = true;
            CrewCreateMotto.interactable = true;
        }
        else
        {
            CrewCreatePrivacy.interactable = false;
            CrewCreateIcon.interactable = false;
            CrewCreateMotto.interactable = false;
        }
        CrewCheckCreate();
    }

    //check if crew can be created
    public virtual void CrewCheckCreate()
    {
        if (CrewNameApproved && CrewTagApproved)
        {
            CrewCreateButton.interactable = true;
        }
        else
        {
            CrewCreateButton.interactable = false;
        }
    }

    /// <summary>
    /// Each call advances the button-cooldown and board-age counters by one and takes one from the
    /// conquest countdown, clamping it at zero. The create-button state is also re-evaluated on
    /// every tick.
    /// </summary>
    public virtual void CrewTick()
    {
        CrewCheckCreate();
        TimeSinceLastCrewButton++;
        LastConquestBoardUpdate++;
        LastCareerBoardUpdate++;
        ConquestSecondsRemaining--;
        if (ConquestSecondsRemaining < 0) ConquestSecondsRemaining = 0;
        CrewUpdateConquestSecondsRemaining();
    }

    //when a badge is chosen
    public virtual void CrewChooseIconSelect(int IconIndex)
    {
        // The same index selects the preview sprite and is stored as the crew's icon. It matches
        // the index wired to each picker button in AddCrewMenus.
        CrewCreateIconImage.sprite = CrewIcons[IconIndex];
        CrewChooseIconMenu.SetActive(false);
        CrewCreateIconIndex = IconIndex;
    }

    public virtual IEnumerator CrewMottoSubmitExecute()
    {
        WWWForm Form = new WWWForm();
        // The privacy toggle is sent as 1 when on and 0 when off.
        int Privacy = 0;
        if (CrewMottoPrivacy.isOn) Privacy = 1;
        int CrewID = Saver.GetInt("CrewID");
        // The motto is URL-escaped before it is hashed and sent, so scra is computed over exactly
        // the field value the form carries.
        string CrewMotto = Menus.NEscapeURL(CrewMottoSubmitBox.text);
        // scra is built with Menus.Hash from the device ID together with the escaped motto and
        // privacy flag, so it changes whenever any of these values changes.
        string scra = Menus.Hash(Menus.Hash("SALT_A" + Settings.DeviceID + "SALT_B") + "SALT_C" + Menus.Hash(CrewMotto + "SALT_D" + Privacy.ToString()));
        Form.AddField("DeviceID", Settings.DeviceID);
        Form.AddField("CrewID", Saver.GetInt("CrewID").ToString());
        Form.AddField("CrewPrivacy", Privacy.ToString());
        Form.AddField("CrewMotto", CrewMotto);
        Form.AddField("scra", scra);
        // The local privacy flag is set before the request is sent, and the motto after the
        // request finishes. The response is only printed when CrewDebug is on, so both local
        // updates happen regardless of what the server returns.
        YourCrew.IsPrivate = CrewMottoPrivacy.isOn;
        WWW Call = new WWW("https://evbebex.com/System/" + App.SystemName + "/CrewMottoP.php", Form);
        // Yielding the WWW object suspends the coroutine until the request completes.
        yield return Call;
        if (CrewDebug) print(Call.text);
        CrewMottoMenu.SetActive(false);
        YourCrew.Motto = CrewMottoSubmitBox.text;
        CrewMineShowMotto();
    }

    //creating the buttons for kicking members
    public virtual void AddCrewKickButtons()
    {
        // One kick button is made per member slot. The arrays are sized to CrewMembersLimit so
        // that slot i maps to button i.
        CrewKickButtons = new Button[CrewMembersLimit];
        CrewKickButtonTexts = new Text[CrewMembersLimit];
        Transform TopText = CrewKickMenu.transform.GetChild(0);

        for (var i = 0; i < CrewMembersLimit; i++) {
            GameObject newRow = null;

            // The menu's first child is the template and is reused as slot 0. Every other slot is
            // a clone placed under the same parent.
            if (i == 0) {
                newRow = TopText.gameObject;
            } else {
                newRow = GameObject.Instantiate(TopText.gameObject);
                newRow.transform.SetParent(TopText.parent); //set parent
                newRow.GetComponent<RectTransform>().localScale = Vector3.one;

                var zCoords = 0;
                var posCoords = newRow.GetComponent<RectTransform>().localPosition;
                posCoords.z = zCoords;
                newRow.GetComponent<RectTransform>().localPosition = posCoords;
            }

            newRow.name = "KickButton" + i;
            CrewKickButtons[i] = newRow.GetComponent<Button>();
            CrewKickButtonTexts[i] = newRow.transform.GetChild(0).gameObject.GetComponent<Text>();

            // Each listener is registered with its slot index i, which identifies the member row
            // when CrewKickButtonEvent fires.
            Menus.AddButtonListener(CrewKickButtons[i], CrewKickButtonEvent, i);
        }
    }

    //making crew's menus
    public virtual void AddCrewMenus()
    {
        //CrewBoards

        CrewBoardsRows = new GameObject[18];
        CrewBoardsNumbers = new Text[18];
        CrewBoardsNames = new Text[18];
        CrewBoardsValues = new Text[18];
        CrewBoardsValueBoxes = new Image[18];
        CrewBoardsIcons = new Image[18];
        CrewBoardsTags = new Text[18];

        for (var i = 0; i < 18; i++)
        {
            // Each BoardRow0–17 is looked up first under the scrolling mask holder, then under the
            // nearby-rows holder. Every row index must exist in one of the two, or Row is null
            // here. ShowBoards relies on this index order, with the last three indices acting as
            // the neighbour rows.
            Transform Row = CrewBoardsMenu.transform.Find("Panel/CrewBoardsMask/CrewBoardsRowHolder/BoardRow" + i);
            if (!Row) Row = CrewBoardsMenu.transform.Find("Panel/CrewBoardsNearbyRowHolder/BoardRow" + i);

            CrewBoardsRows[i] = Row.gameObject;
            CrewBoardsNumbers[i] = Row.Find("Number").GetComponent<Text>();
            CrewBoardsNames[i] = Row.Find("NameBox/CrewBoardsName").GetComponent<Text>();
            CrewBoardsValues[i] = Row.Find("ValueBox/CrewBoardsValue").GetComponent<Text>();
            CrewBoardsValueBoxes[i] = Row.Find("ValueBox").GetComponent<Image>();
            CrewBoardsIcons[i] = Row.Find("CrewBoardsIcon").GetComponent<Image>();
            CrewBoardsTags[i] = Row.Find("CrewBoardsIcon/CrewBoardsTag").GetComponent<Text>();

            // Rows found in the scene get the same scale and depth reset as cloned rows, so every
            // board row uses the same settings.
            Row.transform.localScale = Vector3.one;
            var zCoords = 0;
            var posCoords = Row.transform.localPosition;
            posCoords.z = zCoords;
            Row.transform.localPosition = posCoords;
        }

        //JoinCrewMenu

        JoinCrewRows = new GameObject[NumberOfJoinableCrews];
        JoinCrewTops = new Text[JoinCrewRows.Length];
        JoinCrewTops2 = new Text[JoinCrewRows.Length];
        JoinCrewNames = new Text[JoinCrewRows.Length];
        JoinCrewIcons = new Image[JoinCrewRows.Length];
        JoinCrewMembers = new Text[JoinCrewRows.Length];
        JoinCrewCareer = new Text[JoinCrewRows.Length];
        JoinCrewWeekly = new Text[JoinCrewRows.Length];
        JoinCrewTags = new Text[JoinCrewRows.Length];

        for (var i = 0; i < JoinCrewRows.Length; i++)
        {
            Transform Row;

            if (i == 0)
            {
                Row = CrewJoinRow.transform;
            }
            else
            {
                Row = GameObject.Instantiate(CrewJoinRow).transform;
                Row.SetParent(CrewJoinRow.transform.parent);

                Row.transform.localScale = Vector3.one;
                var newZCoords = 0;
                var newPosCoords = Row.transform.localPosition;
                newPosCoords.z = newZCoords;
                Row.transform.localPosition = newPosCoords;
            }

            JoinCrewRows[i] = Row.gameObject;
            JoinCrewTops[i] = Row.Find("PurchaseCenter/MessageMask/PurchaseCenterTop").GetComponent<Text>();
            JoinCrewTops2[i] = Row.Find("PurchaseCenter/MessageMask/PurchaseCenterTop2").GetComponent<Text>();
            JoinCrewNames[i] = Row.Find("PurchaseCenter/PurchaseCenterValue").GetComponent<Text>();
            JoinCrewIcons[i] = Row.Find("PurchaseCenter/PurchaseCenterImage").GetComponent<Image>();
            JoinCrewMembers[i] = Row.Find("PurchaseCenter/Stats/MembersBox/Members").GetComponent<Text>();
            JoinCrewCareer[i] = Row.Find("PurchaseCenter/Stats/CareerBox/Career").GetComponent<Text>();
            JoinCrewWeekly[i] = Row.Find("PurchaseCenter/Stats/WeeklyBox/Weekly").GetComponent<Text>();
            JoinCrewTags[i] = Row.Find("PurchaseCenter/PurchaseCenterImage/CrewTag").GetComponent<Text>();

            // The button on each row passes its row index to JoinCrewButton, tying a click to the
            // crew shown at that position.
            Menus.AddButtonListener(Row.Find("PurchaseCenter").GetComponent<Button>(), JoinCrewButton, i);

            Row.transform.localScale = Vector3.one;
            var zCoords = 0;
            var posCoords = Row.transform.localPosition;
            posCoords.z = zCoords;
            Row.transform.localPosition = posCoords;
        }

        //CrewMineMenu

        CrewMineMemberRows = new Image[CrewMembersLimit];
        CrewMineMembersNames = new Text[CrewMembersLimit];
        CrewMineMembersWeekly = new Text[CrewMembersLimit];
        CrewMineMembersCareer = new Text[CrewMembersLimit];

        for (var i = 0; i < CrewMembersLimit; i++)
        {
            Transform Row;

            if (i == 0)
            {
                Row = CrewMineMembersRow.transform;
            }
            else
            {
                Row = GameObject.Instantiate(CrewMineMembersRow).transform;
                Row.SetParent(CrewMineMembersRow.transform.parent);
            }

            Row.transform.localScale = Vector3.one;
            Row.transform.localRotation = Quaternion.identity;
            var zCoords = 0;
            var posCoords = Row.transform.localPosition;
            posCoords.z = zCoords;
            Row.transform.localPosition = posCoords;
            // Rows are renamed by index so that the template and its clones have distinct, ordered
            // names.
            Row.name = "CrewMineMembersRow" + i;

            CrewMineMemberRows[i] = Row.gameObject.GetComponent<Image>();
            CrewMineMembersNames[i] = Row.Find("Name").GetComponent<Text>();
            CrewMineMembersWeekly[i] = Row.Find("Weekly").GetComponent<Text>();
            CrewMineMembersCareer[i] = Row.Find("Career").GetComponent<Text>();
        }

        // One picker button is made for each sprite in CrewIcons. The button at index i shows
        // sprite i and reports i to CrewChooseIconSelect.
        for (var i = 0; i < CrewIcons.Length; i++)
        {
            Transform Row;

            if (i == 0)
            {
                Row = CrewChooseIconButton.transform;
            }
            else
            {
                Row = GameObject.Instantiate(CrewChooseIconButton.gameObject).transform;
                Row.SetParent(CrewChooseIconButton.transform.parent);
            }

            Row.transform.localScale = Vector3.one;
            Row.transform.localRotation = Quaternion.identity;
            var zCoords = 0;
            var posCoords = Row.transform.localPosition;
            posCoords.z = zCoords;
            Row.transform.localPosition = posCoords;
            Row.gameObject.name = "CrewChooseIconButton" + i;

            Row.GetComponent<Image>().sprite = CrewIcons[i];
            Menus.AddButtonListener(Row.GetComponent<Button>(), CrewChooseIconSelect, i);
        }
    }
    #endregion

    #region StoreMenu.js

    public virtual IEnumerator StoreRatePressed()
    {
        // The in-memory flag blocks repeat presses during this session, and the saved HasRated2
        // key records the rating.
        if (!StoreRatePressedYet)
        {
            StoreRatePressedYet = true;
            Saver.Set("HasRated2", true);
            Saver.Save();

            Menu.Rate();
            // Waiting one frame after opening the rating flow delays hiding the row until the next
            // frame.
            yield return null;
            StoreRowRate.SetActive(false);
        }
    }

    //like us on facebook button
    public virtual IEnumerator StoreFacebookPressed()
    {
        // The reward of 20 is granted only once per session through the flag, and the saved
        // FacebookFollow key records it.
        if (!StoreFacebookPressedYet)
        {
            StoreFacebookPressedYet = true;
            Saver.Set("FacebookFollow", true);
            Saver.Save();
            AddCurrency(20);

            Application.OpenURL("http://facebook.com/evbebex");
            yield return null;

            StoreRowFacebook.SetActive(false);
            // Hiding this row reveals the Twitter row, so the two follow rewards are offered one
            // after the other.
            StoreRowTwitter.SetActive(true);
        }
    }

    //follow us on twitter button
    public virtual IEnumerator StoreTwitterPressed()
    {
        if (!StoreTwitterPressedYet)
        {
            StoreTwitterPressedYet = true;
            Saver.Set("TwitterFollow", true);
            Saver.Save();
            // Grants the same 20-currency reward once, with the TwitterFollow key saved before the
            // page opens.
            AddCurrency(20);

            Application.OpenURL("http://twitter.com/evbebex");
            yield return null;

            StoreRowTwitter.SetActive(false);
        }
    }

    //when shop menu is opened
    public virtual void ShowShop()
    {
        ShopMenu.SetActive(true);
        // Once the Doubler purchase is recorded, its button is disabled and the restore button is
        // hidden. Otherwise both are offered.
        if (Saver.GetBoolean("Doubler"))
        {
            ShopDoubler.interactable = false;
            ShopRestore.gameObject.SetActive(false);
        }
        else
        {
            ShopDoubler.interactable = true;
            ShopRestore.gameObject.SetActive(true);
        }
        // Prices come from Menu.PurchasableItemCost for the product keys diamonds0–4 and doubler.
        ShopPrice0.text = Menu.PurchasableItemCost("diamonds0");
        ShopPrice1.text = Menu.PurchasableItemCost("diamonds1");
        ShopPrice2.text = Menu.PurchasableItemCost("diamonds2");
        ShopPrice3.text = Menu.PurchasableItemCost("diamonds3");
        ShopPrice4.text = Menu.PurchasableItemCost("diamonds4");
        ShopDoublerPrice.text = Menu.PurchasableItemCost("doubler");
        // Pack amounts are tuning values rounded up. For example, a tuned 99.2 is shown as "+100".
        ShopIAP0Value.text = "+" + Mathf.Ceil(Menus.Tune("TuneIAPAmount0")).ToString();
        ShopIAP1Value.text = "+" + Mathf.Ceil(Menus.Tune("TuneIAPAmount1")).ToString();
        ShopIAP2Value.text = "+" + Mathf.Ceil(Menus.Tune("TuneIAPAmount2")).ToString();
        ShopIAP3Value.text = "+" + Mathf.Ceil(Menus.Tune("TuneIAPAmount3")).ToString();
        ShopIAP4Value.text = "+" + Mathf.Ceil(Menus.Tune("TuneIAPAmount4")).ToString();

        // These rows are hidden based on the SharedFacebook and SharedTwitter keys, not the Follow
        // keys the store buttons write.
        if (Saver.GetBoolean("SharedFacebook")) ShopFacebook.SetActive(false);
        if (Saver.GetBoolean("SharedTwitter")) ShopTwitter.SetActive(false);
    }
    #endregion

    #region SettingsMenu.js

    //show settings when settings menu is pressed
    public virtual void ShowSettings()
    {
        MainMenu.SetActive(false);
        SettingsMenu.SetActive(true);
        // The handedness label reflects the saved LeftHanded flag and is localised, then
        // upper-cased.
        if (Saver.GetBoolean("LeftHanded")) SettingsLeftHanded.text = Loc.L("Left Handed").ToUpper();
        else SettingsLeftHanded.text = Loc.L("Right Handed").ToUpper();
        SettingsMusicMuted.SetActive(Menus.MuteMusic);
        SettingsFriendCode.text = Loc.L("MY FRIEND CODE") + ": " + Saver.Get("code");
    }

    //when user manually toggles left handedness
    public virtual void ToggleLeftHanded()
    {
        // Flips and saves the flag, then redraws the whole settings screen through ShowSettings so
        // the label matches the new value.
        Saver.Set("LeftHanded", !Saver.GetBoolean("LeftHanded"));
        Saver.Save();
        ShowSettings();
    }
    #endregion
}
