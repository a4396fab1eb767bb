/*
 * Lists friends' requests as selectable rows and sends the selected ones to the account in one
 * claim. Awake or loginCallBack calls LoadRequest and subscribes LoadedRequest to HasLoadRequests.
 * LoadedRequest builds one fbFriendRequester row per entry, records it in friendList and raises
 * requestNumber, whose setter also enables or disables the claim controls. ToggleAll and
 * ClaimRequest both work over friendList, and claimed rows are hidden and dropped from it.
 */
using LeaderBoardModel;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using TMPro;

public class ExplorRequests : MonoBehaviour
{
    public GameObject fbFriendGifter;
    public AnimatorControllerV2 panelAnim;
    public Fader fbLogin;
    public Fader NoInternet;
    public Fader body;
    public Toggle selectAll;
    public ButtonToggle listEmpty;
    public ButtonToggle toggle;
    public ButtonToggle btn;
    public SFX click;
    public SFX closeSound;
    public TMPro.TextMeshProUGUI requestNbr;
    public AnimatorControllerV2 requestNotify;
    public GameObject loading;
    private int _requestNumber;
    /// <summary>
    /// Negatives are clamped to 0 and the number is shown. Above 0, the select-all toggle and the
    /// claim button are enabled and the badge plays "show". At 0, both are disabled and the badge
    /// plays "hide".
    /// </summary>
    public int requestNumber
    {
        get { return _requestNumber; }
        set
        {
            _requestNumber = value;
            if (_requestNumber < 0)
            {
                _requestNumber = 0;

            }
            requestNbr.text = requestNumber.ToString();
            if (this.requestNumber > 0)
            {

                toggle.Interactable(true);
                btn.Interactable(true);
                listEmpty.Interactable(false);
                requestNotify.Activate(true);
                requestNotify.anim.Play("show");
            }
            else
            {
                toggle.Interactable(false);
                btn.Interactable(false);
                listEmpty.Interactable(true);
                requestNotify.Activate(true);
                requestNotify.anim.Play("hide");
            }
        }
    }


    /// <summary>
    /// Scratch list for ClaimRequest, filled and cleared within one call.
    /// </summary>
    private List<fbFriendRequester> recievers = new List<fbFriendRequester>();
    public List<fbFriendRequester> friendList = new List<fbFriendRequester>();
    void Awake()
    {
        if (fbctr.isInit && fbctr.UserAccount.user != null)
        {
            fbctr.UserAccount.LoadRequest();
            fbctr.UserAccount.HasLoadRequests += LoadedRequest;
        }
        else
        {
        }
    }
    public void Login()
    {
        fbctr.UserAccount.login(null);
    }
    public void loginCallBack()
    {
        fbctr.UserAccount.LoadRequest();
        fbctr.UserAccount.HasLoadRequests += LoadedRequest;
        CheckCanDoAction();
    }

    void OnDestroy()
    {
        fbctr.UserAccount.HasLoadRequests -= LoadedRequest;
    }
    public void OpenRequestPanel()
    {
        StopAllCoroutines();
        panelAnim.Activate(true);
        panelAnim.anim.Play("show");
        SoundManager.Play(click);
        if (requestNumber != 0)
        {
            fbctr.UserAccount.SeenRequests();
        }
        
        CheckCanDoAction();
    }

    public void CloseRequestPanel()
    {
        SoundManager.Play(closeSound);
        panelAnim.Activate(true);
        panelAnim.anim.Play("hide");
    }
    void LoadedRequest(object sender, EventArgs e)
    {
        if (fbctr.isInit && fbctr.UserAccount.user != null)
        {
            // The account's requesterFriends is swapped for a new empty one before the captured
            // entries are walked. Entries with the user's own id are skipped, and each other one
            // adds a row and raises requestNumber from its current value.
            FriendGifters list = fbctr.UserAccount.requesterFriends;
            fbctr.UserAccount.requesterFriends = new FriendGifters();
            fbctr.UserAccount.requesterFriends.friends = new List<FriendGifter>();
            if (list.friends.Count == 0)
            {
                requestNumber = 0;
            }
            else
            {
                foreach (FriendGifter friend in list.friends)
                {
                    if (friend.id != fbctr.UserAccount.user.id)
                    {
                        AddToList(friend);
                        requestNumber++;
                    }
                }
            }
            loading.SetActive(false);
        }

    }



    public void AddToList(LeaderBoardModel.FriendGifter friend)
    {
        GameObject NewElement = Instantiate(this.fbFriendGifter, new Vector3(0, 0, 0), Quaternion.identity) as GameObject;
        NewElement.transform.SetParent(this.gameObject.transform);
        NewElement.transform.localScale = Vector3.one;
        NewElement.GetComponent<fbFriendRequester>().SetFriend(friend, this.GetComponent<ExplorRequests>());
        // ToggleAll and ClaimRequest only iterate friendList, so a row missing from it can be
        // neither selected in bulk nor claimed.
        friendList.Add(NewElement.GetComponent<fbFriendRequester>());
    }


    public void ClaimRequest()
    {
        SoundManager.Play(click);
        if (CheckCanDoAction())
        {
            // Selected rows are gathered into recievers first because the second pass removes rows
            // from friendList, and removing from a List while a foreach walks it throws.
            List<string> list = new List<string>();
            recievers.Clear();
            foreach (var scroll in friendList)
            {
                Friend fr = scroll.Selected();
                if (fr != null)
                {
                    recievers.Add(scroll);
                }
            }

            foreach (var scroll in recievers)
            {
                Friend fr = scroll.Selected();
                // Ids are deduplicated. If rows A and B both carry id 1 and C carries id 2, the
                // list sent is [1, 2], A and C are hidden and removed, and the count drops by 2. B
                // stays shown and in friendList.
                if (fr != null && !list.Contains(fr.id))
                {
                    list.Add(fr.id);
                    scroll.gameObject.SetActive(false);
                    friendList.Remove(scroll);
                    requestNumber--;
                }
            }
            recievers.Clear();
            // This call is made whenever the check passes, even with no row selected, which sends
            // an empty list.
            fbctr.UserAccount.ClaimRequest(list);
        }

    }

    private bool CheckCanDoAction()
    {
        if (!fbctr.IsFbCanvas())
        {
            body.FadeOut();
            fbLogin.FadeOut();
            NoInternet.FadeIn(true);
            return false;
        }
        if (!fbctr.isInit)
        {
            body.FadeOut();
            NoInternet.FadeOut();
            fbLogin.FadeIn(true);
            return false;
        }

        NoInternet.FadeOut();
        fbLogin.FadeOut();
        body.FadeIn(false);
        return true;
    }

    /// <summary>
    /// Every row still in friendList takes the select-all toggle's current state; claimed rows were
    /// removed from it and are left alone.
    /// </summary>
    public void ToggleAll()
    {
        SoundManager.Play(click);
        foreach (fbFriendRequester scroll in friendList)
        {

            scroll.SetChecked(selectAll.isOn);

        }
    }
}
