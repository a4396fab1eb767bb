/*
 * Shows world leaderboard entries as a recycled list: LoadTopOther creates at most maxShowElements
 * rows, SetUpShuffler measures them a frame later and sizes the container for every entry, and
 * Scrolling then moves whichever row crosses the top or bottom limit to the opposite end with the
 * next entry.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class RankedWorld : MonoBehaviour
{
    [SerializeField]
    private int maxShowElements = 6;
    [SerializeField]
    private int maxRank = 99;
    public GameObject parentGO;
    public GameObject rankedFriendPrefab;
    public RectTransform shine;
    [SerializeField]
    private bool EnableShuffle;
    private LeaderBoardModel.LeaderBoard leaderBoard;
    public RankedFriend[] rankedList;
    [SerializeField]
    private RectTransform container;
    [SerializeField]
    private VerticalLayoutGroup vLayout;

    [SerializeField]
    private Transform topL;
    [SerializeField]
    private Transform botL;

    private float spacing;
    private float limitTop, limitBot;

    /// <summary>
    /// TopFriendIndex and bottomFriendIndex index leaderBoard.friends; topRank and bottomRank index
    /// rankedList and wrap around it.
    /// </summary>
    private int TopFriendIndex, bottomFriendIndex, topRank, bottomRank;

    private Vector3 tmpVector = new Vector3();
    private bool Initialized = false;

    public void LoadTopOther()
    {
        if (fbctr.isInit && fbctr.UserAccount.worldLeaderBoard.friends.Count > 0)
        {
            shine.sizeDelta = new Vector2(600f, 600f);
            parentGO.SetActive(true);
            rankedList = new RankedFriend[maxShowElements];
            leaderBoard = fbctr.UserAccount.worldLeaderBoard;
            if (leaderBoard.friends.Count > maxRank)
            {
                // Trims the list to maxRank entries; every later bound, including Scrolling's,
                // uses this shorter count.
                leaderBoard.friends.RemoveRange(maxRank, leaderBoard.friends.Count - maxRank);
            }
            for (int i = 0; i < leaderBoard.friends.Count; i++)
            {
                // A maxShowElements of 0 creates a row for every entry without storing them in
                // rankedList.
                if ((maxShowElements == 0) || (i < maxShowElements))
                {
                    AddToList(i, leaderBoard.friends[i]);
                }
            }
            // SetUpShuffler runs a frame later because it reads row positions, which the layout
            // group assigns after the rows are added.
            StartCoroutine(LateSetUp());
        }
        else
        {
            shine.sizeDelta = new Vector2(800f, 800f);
            parentGO.SetActive(false);
        }
    }

    public void AddToList(int rank, LeaderBoardModel.Friend friend)
    {
        var newClone = Instantiate(rankedFriendPrefab, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;

        newClone.transform.SetParent(this.gameObject.transform);
        newClone.transform.localScale = Vector3.one;
        newClone.GetComponent<RankedFriend>().setfriend(rank, friend);
        if (maxShowElements > 0) rankedList[rank] = newClone.GetComponent<RankedFriend>(); 
    }

    IEnumerator LateSetUp()
    {
        yield return null;
        SetUpShuffler();
    }

    public void SetUpShuffler()
    {
        // Shuffling stays on only when entries outnumber rows; it also reads rankedList[0] and
        // [1], so it needs at least two rows.
        if (EnableShuffle)
            EnableShuffle = (leaderBoard.friends.Count > maxShowElements);
        if (EnableShuffle)
        {
            limitTop = topL.position.y;
            limitBot = botL.position.y;

            TopFriendIndex = 0;
            bottomFriendIndex = maxShowElements - 1;
            topRank = 0;
            bottomRank = maxShowElements - 1;

            spacing = Mathf.Abs(rankedList[0].transform.localPosition.y - rankedList[1].transform.localPosition.y);
            // Height for all entries, e.g. spacing 100 and 50 entries give 5010.4, so the scroll
            // range covers the whole list although only maxShowElements rows exist.
            float containerHeight = spacing * leaderBoard.friends.Count + 10.4f;

            // The layout group and size fitter are turned off so they neither move the rows
            // Scrolling places by hand nor resize the container.
            vLayout.enabled = false;
            vLayout.GetComponent<ContentSizeFitter>().enabled = false;
            container.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, containerHeight);
            Initialized = true;
        }
    }

    public void Scrolling()
    {
        if ((Initialized) && (EnableShuffle))
            if (maxShowElements != 0)
            {
                // With 6 rows showing entries 0–5: once slot 0 passes limitTop it moves one
                // spacing below slot 5 and shows entry 6, leaving entries 1–6, topRank 1 and
                // bottomRank 0 after wrapping.
                if ((rankedList[topRank].transform.position.y > limitTop) && ((bottomFriendIndex + 1) < leaderBoard.friends.Count))
                {
                    //bot -> top
                    tmpVector = rankedList[bottomRank].transform.localPosition;
                    tmpVector.y -= spacing;
                    rankedList[topRank].transform.localPosition = tmpVector;
                    rankedList[topRank].setfriend(bottomFriendIndex + 1, leaderBoard.friends[bottomFriendIndex + 1]);

                    TopFriendIndex++;
                    bottomFriendIndex++;
                    topRank++;
                    bottomRank++;

                    if (topRank >= rankedList.Length) topRank = 0;
                    if (bottomRank >= rankedList.Length) bottomRank = 0;
                }
                // The mirror case: the bottom row dropping below limitBot moves above the top row
                // and shows the entry before it; each call moves at most one row per direction.
                if ((rankedList[bottomRank].transform.position.y < limitBot) && ((TopFriendIndex - 1) >= 0))
                {
                    //top -> bot
                    tmpVector = rankedList[topRank].transform.localPosition;
                    tmpVector.y += spacing;
                    rankedList[bottomRank].transform.localPosition = tmpVector;
                    rankedList[bottomRank].setfriend(TopFriendIndex - 1, leaderBoard.friends[TopFriendIndex - 1]);

                    TopFriendIndex--;
                    bottomFriendIndex--;
                    topRank--;
                    bottomRank--;

                    if (topRank < 0) topRank = rankedList.Length - 1;
                    if (bottomRank < 0) bottomRank = rankedList.Length - 1;
                }
            }

    }
}
