/*
 * Shows one or several friend avatars and, for several, an expanded panel listing them. Init must
 * run before Show, since Show reads the count Init stores. Show and Hide restart opposite DOTween
 * animations on this object and on the expanded panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using Fbctr;

public class FbFriends : MonoBehaviour
{
    public GameObject friendsExtended = null;
    public LevelManager levelManager;
    public extendedFriendList container;
    public GameObject[] childs;
    private int nbrFriend;
    public void Show()
    {
        // A single friend has no expanded panel, so Show does nothing then.
        if (nbrFriend > 1)
        {
            GetComponent<DOTweenAnimation>().DOPause();
            GetComponent<DOTweenAnimation>().DORestartById("hide");
            friendsExtended.GetComponent<DOTweenAnimation>().DOPause();
            friendsExtended.GetComponent<DOTweenAnimation>().DORestartById("show");
            levelManager.SetOpenedFriends(GetComponent<FbFriends>());
        }
    }

    public void Hide()
    {
        GetComponent<DOTweenAnimation>().DOPause();
        GetComponent<DOTweenAnimation>().DORestartById("show");
        friendsExtended.GetComponent<DOTweenAnimation>().DOPause();
        friendsExtended.GetComponent<DOTweenAnimation>().DORestartById("hide");
    }
    public void Init(List<LeaderBoardModel.Friend> friend, int nbrFriends)
    {
        nbrFriend = nbrFriends;
        if (nbrFriends<2)
        {
            // With a count of 0 or 1 this still reads the first list entry.
            childs[0].GetComponent<FbPicture>().SetPicture(friend[0].picture);
           childs[0].GetComponent<RectTransform>().sizeDelta=new Vector2(32,32);
        }
        else
        {
                
            // Places the expanded panel over this object before activating it.
            friendsExtended.transform.localPosition= transform.localPosition;
            friendsExtended.SetActive(true);
            for (int i=0;i<nbrFriends;i++)
            {
                // Only as many avatars as there are child slots get shown, but every friend goes
                // into the container list.
                if (i<childs.Length)
                {
                    childs[i].SetActive(true);
                    childs[i].GetComponent<FbPicture>().SetPicture(friend[i].picture);
                }
                container.AddFriendToTheList(friend[i]);
            }
        }
    }
}
