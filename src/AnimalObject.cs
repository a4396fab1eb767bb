/*
 * Builds the stats of a farm animal from its type, and can swap which item each animal type
 * yields. RandomProduct fills a static table and raises the static specialLevel2 flag. Every
 * AnimalObject built with the type constructor after that takes its product from the table instead
 * of the usual one. Both the flag and the table are static, so the swap is shared by all animals
 * until they are reset.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimalObject : ItemObject
{
    public ItemType product;
    public float productionTime;
    public float lifeMax;
    public float hangerSpeed;
    public float regenSpeed;
    public float eatSpeed;

    /// <summary>
    /// Static, so once set it applies to every animal built afterwards; GameManager.Reset clears it
    /// when the level is left.
    /// </summary>
    public static bool specialLevel2 = false;
    /// <summary>
    /// Only RandomProduct fills this table. While specialLevel2 is true, the constructor looks up
    /// each chicken, pig and cow here, and a missing key throws KeyNotFoundException.
    /// </summary>
    static Dictionary<AnimalType ,ItemType> specialProducts = new Dictionary<AnimalType, ItemType>();

    public AnimalObject()
    {
        
    }
    public AnimalObject(AnimalType animalType)
    {
        // The enum value is kept as the item's int type. An AnimalType not listed below keeps zero
        // for every stat set here.
        this.type = (int)animalType;

        switch (animalType)
        {
            case AnimalType.Chicken:
                product = specialLevel2 ? specialProducts[animalType] : ItemType.Egg;
                productionTime = 15;
                lifeMax = 100;
                price = 100;
                value = 50;
                spaceTransport = 2;
                eatSpeed = 4.16f;
                regenSpeed = 7.3f;
                hangerSpeed = 5.88f;
                break;
            case AnimalType.Pig:
                product = specialLevel2 ? specialProducts[animalType] : ItemType.Meat;
                productionTime = 20f;
                lifeMax = 100f;
                price = 1000;
                value = 500;
                spaceTransport = 5;
                eatSpeed = 4.76f;
                regenSpeed = 6;
                hangerSpeed = 6.25f;
                break;
            case AnimalType.Cow:
                product = specialLevel2 ? specialProducts[animalType] : ItemType.Milk;
                productionTime = 21f;
                lifeMax = 100f;
                price = 10000;
                value = 5000;
                spaceTransport = 10;
                eatSpeed = 5.88f;
                regenSpeed = 5.5f;
                hangerSpeed = 6.66f;
                break;
        }
    }
    public static void RandomProduct()
    {
        specialLevel2 = true;
        Debug.Log("randomProducts");        
        // The int overload of Random.Range excludes its upper bound, so rand is 0 or 1 and each
        // swap is equally likely. In either swap, no animal keeps its own product.
        int rand = UnityEngine.Random.Range(0, 2);
        // The swap of an earlier run of the level is dropped first.
        specialProducts.Clear();
        // pigs -> milk
        // chicken -> meat
        // cow -> egg
        if(rand == 0)
        {
            specialProducts.Add(AnimalType.Pig, ItemType.Milk);
            specialProducts.Add(AnimalType.Chicken, ItemType.Meat);
            specialProducts.Add(AnimalType.Cow, ItemType.Egg);
        }
        else
        {
            specialProducts.Add(AnimalType.Pig, ItemType.Egg);
            specialProducts.Add(AnimalType.Chicken, ItemType.Milk);
            specialProducts.Add(AnimalType.Cow, ItemType.Meat);
        }
    }
}
