/*
 * Builds a dog item; the parameterless base runs, so the animal rates stay zero and only Dog1 sets
 * prices.
 */
using UnityEngine;

public class DogObject : AnimalObject
{
    public DogObject()
    {

    }
    public DogObject(DogType dogType)
    {
        this.type = (int)dogType;

        switch (dogType)
        {
            case DogType.Dog1:
                price = 3000;
                value = 1500;
                spaceTransport = 4;
                break;
        }
    }
}
