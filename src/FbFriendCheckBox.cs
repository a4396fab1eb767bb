using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One friend row with a checkbox, in the lists for sending gifts and asking for them.
/// </summary>
public class FbFriendCheckBox : MonoBehaviour
{
    private LeaderBoardModel.Friend friend;
    public FbPicture friendPic;
    public Toggle checkBox;
    public TextMeshProUGUI username;

    public void SetFriend(LeaderBoardModel.Friend afriend)
    {
        friend = afriend;
        friendPic.SetPicture(friend.picture);
        username.text = friend.name;
    }

    public void SetChecked(bool check = true)
    {
        checkBox.isOn = check;
    }

    /// <summary>
    /// Returns null when unchecked; callers skip null.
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
