using UnityEngine;
using TMPro;

/// <summary>
/// One row of the world leaderboard. rank is the 0-based place, shown from 1.
/// </summary>
public class RankedFriend : MonoBehaviour
{
    public FbPicture friendPic;
    public TextMeshProUGUI rankText;
    public TextMeshProUGUI username;
    public TextMeshProUGUI nbrStars;
    public TextMeshProUGUI nbrGems;

    public void setfriend(int rank, LeaderBoardModel.Friend friend)
    {
        rankText.text = (rank + 1).ToString();
        friendPic.SetPicture(friend.picture);
        username.text = friend.name;
        nbrStars.text = friend.stars.ToString();
        nbrGems.text = friend.gems.ToString();
    }
}
