/*
 * Fills one checkbox row for a friend asking for gifts, with the same epoch-seconds date text as
 * fbFriendGifter, and reports the friend back only while the box is checked.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class fbFriendRequester : MonoBehaviour
{
    private LeaderBoardModel.FriendGifter friend;
    public FbPicture friendPic;
    public Toggle checkBox;
    public TextMeshProUGUI username;
    public TextMeshProUGUI date;
    private ExplorRequests requestsManager;

    public void SetFriend(LeaderBoardModel.FriendGifter afriend, ExplorRequests manager)
    {
        requestsManager = manager;
        friend = afriend;
        friendPic.SetPicture(friend.picture);
        username.text = friend.name + " need some gifts.";

        DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
        string now = DateTime.Now.ToString("MMMM dd, yyyy");
        dt = dt.AddSeconds(friend.date).ToLocalTime();
        String dtStr = dt.ToString("MMMM dd, yyyy");
        if (now == dtStr)
        {
            dtStr = "Today";
        }
        String timeStr = dt.ToString("H: mm");
        date.text = dtStr + " at " + timeStr;
    }

    public void SetChecked(bool check = true)
    {
        checkBox.isOn = check;
    }

    /// <summary>
    /// Returns the friend set by SetFriend while the box is on and null otherwise, so it is also
    /// null before SetFriend runs.
    /// </summary>
    public LeaderBoardModel.Friend Selected()
    {
        if (checkBox.isOn)
        {
            return friend;
        }

        return null;
    }

}
