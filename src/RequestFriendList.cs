/*
 * Lists friends with checkboxes so the player can ask them for gifts. LoadContents uses
 * fbctr.UserAccount's requestableFriends if present, otherwise subscribes to
 * HasLoadRequestableFriends and starts a load, and LoadLeaderBoard then fills rows either all at
 * once or one page per opening. friendList holds the visible rows; RequestGifts takes up to 20
 * checked ones, hides and removes them and passes their ids to UserAccount.RequestGifts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RequestFriendList : FBContainerTab
{
    public GameObject fbFriendCheckBox;
    public Toggle selectAll;
    public AnimatorControllerV2 reqSentAnim;
    public AnimatorControllerV2 listEmpty;
    public SFX clickSound;
    public GameObject loading;
    bool friendListLoaded = false;
    public ButtonToggle toggle;
    public ButtonToggle btn;
    public UserProfile profile;
    public List<FbFriendCheckBox> friendList = new List<FbFriendCheckBox>();
    private List<FbFriendCheckBox> recievers = new List<FbFriendCheckBox>();
    public int maxFriendsShow = 18;
    private int lastShowedFriendIndex = 0;
    private int lastShowedInvitableFriendIndex = 0;
    public bool loadAllFriends = false;
    public ScrollRect scroller;
    LeaderBoardModel.LeaderBoard invitableFriends;
    int requestableNumber;

    private void OnDestroy()
    {
        fbctr.UserAccount.HasLoadRequestableFriends -= LoadLeaderBoard;
    }

    public override void LoadContents()
    {
        base.LoadContents();
        scroller.verticalNormalizedPosition = 1.0f;
        // In paged mode every opening reloads and so shows the next page; in all-friends mode the
        // list is built only once.
        if ((!friendListLoaded) || (!loadAllFriends))
        {
            if (fbctr.UserAccount.requestableFriends != null && fbctr.UserAccount.requestableFriends.friends.Count > 0)
            {
                LoadLeaderBoard(null, null);
            }
            else
            {
                // Subscribes before starting the load, so a load that finishes inside the call
                // still reaches LoadLeaderBoard. It is subscribed once however often the tab opens.
                fbctr.UserAccount.HasLoadRequestableFriends -= LoadLeaderBoard;
                fbctr.UserAccount.HasLoadRequestableFriends += LoadLeaderBoard;
                fbctr.UserAccount.loadRequestableFriends();
                loading.SetActive(true);
            }
        }

    }

    private void LoadLeaderBoard(object sender, System.EventArgs e)
    {
        // Detaches, so a second load still on its way does not move to the next page.
        fbctr.UserAccount.HasLoadRequestableFriends -= LoadLeaderBoard;
        friendListLoaded = true;

        // Without an initialised account and user nothing is filled and the loading indicator
        // stays on.
        if (fbctr.isInit && fbctr.UserAccount.user != null)
        {
            if (loadAllFriends)
            {
                UpdateList_All();
            }
            else
            {
                UpdateList_Range();
            }

            loading.SetActive(false);
            // ToggleAll applies the select-all toggle to every row, including new rows that
            // AddToList created checked.
            if (requestableNumber > 0)
            {
                ToggleAll();
                toggle.Interactable(true);
                btn.Interactable(true);
                listEmpty.DisActivate();
            }
            else
            {
                toggle.Interactable(false);
                btn.Interactable(false);
                listEmpty.Activate(true);
                listEmpty.anim.Play("show");
            }
        }
    }

    private void UpdateList_All()
    {
        friendList.Clear();
        LeaderBoardModel.LeaderBoard list = new LeaderBoardModel.LeaderBoard();
        int nbrAdded = 0;
        // A copy of fbctr's requestableFriends, so the account's own list is left as it is.
        list.friends.AddRange(fbctr.UserAccount.requestableFriends.friends);
        list.friends.AddRange(fbctr.UserAccount.invitableFriends.friends);
        foreach (LeaderBoardModel.Friend friend in list.friends)
        {
            // Skips the player's own id and caps the list at 15 rows, requestable friends first,
            // then invitable ones.
            if ((friend.id != fbctr.UserAccount.user.id) && (nbrAdded < 15))
            {
                AddToList(friend);
                nbrAdded++;
            }
        }
        requestableNumber = nbrAdded;
    }

    private void UpdateList_Range()
    {
        requestableNumber = 0;
        // Asks for up to maxFriendsShow requestable friends starting at lastShowedFriendIndex + 1,
        // then stores where the last returned one sits in the full requestable list so the next
        // page starts after it.
        invitableFriends = fbctr.UserAccount.GetRangerequestableFriends(lastShowedFriendIndex + 1, maxFriendsShow);
        if (invitableFriends.friends.Count > 0)
        {
            lastShowedFriendIndex = FindIndexOfInvitableFriend(invitableFriends.friends[invitableFriends.friends.Count - 1], fbctr.UserAccount.requestableFriends.friends);
        }

        // Tops a short page up with invitable friends, e.g. 12 requestable with maxFriendsShow 18
        // asks for 6 more; requestableCount lets the invitable index move only if some were added.
        if (invitableFriends.friends.Count < maxFriendsShow)
        {
            int requestableCount = invitableFriends.friends.Count;
            invitableFriends.friends.AddRange(fbctr.UserAccount.GetRangeInvitableFriends(lastShowedInvitableFriendIndex + 1, maxFriendsShow - invitableFriends.friends.Count).friends);
            if (invitableFriends.friends.Count > requestableCount)
            {
                lastShowedInvitableFriendIndex = FindIndexOfInvitableFriend(invitableFriends.friends[invitableFriends.friends.Count - 1], fbctr.UserAccount.invitableFriends.friends);
            }
        }

        for (int i = 0; i < invitableFriends.friends.Count; i++)
        {
            // Existing rows are reused by position, refilled, set to the select-all state and
            // shown again; only extra entries create new rows.
            if (i < friendList.Count && friendList.Count > 0)
            {
                friendList[i].SetFriend(invitableFriends.friends[i]);
                friendList[i].SetChecked(selectAll.isOn);
                friendList[i].gameObject.SetActive(true);
            }
            else
            {
                AddToList(invitableFriends.friends[i]);
            }

            // Ends equal to the page length, which LoadLeaderBoard uses to enable or disable the
            // buttons.
            requestableNumber++;
        }

        // Rows left over from a longer page are hidden and dropped, as sent rows are.
        for (int i = friendList.Count - 1; i >= invitableFriends.friends.Count; i--)
        {
            friendList[i].gameObject.SetActive(false);
            friendList.RemoveAt(i);
        }
    }

    /// <summary>
    /// Linear search by id returning the last match; it returns 0 both for a match at the start and
    /// for no match.
    /// </summary>
    private int FindIndexOfInvitableFriend(LeaderBoardModel.Friend friend, List<LeaderBoardModel.Friend> friendList)
    {
        int index = 0;
        for (int i = 0; i < friendList.Count; i++)
        {
            if (friendList[i].id == friend.id)
            {
                index = i;
            }
        }
        return index;
    }

    public void AddToList(LeaderBoardModel.Friend friend)
    {
        var newClone = Instantiate(fbFriendCheckBox, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        // SetParent keeps the world scale, so the local scale is reset to one afterwards.
        newClone.transform.SetParent(this.gameObject.transform);
        newClone.transform.localScale = Vector3.one;
        newClone.GetComponent<FbFriendCheckBox>().SetFriend(friend);
        newClone.GetComponent<FbFriendCheckBox>().SetChecked(true);
        friendList.Add(newClone.GetComponent<FbFriendCheckBox>());
    }

    public void ToggleAll()
    {
        // Plays the click sound also when called from LoadLeaderBoard and RequestGifts.
        SoundManager.Play(clickSound);
        foreach (FbFriendCheckBox friend in friendList)
        {
            friend.SetChecked(selectAll.isOn);
        }
    }

    public void RequestGifts()
    {
        SoundManager.Play(clickSound);
        if (profile.CheckCanDoAction())
        {
            List<string> ids = new List<string>();
            recievers.Clear();

            //get selected firends first
            int count = 0;//to send to 20 friends max
            foreach (FbFriendCheckBox Bfriend in friendList)
            {
                LeaderBoardModel.Friend fr = Bfriend.Selected();
                if (fr != null)
                {
                    recievers.Add(Bfriend);
                    count++;
                }

                // Checked after each row, so at most 20 rows are taken.
                if (count >= 20)
                {
                    break;
                }
            }

            foreach (FbFriendCheckBox Bfriend in recievers)
            {
                LeaderBoardModel.Friend fr = Bfriend.Selected();
                // Only the first row with a given id is hidden and dropped; a later row with the
                // same id stays in the list.
                if (fr != null && !ids.Contains(fr.id))
                {
                    ids.Add(fr.id);
                    Bfriend.gameObject.SetActive(false);
                    friendList.Remove(Bfriend);
                }
            }

            recievers.Clear();

            // Button state now follows how many rows remain, not requestableNumber.
            if (friendList.Count > 0)
            {
                ToggleAll();
                toggle.Interactable(true);
                btn.Interactable(true);
                listEmpty.DisActivate();
            }
            else
            {
                toggle.Interactable(false);
                btn.Interactable(false);
                listEmpty.Activate(true);
                listEmpty.anim.Play("show");
            }

            if (ids.Count > 0)
            {
                reqSentAnim.Activate(true);
                reqSentAnim.anim.Play("show");
            }

            // Called even when no id was collected; the second argument is true in paged mode.
            fbctr.UserAccount.RequestGifts(ids, !loadAllFriends);
        }
    }

    /// <summary>
    /// Both handlers reset the scroll to the top; the scroller is off while expanded and on while
    /// collapsed.
    /// </summary>
    public void OnExpend()
    {
        scroller.verticalNormalizedPosition = 1.0f;
        scroller.enabled = false;
    }

    public void OnCollapse()
    {
        scroller.verticalNormalizedPosition = 1.0f;
        scroller.enabled = true;
    }
}
