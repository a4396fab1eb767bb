/*
 * Keeps the shop's outgoing cargo in a fixed array of slots, totals its price in ItemsValue, and
 * runs the timed plane trip that sells it. AddItems fills slots through IsThereSpaceInSlot and
 * AddInSlot, ReturnSlot empties one, and the ISlotsDatasource getters let the panel read each slot
 * by position. Commit snapshots the slot contents into boughtItems and starts PlaneInProgress,
 * which locks upgrades, drives the clock and progress bar, recalls the plane halfway and reports
 * ShopDone to the game manager. SetUp must run before slots are used, since it sizes the slot
 * array from the ShopObject.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopScript : UpgradableScript, ISlotsDatasource
{
    /// <summary>
    /// One slot holds an item type and a unit count; a default Slot, with null itemObject and 0
    /// units, is an empty slot.
    /// </summary>
    public struct Slot
    {
        [SerializeField]
        public ItemObject itemObject;
        [SerializeField]
        public int number;
    }

    private ShopObject shopObject;
    public Transform progressBg;
    public CraftProgressBar progressBarCraft;

    private int previousLevel;
    public TextMeshProUGUI warehouseGoldText;
    private int _itemsValue = 0;
    /// <summary>
    /// Setting it rewrites the warehouse gold label and raises the items-value event each time, so
    /// AddInSlot fires both once per unit added.
    /// </summary>
    public int ItemsValue
    {
        get { return _itemsValue; }
        set
        {
            _itemsValue = value;
            warehouseGoldText.text = _itemsValue.ToString();
            EventManager.TrigOnShopItemsValueChange(value);
        }
    }
    public GameObject clockParentGO;
    Image clock;
    public Slot[] slots;
    public planeShop plane;

    public SFX soundGo;
    public SFX soundCome;
    public SFX soundClockRinging;
    public SFX clearSlot;
    /// <summary>
    /// Per-type counts taken from the slots when Commit sends the plane; each commit replaces the
    /// dictionary rather than merging into it.
    /// </summary>
    public Dictionary<ItemType, int> boughtItems = new Dictionary<ItemType, int>();


    ParticleSystem endProdParticleSys;

    /// <summary>
    /// clockParentGO needs children named ClockTimeMask and Hit_04. The cast reads upgradbleObject
    /// as it stands at Awake, and SetUp assigns shopObject again.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        shopObject = (ShopObject)upgradbleObject;
        clock = clockParentGO.transform.FindChild("ClockTimeMask").GetComponent<Image>();
        endProdParticleSys = clockParentGO.transform.FindChild("Hit_04").GetComponent<ParticleSystem>();
        StartCoroutine(AutoTuto());
    }

    /// <summary>
    /// InitByLevel runs first so slotsNumber, speed and the other level stats are current before
    /// the price, plane and gold panel read them. The price shown is for the next level, e.g. at
    /// Level 2 it is GetPriceByLevel(3).
    /// </summary>
    protected override void UpdateLevelUI()
    {
        shopObject.InitByLevel(shopObject.Level);
        priceText.Number = shopObject.GetPriceByLevel(shopObject.Level + 1);


        // At level 0 the level badge is hidden by scaling its parent to zero rather than
        // deactivating it.
        if (shopObject.Level > 0)
        {
            levelText.Number = shopObject.Level;
            levelText.transform.parent.localScale = Vector3.one;
        }
        else
        {
            levelText.transform.parent.localScale = Vector3.zero;
        }

        // At the maximum level the upgrade panel is hidden; otherwise its price colour is
        // refreshed against current gold.
        if (upgradbleObject.Level >= upgradbleObject.levelMax)
        {
            panel.gameObject.SetActive(false);
        }
        else
        {
            panel.gameObject.SetActive(true);
            UpdatePanelUI(mapper.gameManager.Gold);
        }

        plane.SelectLevel(upgradbleObject.Level);
        mapper.goldPanelScript.shopperSpeed = shopObject.speed;

        ManagImageAppear(upgradbleObject.Level);
    }
    public void planeFinished()
    {
    }
    /// <summary>
    /// Returns the first slot that already holds this item's type and can take one more unit, or -1
    /// if there is none.
    /// </summary>
    private int FindItemInSlots(ItemObject item)
    {
        for (int i = 0; i < shopObject.slotsNumber; i++)
        {
            if (slots[i].itemObject != null
                && slots[i].itemObject.type == item.type
                && IsThereSpaceInSlot(i))
            {

                    return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// Checks room for the next unit, not the current count: with spaceTransport 2 and
    /// maxSlotCapacity 8, a slot at 3 units passes (4 × 2 = 8) and a slot at 4 fails (5 × 2 = 10),
    /// so it holds at most 4.
    /// </summary>
    private bool IsThereSpaceInSlot(int position)
    {
        int nextNumber = slots[position].number + 1;
        return ((nextNumber * slots[position].itemObject.spaceTransport) <= shopObject.maxSlotCapacity);
    }
    /// <summary>
    /// Replaces the array with slotsNumber empty slots; ItemsValue is not touched here, so Reset
    /// zeroes it separately.
    /// </summary>
    private void ResetSlots()
    {
        slots = new Slot[shopObject.slotsNumber];
    }
    /// <summary>
    /// Takes price × number off ItemsValue, resets the slot to empty and refreshes that slot in the
    /// shop panel; an empty slot returns before any sound plays.
    /// </summary>
    public void ReturnSlot(int position)
    {
        Slot slot = slots[position];
        if (slot.itemObject == null)
            return;
        SoundManager.Play(clearSlot, Vector3.zero);
        ItemsValue -= slot.itemObject.price * slot.number;
        slots[position] = new Slot();
        mapper.panelShopScript.UpdateSlotUI(position);
    }


    /// <summary>
    /// Returns how many of the requested units fit; the caller keeps the rest. Matching slots are
    /// topped up first, then empty ones are claimed. Example with two slots of capacity 8, item
    /// space 2, slot 0 holding 3 of this type and 5 requested: the first pass adds 1 to slot 0, the
    /// second claims slot 1 and adds 4, returning 5.
    /// </summary>
    public int AddItems(ItemObject item, int number)
    {
        // An item larger than a whole slot only logs an error; the method goes on, and no unit of
        // it can be added.
        if (item.spaceTransport> shopObject.maxSlotCapacity)
        {
            Debug.LogError("Space > maxSlotCapacity");
        }
        int addedObj = 0;

        for (int i = 0; i < shopObject.slotsNumber; i++)
        {
            if ((slots[i].itemObject != null)
                   && (slots[i].itemObject.type == item.type)
                   && IsThereSpaceInSlot(i))
            {

                AddInSlot(i, ref addedObj, number, ref item);
            }
        }

        // This pass stops as soon as the request is met; empty slots are tagged with this item
        // before filling, and matching slots are tried again.
        for (int i = 0; i < shopObject.slotsNumber && addedObj < number; i++)
        {
            if (slots[i].itemObject == null)
            {
                slots[i].itemObject = item;
                AddInSlot(i, ref addedObj, number, ref item);

            }
            else if (slots[i].itemObject.type == item.type)
            {
                AddInSlot(i, ref addedObj, number, ref item);
            }
        }
        return addedObj;
    }
    /// <summary>
    /// Adds one unit per pass while the slot has room and the request is unmet, raising ItemsValue
    /// by the item's price for each unit.
    /// </summary>
    private void AddInSlot(int position, ref int addedObj, int number, ref ItemObject item)
    {
        while (IsThereSpaceInSlot(position) && (addedObj < number))
        {
            // Ajout 
            slots[position].number++;
            addedObj++;

            // Value: 
            ItemsValue += item.price;
        }
    }

    /// <summary>
    /// Zeroes the value first, then recreates empty slots at the current slotsNumber.
    /// </summary>
    public void Reset()
    {
        ItemsValue = 0;
        ResetSlots();
    }

    /// <summary>
    /// shopObject is set before the base SetUp because that call runs UpdateLevelUI, which reads
    /// shopObject; the slots are created after, using the slotsNumber that InitByLevel set.
    /// </summary>
    public void SetUp(ShopObject shopObject)
    {
        this.shopObject = shopObject;

        SetUp((UpgradableObject)shopObject);
        slots = new Slot[shopObject.slotsNumber];
    }

    protected override Sprite GetSpriteByLevel(int level)
    {
        return mapper.GetSpriteByShopLevel(level);
    }

    /// <summary>
    /// Sums units per item type across all slots, e.g. two slots of one type holding 4 and 2 give a
    /// single entry of 6.
    /// </summary>
    public Dictionary<ItemType, int> GetSlotsItems()
    {
        Dictionary<ItemType, int> d = new Dictionary<ItemType, int>();
        foreach (Slot s in slots)
        {
            if (s.itemObject != null)
            {
                if (d.ContainsKey((ItemType)s.itemObject.type))
                    d[(ItemType)s.itemObject.type] += s.number;
                else
                    d.Add((ItemType)s.itemObject.type, s.number);
            }
        }
        return d;
    }

    /// <summary>
    /// base.LevelUp may only arm the confirmation step, but the cast and resize run either way.
    /// Array.Resize keeps slots by index, appending empty slots when the count grows and dropping
    /// trailing ones when it shrinks.
    /// </summary>
    public override void LevelUp(bool confirmed = false)
    {
        base.LevelUp(confirmed);
        shopObject = (ShopObject)upgradbleObject;
        // A level change can change slotsNumber, so slots are resized. Any goods in them are kept,
        // and so is ItemsValue.
        System.Array.Resize(ref slots, shopObject.slotsNumber);
    }
    /// <summary>
    /// Fills the clock with elapsed over trip time, e.g. 5 of 20 seconds gives 0.25.
    /// </summary>
    public void UpdateTimeUI(float currentTime)
    {
        clock.fillAmount = currentTime / shopObject.speed;
    }

    /// <summary>
    /// The coroutine is started by name; boughtItems is taken right after, while the slots still
    /// hold the goods.
    /// </summary>
    public void Commit()
    {
        StartCoroutine("PlaneInProgress");
        boughtItems = GetSlotsItems();
    }
    /// <summary>
    /// Upgrades stay locked and the plane's collider disabled from departure until the loop ends.
    /// </summary>
    IEnumerator PlaneInProgress()
    {
        blockUpgrade = true;
        // The plane's Send and Recall get the shop level, while the trip length in seconds comes
        // from shopObject.speed.
        int speed = shopObject.Level;

        SoundManager.Play(soundGo, Vector3.zero);
        bool soundComePlayed = false;
        plane.GetComponent<BoxCollider2D>().enabled = false;
        plane.Send(speed);
        bool isBack = false;


        
        bool ringing = false;
        bool ringing2 = false;

        float timeSpent = 0;
        float timeTravel = shopObject.speed;
        float lastFrameTime = Time.time;
        progressBarCraft.Show();
        // Elapsed time is summed from Time.time deltas at roughly 0.1 s steps, so it follows
        // scaled game time and a longer wait still counts in full.
        while (timeSpent < timeTravel)
        {
            yield return new WaitForSeconds(0.1f);
            timeSpent += (Time.time - lastFrameTime);
            lastFrameTime = Time.time;
            clock.fillAmount = timeSpent / timeTravel;
            progressBarCraft.Set(timeSpent / timeTravel);


            // For a 20 s trip the clock rings once past 18 s and again past 19 s, the plane is
            // recalled past 10 s and the arrival sound plays past 15 s; each flag makes its action
            // fire once.
            if (!ringing && ((timeTravel - timeSpent) < 2))
            {
                ringing = true;
                SoundManager.Play(soundClockRinging, Vector3.zero);
            }
            if (!ringing2 && ((timeTravel - timeSpent) < 1))
            {
                ringing2 = true;
                SoundManager.Play(soundClockRinging, Vector3.zero);
            }
            
          

            // timeTravel < 2 × timeSpent holds once more than half the trip has passed.
            if (!isBack && timeTravel< (timeSpent*2))
            {
                isBack = true;
                plane.Recall(speed);
            }

            if (!soundComePlayed && (shopObject.speed - timeSpent) < 5)
            {
                soundComePlayed = true;
                SoundManager.Play(soundCome, Vector3.zero);
            }

        }

        // On arrival the collider, progress bar and clock are reset, the end particles play and
        // the game manager is told before upgrades unlock.
        plane.GetComponent<BoxCollider2D>().enabled = true;
        progressBarCraft.Hide();
        endProdParticleSys.Play();
        clock.fillAmount = 0;
        mapper.gameManager.ShopDone();
        blockUpgrade = false;
    }

    /// <summary>
    /// Level 0 flattens the building image, clock and progress background to zero height; they
    /// return to full height only on the step away from level 0. previousLevel starts at 0, so the
    /// first call above level 0 also restores them.
    /// </summary>
    void ManagImageAppear(int lvl)
    {
        if (lvl == 0)
        {
            Vector3 v = image.localScale;
            v.y = 0;
            image.localScale = v;

            v = clockParentGO.transform.localScale;
            v.y = 0;
            clockParentGO.transform.localScale = v;

            v = progressBg.localScale;
            v.y = 0;
            progressBg.localScale = v;
        }
        else if (previousLevel == 0)
        {
            Vector3 v = image.localScale;
            v.y = 1;
            image.localScale = v;

            v = clockParentGO.transform.localScale;
            v.y = 1;
            clockParentGO.transform.localScale = v;

            v = progressBg.localScale;
            v.y = 1;
            progressBg.localScale = v;
        }

        previousLevel = lvl;
    }

    /// <summary>
    /// Waits one frame, then only at tutorial level 5 loops without end, adding Time.timeScale per
    /// one-second wait; the plane hint is shown on each pass while that count is between 10 and 15.
    /// </summary>
    IEnumerator AutoTuto()
    {
        yield return null;
        if (Tutorial.Instance.TutoLevel == 5)
        {
            float timer = 0;
            while (true)
            {
                yield return new WaitForSeconds(1);
                timer += 1 * Time.timeScale;
                if (timer > 10 && timer < 15)
                {
                    Tutorial.Instance.ShowDesc(Description.PLANE, transform.position, 0);
                }
            }
        }
    }

    /// <summary>
    /// Used share of the slot is number × spaceTransport over maxSlotCapacity; an empty slot gives
    /// 0.
    /// </summary>
    public float FillPercentage(int position)
    {
        Slot s = slots[position];
        if (s.itemObject == null)
            return 0;
        return s.number * s.itemObject.spaceTransport / shopObject.maxSlotCapacity;
    }

    /// <summary>
    /// This getter and the next return null and 0 for an empty slot.
    /// </summary>
    public ItemObject GetItemByPosition(int position)
    {
        Slot s = slots[position];
        if (s.itemObject == null)
            return null;
        return s.itemObject;
    }

    public int GetItemQuantityByPosition(int position)
    {
        Slot s = slots[position];
        if (s.itemObject == null)
            return 0;
        return s.number;
    }
}
