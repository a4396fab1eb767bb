/*
 * Runs a production building that holds one or two alternative building definitions and can switch
 * between them for gold. PrepareCrafting takes as many input batches from the warehouse as stock
 * covers, up to the building's limit. GetItemsFromWarehouse then animates those inputs flying in,
 * and StartCrafting runs the timed clock and progress bar. The crafting state lasts past the timer
 * until PopItems spawns one product per batch and calls Reset. UpdateLevelUI rebuilds the level,
 * price, panel and pooled visual for whichever definition is current, and SwitchBuilding flips
 * that choice while nothing is crafting.
 */
using System.Collections;
using System.Collections.Generic;

using TMPro;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class BuildingScript : UpgradableScript
{
    /// <summary>
    /// Replaced in Awake by a fresh two-slot array: slot 0 holds the main definition and slot 1 the
    /// optional alternative passed to SetUp.
    /// </summary>
    public BuildingObject[] buildingObjects;
    public Transform progressBg;
    /// <summary>
    /// Local positions relative to this building; PopItems spawns the product of batch i at entry
    /// i.
    /// </summary>
    public Transform[] spawnOutcome = new Transform[5];
    public CraftProgressBar progressBarCraft;
    CollectableItemsManager collectableItemsManager;
    Transform spawnIncome;
    public Transform spawnIncomeTarget;
    public GameObject clockParentGO;
    Image clock;
    public Transform switchTransform;
    TextMeshProUGUI switchPrice;
    Image switchImage;
    public MissingItemsScript missingItemScript;
    public GameObject uiParent;

    ParticleSystem endProdParticleSys;
    /// <summary>
    /// Number of input batches already taken from the warehouse for the current run; PopItems
    /// spawns that many products.
    /// </summary>
    int itemsToCraft;

    float craftTime = 5;
    /// <summary>
    /// Seconds elapsed in the running craft, summed from Time.time deltas in StartCrafting;
    /// UpdateLevelUI uses it to resume the animation with the time left.
    /// </summary>
    float timeSpent;

    int currentBuildingIndex = 0;

    /// <summary>
    /// Set when batches are reserved and cleared only by Reset, so it stays true from
    /// PrepareCrafting until PopItems and blocks new crafts and switches in between.
    /// </summary>
    bool isCrafting;

    /// <summary>
    /// Level seen by the previous ManagImageAppear call; it starts at 0, so the first built level
    /// restores the collapsed scales.
    /// </summary>
    int previousLevel;

    public GameObject BuildingNull;

    public SFX soundClockRinging;
    float lastFrameTime;

    /// <summary>
    /// Looks children up by name, so the prefab must contain SpawnIncome, ClockTimeMask, Hit_04,
    /// Price and Image under the parents used here.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        buildingObjects = new BuildingObject[2];
        collectableItemsManager = mapper.collectableItemsManager;
        spawnIncome = transform.FindChild("SpawnIncome");
        clock = clockParentGO.transform.FindChild("ClockTimeMask").GetComponent<Image>();
        switchPrice = switchTransform.FindChild("Price").GetComponent<TextMeshProUGUI>();
        switchImage = switchTransform.FindChild("Image").GetComponent<Image>();
        endProdParticleSys = clockParentGO.transform.FindChild("Hit_04").GetComponent<ParticleSystem>();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Undoes the subscription SetUp makes when a second building exists.
        EventManager.OnMoneyChange -= UpdateSwitchButton;
    }

    /// <summary>
    /// Does nothing for an unbuilt building (level 0) or while a craft is still pending.
    /// </summary>
    public void PrepareCrafting()
    {
        if (buildingObjects[currentBuildingIndex].Level > 0)
        {
            Dictionary<ItemType, int> missingItems = new Dictionary<ItemType, int>();
            if (isCrafting)
            {
                return;
            }

            // Each pass checks one batch against current stock and, if every input is present,
            // removes it at once, so the next pass sees less stock. Example: input {Flour:2},
            // stock 5, max 3: passes 1 and 2 succeed (stock 3, then 1), pass 3 finds 1 missing and
            // stops with itemsToCraft 2.
            for (int i = 0; i < CurrentBuilding().maxItemsToCraft; i++)
            {
                foreach (KeyValuePair<ItemType, int> itemInput in CurrentBuilding().itemsInput)
                {
                    int number = itemInput.Value - mapper.warehouseScript.GetItemNumberInWarehouse(new ItemObject(itemInput.Key));
                    if (number > 0)
                    {
                        if (missingItems.ContainsKey(itemInput.Key))
                        {
                            missingItems[itemInput.Key] += number;
                        }
                        else
                        {
                            missingItems.Add(itemInput.Key, number);
                        }
                    }
                }
                // missingItems only fills on a failing pass, because any shortfall breaks the loop
                // right after, so it lists what the next batch lacks.
                if (missingItems.Count == 0)
                {
                    itemsToCraft++;

                    foreach (KeyValuePair<ItemType, int> itemInput in CurrentBuilding().itemsInput)
                    {
                        mapper.warehouseScript.RemoveItems(new ItemObject(itemInput.Key), itemInput.Value);

                    }
                }
                else
                {
                    break;
                }
            }

            // With at least one batch reserved the craft starts; with none, nothing was removed
            // and the shortfall is shown instead.
            if (itemsToCraft != 0)
            {
                isCrafting = true;
                StartCoroutine("GetItemsFromWarehouse");
            }
            else
            {
                missingItemScript.DisplayItems(missingItems);
            }

        }

    }

    /// <summary>
    /// The collider stays off while the item flies to spawnIncomeTarget, so it takes no clicks or
    /// hits mid-flight. It is switched back on before the object returns to the pool, so a later
    /// reuse starts with it enabled.
    /// </summary>
    private void InstantiateItemIncomePrefab(ItemType itemType, Transform spawnTransform)
    {
        GameObject newGO = InstantiateItemPrefab(itemType, spawnTransform.position, spawnTransform);
        newGO.GetComponent<BoxCollider2D>().enabled = false;
        // Hides the second sprite of multi-sprite items during the flight.
        if (newGO.GetComponent<SortElement>().sprites.Length > 1)
        {
            newGO.GetComponent<SortElement>().sprites[1].enabled = false;
        }

        var tweenParams1 = new TweenParams().SetEase(Ease.InOutQuint);
        newGO.transform.DOMove(spawnIncomeTarget.position, 0.5f).SetAs<Tweener>(tweenParams1).OnComplete(() =>
        {
            newGO.GetComponent<BoxCollider2D>().enabled = true;
            ObjectPool.Instance.PushToPool(newGO, true, mapper.pool);
        });
    }


    /// <summary>
    /// Gets a live item from the collectable manager, reparents it, copies the prefab's scale and
    /// zeroes local z so it sits on the parent's plane.
    /// </summary>
    private GameObject InstantiateItemPrefab(ItemType itemType, Vector3 position, Transform parent)
    {

        GameObject defaultGO = mapper.GetPrefabByItemType(itemType);
        GameObject newElmmGO = collectableItemsManager.InitItem(itemType, position);

        newElmmGO.transform.SetParent(parent);
        newElmmGO.transform.localScale = defaultGO.transform.localScale;

        Vector3 localPos = newElmmGO.transform.localPosition;
        localPos.z = 0;
        newElmmGO.transform.localPosition = localPos;

        return newElmmGO;
    }

    public void Reset()
    {
        isCrafting = false;
        itemsToCraft = 0;
    }


    /// <summary>
    /// Unsubscribing before subscribing keeps UpdateSwitchButton registered once even if SetUp runs
    /// again. craftTime comes from the first definition here, while UpdateLevelUI reads it from
    /// whichever definition is current.
    /// </summary>
    public void SetUp(BuildingObject buildingObject, BuildingObject buildingObject2 = null)
    {
        buildingObjects[0] = buildingObject;
        if (buildingObject2 == null)
        {
            switchTransform.gameObject.SetActive(false);
        }
        else
        {
            buildingObjects[1] = buildingObject2;
            EventManager.OnMoneyChange -= UpdateSwitchButton;
            EventManager.OnMoneyChange += UpdateSwitchButton;
        }
        base.SetUp(buildingObject);
        craftTime = buildingObject.speed;
    }

    /// <summary>
    /// Spawns one flying icon per input unit, 0.1 s apart. Two batches of {Flour:2, Egg:1} give six
    /// icons over about 0.6 s, then a 0.5 s pause comes before StartCrafting.
    /// </summary>
    IEnumerator GetItemsFromWarehouse()
    {
        for (int j = 0; j < itemsToCraft; j++)
        {
            foreach (KeyValuePair<ItemType, int> keyValue in CurrentBuilding().itemsInput)
            {
                for (int i = 0; i < keyValue.Value; i++)
                {
                    InstantiateItemIncomePrefab(keyValue.Key, spawnIncome);
                    yield return new WaitForSeconds(0.1f);
                }
            }
        }
        yield return new WaitForSeconds(.5f);
        StartCoroutine("StartCrafting");
        yield return null;
    }

    IEnumerator StartCrafting()
    {
        // Upgrades stay blocked for the whole countdown.
        blockUpgrade = true;
        Tutorial.Instance.ActionDone(ActionType.STRATCRAFTDOUGH);
        image.transform.GetChild(0).GetComponent<BuildingPrefabScript>().StartCraftAnimation(craftTime, itemsToCraft);
        timeSpent = 0;

        bool ringing = false;
        bool ringing2 = false;

        float timeToCraft = craftTime;


        lastFrameTime = Time.time;
        progressBarCraft.Show();
        // Elapsed time comes from Time.time between wakes rather than assuming 0.1 s, so a long
        // frame still counts fully.
        while (timeSpent < timeToCraft)
        {
            yield return new WaitForSeconds(0.1f);
            float wastedTime = Time.time - lastFrameTime;
            lastFrameTime = Time.time;
            timeSpent += wastedTime;

            // Each bell plays once: with craftTime 5 the first rings once about 3 s have passed
            // (under 2 s left), and the second after about 4 s.
            if (timeToCraft - timeSpent < 2 && !ringing)
            {
                ringing = true;

                SoundManager.Play(soundClockRinging, Vector3.zero);
            }
            if (timeToCraft - timeSpent < 1 && !ringing2)
            {
                ringing2 = true;

                SoundManager.Play(soundClockRinging, Vector3.zero);
            }

            UpdateTimeUI(timeSpent);

        }
        progressBarCraft.Hide();

        image.transform.GetChild(0).GetComponent<BuildingPrefabScript>().StopCraftAnimation();

        endProdParticleSys.Play();
        // Empties the clock fill; isCrafting stays true, so the products wait for PopItems.
        UpdateTimeUI(0);
        blockUpgrade = false;

        yield return null;
    }

    /// <summary>
    /// Product i appears at spawnOutcome[i]'s local position, mapped into world space through this
    /// building's transform; Reset then reopens crafting.
    /// </summary>
    public void PopItems()
    {
        for (int i = 0; i < itemsToCraft; i++)
        {
            this.collectableItemsManager.InitItem(CurrentBuilding().producedItemType, transform.TransformPoint(spawnOutcome[i].localPosition));
        }
        Reset();
    }
    /// <summary>
    /// Affordability is handled by UpdateSwitchButton, which disables the button when the other
    /// building's switchCost exceeds gold; this method charges that cost and flips the index.
    /// </summary>
    public void SwitchBuilding()
    {
        if (isCrafting)
        {
            return;
        }

        BuildingObject buildingToBuy = buildingObjects[currentBuildingIndex == 0 ? 1 : 0];
        mapper.gameManager.DecreaseGold(buildingToBuy.switchCost);

        currentBuildingIndex = (currentBuildingIndex == 0) ? 1 : 0;
        // upgradbleObject is the definition the base upgrade logic works on, so it has to follow
        // the switch before the UI refresh.
        upgradbleObject = buildingObjects[currentBuildingIndex];
        UpdateLevelUI();
        UpdatePanelUI(mapper.gameManager.Gold);
        UpdateSwitchButton(mapper.gameManager.Gold);
    }

    /// <summary>
    /// Shows the alternative building's product icon and price. For example, gold 90 against cost
    /// 100 greys out and disables the button, while 100 or more enables it.
    /// </summary>
    void UpdateSwitchButton(int gold)
    {
        BuildingObject buildingToBuy = buildingObjects[currentBuildingIndex == 0 ? 1 : 0];
        switchImage.sprite = mapper.GetPrefabByItemType(buildingToBuy.producedItemType).transform.FindChild("Image").GetComponent<SpriteRenderer>().sprite;
        switchPrice.text = buildingToBuy.switchCost.ToString();
        if (gold < buildingToBuy.switchCost)
        {
            switchTransform.GetComponent<Image>().color = Color.gray;
            switchTransform.GetComponent<Button>().enabled = false;
        }
        else
        {
            switchTransform.GetComponent<Image>().color = Color.white;
            switchTransform.GetComponent<Button>().enabled = true;
        }
    }
    public BuildingObject CurrentBuilding()
    {
        return buildingObjects[currentBuildingIndex];
    }

    /// <summary>
    /// Fill is elapsed time over total: 2.5 s of a 5 s craft shows 0.5.
    /// </summary>
    public void UpdateTimeUI(float currentTime)
    {
        clock.fillAmount = currentTime / craftTime;
        progressBarCraft.Set(currentTime / craftTime);
    }

    protected override void UpdateLevelUI()
    {
        // BuildingNull is only hidden here, never shown again.
        if (buildingObjects[currentBuildingIndex].Level > 0) BuildingNull.SetActive(false);

        ManagImageAppear(buildingObjects[currentBuildingIndex].Level);
        buildingObjects[currentBuildingIndex].InitByLevel(buildingObjects[currentBuildingIndex].Level);
        // The price shown is for the next level.
        priceText.Number = buildingObjects[currentBuildingIndex].GetPriceByLevel(buildingObjects[currentBuildingIndex].Level + 1);


        if (buildingObjects[currentBuildingIndex].Level > 0)
        {
            levelText.Number = buildingObjects[currentBuildingIndex].Level;
            levelText.transform.parent.localScale = Vector3.one;
        }
        else
        {
            levelText.transform.parent.localScale = Vector3.zero;
        }

        if (Tutorial.Instance.TutoLevel == 4 && buildingObjects[currentBuildingIndex].Level > 0)
        {
            Tutorial.Instance.ActionDone(ActionType.UPGRADEDOUGH);
            Tutorial.Instance.ShowDesc(Description.DOUGHMACHINE, transform.position);


        }


        // Swaps the visual: the old pooled child goes back to the pool and the prefab for this
        // type and level is popped in its place, or the image is hidden if there is none.
        GameObject goTolnstantiate = GetPrefabByTypeAndLevel(CurrentBuilding().type, CurrentBuilding().Level);

        if (image.transform.childCount != 0)
        {
            ObjectPool.Instance.PushToPool(image.transform.GetChild(0).gameObject, true, mapper.pool);
        }

        if (goTolnstantiate == null)
        {
            image.gameObject.SetActive(false);
        }
        else
        {
            image.gameObject.SetActive(true);
            GameObject iconInstantiated = ObjectPool.Instance.PopFromPool(goTolnstantiate, false, true, image.transform);
            iconInstantiated.transform.localPosition = Vector3.zero;
            // The new visual needs a back reference to this script.
            iconInstantiated.GetComponent<BuildingPrefabScript>().buildingScript = GetComponent<BuildingScript>();
            if (isCrafting)
            {
                // Resumes the animation with the remaining time. craftTime still holds its value
                // from before this call, since it is refreshed from speed only at the end.
                image.transform.GetChild(0).GetComponent<BuildingPrefabScript>().StartCraftAnimation(craftTime - timeSpent, itemsToCraft);
            }
        }

        // At max level the upgrade panel is hidden.
        if (upgradbleObject.Level >= upgradbleObject.levelMax)
        {
            panel.gameObject.SetActive(false);
        }
        else
        {
            panel.gameObject.SetActive(true);
            UpdatePanelUI(mapper.gameManager.Gold);
        }

        craftTime = buildingObjects[currentBuildingIndex].speed;
    }

    private GameObject GetPrefabByTypeAndLevel(BuildingType buildingType, int level)
    {
        return mapper.GetPrefabByBuildingTypeAndLevel(buildingType, level);
    }

    /// <summary>
    /// At level 0 the image, clock and progress background are flattened to zero height. They get
    /// height 1 back only on the step from 0 to a built level, so later level changes leave their
    /// scale alone.
    /// </summary>
    void ManagImageAppear(int lvl)
    {
        if (lvl == 0)
        {
            Vector3 localScale = image.localScale;
            localScale.y = 0;
            image.localScale = localScale;

            localScale = clockParentGO.transform.localScale;
            localScale.y = 0;
            clockParentGO.transform.localScale = localScale;

            localScale = progressBg.localScale;
            localScale.y = 0;
            progressBg.localScale = localScale;
        }
        else if (previousLevel == 0)
        {
            Vector3 localScale = image.localScale;
            localScale.y = 1;
            image.localScale = localScale;

            localScale = clockParentGO.transform.localScale;
            localScale.y = 1;
            clockParentGO.transform.localScale = localScale;

            localScale = progressBg.localScale;
            localScale.y = 1;
            progressBg.localScale = localScale;
        }

        previousLevel = lvl;
    }
}
