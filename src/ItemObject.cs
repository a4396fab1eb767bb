using UnityEngine;

/// <summary>
/// What goods, animals, crows and dogs have in common: a type id and their economy. price is what
/// buying one costs, value what selling one by boat brings, spaceTransport the room it takes in a
/// boat or plane slot (10 per slot), spaceWarehouse the room it takes in the warehouse boxes, and
/// lifelength how many seconds it waits on the ground. Goods get theirs from their ItemType below;
/// AnimalObject, BirdObject and DogObject set theirs in their own constructors.
/// </summary>
public class ItemObject
{
    public int type;
    public int price;
    public float value;
    public float spaceTransport = 1;
    public float spaceWarehouse = 1;
    public Color32 warehouseColor = new Color32(255, 255, 255, 255);
    public float lifelength = 10;

    public ItemObject()
    {

    }

    /// <summary>
    /// A machine's product is worth more than its inputs, e.g. pizza 100 from dough 30 and a tomato
    /// bought for 20. Products of machines take twice the room and wait longer on the ground.
    /// </summary>
    public ItemObject(ItemType itemType)
    {
        this.type = (int)itemType;

        switch (itemType)
        {
            case ItemType.Egg:
                value = 10;
                warehouseColor = new Color32(255, 243, 214, 255);
                break;
            case ItemType.Meat:
                value = 50;
                warehouseColor = new Color32(205, 80, 70, 255);
                break;
            case ItemType.Milk:
                value = 150;
                warehouseColor = new Color32(235, 245, 255, 255);
                break;
            case ItemType.Cheese:
                value = 350;
                warehouseColor = new Color32(255, 205, 60, 255);
                break;
            case ItemType.Dough:
                value = 30;
                warehouseColor = new Color32(240, 220, 170, 255);
                break;
            case ItemType.Bacon:
                value = 120;
                warehouseColor = new Color32(240, 130, 120, 255);
                break;
            case ItemType.Pizza:
                value = 100;
                warehouseColor = new Color32(240, 150, 50, 255);
                break;
            case ItemType.CheeseCake:
                value = 550;
                warehouseColor = new Color32(255, 230, 150, 255);
                break;
            case ItemType.Burger:
                value = 750;
                warehouseColor = new Color32(160, 100, 50, 255);
                break;
            case ItemType.Tomat:
                value = 10;
                warehouseColor = new Color32(230, 50, 40, 255);
                break;
            case ItemType.Strawberry:
                value = 20;
                warehouseColor = new Color32(220, 30, 80, 255);
                break;
            case ItemType.Suger:
                value = 10;
                warehouseColor = new Color32(250, 250, 250, 255);
                break;
            case ItemType.Lettuce:
                value = 15;
                warehouseColor = new Color32(110, 190, 60, 255);
                break;
        }

        // Cheese to Burger are the machines' products.
        if (itemType >= ItemType.Cheese && itemType <= ItemType.Burger)
        {
            spaceTransport = 2;
            spaceWarehouse = 2;
            lifelength = 15;
        }
        // Buying costs twice the selling value, as it does for the animals and the dog.
        price = (int)value * 2;
    }

    /// <summary>
    /// Two objects of one type are the same item, so a fresh instance finds the counts kept under
    /// another (warehouse, animal counts, slots).
    /// </summary>
    public override bool Equals(object obj)
    {
        ItemObject other = obj as ItemObject;
        return other != null && other.type == type;
    }

    public override int GetHashCode()
    {
        return type;
    }
}
