/*
 * Tracks the animals on the field in two forms: a count per AnimalObject in the animals
 * dictionary, and AnimalScript2 children under this transform. initAnimal adds one to the count,
 * takes an instance from ObjectPool, places it at a random spot in the mapper's animal area and
 * starts it. It then reports the new animal to the mission manager. The Remove methods lower the
 * count and return pooled objects, and DogsManager also feeds the same dictionary. New-grass and
 * kill requests are forwarded to the AnimalScript2 children.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimalsManager : MonoBehaviour
{
    public Transform topLeft, bottomRight;
    public Dictionary<AnimalObject, int> animals = new Dictionary<AnimalObject, int>();
    /// <summary>
    /// Taken from the main camera in Awake, so the camera must carry a Mapper before any other
    /// method here runs.
    /// </summary>
    Mapper mapper;

    void Awake()
    {
        mapper = Camera.main.GetComponent<Mapper>();
    }

    void Start()
    {
        
        // Registers the chicken prefab with the pool at a count of 0, before any initAnimal call
        // pops one.
        ObjectPool.Instance.AddToPool(mapper.GetPrefabByAnimalType(AnimalType.Chicken), 0, mapper.pool);
    }

    public void RecalculateClosestGrass(GrassScript newGrass)
    {
        foreach (Transform child in transform)
        {
            if (child.GetComponent<AnimalScript2>() != null)
            {
                child.GetComponent<AnimalScript2>().CalculateClosestGrass(newGrass);
            }
        }
        
    }


    public void initAnimal(AnimalType animalType, bool withSmoke = true, bool withSound = true)
    {
        AnimalObject animalObject = new AnimalObject(animalType);
        AddAnimal(animalObject);
        GameObject prefab = mapper.GetPrefabByAnimalType(animalType);
        Vector3 pos = mapper.animalArea.RandomizePosition();
        // z is forced to -1 after randomizing; the position is then applied as localPosition,
        // relative to this transform.
        pos.z = -1;
        GameObject animal = ObjectPool.Instance.PopFromPool(prefab, false, true, transform);
        animal.transform.SetParent(transform);
        animal.transform.localScale = prefab.transform.localScale;
        animal.transform.localPosition = pos;
        animal.GetComponent<AnimalScript2>().Go(topLeft, bottomRight);
        
        // Mission progress is keyed by the integer value of the animal type, with a count of one
        // per call.
        mapper.missionManager.ActionDone(MissionAction.Have, (int)animalType, 1);

        if (withSmoke)
        {
            GenPart.Generate(animal.transform.position, ParticleType.SMOKEBULK);
        }
        // The tutorial check runs as a coroutine so it can wait without holding up the spawn.
        StartCoroutine(AuToTuto(animalType, animal));
    }

    public void initAnimals(AnimalType animalType, int quantity)
    {
        for (int i = 0; i < quantity; i++)
        {
            initAnimal(animalType, false, false);
        }
    }

    public void AddAnimal(AnimalObject item)
    {
        AddAnimals(item, 1);
    }
    
    public void AddAnimals(AnimalObject item, int number)
    {
        if (animals.ContainsKey(item))
        {
            animals[item] += number;
        }
        else
        {
            animals.Add(item, number);
        }
    }

    public void RemoveAnimal(AnimalObject item)
    {
        RemoveAnimals(item, 1);
    }
    
    public void RemoveAnimals(AnimalObject item, int number)
    {
        if (animals.ContainsKey(item))
        {
            // A count that would reach zero or below deletes the entry; for example a count of 3
            // with number 5 removes the key rather than storing -2.
            if (animals[item] > number)
            {
                animals[item] -= number;
            }
            else
            {
                animals.Remove(item);
            }
        }
        // Only on special levels: once no entry counts zero or more, the add-animals panel's
        // buttons are enabled again.
        if (AddAnimalsPanel.isSpecialLevel && !IsThereAnimalsAlive())
        {
            mapper.panelAddAnimalsScript.EnableButtons();
        }
    }

    public void RemoveAnimalsGameObjects(AnimalObject item, int number)
    {
        int removedAnimalsCount = 0;
        int iterater = 0;
        while (iterater < transform.childCount && removedAnimalsCount < number)
        {
            if (transform.GetChild(iterater).GetComponent<AnimalScript2>() != null)
            {
                if (item.type == (int)transform.GetChild(iterater).GetComponent<AnimalScript2>().animalType)
                {
                    // On a match the index is not advanced, so the same child position is examined
                    // again on the next pass; the count goes down through RemoveAnimal, so the
                    // special-level check also runs.
                    ObjectPool.Instance.PushToPool(transform.GetChild(iterater).gameObject, true, mapper.pool);

                    RemoveAnimal(item);
                    removedAnimalsCount++;
                }
                else iterater++;
            }
            else iterater++;
        }
        
    }

    public Dictionary<AnimalObject, int> Getanimals()
    {
        return animals;
    }

    public void KillAllAnimals()
    {
        foreach (Transform child in transform)
        {
            if(child.GetComponent<AnimalScript2>() != null)
            {
                child.GetComponent<AnimalScript2>().Kill();
            }
        }
    }


    public void KillAllAnimalsOfType(AnimalType animalType)
    {
        foreach (Transform child in transform)
        {
            if (child.GetComponent<AnimalScript2>() != null && child.GetComponent<AnimalScript2>().animalType == animalType)
            {
                child.GetComponent<AnimalScript2>().Kill();
            }
        }
    }

    private bool IsThereAnimalsAlive()
    {
        foreach (var item in animals)
        {
            if (item.Value >= 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Waits one frame. Then, in tutorial level 1 and for a chicken only, it adds up about eight
    /// seconds of frame time before showing the chicken description at the animal's current
    /// position.
    /// </summary>
    IEnumerator AuToTuto(AnimalType animalType, GameObject pos)
    {
        yield return null;

        if (Tutorial.Instance.TutoLevel == 1
            && animalType == AnimalType.Chicken)
        {
            float elapsedtime = 0;

            while (elapsedtime < 8f)
            {
                yield return null;
                elapsedtime += Time.deltaTime;
            }

            Tutorial.Instance.ShowDesc(Description.CHICKEN, pos.transform.position);
        }
    }

}
