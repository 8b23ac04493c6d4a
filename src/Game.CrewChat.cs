/*
 * Runs the crew screens: searching by invite code, joining, creating and leaving a crew, and
 * reading and posting crew chat. Each action is a coroutine that hides the current menu, shows the
 * loading wheel, posts a WWWForm to a PHP endpoint under App.SystemName and yields until the reply
 * arrives. It then splits the colon-separated reply, whose first field is a status, and hands the
 * rest to shared helpers such as ParseYourCrew, InCrew, CrewShowMessages, CrewFormatError and
 * CrewConnectionError. Chat keeps itself updated by CheckChat and ChatRefresh starting each other,
 * and the two chat calls share CrewChatLastMessageID and the saved "Secret". ListVariety
 * separately scrolls crew names that are too wide for their row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public partial class Game : MonoBehaviour
{
    /// <summary>
    /// Looks up a crew by the code typed into CrewSearchInput. A reply of "0" means no match, so a
    /// popup shows and the list falls back to UnfilledCrews. Any other text must pass
    /// ParseUnfilled, and then only that result is listed. Text that fails to parse gives format
    /// error 2, and a network error goes to CrewConnectionError.
    /// </summary>
    IEnumerator CrewSearch()
    {
        CrewOutMenu.SetActive(false);
        CrewLoadingWheel.SetActive(true);
        CrewSearchButton.interactable = false;

        var InviteCode = CrewSearchInput.text;

        if (CrewDebug) print ("SearchCrew(): " + InviteCode);

        var Form = new WWWForm();
        Form.AddField("InviteCode", InviteCode);

        var WWW = new WWW("https://game-server.example/System/" + App.SystemName + "/CrewSearch.php", Form);
        // Yields until the request finishes, so error and text below are read only once the
        // response is complete.
        yield return WWW;

        if (string.IsNullOrEmpty( WWW.error ))
        {
            if (WWW.text == "0")
            {
                Menu.Popup (Loc.L ("NoCode"));
                CrewSearchButton.interactable = false;
                ListJoinableCrews (UnfilledCrews, false);
            }
            else if (ParseUnfilled (WWW.text))
            {
                CrewSearchButton.interactable = false;
                ListJoinableCrews (ParsedUnfilledCrew, true);
            }
            else CrewFormatError ("2");
        }
        else CrewConnectionError();
    }

    IEnumerator ListVariety ()
    {
        // Waits one frame before reading any label sizes.
        yield return null;

        //Initialize variables
        RectTransform[] TopA = new RectTransform[JoinCrewTops.Length];
        RectTransform[] TopB = new RectTransform[JoinCrewTops.Length];

        bool[] NeedsToScroll = new bool[JoinCrewTops.Length];

        //Put crew names and tags into middle or props
        for (int Index = 0; Index < TopA.Length && Index < ListedCrews.Count; Index++)
        {
            TopA[Index] = (RectTransform) JoinCrewTops[Index].gameObject.GetComponent (typeof (RectTransform));
            TopB[Index] = (RectTransform) JoinCrewTops2[Index].gameObject.GetComponent (typeof (RectTransform));

            // The available width is the row width plus the purchase-center width plus its
            // message-mask width. A label narrower than that total minus 70 is centred and does
            // not scroll. For example, with a total of 600 and a label 400 wide, 400 < 530, so
            // TopA sits at 300 - 200 = 100, and its copy TopB is parked at x = 9999, out of view.
            if (TopA[Index].sizeDelta.x < CrewJoinRow.GetComponent<RectTransform>().sizeDelta.x + CrewJoinPurchaseCenter.sizeDelta.x + CrewJoinPurchaseCenterMessageMask.sizeDelta.x - 70)
            {
                NeedsToScroll[Index] = false;

                TopA[Index].anchoredPosition = new Vector2 ((CrewJoinRow.GetComponent<RectTransform>().sizeDelta.x + CrewJoinPurchaseCenter.sizeDelta.x + CrewJoinPurchaseCenterMessageMask.sizeDelta.x)/2 - TopA[Index].sizeDelta.x/2,
                                                            TopA[Index].anchoredPosition.y);
                TopB[Index].anchoredPosition = new Vector2 (9999,
                                                            TopB[Index].anchoredPosition.y);
            }
            else
            {
                // A wider label becomes a ticker. TopA starts at x = 100 and the second copy TopB
                // follows 60 units after TopA's right edge.
                NeedsToScroll[Index] = true;

                TopA[Index].anchoredPosition = new Vector2 (100,
                                                            TopA[Index].anchoredPosition.y);
                TopB[Index].anchoredPosition = new Vector2 (TopA[Index].anchoredPosition.x + TopA[Index].sizeDelta.x + 60,
                                                            TopB[Index].anchoredPosition.y);
            }
        }

        //Loop this
        while (true)
        {
            // Walks every slot, including those past ListedCrews.Count. Their NeedsToScroll
            // entries keep the array default of false, so their unset RectTransforms are skipped.
            for (int Index = 0; Index < TopA.Length; Index++)
            {
                if (!NeedsToScroll[Index])
                    continue;
                
                //Scroll
                TopA[Index].anchoredPosition = new Vector2 (TopA[Index].anchoredPosition.x - 50 * Time.deltaTime * TheCanvas.scaleFactor,
                                                            TopA[Index].anchoredPosition.y);
                // Moves TopB by the same step as TopA: 50 units per second, scaled by the canvas
                // scale factor and by Time.deltaTime. Equal steps keep the 60-unit gap between the
                // two copies constant.
                TopB[Index].anchoredPosition = new Vector2 (TopB[Index].anchoredPosition.x - 50 * Time.deltaTime * TheCanvas.scaleFactor,
                                                            TopB[Index].anchoredPosition.y);

                //Bound
                if (TopA[Index].anchoredPosition.x < -TopA[Index].sizeDelta.x)
                {
                    // Once a copy has moved fully past the left edge (x below minus its width), it
                    // jumps behind the other copy plus 60. If the row's right end lies further
                    // right, it jumps there instead, so it re-enters from beyond the visible
                    // width.
                    TopA[Index].anchoredPosition = new Vector2 (Mathf.Max (CrewJoinRow.GetComponent<RectTransform>().sizeDelta.x + CrewJoinPurchaseCenter.sizeDelta.x + CrewJoinPurchaseCenterMessageMask.sizeDelta.x, TopB[Index].anchoredPosition.x + TopB[Index].sizeDelta.x+60),
                                                                TopA[Index].anchoredPosition.y);
                }
                if (TopB[Index].anchoredPosition.x < -TopB[Index].sizeDelta.x)
                {
                    TopB[Index].anchoredPosition = new Vector2 (Mathf.Max (CrewJoinRow.GetComponent<RectTransform>().sizeDelta.x + CrewJoinPurchaseCenter.sizeDelta.x + CrewJoinPurchaseCenterMessageMask.sizeDelta.x, TopA[Index].anchoredPosition.x + TopA[Index].sizeDelta.x+60),
                                                                TopB[Index].anchoredPosition.y);
                }
            }
            // One pass runs per frame. The loop has no exit, so it runs until the coroutine is
            // stopped or its object is disabled.
            yield return null;
        }
    }

    /// <summary>
    /// Asks to join ListedCrews[Index], also sending whatever invite code is still in the search
    /// box. "-1" gives format error 3 and "-2" shows a full-crew popup and hides the wheel.
    /// "1:&lt;data&gt;" is parsed by ParseYourCrew and then InCrew; any other reply gives format
    /// error 4.
    /// </summary>
    IEnumerator Join (int Index)
    {
        CrewOutMenu.SetActive(false);
        CrewLoadingWheel.SetActive(true);
        
        string crewid = ListedCrews[Index].ID.ToString();
        string playername = Menus.NEscapeURL (Menus.PlayerName);
        string invitecode = CrewSearchInput.text;
        
        if (CrewDebug) print ("JoinCrew(): " + crewid);
        
        var Form = new WWWForm();
        Form.AddField( "DeviceID", Settings.DeviceID );
        Form.AddField( "PlayerName", playername );
        Form.AddField( "CivName", "asdf" );
        Form.AddField( "CrewID", crewid );
        Form.AddField( "InviteCode", invitecode );

        var WWW1 = new WWW("https://game-server.example/System/" + App.SystemName + "/CrewJoin.php", Form);
        yield return WWW1;

        if (string.IsNullOrEmpty( WWW1.error ))
        {
            if (CrewDebug) print (WWW1.text);
            // The split is taken before the status checks. "-1" and "-2" contain no colon and
            // split to one element, which is why the success branch also requires Length > 1.
            string[] CrewSplit = Regex.Split(WWW1.text, ":");

            if (WWW1.text == "-1")
            {
                CrewFormatError ("3");
            }
            else if (WWW1.text == "-2") //The clan is full
            {
                Menu.Popup ("This clan is full");
                CrewLoadingWheel.SetActive(false);
            }
            else if (CrewSplit.Length > 1 && CrewSplit[0] == "1")
            {
                if (ParseYourCrew(CrewSplit[1]))
                {
                    InCrew();
                }
                else CrewFormatError ("4");
            }
            else CrewFormatError ("4");
        }
        else CrewConnectionError ();
    }

    IEnumerator CreateCrew ()
    {
        // NeedToSubtractCost is set before the request is sent, whatever the outcome.
        NeedToSubtractCost = true;
        CrewOutMenu.SetActive(false);
        CrewLoadingWheel.SetActive(true);
        
        string playername = Menus.NEscapeURL (Menus.PlayerName);

        // The privacy toggle is sent as 1 when on and 0 when off.
        int Privacy = 0;
        if (CrewCreatePrivacy.isOn)
            Privacy = 1;
        
        var Form = new WWWForm();
        Form.AddField( "DeviceID", Settings.DeviceID );
        Form.AddField( "PlayerName", playername );
        Form.AddField( "CrewName", Menus.NEscapeURL (CrewCreateName.text) );
        Form.AddField( "CivName", "asdf" );
        Form.AddField( "CrewTag", Menus.NEscapeURL (CrewCreateTag.text) );
        Form.AddField( "CrewIcon", CrewCreateIconIndex.ToString() );
        Form.AddField( "CrewMotto", Menus.NEscapeURL (CrewCreateMotto.text) );
        Form.AddField( "CrewPrivacy", Privacy.ToString() );

        var WWW1 = new WWW("https://game-server.example/System/" + App.SystemName + "/CrewCreate.php", Form);
        yield return WWW1;
        
        //pass or fail!
        if (string.IsNullOrEmpty( WWW1.error ))
        {
            string[] CrewSplit = Regex.Split(WWW1.text, ":");
            
            // Success has the same "1:<data>" form as Join. Every other reply, including a failed
            // ParseYourCrew, gives format error 5.
            if (CrewSplit.Length > 1 && CrewSplit[0] == "1")
            {
                if (ParseYourCrew(CrewSplit[1]))
                {
                    InCrew();
                }
                else CrewFormatError ("5");
            }
            else CrewFormatError ("5");
        }
        else CrewConnectionError();
    }

    IEnumerator LeaveCrew ()
    {
        if (CrewDebug) print ("CrewLeave()");
        CrewLoadingWheel.SetActive(true);
        CrewInMenu.SetActive(false);
        
        var Form = new WWWForm();
        Form.AddField( "DeviceID", Settings.DeviceID );
        // scra is a hash of the device ID joined with a fixed string.
        var scra = Menus.Hash (Settings.DeviceID + "SALT_PLACEHOLDER_1");
        Form.AddField( "scra", scra );

        var WWW = new WWW("https://game-server.example/System/" + App.SystemName + "/CrewLeave.php", Form);
        yield return WWW;
        
        // The reply body is never examined, so any response without a network error counts as
        // having left.
        if (string.IsNullOrEmpty( WWW.error ))
        {
            // Clearing the chat lists makes CheckChat recreate them, and the next fetch sends
            // LastMID 0.
            CrewChatPlayers = null;
            CrewChatMessages = null;
            CrewChatLastMessageID = 0;

            Saver.Set ("WeeklyRewards", 0);
            Saver.Set ("CrewID", 0);
            TickerWeekly.text = "0";
            Saver.Set ("CrewMembers", 0);
            CrewMembers = 0;
            // Saves the reset crew values, then restarts CheckCrew so the screen reflects the
            // crew-less state.
            TimeSinceLastCrewButton = 60;
            Saver.Save();

            StartCoroutine (CheckCrew());
        }
        else CrewConnectionError();
    }

    IEnumerator CheckChat ()
    {
        // Shows the chat menu and cancels any pending ChatRefresh, which was started by name so it
        // can be stopped by name. A request is sent only when LastCrewChatUpdate is above 30.
        // Otherwise the method just restarts ChatRefresh.
        CrewBoardsMenu.SetActive(false);
        CrewChatMenu.SetActive(true);
        StopCoroutine ("ChatRefresh");
        if (LastCrewChatUpdate > 30)
        {
            LastCrewChatUpdate = 0;
            CrewLoadingWheel.SetActive(true);

            // Both lists are created together, so checking one is enough.
            if (CrewChatPlayers == null)
            {
                CrewChatPlayers = new List<string>();
                CrewChatMessages = new List<string>();
            }
            
            if (CrewDebug) print ("CheckChat()");
            
            var Form = new WWWForm();
            Form.AddField( "DeviceID", Settings.DeviceID );
            Form.AddField( "CrewID", Saver.GetInt("CrewID").ToString() );
            Form.AddField( "LastMID", CrewChatLastMessageID.ToString() );

            // scra hashes a hash of the device ID with fixed strings and the saved crew ID.
            var scra = Menus.Hash (Menus.Hash (Settings.DeviceID + "SALT_PLACEHOLDER_5") + "SALT_PLACEHOLDER_6" + Saver.GetInt ("CrewID"));
            Form.AddField( "scra", scra );
            
            var WWW = new WWW("https://game-server.example/System/" + App.SystemName + "/GetMessages.php", Form);
            yield return WWW;
            
            if (string.IsNullOrEmpty( WWW.error ))
            {
                if (CrewDebug) print (WWW.text);
                
                if (CrewChatMessageObjects == null) CrewChatMessageObjects = new List<Text>();
                
                string[] CrewSplit = Regex.Split(WWW.text, ":");
                
                // "XXX" is an overload notice and changes no state.
                if (WWW.text == "XXX")
                {
                    Menu.Popup ("Chat is currently overloaded. Please try again in an hour. Thank you!");
                }
                else if (CrewSplit.Length == 4 && CrewSplit[0] == "1" && int.TryParse (CrewSplit[1], out int LastMID))
                {
                    CrewChatLastMessageID = LastMID;
                    CrewShowMessages (CrewSplit[2]);
                    Saver.Set ("Secret", CrewSplit[3]);
                    Saver.Save();
                }
                else if (CrewSplit.Length == 2 && CrewSplit[0] == "-1")
                {
                    Menu.Popup (Loc.L ("Error") + " 485");
                    Saver.Set ("Secret", CrewSplit[1]);
                    Saver.Save();
                }
                else
                {
                    Menu.Popup (Loc.L ("Error") + " 486");
                }
            }
            else
            {
                Menu.Popup (Loc.L ("Error") + " 487");
            }
        }
        else StartCoroutine ("ChatRefresh");
        // Runs on every path, including when no fetch was made, so the in-crew menu returns and
        // the wheel hides.
        CrewInMenu.SetActive(true);
        CrewLoadingWheel.SetActive(false);
    }

    IEnumerator ChatRefresh ()
    {
        // Waits a frame, then checks whether the chat menu is open. The check happens only before
        // the 20-second wait, so closing the menu ends the cycle at the next check.
        yield return null;

        //"Wait twenty seconds, then do it again.
        if (CrewChatMenu.activeInHierarchy)
        {
            yield return new WaitForSeconds (20f);

            // Forcing 9999 makes CheckChat pass its "over 30" test and actually fetch.
            LastCrewChatUpdate = 9999;
            StartCoroutine (CheckChat());
        }
    }

    //"Send"
    IEnumerator SendMessage ()
    {
        // Hides both crew menus and stops the refresh timer while posting. The form carries the
        // Secret and LastMID from the last reply.
        CrewLoadingWheel.SetActive(true);
        CrewChatMenu.SetActive(false);
        CrewInMenu.SetActive(false);
        StopCoroutine ("ChatRefresh");
        
        var Form = new WWWForm();
        Form.AddField( "DeviceID", Settings.DeviceID );
        Form.AddField( "CrewID", Saver.GetInt("CrewID").ToString() );
        Form.AddField( "PlayerName", Menus.NEscapeURL (Menus.PlayerName) );
        Form.AddField( "Message", Menus.NEscapeURL (CrewChatInput.text) );
        Form.AddField( "Secret", Saver.Get ("Secret") );
        Form.AddField( "LastMID", CrewChatLastMessageID.ToString() );

        var scra1 = Menus.Hash (Settings.DeviceID + "SALT_PLACEHOLDER_7" + Menus.NEscapeURL (Menus.PlayerName));
        var scra2 = Menus.Hash (Saver.Get ("Secret") + "SALT_PLACEHOLDER_8" + Menus.NEscapeURL (CrewChatInput.text) + "SALT_PLACEHOLDER_9" + Saver.GetInt ("CrewID"));
        // scra hashes two inner hashes joined with a fixed string. One covers the device ID and
        // escaped player name; the other covers the secret, escaped message text and crew ID.
        Form.AddField( "scra", Menus.Hash (scra1 + "SALT_PLACEHOLDER_10" + scra2) );
        
        var WWW1 = new WWW("https://game-server.example/System/" + App.SystemName + "/SendMessage.php", Form);
        yield return WWW1;
        
        if (string.IsNullOrEmpty( WWW1.error ))
        {
            string[] CrewSplit = Regex.Split(WWW1.text, ":");
            
            // Same four-field success form as CheckChat. The input box is cleared only here, so a
            // failed send keeps the typed text.
            if (CrewSplit.Length == 4 && CrewSplit[0] == "1" && int.TryParse (CrewSplit[1], out int LastMID))
            {
                CrewChatLastMessageID = LastMID;
                CrewShowMessages (CrewSplit[2]);
                CrewChatInput.text = string.Empty;
                Saver.Set ("Secret", CrewSplit[3]);
                Saver.Save();
            }
            else if (CrewSplit.Length == 2 && CrewSplit[0] == "-1")
            {
                Menu.Popup (Loc.L ("Error") + " 481");
                Saver.Set ("Secret", CrewSplit[1]);
                Saver.Save();
            }
            else
            {
                Menu.Popup (Loc.L ("Error") + " 482");
            }
        }
        else
        {
            Menu.Popup (Loc.L ("Error") + " 483");
        }

        // The menus are restored and the wheel hidden on every path.
        CrewChatMenu.SetActive(true);
        CrewInMenu.SetActive(true);
        CrewLoadingWheel.SetActive(false);
    }
}
