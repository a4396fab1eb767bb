/*
 * Fills one gift row from a friend record, and when the gift is claimed hands the record back to
 * an ExplorGifts manager and hides the row.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class fbFriendGifter : MonoBehaviour 
{
    private LeaderBoardModel.FriendGifter friend;
    public FbPicture friendPic;
    public TextMeshProUGUI gifts;
    public TextMeshProUGUI username;
    public TextMeshProUGUI date;
    private ExplorGifts giftsManager;
    public Color normalGifterColor;
    public Color specialGifterColor;
    public Image bg;

    public void SetFriend(LeaderBoardModel.FriendGifter afriend, ExplorGifts manager)
    {
        giftsManager = manager;
        friend = afriend;
        friendPic.SetPicture(friend.picture);
        username.text = friend.name;
        gifts.text = "+" + friend.gifts;

        DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
        string now = DateTime.Now.ToString("MMMM dd, yyyy");
        // friend.date is taken as seconds since the 1970 UTC epoch and shown in local time; a date
        // on the current calendar day reads e.g. "Today at 9: 05".
        dt = dt.AddSeconds(friend.date).ToLocalTime();
        String dtStr = dt.ToString("MMMM dd, yyyy");
        if (now == dtStr)
        {
            dtStr = "Today";
        }
        String timeStr = dt.ToString("H: mm");
        date.text = dtStr + " at " + timeStr;
        // Zero uses the normal colour, any other value the special one.
        if (friend.requested == 0)
        {
            bg.color = normalGifterColor;
        }
        else
        {
            bg.color = specialGifterColor;
        }
    }

    public void ClaimGift()
    {
        giftsManager.ClaimGift(friend);
        gameObject.SetActive(false);
    }
}
