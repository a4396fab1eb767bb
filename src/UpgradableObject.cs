/*
 * Base for items with a level, a maximum level, an upgrade price and a speed; subclasses replace
 * the price table and LevelUpdated.
 */
using UnityEngine;

public class UpgradableObject
{
    private int _level;
    public int levelMax;
    public int price;
    public float speed;

    public UpgradableObject()
    {

    }
    public UpgradableObject(int level, int maxLevel) : this()
    {
        Level = level;
        levelMax = maxLevel;
    }

    public int Level
    {
        get { return _level; }
        // The setter only stores the value; it does not run LevelUpdated.
        set { _level = value; }
    }

    public virtual int GetPriceByLevel(int level)
    {
        // Default formula: level 2 gives 200.
        return 100 + 50 * level;
    }

    protected virtual void LevelUpdated()
    {

    }
}
