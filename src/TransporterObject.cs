/*
 * Holds the transporter's upgrade stats: slots and speed per level, a fixed capacity of 10 per
 * slot, and the price of the next upgrade.
 */
using UnityEngine;

public class TransporterObject : UpgradableObject
{
    public int maxSlotCapacity;
    public int slotsNumber;

    public TransporterObject()
    {

    }
    public TransporterObject(int level, int maxLevel): base(level, maxLevel)
    {
        maxSlotCapacity = 10;
        InitByLevel(level);
    }
    public void InitByLevel(int level)
    {
        // Speed drops from 20 at level 1 to 6 at level 5. A level outside 1 to 5 keeps the
        // previous slots and speed.
        switch (level)
        {
            case 1:
                slotsNumber = 2;
                speed = 20;
                break;
            case 2:
                slotsNumber = 3;
                speed = 16;
                break;
            case 3:
                slotsNumber = 5;
                speed = 12;
                break;
            case 4:
                slotsNumber = 6;
                speed = 9;
                break;
            case 5:
                slotsNumber = 7;
                speed = 6;
                break;
            default:
                break;
        }
        // The argument is shifted by one to give the next upgrade's price. A transporter at level
        // 3 gets GetPriceByLevel(4) = 1500, and at level 5 it gets 0.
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
                return 500;
            case 4:
                return 1500;
            case 5:
                return 3000;
        }
        return 0;
    }

    protected override void LevelUpdated()
    {
        InitByLevel(Level);
    }
}
