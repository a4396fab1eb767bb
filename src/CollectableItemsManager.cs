/*
 * Spawns collectable items from the pool under this transform and hands them out to dogs. InitItem
 * pops an item, plays its popup, sorts it and shows tutorial hints. InitShopItem also starts the
 * item at a random height in the shop start area and parachutes it down to a random height in the
 * animal area. GetClosestCollectable walks items in distance order and skips ones another dog is
 * clearly nearer to. It claims the chosen item for the calling dog and asks any dog that lost its
 * claim to look again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectableItemsManager : MonoBehaviour
{
    public Transform topLeft, bottomRight;
    Mapper mapper;
    RectTransform shopInitPosition;

    void Awake()
    {
        mapper = Camera.main.GetComponent<Mapper>();
        shopInitPosition = mapper.shopItemInitPos;
    }

    void Start()
    {
        // One instance of each of these four item prefabs is registered with the pool up front.
        ObjectPool.Instance.AddToPool(mapper.GetPrefabByItemType(ItemType.Egg), 1, mapper.pool);
        ObjectPool.Instance.AddToPool(mapper.GetPrefabByItemType(ItemType.Meat), 1, mapper.pool);
        ObjectPool.Instance.AddToPool(mapper.GetPrefabByItemType(ItemType.Pizza), 1, mapper.pool);
        ObjectPool.Instance.AddToPool(mapper.GetPrefabByItemType(ItemType.Tomat), 1, mapper.pool);
    }

    public bool CollectItem(GameObject item)
    {
        if(item.GetComponent<ItemScript>().Collect())
        {
            
            return true;
        }            
       
        return false;
    }

    public GameObject InitItem(ItemType itemType, Vector3 position)
    {
        position.z = 0;
        GameObject prefab = mapper.GetPrefabByItemType(itemType);
        GameObject item = ObjectPool.Instance.PopFromPool(prefab,false,true,transform);

        item.transform.SetParent(transform);
        item.GetComponent<Animator>().Play("popup", -1, 0);
        item.transform.position = position;
        // Sort receives the local position after the world position has been set.
        item.GetComponent<SortElement>().Sort(item.transform.localPosition);
        Tutorial.Instance.ShowHint(ActionType.COLLECTITEM, position);

        if (itemType == ItemType.Dough)
            Tutorial.Instance.ShowHint(ActionType.COLLECTDOUGH, position);

        return item;
    }

    public GameObject InitShopItem(ItemType itemType)
    {
        Vector3 initPos = GetARandomInitPosition();
        GameObject item = InitItem(itemType, initPos);
        Vector2 endPosition = GetARandomFinalPosition(item.transform.position);
        item.GetComponent<ShopItemScript>().StartParachute(endPosition);
        Vector2 localPos = mapper.collectableItemsManager.transform.InverseTransformPoint(endPosition);
        // Sorted again by where the parachute will land, converted to this transform's local
        // space, replacing the sort done in InitItem.
        item.GetComponent<SortElement>().Sort(localPos);
        return item;
    }

    public void InitShopItems(Dictionary<ItemType, int> items)
    {
        foreach (var item in items)
        {
            for (int i = 0; i < item.Value; i++)
            {
                InitShopItem(item.Key);
            }
        }
    }

    public Vector2 GetARandomInitPosition()
    {
        float left = topLeft.position.x;
        float right = bottomRight.position.x;

        float min = 0;
        float max = shopInitPosition.rect.size.y;

        // Only y matters in this local point: a random height within the shop start rect. x is
        // replaced after conversion to world space by a random value between topLeft and
        // bottomRight.
        Vector2 pos = new Vector2(0, UnityEngine.Random.Range(min, max));
        pos = shopInitPosition.TransformPoint(pos);

        pos.x = UnityEngine.Random.Range(left, right);
        return pos;
    }

    public Vector2 GetARandomFinalPosition(Vector3 position)
    {
        // Keeps the item's x and takes only the y of a random point in the animal area, so start
        // and landing share the same x.
        float height = mapper.animalArea.RandomizePosition().y;

        Vector2 pos = new Vector2(position.x, height);
        return pos;
    }

    public Transform GetClosestCollectable(Vector3 position,DogScript dogScript)
    {
        SortedList<float, Transform> collectables = GetCollectablesSortedWithDistanceByDogs(position);

        if (collectables.Count == 0)
            return null;

        Transform collectable = null;
        foreach (var item in collectables)
        {
            ItemScript itemScript = item.Value.GetComponent<ItemScript>();

            // A candidate must be active, marked collectableByDog and pass
            // IsAbleToBeCollected(false); the first one in distance order that also survives the
            // check below wins.
            if (item.Value.gameObject.activeInHierarchy && itemScript.collectableByDog && itemScript.IsAbleToBeCollected(false))
            {
                if(item.Value.GetComponent<ItemScript>().targettingDog != null && item.Value.GetComponent<ItemScript>().targettingDog != dogScript)
                {
                    float distaceItemToTargettingDog = Vector2.Distance(item.Value.GetComponent<ItemScript>().targettingDog.transform.localPosition, item.Value.localPosition);
                    // Another dog keeps its target unless this dog is more than 10 units nearer.
                    // With this dog at 30 and the other at 35, 35 < 40 and the item is skipped;
                    // with the other at 45 it is taken over.
                    if(distaceItemToTargettingDog < item.Key + 10f)
                    {
                        continue;
                    }
                }

                collectable = item.Value;
                break;
            }
        }

        if(collectable != null)
        {
            DogScript previousDog = null;
            if(collectable.GetComponent<ItemScript>().targettingDog != null)
            {
                previousDog = collectable.GetComponent<ItemScript>().targettingDog;
            }

            collectable.GetComponent<ItemScript>().targettingDog = dogScript;

            // The dog that lost the item recalculates so it can pick another target.
            if(previousDog != null && previousDog != dogScript)
            {
                previousDog.CalculateClosestCollectable();
            }
        }

        return collectable;
    }

    SortedList<float, Transform> GetCollectablesSortedWithDistanceByDogs(Vector3 position)
    {
        SortedList<float, Transform> collectables = new SortedList<float, Transform>();

        foreach (Transform child in transform)
        {
            // Every child is expected to carry an ItemScript.
            if (child.GetComponent<ItemScript>().collectableByDog && child.gameObject.activeInHierarchy)
            {                
                float dist = Vector2.Distance(position, child.localPosition);
                // Items at exactly the same distance are dropped after the first, because
                // SortedList keys must be unique.
                if (!collectables.ContainsKey(dist))
                {
                    collectables.Add(Vector2.Distance(position, child.localPosition), child);
                }
            }
        }
        return collectables;
    }
}
