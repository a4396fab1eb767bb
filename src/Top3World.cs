/*
 * Fills three fixed podium slots from the world leaderboard in fbctr.UserAccount and then lets
 * RankedWorld build the rest. If the board is not loaded yet, LoadContents requests it and waits
 * for HasLoadWorldLeaderBoard.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Top3World : FBContainerTab {
    public List<FbPicture> friends;
    public List<TextMeshProUGUI> nbrStars;
    public List<TextMeshProUGUI> nbrGems;
    public List<TextMeshProUGUI> names;
    public GameObject loading;
    public RankedWorld rankedWorld;
    public AnimatorControllerV2 listEmpty;
    bool friendListLoaded = false;

    public override void LoadContents()
    {
        base.LoadContents();
        // friendListLoaded is set only after a successful fill, so an opening that found the board
        // empty tries again.
        if (!friendListLoaded)
        {
            if (fbctr.UserAccount.worldLeaderBoard != null && fbctr.UserAccount.worldLeaderBoard.friends.Count > 0)
            {
                LoadTopThree(null, null);
            }
            else
            {
                fbctr.UserAccount.GetWorldLeaderBoard();
                fbctr.UserAccount.HasLoadWorldLeaderBoard += LoadTopThree;
                loading.SetActive(true);
            }
        }
    }

    private void LoadTopThree(object sender, System.EventArgs e)
    {
        loading.SetActive(false);
        transform.localScale = Vector3.one;
        if (fbctr.isInit && fbctr.UserAccount.worldLeaderBoard.friends.Count > 0)
        {
            friendListLoaded = true;
            LeaderBoardModel.LeaderBoard leaderBoard = fbctr.UserAccount.worldLeaderBoard;
            // Fills at most three slots; the four slot lists need at least that many entries,
            // indexed by rank.
            for (int i = 0; i < Mathf.Min(3, leaderBoard.friends.Count); i++)
            {
                AddToList(i, leaderBoard.friends[i]);
            }

            rankedWorld.LoadTopOther();

            // Unsubscribed only on success; an empty result leaves the handler attached and shows
            // listEmpty instead.
            fbctr.UserAccount.HasLoadWorldLeaderBoard -= LoadTopThree;
        }
        else
        {
            listEmpty.Activate(true);
            listEmpty.anim.Play("show");
        }
    }

    public void AddToList(int rank, LeaderBoardModel.Friend friend)
    {
        friends[rank].gameObject.SetActive(true);
        friends[rank].SetPicture(friend.picture);
        nbrStars[rank].text = friend.stars.ToString();
        nbrGems[rank].text = friend.gems.ToString();
        names[rank].text = friend.name;
    }

    private void OnDestroy()
    {
        // Detaches so a load finishing after destruction does not call into this object.
        fbctr.UserAccount.HasLoadWorldLeaderBoard -= LoadTopThree;
    }
}
