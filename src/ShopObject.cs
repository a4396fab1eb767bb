/*
 * Holds the shop's upgrade stats: slot count and speed per level, a fixed capacity of 10 per slot,
 * and an upgrade price taken from a level table.
 */
using UnityEngine;

public class ShopObject : UpgradableObject
{
    public int maxSlotCapacity;
    public int slotsNumber;

    public ShopObject()
    {

    }
    public ShopObject(int level, int maxLevel): base(level, maxLevel)
    {
        maxSlotCapacity = 10;
        InitByLevel(level);
    }
    public void InitByLevel(int level)
    {
        // Levels 1 to 5 set slots and speed; any other level leaves both as they were.
        switch (level)
        {
            case 1:
                slotsNumber = 2;
                speed = 15;
                break;
            case 2:
                slotsNumber = 3;
                speed = 12;
                break;
            case 3:
                slotsNumber = 5;
                speed = 10;
                break;
            case 4:
                slotsNumber = 6;
                speed = 8;
                break;
            case 5:
                slotsNumber = 7;
                speed = 6;
                break;
            default:
                break;
        }
        // This is the price of the next level. A shop at level 2 costs GetPriceByLevel(3) = 800 to
        // upgrade, and at level 5 the lookup of 6 gives 0.
        price = GetPriceByLevel(level + 1);
    }
    public override int GetPriceByLevel(int level)
    {
        switch (level)
        {
            case 1:
                return 100;
            case 2:
                return 250;
            case 3:
                return 800;
            case 4:
                return 1600;
            case 5:
                return 3200;
        }
        return 0;
    }

    protected override void LevelUpdated()
    {
        InitByLevel(Level);
    }
}
