/*
 * Tracks stored goods as counts per item in the WarehouseObject and shows them as fixed-capacity
 * boxes in a UI grid with a fill bar. AddItems and RemoveItems change the counts, then rebuild
 * everything through UpdateGridElements, which first recomputes the boxes in UpdateBoxes, so boxes
 * are always derived from the counts. IsThereSpaceInWarehouse checks free box space before goods
 * arrive and can pop a warning cloud. SetUp binds the data object and, through the base, runs
 * UpdateLevelUI.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class WarehouseScript : UpgradableScript
{
    private WarehouseObject warehouseObject;
    public GridLayoutGroup gridItems;
    public Image barAmount;
    public Animator progressBarAnim;
    public GameObject gridElement;
    public GridLayoutGroup grid;
    public Animator warehouseAnim;
    public Transform cloud;
    public Transform cloud2;
    public Image warehouseLvlCloud;
    public Image ItemInCloud;
    public Image warehouseLvlCloud2;
    public Image ItemInCloud2;
    public Sprite[] wareHouseLevelsImage = new Sprite[5];

    /// <summary>
    /// Adds one unit; at tutorial level 1 it also shows the warehouse hint.
    /// </summary>
    public void AddItem(ItemObject item)
    {
        AddItems(item, 1);
        if (Tutorial.Instance.TutoLevel == 1)
            Tutorial.Instance.ShowDesc(Description.WAREHOUSE, transform.position, 0);
    }

    /// <summary>
    /// Adds to the stored count, creating the entry on first arrival, then rebuilds boxes and grid.
    /// </summary>
    public void AddItems(ItemObject item, int number)
    {
 
        // Counts are keyed by item type: ItemObject equality compares type, so any instance of one
        // type finds the same entry.
        if (warehouseObject.warehouseItems.ContainsKey(item))
        {
            warehouseObject.warehouseItems[item]+= number;
        }
        else
        {
            warehouseObject.warehouseItems.Add(item, number);
        }

        UpdateGridElements();
    }
  
    public void RemoveItem(ItemObject item)
    {
        RemoveItems(item, 1);
    }

    /// <summary>
    /// Removing the full count or more deletes the entry, so stored counts stay above zero: with 5
    /// stored, removing 3 leaves 2, and removing 5 or 7 drops the item. An unknown item only logs
    /// an error, and the grid is rebuilt either way.
    /// </summary>
    public void RemoveItems(ItemObject item, int number)
    {
        if (warehouseObject.warehouseItems.ContainsKey(item))
        {
            if (warehouseObject.warehouseItems[item] > number)
            {
                warehouseObject.warehouseItems[item] -= number;
            }
            else
            {
                warehouseObject.warehouseItems.Remove(item);
            }
            
        }
        else
        {
            Debug.LogError("No item in warehouse");
        }

        UpdateGridElements();
    }

    /// <summary>
    /// First checks unused boxes: with maxBoxesNumber 10, 8 boxes in use and maxBoxesCapacity 5, 10
    /// units are free. If the item does not fit there, each box of the same item adds its own
    /// leftover, e.g. a box holding 3 makes 10 + 2 = 12. Only when every check fails, and showCloud
    /// is set, does it play the error sound and pop a cloud at posItem.
    /// </summary>
    public bool IsThereSpaceInWarehouse(ItemObject itemObject, Vector3 posItem, Sprite itemImage, bool showCloud = false)
    {
        float totalEmptySpace = (warehouseObject.maxBoxesNumber - warehouseObject.boxes.Count) * warehouseObject.maxBoxesCapacity;
        if (itemObject.spaceWarehouse <= totalEmptySpace)
            return true;
        
        foreach (WarehouseBoxUI b in warehouseObject.boxes)
        {
            if (b.itemObject.Equals(itemObject) && b.capacity <= warehouseObject.maxBoxesCapacity)
            {
                float remainingSpaceInBox = totalEmptySpace + warehouseObject.maxBoxesCapacity - b.capacity;
                if (itemObject.spaceWarehouse <= remainingSpaceInBox)
                    return true;
            }
        }
        if (showCloud)
        {

            SoundManager.Play(errorSound, Vector3.zero);

            // Items right of x = 0 use the first cloud, all others the second.
            if (posItem.x > 0)
            {
                cloud.position = posItem;
                ItemInCloud.sprite = itemImage;
                cloud.GetComponent<Animator>().Play("popup");
            }
            else
            {
                cloud2.position = posItem;
                ItemInCloud2.sprite = itemImage;
                cloud2.GetComponent<Animator>().Play("popup");
            }
        }

        return false;
    }

    public int GetItemNumberInWarehouse(ItemObject item)
    {
        if (warehouseObject.warehouseItems.ContainsKey(item))
        {
            return warehouseObject.warehouseItems[item];
        }
        return 0;
    }

    /// <summary>
    /// Returns the stored dictionary itself, so changes made through it do not trigger a grid
    /// rebuild.
    /// </summary>
    public Dictionary<ItemObject, int> GetWarehouseItems()
    {
        return warehouseObject.warehouseItems;
    }

    /// <summary>
    /// Fill is used boxes over the maximum, cast to float to avoid integer division: 8 of 10 boxes
    /// give 0.8 and set the animator's ammount to 0.1.
    /// </summary>
    public void UpdateBarAmountUI()
    {
        barAmount.fillAmount = (float) warehouseObject.boxes.Count / warehouseObject.maxBoxesNumber;
        progressBarAnim.SetFloat("ammount", 0.9f - barAmount.fillAmount);
    }

    /// <summary>
    /// Rebuilds from scratch: boxes are recomputed, each grid child is pushed back to the pool, and
    /// one element is popped per box.
    /// </summary>
    private void UpdateGridElements()
    {
        UpdateBoxes();

        // Clear old elements
        int childCount = grid.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            ObjectPool.Instance.PushToPool(grid.transform.GetChild(0).gameObject, true, mapper.pool);
        }

        foreach (WarehouseBoxUI r in warehouseObject.boxes)
        {
            GameObject package = ObjectPool.Instance.PopFromPool(gridElement, false, true, grid.transform);
            package.transform.localScale = gridElement.transform.localScale;
            Sprite itemSprite ;
            // Types from 200 up are looked up as birds and lower ones as items; both prefabs need
            // a warehouseImg child with a SpriteRenderer.
            if(r.itemObject.type >= 200)
            {
                itemSprite = mapper.GetPrefabByBirdType((BirdType)r.itemObject.type).transform.FindChild("warehouseImg").GetComponent<SpriteRenderer>().sprite;
            }
            else
            {
                itemSprite = mapper.GetPrefabByItemType((ItemType)r.itemObject.type).transform.FindChild("warehouseImg").GetComponent<SpriteRenderer>().sprite;
            }
       
            package.GetComponent<WarehouseGridElementScript>().SetUp(r.itemObject.warehouseColor, itemSprite);
        }

        UpdateBarAmountUI();
    }

    /// <summary>
    /// Splits each item's total space into boxes of at most maxBoxesCapacity, the last one partial:
    /// 7 units of space 1.5 make 10.5, giving boxes of 4, 4 and 2.5 when capacity is 4. Box order
    /// follows the dictionary's enumeration.
    /// </summary>
    private void UpdateBoxes()
    {
        warehouseObject.boxes.Clear();
        foreach (KeyValuePair<ItemObject, int> entry in warehouseObject.warehouseItems)
        {
            float restToDisperse = entry.Value * entry.Key.spaceWarehouse;
            while (restToDisperse > 0)
            {
                float newCapacity = restToDisperse > warehouseObject.maxBoxesCapacity ? warehouseObject.maxBoxesCapacity : restToDisperse;
                warehouseObject.boxes.Add(new WarehouseBoxUI(entry.Key, newCapacity));
                restToDisperse -= newCapacity;
            }
        }
    }

    /// <summary>
    /// warehouseObject is set before the base SetUp, whose UpdateLevelUI reads it.
    /// </summary>
    public void SetUp(WarehouseObject warehouseObject)
    {

        this.warehouseObject = warehouseObject;
        SetUp((UpgradableObject)warehouseObject);
    }

    protected override Sprite GetSpriteByLevel(int level)
    {
        return mapper.GetSpriteByWarehouseLevel(level);
    }

    /// <summary>
    /// initByLevel runs first so capacities match the level before the price, cloud sprites,
    /// animation and grid are refreshed; Level must be a valid index into wareHouseLevelsImage.
    /// </summary>
    protected override void UpdateLevelUI()
    {
        warehouseObject.initByLevel(warehouseObject.Level);
        priceText.Number = warehouseObject.GetPriceByLevel(warehouseObject.Level + 1);


        if (warehouseObject.Level > 0) {
            levelText.Number = warehouseObject.Level;
            levelText.transform.parent.localScale = Vector3.one;
        }
        else {
            levelText.transform.parent.localScale = Vector3.zero;
        }

        warehouseLvlCloud.sprite = wareHouseLevelsImage[warehouseObject.Level];
        warehouseLvlCloud2.sprite = wareHouseLevelsImage[warehouseObject.Level];

        if (upgradbleObject.Level >= upgradbleObject.levelMax)
        {
            panel.gameObject.SetActive(false);
        }
        else
        {

            panel.gameObject.SetActive(true);
            UpdatePanelUI(mapper.gameManager.Gold);
  

        }

        // Plays the animator state named after the level, e.g. level3.
        warehouseAnim.Play("level"+ upgradbleObject.Level);
        
        // Boxes and grid are rebuilt with the capacities that initByLevel set.
        UpdateGridElements();

        if (warehouseObject == null)
        {
            return;
        }

    }

    public void NoticeMeSenpai()
    {
    }
}
