/*
 * A grass patch made of GrassPartScript children. It counts how many parts animals have claimed,
 * finds the nearest unclaimed active part for a position, and passes bites to it. When a part is
 * used up it calls GrassPartConsumed, and once no child is active the patch sends itself back to
 * the pool. Init sets every part up again and clears the counters so the patch can be reused.
 */
using UnityEngine;

public class GrassScript : MonoBehaviour, IConsumableGrass, IPoolObject
{
    Mapper mapper;

    public float maxLife;
    public float lifeLeft;
    public bool active;

    public bool targetedByBird;
    public bool allPartsTargeted;

    int childNumber;
    int nbrTargetedChilds;
    public int activeChilds;

    AnimalsManager animalsManager;


    void Awake()
    {

        mapper = Camera.main.GetComponent<Mapper>();
        animalsManager = mapper.animalsManager;

        childNumber = transform.childCount;
        activeChilds = childNumber;
    }


    /// <summary>
    /// Keeps the claim count between 0 and childNumber. allPartsTargeted becomes true only when the
    /// count reaches childNumber, and any release clears it.
    /// </summary>
    public void targettingChild(bool occupied)
    {
        if (occupied)
        {
            if (nbrTargetedChilds < childNumber)
            {
                nbrTargetedChilds++;
                if (nbrTargetedChilds == childNumber)
                {
                    allPartsTargeted = true;
                }
            }
        }

        if (!occupied)
        {
            if (nbrTargetedChilds > 0)
            {
                nbrTargetedChilds--;
                allPartsTargeted = false;
            }
        }
    }

    public Vector3 GetInheritedLocalPosition()
    {
        return transform.position;
    }

    public void Sort()
    {
        foreach (Transform childTransform in transform)
        {
            // Each part is sorted by its local offset added to the patch's local position.
            childTransform.GetComponent<SortElement>().Sort(GetInheritedLocalPosition(childTransform));
        }
    }

    public void Init()
    {
        foreach (Transform childTransform in transform)
        {
            // Every child must carry a GrassPartScript, which shows the part again and clears its
            // claim.
            childTransform.GetComponent<GrassPartScript>().Init();
        }
        targetedByBird = false;
        allPartsTargeted = false;
        nbrTargetedChilds = 0;

        activeChilds = transform.childCount;
    }

    public void StartInitAnimation()
    {
    }
    public void GrassPartConsumed()
    {
        //if all parts are consumed we can destroy this :D
        activeChilds--;
        // The patch goes back to the pool only when a scan finds no active child; the activeChilds
        // counter does not decide that.
        foreach (Transform child in transform)
        {
            GameObject go = child.gameObject;
            if (go.activeInHierarchy)
            {
                return;
            }
        }
        //the parent will be destroyed cuz all parts ar actually ded
        ObjectPool.Instance.PushToPool(gameObject, true, Camera.main.GetComponent<Mapper>().pool);

    }



    public Vector3 GetInheritedLocalPosition(Transform child)
    {
        return child.localPosition + transform.localPosition;
    }

    /// <summary>
    /// Skips parts that are claimed or inactive and returns the nearest remaining one by x/y
    /// distance. It returns null when there is none, so birds eating through ConsumeGrass never
    /// bite a part an animal has claimed.
    /// </summary>
    public Transform GetClosestGrass(Vector3 position)
    {
        //position is animal position :D
        float closestDist = 99999f;
        bool areThereUntargetedGrass = false;
        Transform closestTransform = null;


        string  grassName = transform.name;

        foreach (Transform childTransform in transform)
        {
            if (!childTransform.GetComponent<GrassPartScript>().tragetedByAnimal) {
                areThereUntargetedGrass = true;

                string childName = childTransform.name;
                Vector3 distance = childTransform.position - transform.position;
                Vector3 grassPartPosition = childTransform.position;
                if (Vector2.Distance(position, grassPartPosition) < closestDist && childTransform.gameObject.activeInHierarchy)
                {
                    closestTransform = childTransform;
                    closestDist = Vector2.Distance(position, grassPartPosition);
                }
            }
        }

        return closestTransform;


    }

    public bool ConsumeGrass(float ammount)
    {
        // Distances are measured from the world origin, not from the caller.
        return ConsumeGrass(Vector3.zero, ammount);
    }
    public bool ConsumeGrass(Vector3 position, float speed)
    {
        // A false return means no unclaimed active part is left, and that is how ConsumeGrass on
        // the bird ends its feeding loop.
        Transform grassTransform = GetClosestGrass(position);
        if (grassTransform == null)
        {
            return false;
        }
        bool result = grassTransform.GetComponent<GrassPartScript>().ConsumeGrass(speed);
        return result;
    }
}
