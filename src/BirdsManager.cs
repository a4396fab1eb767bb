/*
 * Spawns birds from the pool at delays listed per level and, optionally, on a fixed repeating
 * period. It keeps birdsNumber below the post script's count of post positions. Each bird starts
 * at the mapper's spawn point and is sent toward escapePos. Cages are popped from and returned to
 * the same pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BirdsManager : MonoBehaviour
{
    Mapper mapper;
    public int birdsNumber;
    public List<float> birdsInitTime;
    public float periodicInitTime;
    public Transform escapePos;

    void Awake()
    {
        mapper = Camera.main.GetComponent<Mapper>();
        // The list is replaced in Awake, so values set in the inspector are discarded; the level's
        // delays are added to it by GameManager from the level file.
        birdsInitTime = new List<float>();
    }

    void Start()
    {
        foreach (var item in birdsInitTime)
        {
            StartCoroutine(DelayedInit(item));
        }

        // A period of 0 turns periodic spawning off.
        if (periodicInitTime != 0)
        {
            StartCoroutine(PeriodicInit(periodicInitTime));
        }

        ObjectPool.Instance.AddToPool(mapper.cage, 1, mapper.pool);
    }

    public GameObject InitCage()
    {
        GameObject prefab = mapper.cage;
        GameObject obj = ObjectPool.Instance.PopFromPool(prefab, false, true, transform);
        obj.transform.SetParent(transform);
        return obj;
    }

    public void DistroyCage(GameObject cage)
    {
        ObjectPool.Instance.PushToPool(cage,true,mapper.pool);
    }


    public void initBird(BirdType birdType)
    {
        // A new bird is refused once birdsNumber reaches the number of post positions;
        // DecreaseBirdNumber frees a slot again.
        if (mapper.postScript.postPositionsNumber <= birdsNumber)
        {
            return;
        }
        else
        {
            birdsNumber += 1;
        }
        
        GameObject prefab = mapper.GetPrefabByBirdType(birdType);
        GameObject newBird = ObjectPool.Instance.PopFromPool(prefab, false, true, transform);
        newBird.transform.SetParent(transform);
        newBird.transform.position = mapper.birdsInitPos.position;
        Vector3 newBirsPos = newBird.transform.position;
        // The spawn point's position is copied, then z is flattened to 0.
        newBirsPos.z = 0;
        newBird.transform.position = newBirsPos;
        newBird.GetComponent<BirdScript>().Go(escapePos.position);
    }

    public void DecreaseBirdNumber()
    {
        birdsNumber -= 1;
    }

    IEnumerator DelayedInit(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        initBird(BirdType.Bird1);
    }

    IEnumerator PeriodicInit(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        initBird(BirdType.Bird1);
        // Restarts itself after each spawn, so it repeats for the life of this component.
        StartCoroutine(PeriodicInit(seconds));
    }

}
