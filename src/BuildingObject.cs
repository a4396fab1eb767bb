/*
 * Describes a crafting building: which items it consumes, what it produces, and how its speed,
 * batch size and upgrade price follow its level. The constructor runs in a fixed order. SetUp
 * picks the recipe and the building type first, because GetPriceByLevel switches on that type to
 * give the price of the next level. InitByLevel then sets speed and maxItemsToCraft. LevelUpdated
 * reruns InitByLevel, so an upgrade refreshes the same values.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingObject : UpgradableObject
{
    /// <summary>
    /// The recipe in SetUp and the price table in GetPriceByLevel both switch on this value, and it
    /// keeps the enum's default until SetUp runs.
    /// </summary>
    public BuildingType type;
    public int position;
    public int maxItemsToCraft;
    public Dictionary<ItemType, int> itemsInput;
    public ItemType producedItemType;
    public int switchCost;

    /// <summary>
    /// Leaves Level at 0, with no recipe and no batch size; type keeps its default enum value until
    /// SetUp is called.
    /// </summary>
    public BuildingObject()
    {
        itemsInput = new Dictionary<ItemType, int>();
        Level = 0;
        maxItemsToCraft = 0;
    }

    public BuildingObject(BuildingType buildingType, int level, int levelMax, int position = 0) : base(level, levelMax)
    {
        SetUp(buildingType);
        this.position = position;
        // The base constructor has already stored level, so this is the price of the next level;
        // InitByLevel then sets the same value again.
        price = GetPriceByLevel(level + 1);
        InitByLevel(level);
    }

    private int GetPriceByLevelAndType()
    {
        return 100 + 50 * Level;
    }

    protected override void LevelUpdated()
    {
        base.LevelUpdated();
        InitByLevel(Level);
    }

    public void SetUp(BuildingType buildingType)
    {
        // SetUp creates a new dictionary on each call, so switching type drops the previous
        // recipe, and each input is mapped to 1. For a type not listed, producedItemType and
        // switchCost keep their earlier values.
        itemsInput = new Dictionary<ItemType, int>();
        type = buildingType;
        switch (buildingType)
        {
            case BuildingType.DoughMachine:
                itemsInput.Add(ItemType.Egg, 1);
                producedItemType = ItemType.Dough;
                // Only this case sets a batch size, and in the constructor InitByLevel overwrites
                // it afterwards.
                maxItemsToCraft = 1;
                switchCost = 1000;
                break;
            case BuildingType.BaconMachine:
                itemsInput.Add(ItemType.Meat, 1);
                producedItemType = ItemType.Bacon;
                switchCost = 1500;
                break;
            case BuildingType.CheeseMachine:
                itemsInput.Add(ItemType.Milk, 1);
                producedItemType = ItemType.Cheese;
                switchCost = 2000;
                break;
            case BuildingType.PizzaMachine:
                itemsInput.Add(ItemType.Dough, 1);
                itemsInput.Add(ItemType.Tomat, 1);
                producedItemType = ItemType.Pizza;
                switchCost = 2000;
                break;
            case BuildingType.CheeseCakeMachine:
                itemsInput.Add(ItemType.Cheese, 1);
                itemsInput.Add(ItemType.Strawberry, 1);
                producedItemType = ItemType.CheeseCake;
                switchCost = 3000;
                break;
            case BuildingType.BurgerMachine:
                itemsInput.Add(ItemType.Dough, 1);
                itemsInput.Add(ItemType.Cheese, 1);
                itemsInput.Add(ItemType.Bacon, 1);
                itemsInput.Add(ItemType.Lettuce, 1);
                producedItemType = ItemType.Burger;
                switchCost = 3000;
                break;
        }
    }
    public void InitByLevel(int level)
    {
        // Higher levels lower speed and raise maxItemsToCraft, from 16 and 1 at level 1 to 9 and 5
        // at level 5. Level 0, or any level above 5, gets the level 1 values.
        switch (level)
        {
            case 1:
                speed = 16;
                maxItemsToCraft = 1;
                break;
            case 2:
                speed = 15;
                maxItemsToCraft = 2;
                break;
            case 3:
                speed = 14;
                maxItemsToCraft = 3;
                break;
            case 4:
                speed = 12;
                maxItemsToCraft = 4;
                break;
            case 5:
                speed = 9;
                maxItemsToCraft = 5;
                break;

            default:
                speed = 16;
                maxItemsToCraft = 1;
                break;
        }
        // This uses the stored Level, not the argument, so the result is the price of the next
        // upgrade. A DoughMachine at level 2 gets GetPriceByLevel(3) = 350, and at level 5 it gets
        // 0.
        price = GetPriceByLevel(Level + 1);
    }
    public override int GetPriceByLevel(int level)
    {
        // Each type has its own table for levels 1 to 5. Any other level, or a type outside the
        // switch, falls through to 0.
        switch (type)
        {
            case BuildingType.DoughMachine:
                switch (level)
                {
                    case 1:
                        return 150;
                    case 2:
                        return 250;
                    case 3:
                        return 350;
                    case 4:
                        return 450;
                    case 5:
                        return 550;
                }
                break;
            case BuildingType.BaconMachine:
                switch (level)
                {
                    case 1:
                        return 1500;
                    case 2:
                        return 2500;
                    case 3:
                        return 3500;
                    case 4:
                        return 4500;
                    case 5:
                        return 5500;
                }
                break;
            case BuildingType.CheeseMachine:
                switch (level)
                {
                    case 1:
                        return 3000;
                    case 2:
                        return 4000;
                    case 3:
                        return 5000;
                    case 4:
                        return 6000;
                    case 5:
                        return 7000;
                }
                break;
            case BuildingType.PizzaMachine:
                switch (level)
                {
                    // At levels 1 and 2 the PizzaMachine price is the same 200.
                    case 1:
                        return 200;
                    case 2:
                        return 200;
                    case 3:
                        return 300;
                    case 4:
                        return 400;
                    case 5:
                        return 500;
                }
                break;
            case BuildingType.CheeseCakeMachine:
                switch (level)
                {
                    case 1:
                        return 5000;
                    case 2:
                        return 6000;
                    case 3:
                        return 7000;
                    case 4:
                        return 8000;
                    case 5:
                        return 9000;
                }
                break;
            case BuildingType.BurgerMachine:
                switch (level)
                {
                    case 1:
                        return 6000;
                    case 2:
                        return 7000;
                    case 3:
                        return 8000;
                    case 4:
                        return 9000;
                    case 5:
                        return 9800;
                }
                break;
        }
        return 0;
    }
}
