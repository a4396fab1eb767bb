/*
 * Shows only the ready options, video and share, with the "or" separator only when both are ready.
 * It closes itself after either choice is passed to MoreGems, and its Image is enabled only while
 * open.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoreGemsPanelChoice : MonoBehaviour {

    public MoreGems moreGems;
    public GameObject video;
    public GameObject or;
    public GameObject share;
    public Animator panelAnim;
    public void Show(bool adsReady,bool shareReady)
    {
        video.SetActive(adsReady);
        or.SetActive(adsReady && shareReady);
        share.SetActive(shareReady);
        GetComponent<Image>().enabled = true;
        panelAnim.Play("show");
    }

    public void Hide()
    {
        panelAnim.Play("hide");
        GetComponent<Image>().enabled = false;
    }

    public void Share()
    {
        moreGems.Share();
        Hide();
    }

    public void Video()
    {
        moreGems.ShowAdsRewardVideo();
        Hide();
    }
}
