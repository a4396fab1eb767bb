/*
 * Drives the level-conditions panel and the upgrade confirmation panel. CheckThisLevel stores the
 * level to check and sets the continue button from GlobalScript's condition check. GoToLevel
 * checks again before closing the panel and handing the level to LevelManager. ConfirmUpgrade
 * stores the ConditionScript to upgrade and fills the confirmation panel, and upgradeConfirmed
 * then applies it, so ConfirmUpgrade must run first.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ConditionsManager : MonoBehaviour
{
    public LevelManager levelManager;
    public Animator panelAnim;
    public Animator UpgradeConfirmPanel;
    public Image raycastBlocker;
    public TextMeshProUGUI btnContinueText;
    public GameObject btnContinue;
    public Color disabledBtnColor;
    
    /// <summary>
    /// Level number stored by CheckThisLevel; while it is 0, CheckConditions changes nothing.
    /// </summary>
    int levelChecking;

    [Header("New Condition UI")]
    public UpgradingDescription discHolder;
    public GameObject body;
    public Image discImage;

    [Header("Sounds")]
    public SFX openSound;
    public SFX closeSound;

    [Header("New Upgrade Panel UI")]
    public Image shadow;
    public Image image;
    public TextMeshProUGUI spending;
    public TextMeshProUGUI level;
    private ConditionScript suspendedUpgrade;

    public MoreGems moreGems;

    public void Show()
    {
        SoundManager.Play(openSound, Vector3.zero);

        // The description holder is collapsed to zero scale while the body is shown at full size.
        discHolder.transform.localScale = Vector3.zero;
        body.SetActive(true);
        body.transform.localScale = Vector3.one;
        raycastBlocker.enabled = true;
        panelAnim.Play("show");
    }

    public void Close()
    {
        SoundManager.Play(closeSound, Vector3.zero);

        body.SetActive(false);
        btnContinue.SetActive(false);
        raycastBlocker.enabled = false;
        panelAnim.Play("hide");
    }

    public void CheckConditions()
    {
        if (levelChecking != 0)
        {
            // The button is activated first, then stays visible only if the conditions pass; when
            // they fail it is recolored with disabledBtnColor and hidden.
            if (!btnContinue.activeInHierarchy)
            {
                btnContinue.SetActive(true);
            }

            if (GlobalScript.Instance.CheckLevelConditions())
            {
                btnContinue.GetComponent<Image>().color = Color.white;
                btnContinueText.text = "Continue";
                btnContinueText.color = Color.white;
                btnContinue.SetActive(true);
            }
            else
            {
                btnContinue.GetComponent<Image>().color = disabledBtnColor;
                btnContinueText.text = "Require Upgrade";
                btnContinueText.color = disabledBtnColor;
                btnContinue.SetActive(false);
            }
        }
    }

    public void CheckThisLevel(int level)
    {
        levelChecking = level;
        CheckConditions();
    }

    public void GoToLevel()
    {
        if (GlobalScript.Instance.CheckLevelConditions())
        {
            btnContinue.SetActive(false);
            Close();
            levelManager.GoToLevel(levelChecking);
        }
    }

    public void ConfirmUpgrade(int levelnext, Sprite img, int cost, GameObject conditionSc)
    {
        // Held until upgradeConfirmed, which calls Upgrade(true) on it.
        suspendedUpgrade = conditionSc.GetComponent<ConditionScript>();

        shadow.sprite = img;
        image.sprite = img;

        spending.text = "You will spend : "+cost;
        level.text = "Unlocking level "+ levelnext;

        UpgradeConfirmPanel.Play("show");
    }

    public void upgradeConfirmed()
    {
        UpgradeConfirmPanel.Play("hide");
        suspendedUpgrade.Upgrade(true);
    }

    public void NeedMoreGems()
    {
        moreGems.ShowPanelChoices();
        Close();
    }
}
