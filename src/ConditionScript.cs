/*
 * One upgradeable building or machine card. Its level is stored in
 * GlobalScript.Instance.Conditions under conditionId. On enable, ShowOrHide subscribes to gem
 * changes, and UpdateUI reads the saved level, picks the price and sprite, and drives
 * ConditionLevelScript and the hint arrow. Upgrade first hands the offer to
 * ConditionsManager.ConfirmUpgrade; a call with confirmed set spends gems, saves and refreshes.
 * SetUp builds a stats object for the current level, and ShowDisc reads that object when it shows
 * the description.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;

public class ConditionScript : MonoBehaviour
{
    public ConditionsManager conditionsmanager;

    public TextMeshProUGUI priceText;
    public GameObject upgradeButton;
    public GameObject priceHolder;
    public Image image;

    public DOTweenAnimation ArrowAnimation;

    /// <summary>
    /// Key into GlobalScript.Instance.Conditions for this card's saved level.
    /// </summary>
    public int conditionId;
    public int maxLevel;
    public int currentLevel;
    public int currentPrice;
    public Sprite[] images;
    /// <summary>
    /// One entry per level from 0 to maxLevel, so prices[currentLevel] is what the next upgrade
    /// costs; Awake only logs a length that differs.
    /// </summary>
    public int[] prices;
    public Machines myName;
    public string myDisc;

    public ConditionLevelScript conditionLevelScript;

    public SFX upgradeSound;

    UpgradingDescription description;

    void Awake()
    {
        description = conditionsmanager.discHolder;

        if (prices.Length != maxLevel + 1)
        {
            Debug.LogError("Prices length and maxLevels are different in condition: " + conditionId);
        }
        if (prices.Length != maxLevel + 1)
        {
            Debug.LogError("Prices length and maxLevels are different in condition: " + conditionId);
        }
    }

    void OnEnable()
    {
        ShowOrHide();
    }

    void OnDisable()
    {
        // Removes the subscription that ShowOrHide adds, so a hidden card no longer reacts to gem
        // changes.
        EventManager.OnGemsChange -= GemsChanged;
        ArrowAnimation.DOPause();
    }
    void SaveChange()
    {
        EventManager.OnGemsChange -= GemsChanged;
        ArrowAnimation.DOPause();
    }

    /// <summary>
    /// Set by GemsChanged. Upgrade goes ahead only while this is true and otherwise asks
    /// ConditionsManager for more gems.
    /// </summary>
    bool enoughGemsToUpgrade;

    public void ShowOrHide()
    {
        // With no saved level for conditionId, the card neither subscribes nor updates its UI.
        if (!GlobalScript.Instance.Conditions.ContainsKey(conditionId))
        {
            Debug.LogError("Condition ID " + conditionId + " not found");
            return;
        }
        gameObject.SetActive(true);
        EventManager.OnGemsChange += GemsChanged;
        UpdateUI();
    }

    void UpdateUI(bool showPShits = false)
    {
        // For example, a saved level of 2 gives currentPrice = prices[2], the cost of reaching
        // level 3, and the sprite images[2].
        currentLevel = GlobalScript.Instance.Conditions[conditionId];
        currentPrice = prices[currentLevel];
        // Rechecks whether the gems cover the new price before the price text is written.
        GemsChanged(GlobalScript.Instance.GemsNumber);
        image.sprite = images[currentLevel];
        SetUp();
        conditionLevelScript.Show(currentLevel, maxLevel, showPShits);

        // At maxLevel no higher level exists, so the button is disabled and the price hidden.
        if (currentLevel == maxLevel)
        {
            upgradeButton.GetComponent<Button>().enabled = false;
            priceHolder.SetActive(false);
        }
        else
        {
            priceText.text = currentPrice.ToString();
        }
        // The arrow plays when the dictionary from GetLevelConditionsDictionary holds a value
        // above currentLevel for this id, such as 3 against a current 1; otherwise it is hidden
        // and paused.
        if ((GlobalScript.Instance.GetLevelConditionsDictionary()!=null) && (GlobalScript.Instance.GetLevelConditionsDictionary().ContainsKey(conditionId)) && GlobalScript.Instance.GetLevelConditionsDictionary()[conditionId]> currentLevel)
        {
            ArrowAnimation.gameObject.SetActive(true);
            ArrowAnimation.DORestart();
        }
        else {
            ArrowAnimation.gameObject.SetActive(false);
            ArrowAnimation.DOPause();
        }

    }

    /// <summary>
    /// An unconfirmed call passes the next level, its sprite, the current price and this object to
    /// ConfirmUpgrade. Only a call with confirmed true does the purchase.
    /// </summary>
    public void Upgrade(bool confirmed = false)
    {
        if (enoughGemsToUpgrade)
        {
            if (!confirmed)
                conditionsmanager.ConfirmUpgrade(currentLevel + 1, images[currentLevel + 1], currentPrice, gameObject);
            else
            {
                bool showpshit = false;
                // Prevents raising the level past maxLevel; UpdateUI still runs either way.
                if (currentLevel < maxLevel)
                {
                    showpshit = true;
                    SoundManager.Play(upgradeSound);
                    // The saved level is raised and the gems spent in global state, then written
                    // to JSON, before ConditionsManager rechecks the conditions.
                    GlobalScript.Instance.Conditions[conditionId]++;
                    GlobalScript.Instance.GemsNumber -= currentPrice;
                    GlobalScript.Instance.saveToJson();
                    conditionsmanager.CheckConditions();
                    // currentLevel still holds the level before the upgrade, so this branch runs
                    // on the first purchase from level 0. It shows the description instead of the
                    // hit effect, with the objects built again for the new level.
                    if (currentLevel < 1)
                    {
                        currentLevel = GlobalScript.Instance.Conditions[conditionId];
                        SetUp();
                        ShowDisc();
                        showpshit = false;
                    }
                }

                // When showpshit is true, ConditionLevelScript switches on the hit effect at the
                // new level.
                UpdateUI(showpshit);
            }
        }
        else
        {
            conditionsmanager.NeedMoreGems();
        }
    }

    /// <summary>
    /// Uses currentPrice from the last UpdateUI; gems equal to the price count as enough.
    /// </summary>
    public void GemsChanged(int gems)
    {
        if (gems >= currentPrice)
        {
            enoughGemsToUpgrade = true;
            priceText.color = Color.white;
        }
        else
        {
            enoughGemsToUpgrade = false;
            priceText.color = Color.red;
        }
    }


    public Sprite output;
    public Sprite[] inputs = new Sprite[4];
    public int time;
    public int gold;

    BuildingObject machine;
    WarehouseObject warehouse;
    WaterwellObject waterwell;
    TransporterObject boat;
    ShopObject plane;

    /// <summary>
    /// Builds the stats object for myName at currentLevel. Each branch fills only its own field,
    /// and all production machines share the machine field with their own BuildingType. A myName
    /// outside these cases builds nothing.
    /// </summary>
    public void SetUp()
    {
        switch (myName)
        {
            case Machines.Warehouse:
                warehouse = new WarehouseObject(currentLevel, 5);
                break;
            case Machines.WaterWell:
                waterwell = new WaterwellObject(currentLevel, 5);
                break;
            case Machines.Boat:
                boat = new TransporterObject(currentLevel, 5);
                break;
            case Machines.Plane:
                plane = new ShopObject(currentLevel, 5);
                break;
            case Machines.Dough:
                machine = new BuildingObject(BuildingType.DoughMachine, currentLevel,5,0);
                break;
            case Machines.Sausage:
                machine = new BuildingObject(BuildingType.BaconMachine, currentLevel, 5, 0);
                break;
            case Machines.Cheese:
                machine = new BuildingObject(BuildingType.CheeseMachine, currentLevel, 5, 0);
                break;
            case Machines.Pizza:
                machine = new BuildingObject(BuildingType.PizzaMachine, currentLevel, 5, 0);
                break;
            case Machines.Cake:
                machine = new BuildingObject(BuildingType.CheeseCakeMachine, currentLevel, 5, 0);
                break;
            case Machines.Burger:
                machine = new BuildingObject(BuildingType.BurgerMachine, currentLevel, 5, 0);
                break;
        }
    }

    /// <summary>
    /// Shows the description for the level now saved, which SetUp must have been built with. Plane
    /// reuses the boat layout.
    /// </summary>
    public void ShowDisc()
    {
        switch (myName)
        {
            case Machines.Warehouse:
                description.ShowWH(myName.ToString(), images[GlobalScript.Instance.Conditions[conditionId]], GlobalScript.Instance.Conditions[conditionId], currentPrice, myDisc, warehouse.maxBoxesNumber, (int)warehouse.maxBoxesCapacity, warehouse.GetPriceByLevel(GlobalScript.Instance.Conditions[conditionId]));
                break;
            case Machines.WaterWell:
                description.ShowWW(myName.ToString(), images[GlobalScript.Instance.Conditions[conditionId]], GlobalScript.Instance.Conditions[conditionId], currentPrice, myDisc, waterwell.maxCapacity, (int)waterwell.speed, waterwell.fillPrice, waterwell.GetPriceByLevel(GlobalScript.Instance.Conditions[conditionId]));
                break;
            case Machines.Boat:
                description.ShowBoat(myName.ToString(), images[GlobalScript.Instance.Conditions[conditionId]], GlobalScript.Instance.Conditions[conditionId], currentPrice, myDisc, boat.slotsNumber, boat.maxSlotCapacity, (int)boat.speed, boat.GetPriceByLevel(GlobalScript.Instance.Conditions[conditionId]));
                break;
            case Machines.Plane:
                description.ShowBoat(myName.ToString(), images[GlobalScript.Instance.Conditions[conditionId]], GlobalScript.Instance.Conditions[conditionId], currentPrice, myDisc, plane.slotsNumber, plane.maxSlotCapacity, (int)plane.speed, plane.GetPriceByLevel(GlobalScript.Instance.Conditions[conditionId]));
                break;
            // Every other myName is treated as a production machine and reads the machine field.
            default:
                description.Show(myName.ToString(), images[GlobalScript.Instance.Conditions[conditionId]], GlobalScript.Instance.Conditions[conditionId], currentPrice, myDisc, machine.itemsInput, machine.producedItemType, (int)machine.speed, machine.GetPriceByLevel(GlobalScript.Instance.Conditions[conditionId]));
                break;
        }
    }
}
