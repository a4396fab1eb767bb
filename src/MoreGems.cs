/*
 * Runs the "more gems" button. Start enables sharing when an fbctr user is signed in and sets the
 * reward to three gems per level, so 20 levels give 60. It also starts AdsLoad, which every five
 * seconds requests a rewarded video if none is loaded and refreshes whether one is. The particle
 * effect stays on while a video or sharing is available. AddGems adds the reward and saves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MoreGems : MonoBehaviour
{

    #region AdsVariables
    public int rewardAmount = 20;
    public Animator noAdsPanel;
    public AdsManager adsManager;
    public GameObject add;
    public GameObject particleSys;
    public Animator gemsAnim;
    public Animator addedGemsAnim;
    public TextMeshProUGUI amountText;
    private bool adsAvailable = false;
    private bool FBShare = false;
    #endregion

    public MoreGemsPanelChoice panelChoices;



    private void Start()
    {
        if (fbctr.isInit && fbctr.UserAccount.user != null)
        {
            FBShare = true;
        }
        rewardAmount = 1;
        rewardAmount = 3 * GlobalScript.Instance.levelsInfo.Count;
        add.SetActive(true);




        amountText.text = "+" + rewardAmount;

        adsManager.InitAdMob();
        StartCoroutine(AdsLoad());
        particleSys.SetActive(adsAvailable || FBShare);

    }


    public void RewardPlayer()
    {
        // Play with normalized time 0 restarts the animation even if it is already playing.
        addedGemsAnim.Play("show", -1, 0);
    }

    public void AddGems()
    {
        gemsAnim.Play("highlight", -1, 0);
        GlobalScript.Instance.GemsNumber += rewardAmount;
        GlobalScript.Instance.saveToJson();

    }

    public void ShowAdsRewardVideo()
    {
        // The result also updates adsAvailable, so a failed attempt makes AdsLoad request a new
        // video.
        adsAvailable = adsManager.ShowRewardedVideo();
        if (!adsAvailable)
        {
            noAdsPanel.Play("show", -1, 0);
        }
        else
        {
            particleSys.SetActive(adsAvailable || FBShare);

        }
    }

    IEnumerator AdsLoad()
    {
        yield return new WaitForEndOfFrame();
        while (true)
        {
            if (!adsAvailable)
            {
                adsManager.RequestRewardedVideo();
            }
            yield return new WaitForSeconds(5);
            adsAvailable = adsManager.RewardVideoLoaded();
            particleSys.SetActive(adsAvailable || FBShare);
        }
    }

    public void Share()
    {
        fbctr.UserAccount.Share(GetComponent<MoreGems>());
    }

    public void ShowPanelChoices()
    {
        if (adsAvailable || FBShare)
        {
            panelChoices.Show(adsAvailable, FBShare);
        }
        else
        {
            noAdsPanel.Play("show", -1, 0);
        }

    }
}
