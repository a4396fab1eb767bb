/*
 * Wraps Google Mobile Ads for one interstitial and the shared rewarded video. InitAdMob has to run
 * before any request, show or load check, because it creates the interstitial, takes the
 * rewarded-video instance and subscribes the three handlers. Request methods load only when
 * nothing is loaded yet, and show methods report whether an ad was actually shown. A completed
 * rewarded video calls rewardvideoHandler.RewardPlayer, and every step is added to the top of the
 * optional on-screen Log.
 */
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;

/// <summary>
/// Ads manager.
/// </summary>
public class AdsManager : MonoBehaviour
{ 

    InterstitialAd interstitialAdMob;
    RewardBasedVideoAd rewardBasedVideo;

    public Text Log;
    public MoreGems rewardvideoHandler;

    /// <summary>
    /// These initializers run when the component is created, so GlobalScript.Instance has to exist
    /// by then. The interstitial id is fixed at construction, while the reward id is passed on each
    /// load.
    /// </summary>
    private string adMobUnitIdInter = GlobalScript.Instance.adMobInetrAndroid;
    private string adMobUnitIdReward = GlobalScript.Instance.adMobRewarAndroid;

    public void  go()
    {
    }

    public void  InitAdMob()
    {
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        
        interstitialAdMob = new InterstitialAd(adMobUnitIdInter);


        // Handlers are added on every call, while OnDestroy removes one subscription of each.
        rewardBasedVideo.OnAdRewarded += this.AdMobRewarded;
        rewardBasedVideo.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
    }

    /// <summary>
    /// The video ad is one for the whole run, so a manager left behind with its scene stops
    /// listening to it.
    /// </summary>
    void OnDestroy()
    {
        if (rewardBasedVideo != null)
        {
            rewardBasedVideo.OnAdRewarded -= this.AdMobRewarded;
            rewardBasedVideo.OnAdFailedToLoad -= this.HandleRewardBasedVideoFailedToLoad;
            rewardBasedVideo.OnAdLoaded -= this.HandleRewardBasedVideoLoaded;
        }
    }

    public void  InitCBS()
    {
		
    }

    public void  RequestInterstitial()
    {
        // Skipping the load while an ad is ready keeps that ad instead of replacing it.
        if (!interstitialAdMob.IsLoaded())
        {
            // Create an empty ad request.
            AdRequest request = new AdRequest.Builder().Build();
            // Load the interstitial with the request.
            interstitialAdMob.LoadAd(request);

        }
    }
    public bool ShowInterstitial()
    {
        AdLog("ShowInterstitial admob : " + interstitialAdMob.IsLoaded());

        if (interstitialAdMob.IsLoaded())
        {
            interstitialAdMob.Show();
            return true;
        }
        return false;
            
    }

    void AdLog(string ss)
    {
        // The newest message goes first; with no Text assigned nothing is logged.
        if(Log!=null)
            Log.text = ss +"\n" + Log.text;
    }

    public void RequestRewardedVideo()
    {
        AdLog("try fetch ads video");

        if (!rewardBasedVideo.IsLoaded())
        {
            // Create an empty ad request.
            AdRequest request = new AdRequest.Builder().Build();
            // Load the rewarded video ad with the request.
            rewardBasedVideo.LoadAd(request, adMobUnitIdReward);
            AdLog("will fetch admob vid");
        }
    }



    public bool RewardVideoLoaded(){

        if ( rewardBasedVideo.IsLoaded())
            return true;
        return false;
    }

    public bool ShowRewardedVideo()
    {

        AdLog("ShowRewardedVideo adMob : " + rewardBasedVideo.IsLoaded());

        if ( rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
            return true;
        }

        return false;
    }


    private void SetupDelegates()
    {
    }

    /// <summary>
    /// The reward's type and amount are only logged; the player is rewarded the same way whatever
    /// they are.
    /// </summary>
    private void AdMobRewarded(object sender, Reward args)
    {
        string type = args.Type;
        double amount = args.Amount;

        AdLog("gg admob: " + amount.ToString() + " " + type);

        rewardvideoHandler.RewardPlayer();
    }

    private void HandleRewardBasedVideoFailedToLoad(object t, AdFailedToLoadEventArgs arg)
    {
        AdLog("fail admob: " + arg.Message);
    }

    private void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {
        AdLog("ad mob vid ready");
    }

}
