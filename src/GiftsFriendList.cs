/*
 * Builds a checkbox per leaderboard friend and sends gifts or gift requests to whichever are
 * ticked. Awake fills the list from fbctr.UserAccount, leaving out the player's own entry, and
 * hands the two confirmation animators to UserAccount. SendGifts and RequestGifts share the same
 * selection pass and differ only in the animator and the UserAccount call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using DG.Tweening;
using TMPro;


[System.SerializableAttribute()]
public class GiftsFriendList : MonoBehaviour
{

    public GameObject fbFriendCheckBox;
    public List<FbFriendCheckBox> friendList = new List<FbFriendCheckBox>();
    public Toggle selectAll;

    public Animator giftSentAnim;
    public Animator reqSentAnim;
    public SFX clickSound;

    void Awake()
    {
 
        LeaderBoardModel.LeaderBoard lBoard = fbctr.UserAccount.leaderBoard;
        
        foreach (LeaderBoardModel.Friend friend in lBoard.friends)
        {
            if (friend.id != fbctr.UserAccount.user.id)
            {
                AddToList(friend);
            }
        }
        fbctr.UserAccount.giftSentAnim = giftSentAnim;
        fbctr.UserAccount.reqSentAnim = reqSentAnim;

    }

    public void AddToList(LeaderBoardModel.Friend friend)
    {
        // Each friend gets a fresh prefab copy, parented to this object with scale reset to one
        // and ticked by default.
        GameObject instanceFriendCheckBox = Instantiate(fbFriendCheckBox, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;

        instanceFriendCheckBox.transform.SetParent(gameObject.transform);
        instanceFriendCheckBox.transform.localScale = Vector3.one;
        instanceFriendCheckBox.GetComponent<FbFriendCheckBox>().SetFriend(friend);
        instanceFriendCheckBox.GetComponent<FbFriendCheckBox>().SetChecked(true);
        friendList.Add(instanceFriendCheckBox.GetComponent<FbFriendCheckBox>());
    }


    public void ToggleAll()
    {
        SoundManager.Play(clickSound, Vector3.zero);
        foreach (FbFriendCheckBox item in friendList)
        {
            // Every box follows the master toggle's current state, so this sets all on or all off.
            item.SetChecked(selectAll.isOn);
        }
    }

    public void SendGifts()
    {
        print("send request gifts panel:---------------------------------------------------------------------");
        print("scale= " + transform.localScale);
        print("pos= " + transform.localPosition);
        print("number of friends= " + friendList.Count);
        SoundManager.Play(clickSound, Vector3.zero);
        List<string> selectedFriends = new List<string>();
        foreach (FbFriendCheckBox item in friendList)
        {
            LeaderBoardModel.Friend temp = item.Selected();
            // Boxes whose Selected returns null are skipped, and ids are deduplicated so two boxes
            // for the same friend yield one entry.
            if (temp != null && !selectedFriends.Contains(temp.id))
                selectedFriends.Add(temp.id);
            
        }
        // The animation plays only when at least one id was picked, while sendgift is called even
        // with an empty list.
        if (selectedFriends.Count>0)
            giftSentAnim.Play("show");
        fbctr.UserAccount.sendgift(selectedFriends);
    }

    public void RequestGifts()
    {
        SoundManager.Play(clickSound, Vector3.zero);
        List<string> selectedFriends = new List<string>();
        foreach (FbFriendCheckBox item in friendList)
        {
            LeaderBoardModel.Friend temp = item.Selected();
            if (temp != null && !selectedFriends.Contains(temp.id))
                selectedFriends.Add(temp.id);
        }
        // As in SendGifts, the confirmation shows only for a non-empty selection.
        if (selectedFriends.Count > 0)
            reqSentAnim.Play("show");
        fbctr.UserAccount.requestGifts(selectedFriends);
    }
}
