/*
 * Sets up the stats of a bird item by bird type, and every bird shares the item type 200.
 */
using UnityEngine;

public class BirdObject : ItemObject
{
    public float[] waitToEscape;
    public float consommationSpeed;
    public BirdObject()
    {

    }
    public BirdObject(BirdType birdType)
    {
        this.type = 200;
        // Only Bird1 sets consommationSpeed and gets a five-step waitToEscape table; the default
        // case leaves consommationSpeed at 0 and gets six steps.
        switch (birdType)
        {
            case BirdType.Bird1:
                consommationSpeed = 30f;
                waitToEscape = new float[] { 0f, 2f, 3f, 4f, 5f };
                price = 100;
                value = 150;
                spaceTransport = 10;
                spaceWarehouse = 16;
                break;
            default:
                waitToEscape = new float[] { 30f, 15f, 10f, 5f, 2f, 1f };
                price = 100;
                value = 50;
                spaceTransport = 4;
                spaceWarehouse = 4;
                break;
        }
    }
}
