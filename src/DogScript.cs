/*
 * Drives a dog that wanders and, every 0.2 seconds, asks the collectable items manager for the
 * nearest collectable, locks onto it at five times normal speed and collects it on arrival. Init
 * clears the lock and speed and picks a sorting priority. Go then resets movement and starts
 * Alive, Walk and SortDog.
 */
using UnityEngine;
using System.Collections;
using System;

public class DogScript : AnimalScript, IPoolObject, ISortable
{
    private Mapper mapper;
    public ItemScript closestCollectableItemScript;
    private SortElement sortElement;
    public DogType dogType;
    public SFX foundCollectable;
    private DogObject dog;

    public int sortingPriority;

    protected override void Awake()
    {
        base.Awake();

        mapper = Camera.main.GetComponent<Mapper>();

        sortElement = GetComponent<SortElement>();
    }

    public void Go(Transform topLeftExtrem, Transform bottomRightExtrem)
    {
        Reset(topLeftExtrem, bottomRightExtrem);
        StartCoroutine(Alive());
        StartCoroutine(Walk());
        StartCoroutine(SortDog());
    }

    IEnumerator Alive()
    {
        while (true)
        {
            // Searches whenever the dog has no lock. The sound plays only when that search leaves
            // goingToLockedTarget set.
            if (!goingToLockedTarget)
            {
                CalculateClosestCollectable();
                if (goingToLockedTarget)
                { //we just find new target
                    SoundManager.Play(foundCollectable);
                }
            }
            else if (closestCollectableItemScript != null && !closestCollectableItemScript.gameObject.activeInHierarchy)
            {
                // The locked item has gone inactive before the dog got there. The base
                // reachedTarget clears the approach, speed goes back to normal and a new search
                // runs.
                base.reachedTarget();
                Anim.speed = 1f;
                speedScale = 1f;
                CalculateClosestCollectable();
                if (goingToLockedTarget)
                { //we just find new target
                    SoundManager.Play(foundCollectable);
                }
            }
            yield return new WaitForSeconds(0.2f);
        }
    }

    public void CalculateClosestCollectable()
    {
        Transform closestResource = mapper.collectableItemsManager.GetClosestCollectable(transform.localPosition, GetComponent<DogScript>() );

        // No collectable available. Clearing the lock lets the next tick search again.
        if (closestResource == null)
        {
            goingToLockedTarget = false;
            return;
        }

        closestCollectableItemScript = closestResource.GetComponent<ItemScript>();

        if (closestCollectableItemScript != null)
        {
            LockPos(closestCollectableItemScript.transform);
            // Runs at five times normal speed while chasing an item. Arrival sets the speed back
            // to 1.
            Anim.speed = 5f;
            speedScale = 5f;
        }
    }

    IEnumerator SortDog()
    {
        while (true)
        {
            sortElement.Sort(transform.localPosition);
            yield return new WaitForSeconds(0.1f);
        }
    }

    protected override void reachedTarget()
    {
        base.reachedTarget();

        Anim.speed = 1f;//for animal.
        speedScale = 1f;

        //make it collect the collectable

        if (closestCollectableItemScript != null && closestCollectableItemScript.gameObject.activeInHierarchy)
        {
            closestCollectableItemScript.Collect();

        }

    }


    /// <summary>
    /// Stops the searching, walking and sorting loops.
    /// </summary>
    public void Die()
    {
        StopAllCoroutines();
    }

    public int GetSortingPriority()
    {
        return sortingPriority;
    }

    public void Init()
    {
        goingToLockedTarget = false;
        dog = new DogObject(dogType);

        Anim.speed = 1f;
        speedScale = 1f;

        // Int Random.Range excludes the upper bound, so the priority is between 1 and 99.
        sortingPriority = UnityEngine.Random.Range(1, 100);
    }
}
