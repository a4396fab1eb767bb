/*
 * An item that arrives by parachute. Init resets it with the parachute visible and closed to dogs.
 * StartParachute moves it toward a target while it swings. On arrival it lands, becomes
 * collectable and starts the normal expiry inherited from ItemScript.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class ShopItemScript : ItemScript
{
    public Animator parachute;
    float rotationStepOnWork;
    int parachuteRotationMax = 10;
    float rotationStep = 0.01f;

    public int speed = 10;
    public int fallSpeed = 1;

    public override bool Collect()
    {
        // Hides the parachute only when warehouse space exists, checked without the cloud, before
        // the base class collects.
        if (IsAbleToBeCollected())
        {
            parachute.GetComponent<SpriteRenderer>().enabled = false;
        }
        return base.Collect();
    }

    public void StartParachute(Vector2 target)
    {
        StartCoroutine(StartParachuteCoroutine(target));
        shiny.Stop();
    }
    IEnumerator StartParachuteCoroutine(Vector2 target)
    {
        parachute.Play("idle");
        parachute.GetComponent<SpriteRenderer>().sortingOrder += 1;
        rotationStepOnWork = -rotationStep;
        while (Vector2.Distance(transform.position, target) >= 0.5f)
        {
            transform.position = Vector2.MoveTowards(transform.position, target, fallSpeed * Time.deltaTime);
            // eulerAngles.z runs from 0 to 360, so a tilt of -5 reads as 355. With
            // parachuteRotationMax 10, the swing turns negative between 10 and 20 and positive
            // between 300 and 350.
            if (transform.eulerAngles.z >= parachuteRotationMax)
            {
                if (transform.eulerAngles.z < 2 * parachuteRotationMax)
                {
                    rotationStepOnWork = -rotationStep;
                }
            }
            if (transform.eulerAngles.z > 300)
            {
                if (transform.eulerAngles.z <= (360 - parachuteRotationMax))
                {
                    rotationStepOnWork = rotationStep;
                }
            }
            this.transform.Rotate(new Vector3(0, 0, rotationStepOnWork * Time.deltaTime * speed));
            yield return 0;
        }
        parachute.Play("fallDown");
        GenPart.Generate(transform.position, ParticleType.SMOKEBULKITEMS);
        collectableByDog = true;
        GetComponent<SortElement>().Sort(transform.localPosition);
        shiny.Play();
        StartCoroutine("WaitAndDisappear");
    }

    public override void Init()
    {
        itemObject = new ItemObject(itemType);
        parachute.GetComponent<SpriteRenderer>().enabled = true;
        parachute.Play("idle");
        collectableByDog = false;
        targettingDog = null;
        // Picks a random step from 0.35 to 0.44, since integer Random.Range excludes 45; the
        // coroutine multiplies it by speed and frame time.
        rotationStep = Random.Range(35, 45) / 100f;


    }
}
