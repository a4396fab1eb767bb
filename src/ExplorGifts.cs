/*
 * Shows the player's received gifts as rows, keeps a badge count of them, and turns a claimed gift
 * into gems. Awake or loginCallBack asks fbctr.UserAccount to load gifts and subscribes
 * LoadedGifts to HasLoadGifts. LoadedGifts builds one fbFriendGifter row per gift and raises
 * giftsNumber, whose setter refreshes the label, the empty-list toggle and the badge animation.
 * Each row is handed this component, and ClaimGift lowers the count again. CheckCanDoAction picks
 * which of three faders is visible and gates the claim.
 */
using LeaderBoardModel;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
public class ExplorGifts : MonoBehaviour
{
    public GameObject fbFriendGifter;
    public AnimatorControllerV2 panelAnim;
    public Fader fbLogin;
    public Fader NoInternet;
    public Fader body;
    public ButtonToggle listEmpty;
    public SFX click;
    public SFX closeSound;
    public TMPro.TextMeshProUGUI giftsNbr;
    public AnimatorControllerV2 giftsNotify;
    public GameObject loading;
    private int _giftsNumber;
    /// <summary>
    /// The setter clamps negatives to 0, so -1 becomes 0, then writes the number to the label. A
    /// count above 0 makes listEmpty non-interactable and plays "show" on the badge, while 0 makes
    /// it interactable and plays "hide"; the badge object is activated in both cases.
    /// </summary>
    public int giftsNumber
    {
        get { return _giftsNumber; }
        set
        {
            _giftsNumber = value;
            if (_giftsNumber < 0)
            {
                _giftsNumber = 0;

            }
            giftsNbr.text = giftsNumber.ToString();
            if (this.giftsNumber > 0)
            {
                listEmpty.Interactable(false);
                giftsNotify.Activate(true);
                giftsNotify.anim.Play("show");
            }
            else
            {
                listEmpty.Interactable(true);
                giftsNotify.Activate(true);
                giftsNotify.anim.Play("hide");
            }
        }
    }
    public UserProfile userProfile;
    public FacebookTabs fbTabs;

    void Awake()
    {
        if (fbctr.isInit && fbctr.UserAccount.user != null)
        {
            fbctr.UserAccount.LoadGifts();
            fbctr.UserAccount.HasLoadGifts += LoadedGifts;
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
        fbctr.UserAccount.LoadGifts();
        fbctr.UserAccount.HasLoadGifts += LoadedGifts;
        CheckCanDoAction();
    }

    void OnDestroy()
    {
        fbctr.UserAccount.HasLoadGifts -= LoadedGifts;
    }
    public void OpenGiftsPanel()
    {
        StopAllCoroutines();
        panelAnim.Activate(true);
        panelAnim.anim.Play("show");
        SoundManager.Play(click);
        // SeenGifts is only reported while the count is not zero.
        if (giftsNumber != 0)
        {
            fbctr.UserAccount.SeenGifts();
        }
        CheckCanDoAction();
    }
    public void CloseGiftsPanel()
    {
        SoundManager.Play(closeSound);
        panelAnim.Activate(true);
        panelAnim.anim.Play("hide");
    }
    public void RequestGifts()
    {
        CloseGiftsPanel();
        userProfile.OpenProfilePanel();
        fbTabs.GoToTab(2);
    }
    /// <summary>
    /// The loaded gifts are read from the account, and the account's field is swapped for a new
    /// empty FriendGifters before the captured list is walked. Entries whose id equals the
    /// signed-in user's id get no row. Each other entry adds a row and raises giftsNumber from its
    /// current value, so three entries with one of them the user's own give two rows and a count
    /// two higher.
    /// </summary>
    void LoadedGifts(object sender, EventArgs e)
    {
        if (fbctr.isInit && fbctr.UserAccount.user != null)
        {
            FriendGifters list = fbctr.UserAccount.gifterFriends;
            fbctr.UserAccount.gifterFriends = new FriendGifters();
            fbctr.UserAccount.gifterFriends.friends = new List<FriendGifter>();
            if (list.friends.Count == 0)
            {
                giftsNumber = 0;
            }
            else
            {
                foreach (FriendGifter friend in list.friends)
                {
                    if (friend.id != fbctr.UserAccount.user.id)
                    {
                        AddToList(friend);
                        giftsNumber++;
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
        NewElement.GetComponent<fbFriendGifter>().SetFriend(friend, this.GetComponent<ExplorGifts>());
    }

    public void ClaimGift(LeaderBoardModel.FriendGifter friend)
    {
        // When the check passes, gems are added and saved locally, then sent to the server under
        // "claimGift", before the account is told to claim. When it fails, nothing changes.
        if (CheckCanDoAction())
        {
            GlobalScript.Instance.GemsNumber += friend.gifts;
            GlobalScript.Instance.saveToJson();
            GlobalScript.Instance.SaveToServerDBAG(friend.gifts, "claimGift");
            fbctr.UserAccount.ClaimGifts(friend.requested, friend.id);
            giftsNumber--;
        }
    }

    /// <summary>
    /// Exactly one fader ends faded in. NoInternet is shown when fbctr.IsFbCanvas() is false,
    /// fbLogin when fbctr is not initialised, and body otherwise; only the last case returns true.
    /// </summary>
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
}
