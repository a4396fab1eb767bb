/*
 * Holds the goods loaded onto the boat in a fixed array of slots, sums their value in ItemsValue,
 * and runs the timed boat trip that turns that value into gold. AddItems and AddInSlot fill slots,
 * adding each unit's value cast to int, and ReturnSlot sends a slot's goods back to the warehouse
 * panel and subtracts the same amount. Commit removes the loaded goods from their source managers
 * and starts BoatInProgress, which locks upgrades, shows the gold in transit, recalls the boat
 * halfway and reports TransportDone. UpdateGold credits ItemsValue to gold and empties the slots;
 * SetUp must run first to size them.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TransporterScript : UpgradableScript, ISlotsDatasource
{
    /// <summary>
    /// A default Slot, with null itemObject and 0 units, is an empty slot.
    /// </summary>
    public struct Slot
    {
        [SerializeField]
        public ItemObject itemObject;
        [SerializeField]
        public int number;
    }

    private TransporterObject transporterObject;
    public Transform progressBg;
    public CraftProgressBar progressBarCraft;
    
    private int previousLevel;
    public TextMeshProUGUI warehouseGoldText;
    public boatTransport boat;
    private DOTweenAnimation MoveB;
    private DOTweenAnimation MoveA;
    private int _itemsValue = 0;
    /// <summary>
    /// Unlike the shop's, this setter only rewrites the label and raises no event.
    /// </summary>
    public int ItemsValue
    {
        get { return _itemsValue; }
        set
        {
            _itemsValue = value;
            warehouseGoldText.text = _itemsValue.ToString();
        }
    }
    public GameObject clockParentGO;
    Image clock;
    public GoldInProgress goldInProgress;
    public Slot[] slots;

    public SFX soundClockRinging;
    public SFX clickNormal;
    public SFX clickClose;
    public SFX removeFromSlotSound;



    ParticleSystem endProdParticleSys;

    /// <summary>
    /// clockParentGO needs children ClockTimeMask and Hit_04; the cast reads upgradbleObject as it
    /// stands now, and SetUp assigns transporterObject again.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        transporterObject = (TransporterObject)upgradbleObject;
        clock = clockParentGO.transform.FindChild("ClockTimeMask").GetComponent<Image>();
        endProdParticleSys = clockParentGO.transform.FindChild("Hit_04").GetComponent<ParticleSystem>();
    }

    /// <summary>
    /// InitByLevel runs first so slotsNumber, speed and maxSlotCapacity match the level before the
    /// price, boat and gold panel read them; the price shown is the next level's.
    /// </summary>
    protected override void UpdateLevelUI()
    {
        transporterObject.InitByLevel(transporterObject.Level);
        priceText.Number = transporterObject.GetPriceByLevel(transporterObject.Level + 1);


        if (transporterObject.Level > 0)
        {
            levelText.Number = transporterObject.Level;
            levelText.transform.parent.localScale = Vector3.one;
        }
        else
        {
            levelText.transform.parent.localScale = Vector3.zero;
        }

        if (upgradbleObject.Level >= upgradbleObject.levelMax)
        {
            panel.gameObject.SetActive(false);
        }
        else
        {
            panel.gameObject.SetActive(true);
            UpdatePanelUI(mapper.gameManager.Gold);
        }

        // The boat model and the gold panel's transport speed both follow the current level.
        boat.SelectLevel(upgradbleObject.Level);
        mapper.goldPanelScript.TransportSpeed = transporterObject.speed;

        ManagImageAppear(upgradbleObject.Level);
    }
    public void BoatFinished()
    {
    }
    /// <summary>
    /// Calls Reset, which zeroes ItemsValue and recreates empty slots.
    /// </summary>
    void onEnable()
    {
        Reset();
    }
    /// <summary>
    /// First slot holding this type with room for one more unit, or -1.
    /// </summary>
    private int FindItemInSlots(ItemObject item)
    {
        for (int i = 0; i < transporterObject.slotsNumber; i++)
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
    /// Counts the next unit: with spaceTransport 3 and maxSlotCapacity 10, a slot at 2 units passes
    /// (3 × 3 = 9) and at 3 fails (4 × 3 = 12), so it holds at most 3.
    /// </summary>
    private bool IsThereSpaceInSlot(int position)
        {
             int nextNumber = slots[position].number + 1;
             return ((nextNumber * slots[position].itemObject.spaceTransport) <= transporterObject.maxSlotCapacity);
        }
        private void ResetSlots()
        {
            slots = new Slot[transporterObject.slotsNumber];
          
        }
        /// <summary>
        /// Puts the goods back through the warehouse panel and subtracts (int)value × number,
        /// matching the per-unit cast in AddInSlot: a value of 2.7 adds 2 per unit, so 3 units add
        /// 6 and returning them takes off 6. An empty slot does nothing.
        /// </summary>
        public void ReturnSlot(int position)
    {
        Slot slot = slots[position];
        if (slot.itemObject == null)
            return;

        SoundManager.Play(removeFromSlotSound, Vector3.zero);

        mapper.panelWarehouseScript.Add(slot.itemObject, slot.number);
        ItemsValue -= ((int)slot.itemObject.value) * slot.number;
        slots[position] = new Slot();
        mapper.panelWarehouseScript.UpdateSlotUI(position);

    }


        /// <summary>
        /// Returns how many of the requested units fit; the caller keeps the rest. Slots already
        /// holding this type are topped up before empty slots are claimed.
        /// </summary>
        public int AddItems(ItemObject item, int number)
        {
        // Oversized items only log an error; no unit of them can be added.
        if (item.spaceTransport> transporterObject.maxSlotCapacity)
        {
            Debug.LogError("Space > maxSlotCapacity");
        }
        int addedObj = 0;
      
        for (int i = 0; i < transporterObject.slotsNumber; i++)
        {
            if ((slots[i].itemObject != null)
                   && (slots[i].itemObject.type == item.type)
                   && IsThereSpaceInSlot(i))
            {

                 AddInSlot(i, ref addedObj, number, ref item);
            }
        }
    
         // Stops once the request is met; an empty slot is tagged with this item before it is
         // filled.
         for (int i = 0; i < transporterObject.slotsNumber && addedObj < number; i++)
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
    /// Adds one unit per pass while room remains and the request is unmet, each raising ItemsValue
    /// by the item's value cast to int.
    /// </summary>
    private void AddInSlot(int position, ref int addedObj, int number, ref ItemObject item)
    {
        while (IsThereSpaceInSlot(position) && (addedObj < number))
        {
            // Ajout 
            slots[position].number++;
            addedObj++;

            // Value: 
            ItemsValue += (int)item.value;
        }
    }

    /// <summary>
    /// Zeroes the value, then recreates empty slots at slotsNumber.
    /// </summary>
    public void Reset()
    {
        ItemsValue = 0;
        ResetSlots();
    }

    /// <summary>
    /// Credits the loaded value to gold, then empties the slots so that value is counted once.
    /// </summary>
    public void UpdateGold()
    {
        mapper.gameManager.Gold += ItemsValue;
        Reset();
    }

    
    /// <summary>
    /// Removes each slot's goods from its source by runtime type, then sends the boat. The slots
    /// and ItemsValue are left as they are, so the trip can show the value in transit. The boat
    /// hint is shown only at tutorial level 2.
    /// </summary>
    public void Commit()
    {

        // Empty slots are skipped, so goods in later slots are still removed from their source.
        foreach (Slot s in slots)
            {
                if (s.itemObject == null)
                    continue;

                // GetType() == typeof matches the exact type only, so a subclass of DogObject or
                // AnimalObject falls through to the warehouse branch.
                if (s.itemObject.GetType() == typeof(DogObject))
                {
                    mapper.dogsManager.RemoveDogsGameObjects((DogObject)s.itemObject, s.number);
                }
                    
                else if (s.itemObject.GetType() == typeof(AnimalObject))
                {
                    mapper.animalsManager.RemoveAnimalsGameObjects((AnimalObject)s.itemObject, s.number);
                }
                    
                else
                {
                    mapper.warehouseScript.RemoveItems(s.itemObject, s.number);
                }
            }


        StartCoroutine("BoatInProgress");
        if (Tutorial.Instance.TutoLevel == 2)
        {
           
            Tutorial.Instance.ShowDesc(Description.BOAT, transform.position, 1);
        }
    
    }

    /// <summary>
    /// transporterObject is set before the base SetUp, whose UpdateLevelUI reads it; the slots are
    /// then sized from the level's slotsNumber.
    /// </summary>
    public void SetUp(TransporterObject transporterObject)
    {
        this.transporterObject = transporterObject;

        SetUp((UpgradableObject)transporterObject);
        slots = new Slot[transporterObject.slotsNumber];
    }

    protected override Sprite GetSpriteByLevel(int level)
    {
        return mapper.GetSpriteByTransporterLevel(level);
    }

    /// <summary>
    /// Resize keeps existing slots by index and appends empty ones when slotsNumber grows; it runs
    /// even when base.LevelUp only arms confirmation.
    /// </summary>
    public override void LevelUp(bool confirmed = false)
    {
        base.LevelUp(confirmed);
        transporterObject = (TransporterObject)upgradbleObject;
        System.Array.Resize(ref slots, transporterObject.slotsNumber);
    }

    /// <summary>
    /// Fill is elapsed over trip time, e.g. 6 of 24 seconds gives 0.25.
    /// </summary>
    public void UpdateTimeUI(float currentTime)
    {
        clock.fillAmount = currentTime / transporterObject.speed;
    }

    /// <summary>
    /// For each slot whose item type has a Have mission, reports a negative count, e.g. 4 units
    /// give ActionDone(Have, type, -4); two slots of one type are reported separately. A null
    /// mission list returns at once.
    /// </summary>
    public void UpdateMissions()
    {
        List<int> haveMissions = mapper.missionManager.GetHaveMissionsType();
        if (haveMissions == null)
            return;
        foreach (Slot s in slots)
        {
            if (s.itemObject != null && haveMissions.Contains(s.itemObject.type))
            {
                mapper.missionManager.ActionDone(MissionAction.Have, s.itemObject.type, (-1) * s.number);
            }
        }
    }


    /// <summary>
    /// Uses the same timing as the shop plane: scaled-time deltas at about 0.1 s steps, a ring when
    /// under 2 s and under 1 s remain, and a recall once more than half has passed, e.g. after 12 s
    /// of 24. The boat gets the level, while the trip length is transporterObject.speed.
    /// </summary>
    IEnumerator BoatInProgress()
    {
        blockUpgrade = true;
        float lastFrameTime = Time.time;
        int speed = transporterObject.Level;

        boat.Send(speed);
        bool isBack = false;

        bool ringing = false;
        bool ringing2 = false;

        float timeSpent = 0;
        float timeTravel = transporterObject.speed;
        // ItemsValue is passed as it stands at departure.
        goldInProgress.Show(transporterObject.Level,ItemsValue);
        progressBarCraft.Show();
        while (timeSpent < timeTravel)
        {
            yield return new WaitForSeconds(0.1f);
            timeSpent += (Time.time - lastFrameTime);
            lastFrameTime = Time.time;
            clock.fillAmount = timeSpent / timeTravel;
            progressBarCraft.Set(timeSpent / timeTravel);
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
            if (!isBack && timeTravel< (timeSpent*2))
            {
                isBack = true;
                boat.Recall(speed);
            }

        }
        // On arrival the progress and gold displays close, the particles play, the clock resets
        // and the game manager is told; upgrades unlock last.
        progressBarCraft.Hide();

        goldInProgress.Hide();
        endProdParticleSys.Play();
        clock.fillAmount = 0;
        mapper.gameManager.TransportDone();

        blockUpgrade = false;
    }

    /// <summary>
    /// Level 0 flattens image, clock and progress background to zero height; they return to full
    /// height only when leaving level 0, and previousLevel starting at 0 makes the first call above
    /// 0 restore them too.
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
    /// Used share of the slot is number × spaceTransport over maxSlotCapacity, or 0 when empty.
    /// </summary>
    public float FillPercentage(int position)
    {
        Slot s = slots[position];
        if (s.itemObject == null)
            return 0;
        return s.number* s.itemObject.spaceTransport/ transporterObject.maxSlotCapacity;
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
