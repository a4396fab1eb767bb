/*
 * Holds the warehouse's stats by level: how many boxes it has and each box's capacity, plus the
 * stored items and the boxes themselves. WarehouseBoxUI pairs an item with a box capacity.
 */
using System.Collections.Generic;

public class WarehouseObject : UpgradableObject
{
    public Dictionary<ItemObject, int> warehouseItems;
    public List<WarehouseBoxUI> boxes;
    public float maxBoxesCapacity;
    public int maxBoxesNumber;

    /// <summary>
    /// Leaves warehouseItems and boxes null; only the level constructor creates them.
    /// </summary>
    public WarehouseObject()
    {

    }
    public WarehouseObject(int level, int maxLevel) : base(level, maxLevel)
    {
        warehouseItems = new Dictionary<ItemObject, int>();
        boxes = new List<WarehouseBoxUI>();
        initByLevel(level);
    }

    public void initByLevel(int level)
    {
        // The box count is 40 at every level, while box capacity grows 1, 3, 6, 12, 20. Any other
        // level changes nothing in the switch.
        switch (level)
        {
            case 1:
                maxBoxesCapacity = 1;
                maxBoxesNumber = 40;
                price = 0;
                break;
            case 2:
                maxBoxesCapacity = 3;
                maxBoxesNumber = 40;
                price = 150;
                break;
            case 3:
                maxBoxesCapacity = 6;
                maxBoxesNumber = 40;
                price = 500;
                break;
            case 4:
                maxBoxesCapacity = 12;
                maxBoxesNumber = 40;
                price = 1000;
                break;
            case 5:
                maxBoxesCapacity = 20;
                maxBoxesNumber = 40;
                break;
            default:
                break;
        }
        // This line runs after the switch, so the price always ends as the next level's table
        // value: level 2 gets 500 and level 5 gets 0.
        price = GetPriceByLevel(level + 1);
    }

    public override int GetPriceByLevel(int level)
    {
        switch (level)
        {
            case 1:
                return 0;
            case 2:
                return 150;
            case 3:
                return 500;
            case 4:
                return 1000;
            case 5:
                return 1500;
        }
        return 0;
    }
}

public class WarehouseBoxUI
{
    public ItemObject itemObject;
    public float capacity;

    public WarehouseBoxUI(ItemObject io, float c)
    {
        itemObject = io;
        capacity = c;
    }
}
