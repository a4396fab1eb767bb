/*
 * Holds the water well's stats by level: capacity, price per fill, speed and upgrade price. Its
 * current fill cannot go above the capacity, and each level change refills the well to its new
 * maximum.
 */
using UnityEngine;

public class WaterwellObject : UpgradableObject
{
    public int maxCapacity;
    private int _currentCapacity;
    public int fillPrice;
    public float fillSpeed;

    /// <summary>
    /// maxCapacity stays 0 here, so any positive CurrentCapacity is clamped to 0.
    /// </summary>
    public WaterwellObject()
    {
    }
    public WaterwellObject(int level, int maxLevel) : base(level, maxLevel)
    {
        InitByLevel(level);
    }

    public int CurrentCapacity
    {
        get { return _currentCapacity; }
        set { 
            // The setter clamps only from above: with maxCapacity 5, setting 8 stores 5, while a
            // negative value is stored as given.
            if (value > maxCapacity)
                _currentCapacity = maxCapacity;
            else
                _currentCapacity = value;
        }
    }

    public void InitByLevel(int level)
    {
        switch (level)
        {
            case 1:
                maxCapacity = 5;
                fillPrice = 19;
                speed = 5f;
                break;
            case 2:
                maxCapacity = 7;
                fillPrice = 17;
                speed = 5f;
                break;
            case 3:
                maxCapacity = 10;
                fillPrice = 15;
                speed = 4f;
                break;
            case 4:
                maxCapacity = 17;
                fillPrice = 13;
                speed = 4f;
                break;
            case 5:
                maxCapacity = 25;
                fillPrice = 10;
                speed = 3f;
                break;
            default:
                break;
        }
        // This comes after the switch so the clamp uses the new maximum, and the well is refilled
        // even when the level matches no case.
        CurrentCapacity = maxCapacity;
        // Level 3 gets GetPriceByLevel(4) = 1500; level 5 gets 0.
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
                return 2000;
        }
        return 0;
    }

    private int GetMaxCapacityByLevel()
    {
        return 20 + Level*3;
    }

    protected override void LevelUpdated()
    {
        InitByLevel(Level);
        CurrentCapacity = maxCapacity;
    }
}
