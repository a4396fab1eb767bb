/*
 * Slides a horizontal strip of Facebook tab panels so one tab is visible, updating the title and
 * playing a sound on each switch. Awake derives the highest tab index from the name list and shows
 * the first tab, and GoToTab takes a one-based tab number.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class FacebookTabs : MonoBehaviour {
                
    private int step=-1070;
    private int currentTab;
    public TextMeshProUGUI tabTitle;
    public List<string> tabNames;
    public Transform invitables;
    public Transform ranked;
    public Transform giftable;
    
    public int nbrTabs = 2;
    public SFX chnageTab;
    void Awake() {
        // Highest valid zero-based index, used as the upper clamp in GoToTab.
        nbrTabs = tabNames.Count-1;
       GoToTab();
    }
    public void GoToTab(int tab=0)
    {
          if (currentTab != (tab-1))
        {
           
            SoundManager.Play(chnageTab, Vector3.zero);
            currentTab = Mathf.Max(0,tab - 1);
            currentTab = Mathf.Min(currentTab, nbrTabs);
            tabTitle.text = tabNames[currentTab];
            var myTweenParams = new TweenParams()
                .SetEase(Ease.OutQuart);
            // Each tab is one step wide: tab 3 gives index 2 and a target x of 2 * -1070 = -2140,
            // reached in one second.
            transform.DOLocalMoveX(currentTab * step, 1).SetAs(myTweenParams);
        }
    }

    IEnumerator AdjustContents()
    {
     
        while (true)
        {
            yield return new WaitForEndOfFrame();
            invitables.localPosition = Vector3.zero;
            ranked.localPosition = Vector3.zero;
            giftable.localPosition = Vector3.zero;
        }
    }
}
