/*
 * A collectable item lying in the world that expires after its lifetime unless it is collected
 * into the warehouse. Init builds the ItemObject, starts the expiry coroutine and opens the item
 * to dogs. Collect checks warehouse space, flies the item to the warehouse, adds it there and
 * reports mission and tutorial actions. Both paths end in PushToPool, which returns the object to
 * the pool and clears collected so it can be reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ItemScript : MonoBehaviour, IPoolObject
{
    public ItemType itemType;
    public ItemObject itemObject;
    public bool collectableByDog = false;
    public DogScript targettingDog = null;
    protected Mapper mapper;
    protected SpriteRenderer image;
    public SFX soundLoseItem;

    public ParticleSystem shiny;
    public GameObject Shadow;

    public SpriteRenderer wareHouseImg;

    public bool collected = false;
    int timeShakeBeforeDie = 2;
    protected virtual void Awake()
    {
        mapper = Camera.main.GetComponent<Mapper>();
        image = transform.FindChild("Image").GetComponent<SpriteRenderer>();
    }

    public bool IsAbleToBeCollected(bool showCloud = false)
    {
        return mapper.warehouseScript.IsThereSpaceInWarehouse(itemObject, transform.position, wareHouseImg.sprite, showCloud);
    }

    public virtual bool Collect()
    {
        // Calls after a successful collect return true without adding the item again.
        if (collected) return true;
        if (IsAbleToBeCollected(true))
        {
            collected = true;
            // Stopping the expiry keeps it from pooling the item during the flight; this works
            // because Init starts the coroutine by the same name.
            StopCoroutine("WaitAndDisappear");
            collectableByDog = false;
            DOTween.Kill(image);
            TweenParams parms = new TweenParams().SetEase(Ease.InSine);
            Color cp = image.color;
            cp.a = 1;
            image.color = cp;
            image.sortingOrder = 25000;
            // The collider stays off for the half-second flight and comes back on after pooling,
            // so a reused object receives 2D hits again.
            gameObject.GetComponent<BoxCollider2D>().enabled = false;
            transform.DOLocalMove(mapper.warehouseScript.transform.localPosition, .5f).SetAs(parms).OnComplete(() => { PushToPool(); gameObject.GetComponent<BoxCollider2D>().enabled = true; });

            //Add item to warehouse
            mapper.warehouseScript.AddItem(itemObject);
            mapper.missionManager.ActionDone(MissionAction.Collect, itemObject.type, 1);
            Tutorial.Instance.ActionDone(ActionType.COLLECTITEM);

            if (itemType == ItemType.Dough)
            {
                Tutorial.Instance.ActionDone(ActionType.COLLECTDOUGH);
            }

            return true;
        }
        else
        {
            // With no room, the item stays where it is, open to dogs again with no dog assigned.
            collectableByDog = true;
            targettingDog = null;
            return false;
        }
    }

    IEnumerator WaitAndDisappear()
    {
        Shadow.transform.localScale = Vector3.one;
        // The item idles for lifelength minus two seconds, then shakes for the last two; a
        // lifelength of 10 gives 8 idle seconds and 2 of shaking.
        yield return new WaitForSeconds(itemObject.lifelength - timeShakeBeforeDie);
        gameObject.GetComponent<Animator>().Play("shake");
        yield return new WaitForSeconds(timeShakeBeforeDie);
        SoundManager.Play(soundLoseItem);
        Shadow.transform.localScale = Vector3.zero;
        PushToPool();
        Tutorial.Instance.SuspendHint(ActionType.COLLECTDOUGH);
		Tutorial.Instance.SuspendHint(ActionType.COLLECTITEM);
        gameObject.GetComponent<Animator>().Play("idle");
    }

    public void PushToPool()
    {
        ObjectPool.Instance.PushToPool(gameObject, true, mapper.pool);
        collected = false;
    }
    public virtual void Init()
    {
        itemObject = new ItemObject(itemType);
        StartCoroutine("WaitAndDisappear");
        GetComponent<SortElement>().Sort(transform.localPosition);
        collectableByDog = true;
        targettingDog = null;
        Shadow.transform.localScale = Vector3.one;
    }
}
