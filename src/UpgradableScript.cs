/*
 * Base behaviour for an upgradable building: it holds the level data object, drives the price and
 * level panel, and runs a two-click confirm-then-pay upgrade. Awake caches the panel's child
 * widgets, SetUp binds the data object and subscribes UpdatePanelUI to money changes, and
 * UpdateLevelUI refreshes the panel; subclasses override UpdateLevelUI, GetSpriteByLevel and
 * LevelUp. The blockUpgrade property locks the panel while a subclass runs a timed action.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UpgradableScript : MonoBehaviour {

    protected Mapper mapper;
    protected UpgradableObject upgradbleObject;

    // Case, Panel, Num Level
    protected Transform image;
    public Transform panel;
    protected Transform Place;

    // Arrow, check, BlockUpgrade
    protected Image arrowTop;
    protected Image checkConfirm;
    public bool upgradeConfirmed = false;
    [SerializeField]
    public bool blocUpgrade;

    private bool BlockUpfrade = false;
    protected IntToImage  priceText;
    public IntToImage  levelText;
    protected Image panelImage;
    protected Image imageBlockUpgrade;
    protected Button panelButton;
    protected BoxCollider2D panelCollider;

    // SOUND EFFECT

    public SFX levelUpSound;
    public SFX errorSound;

    public Color disabedPanelColor;
    /// <summary>
    /// Setting it also toggles the panel button and the blocked image, so it needs Awake to have
    /// cached them, and upgrades stay disabled until it is set back to false.
    /// </summary>
    protected bool blockUpgrade
    {
        get
        {
            return BlockUpfrade;
        }
        set
        {
            BlockUpfrade = value;
            panelButton.interactable = !value;
            imageBlockUpgrade.enabled = value;
        }
    }

    // BUILDING LIFECYCLE

    protected virtual void Awake()
    {
        // The panel must have children named upgrade, confirm, blocked and Price, and this object
        // a child named Image, or these lookups fail here.
        mapper = Camera.main.GetComponent<Mapper>();
        arrowTop = panel.FindChild("upgrade").GetComponent<Image>();
        checkConfirm = panel.FindChild("confirm").GetComponent<Image>();
        imageBlockUpgrade = panel.FindChild("blocked").GetComponent<Image>();
        checkConfirm.enabled = false;
        panelImage = panel.GetComponent<Image>();
        panelButton = panel.GetComponent<Button>();
        panelCollider = panel.GetComponent<BoxCollider2D>();
        priceText = panel.FindChild("Price").GetComponent<IntToImage>();
        image = transform.FindChild("Image");

    }

    /// <summary>
    /// Removes the money-change handler that SetUp added.
    /// </summary>
    protected virtual void OnDestroy()
    {
        EventManager.OnMoneyChange -= new EventManager.MoneyChange(UpdatePanelUI);
    }

    public virtual void SetUp(UpgradableObject upgradbleObject)
    {

        this.upgradbleObject = upgradbleObject;
        // Removed first, so calling SetUp again still leaves a single handler.
        EventManager.OnMoneyChange -= new EventManager.MoneyChange(UpdatePanelUI);
        EventManager.OnMoneyChange += new EventManager.MoneyChange(UpdatePanelUI);

        UpdateLevelUI();
    }
    protected virtual void UpdateLevelUI()
    {
        // The panel shows the next level's price.
        priceText.Number = upgradbleObject.GetPriceByLevel(upgradbleObject.Level + 1);
        Sprite sprite = GetSpriteByLevel(upgradbleObject.Level);


        if (upgradbleObject.Level >= upgradbleObject.levelMax)
        {
            panel.gameObject.SetActive(false);
        }
        else
        {
                panel.gameObject.SetActive(true);
                UpdatePanelUI(mapper.gameManager.Gold);
        }
    }

    /// <summary>
    /// Dims the price when gold is below upgradbleObject.price, e.g. 90 gold against a price of
    /// 100, and shows it white otherwise.
    /// </summary>
    protected void UpdatePanelUI(int gold)
    {
        if (gold < upgradbleObject.price)
        {
            priceText.ChangeColor(disabedPanelColor);
        }
        else
        {
            priceText.ChangeColor(Color.white);
        }
    }

    /// <summary>
    /// The first call only arms confirmation: the arrow gives way to the check mark and this
    /// building is registered as the one awaiting confirmation. A later call charges the next
    /// level's price; if DecreaseGold fails the price shakes, the error sound plays and
    /// confirmation stays armed, and on success confirmation is cleared before Level rises and
    /// UpdateLevelUI runs.
    /// </summary>
    public virtual void LevelUp(bool LConfirmed = false)
    {
        if (!upgradeConfirmed)
        {
            checkConfirm.enabled = true;
            arrowTop.enabled = false;
            upgradeConfirmed = true;
            mapper.gameManager.ConfirmingUPBuilding = this.gameObject.GetComponent<UpgradableScript>();

        }
        else
        {
            
            bool success = mapper.gameManager.DecreaseGold(upgradbleObject.GetPriceByLevel(upgradbleObject.Level+1));
            if (!success)
            {
                priceText.GetComponent<Animator>().Play("shakeNoScale",-1 ,0f);
                SoundManager.Play(errorSound, Vector3.zero);
                return;
            }
         
            SoundManager.Play(levelUpSound, Vector3.zero);
            CancelUpgrade();
            upgradbleObject.Level++;
            UpdateLevelUI();
        }
    }

    /// <summary>
    /// Subclasses must override this; the base only logs an error and returns a new Sprite.
    /// </summary>
    protected virtual Sprite GetSpriteByLevel(int level)
    {
        Debug.LogError("Override GetSpriteByLevel");
        return new Sprite();
    }

    /// <summary>
    /// Restores the arrow and clears the armed state; LevelUp calls it after a successful payment.
    /// </summary>
    public void CancelUpgrade()
    {
        checkConfirm.enabled = false;
        arrowTop.enabled = true;
        upgradeConfirmed = false;
    }
}
