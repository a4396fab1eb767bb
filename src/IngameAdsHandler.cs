/*
 * Starts AdMob and, during a level, asks for interstitial ads as the play time nears each mission
 * threshold. Start copies the gold, silver and bronze times and runs PrepareAd until the object
 * stops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IngameAdsHandler : MonoBehaviour
{

    public AdsManager adsManager;
    public MissionManager missions;
    float gTime;
    float sTime;
    float bTime;
    bool loadG;
    bool loadS;
    bool loadB;
    // Use this for initialization
    void Awake()
    {
        adsManager.InitAdMob();
        
    }

    // Use this for initialization
    void Start()
    {

        gTime = missions.goldTime;
        sTime = missions.silverTime;
        bTime = missions.bronzeTime;
        StartCoroutine(PrepareAd());
    }

    public void RequestInterst()
    {
        adsManager.RequestInterstitial();
    }

    public void ShowInterst()
    {
        adsManager.ShowInterstitial();
    }

    /// <summary>
    /// Adds up elapsed scaled time each frame and requests one ad per threshold once it is under 30
    /// seconds away. A threshold of 60 triggers at 30 seconds, and any threshold under 30 triggers
    /// on the first frame. Past the bronze time, it requests again every 25 seconds.
    /// </summary>
    IEnumerator PrepareAd()
    {
        float timePass = 0;
        float LastTimeFrame = Time.time;
        while (true)
        {
            if (timePass < bTime)
            {
                yield return null;
                timePass += Time.time - LastTimeFrame;
                LastTimeFrame = Time.time;
                if (gTime - timePass < 30.0f && !loadG)
                {
                    loadG = true;
                    RequestInterst();
                }
                if (sTime - timePass < 30.0f && !loadS)
                {
                    loadS = true;
                    RequestInterst();
                }
                if (bTime - timePass < 30.0f && !loadB)
                {
                    loadB = true;
                    RequestInterst();
                }
            }
            else
            {
                yield return new WaitForSeconds(25.0f);
                RequestInterst();
            }
        }
    }


}
