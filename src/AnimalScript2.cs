/*
 * Runs a grazing animal that loses life on a fixed tick, looks for grass parts when hungry, eats
 * them to win life back and drops a product item every so often. Init must run before Go. Init
 * builds the AnimalObject and turns its per-second rates into per-tick amounts; Go resets movement
 * and starts the Alive, Walk and SortAnimal coroutines. Alive handles hunger, production, the life
 * bar and the grass search on each tick, and reaching a target hands control to Eat, which goes
 * back to Walk when it is done. Grass claims go through GrassPartScript.tragetedByAnimal and are
 * released when the animal switches target, stops eating or dies.
 */
using UnityEngine;
using System.Collections;

public class AnimalScript2 : AnimalScript, IPoolObject, ISortable
{
    private GrassManagerScript grassManagerScript;
    private Mapper mapper;
    private SortElement sortElement;
    /// <summary>
    /// The grass part this animal has claimed. Wherever the code sets it, it also sets
    /// tragetedByAnimal to true, and wherever it clears it, it first sets that flag back to false,
    /// so the parent patch's claim count stays balanced.
    /// </summary>
    public Transform closestGrassTransform;
    private CollectableItemsManager collectableItemsManager;
    public AnimalType animalType;
    public SFX SoundOnClick;
    public bool goesToSmallGrass;
    /// <summary>
    /// Created in Init. Alive, Eat and UpdateLifeUI all read it, so Init has to run before Go.
    /// </summary>
    private AnimalObject animal;
    private float life;
    private float lifeHungry;
    private float eatingSpeed;
    /// <summary>
    /// Real seconds collected since the last product. Alive adds the elapsed time and Produce sets
    /// it back to zero.
    /// </summary>
    private float productionCurrentTime;
    /// <summary>
    /// Set when Eat stops before the animal is full. It makes CalculateClosestGrass keep searching
    /// even while life is above lifeHungry.
    /// </summary>
    private bool stillHungry;
    /// <summary>
    /// Stops a second Eat loop from starting and blocks the tick-driven grass search while a meal
    /// is in progress.
    /// </summary>
    private bool eating;
    private Transform lifeBar;
    private Transform lifeImage;
    public int sortingPriority;
    public float updateSpeed;
    /// <summary>
    /// Built once in Awake from updateSpeed as it is at that moment. Eat waits on this cached
    /// instance.
    /// </summary>
    WaitForSeconds updateDeali;
    private float eatSpeed;
    private float regenSpeed;
    /// <summary>
    /// Per-tick amounts, each a per-second rate times updateSpeed, set in Init. regenSpeed includes
    /// hangerSpeed because Alive keeps draining life during a meal. Example: hunger 2/s, regen 3/s
    /// and updateSpeed 0.5 give hangerSpeed 1 and regenSpeed 1 + 1.5 = 2.5, which is a net gain of
    /// 1.5 per tick.
    /// </summary>
    private float hangerSpeed;
    private float lastFrameTime; //This is for performance optimization, so we can have delta time while using coroutines

    protected override void Awake()
    {
        base.Awake();

        // Every manager used here comes from the Mapper on the main camera.
        mapper = Camera.main.GetComponent<Mapper>();

        // Expects a child named "LifeBar" that has its own child "Life". If either is missing, the
        // next line or UpdateLifeUI fails.
        lifeBar = transform.FindChild("LifeBar");
        lifeImage = lifeBar.FindChild("Life");
        collectableItemsManager = mapper.collectableItemsManager;

        grassManagerScript = mapper.grassManagerScript;
        sortElement = GetComponent<SortElement>();
        updateDeali = new WaitForSeconds(updateSpeed);

    }
    /// <summary>
    /// Ticks every updateSpeed seconds until life drops to zero or below, for example after Kill.
    /// Hunger comes off in a fixed amount per tick, while production moves forward by the time that
    /// really passed.
    /// </summary>
    IEnumerator Alive()
    {
        while (life > 0)
        {
            // Covers the wait plus any frame rounding, so production follows real time even when
            // ticks run late.
            float wastedTime = Time.time - lastFrameTime;
            lastFrameTime = Time.time;
            life -= hangerSpeed; //(life -= frame time * time factor)
            productionCurrentTime += wastedTime;

            // Produce sets the timer back to zero, so any time past productionTime is dropped
            // rather than carried over.
            if (productionCurrentTime >= animal.productionTime)
            {
                Produce();
                SoundManager.Play(SoundOnClick);
            }

            UpdateLifeUI();
            CalculateClosestGrass();
            yield return new WaitForSeconds(updateSpeed);
        }
        // Reached only once the loop has ended, which means life is zero or below.
        PrepareToDie();

    }

    /// <summary>
    /// Works in two modes. With no argument it is the per-tick search: a hungry, idle animal claims
    /// the nearest grass part the manager returns. With a GrassScript it moves to that patch's
    /// nearest unclaimed part only when the animal is below lifeHungry, not eating, and that part
    /// is nearer than the current target.
    /// </summary>
    public void CalculateClosestGrass(GrassScript newGrass = null)
    {
        // Speeds the animal up in both modes as soon as life falls below half of lifeMax.
        if (life < lifeHungry)
        {
            Anim.speed = 3f;//when animal is hungry it will get faster
            speedScale = 3f;
        }

        // Skips the search while heading for a locked target or while eating, so a claim is not
        // replaced in the middle of an approach or a meal.
        if (newGrass == null && !goingToLockedTarget && !eating)
        {
            if (life < lifeHungry || stillHungry)
            {
                Anim.speed = 3f;
                speedScale = 3f;


                if (closestGrassTransform == null)
                {
                    // A null result means there is no grass to take. The animal keeps wandering
                    // and tries again on the next tick.
                    Transform newTarget = grassManagerScript.GetClosestGrass(transform.position, goesToSmallGrass);
                    if (newTarget == null)
                    {
                        return;
                    }
                    closestGrassTransform = newTarget;


                    IConsumableGrass consumableGrassScript = closestGrassTransform.GetComponent<IConsumableGrass>();
                    // Claims the part so that other searches skip it. The property setter also
                    // updates the parent patch's count of claimed parts.
                    closestGrassTransform.GetComponent<GrassPartScript>().tragetedByAnimal = true;
                    LockPos(closestGrassTransform.transform);
                }
                else
                {
                    // The part is claimed but LockPos refused it while the animal was out of the
                    // field, so the lock is tried again here.
                    LockPos(closestGrassTransform.transform);
                }
            }
        }

        if (newGrass != null)
        {
            // Only animals below lifeHungry switch targets here. An animal that is still hungry
            // but above half life keeps its current target.
            if (!eating)
                if (life < lifeHungry)
                { //we have to compare distance here

                    Transform closerGrassTransform = newGrass.GetClosestGrass(transform.position);
                    if (closerGrassTransform == null) { return; }
                    // Keeps the current target if it is strictly nearer. Example: current part 2
                    // units away and new part 3 units away, so the method returns with no change.
                    if (closestGrassTransform != null && (Vector2.Distance(transform.position, closestGrassTransform.position) < Vector2.Distance(transform.position, closerGrassTransform.position)))
                        return;
                    // Releases the old claim before making the new one, so the patch counts stay
                    // correct.
                    if (closestGrassTransform != null)
                        closestGrassTransform.GetComponent<GrassPartScript>().tragetedByAnimal = false;
                    closestGrassTransform = closerGrassTransform;
                    IConsumableGrass consumableGrassScript = closestGrassTransform.GetComponent<IConsumableGrass>();
                    closestGrassTransform.GetComponent<GrassPartScript>().tragetedByAnimal = true;
                    LockPos(closestGrassTransform.transform);


                    Anim.speed = 3f;//when animal is hungry it will get faster
                    speedScale = 3f;


                }
        }
    }

    /// <summary>
    /// Resets speed on arrival. If the claimed part is still active, the animal starts eating it;
    /// otherwise it drops the claim and searches again at once.
    /// </summary>
    protected override void reachedTarget()
    {
        base.reachedTarget();

        Anim.speed = 1f;//for animal.
        speedScale = 1f;


        // A part that is no longer active was used up; GrassPartScript deactivates a part when its
        // life reaches zero.
        if (closestGrassTransform != null && closestGrassTransform.gameObject.activeInHierarchy)
        {
            StopCoroutine(Walk());
            StartCoroutine(Eat());
        }
        else
        {
            if (closestGrassTransform != null)
            {
                closestGrassTransform.GetComponent<GrassPartScript>().tragetedByAnimal = false;
                closestGrassTransform = null;
            }
            CalculateClosestGrass();
        }
    }

    /// <summary>
    /// Stops every coroutine first, so Alive, Walk and Eat cannot act on the claim after it is
    /// released. It then hides the life bar, unregisters the animal, reports a count of -1 for
    /// MissionAction.Have, and sets the DIE state with the animator turned on.
    /// </summary>
    private void PrepareToDie()
    {

        StopAllCoroutines();

        if (closestGrassTransform != null)
        {
            closestGrassTransform.GetComponent<GrassPartScript>().tragetedByAnimal = false;
            closestGrassTransform = null;
        }
        lifeBar.gameObject.SetActive(false);

        mapper.animalsManager.RemoveAnimal(animal);

        mapper.missionManager.ActionDone(MissionAction.Have, (int)animalType, -1);

        Anim.speed = 1f;
        speedScale = 1f;
        Anim.enabled = true;
        myState = AnimalState.DIE;
    }

    public void Dead()
    {
        // Sends the object back to the shared pool and resets the sprite tint for its next use.
        ObjectPool.Instance.PushToPool(gameObject, true, Camera.main.GetComponent<Mapper>().pool);
        Anim.GetComponent<SpriteRenderer>().color = Color.white;
    }

    /// <summary>
    /// Each pass bites eatSpeed off the claimed part. If the bite succeeds, it adds regenSpeed,
    /// waits one tick and then one more frame. The loop ends when life is within one regenSpeed of
    /// lifeMax, when the state changes away from EAT, or when the part is gone or refuses a bite.
    /// </summary>
    IEnumerator Eat()
    {
        myState = AnimalState.EAT;
        if (!eating)
        {


            eating = true;//to prevent duplication 
            // Because of this bound, a single regen step cannot push life past lifeMax. Example:
            // lifeMax 100 and regenSpeed 2.5 stop the meal once life is at least 97.5.
            while (life < animal.lifeMax - regenSpeed && myState == (AnimalState.EAT))
            {
                if (!Anim.enabled)
                {
                    Anim.enabled = true;
                }


                if (closestGrassTransform != null)//if he find targeted grass eat it
                {

                    // The bite that empties the part still returns true. The next pass gets false
                    // because the part is now inactive, and that ends the meal.
                    if (closestGrassTransform.GetComponent<IConsumableGrass>().ConsumeGrass(eatSpeed))
                    {
                        life += regenSpeed;//so when he eat "grow life" muttltiple  regen with delta time if its not const update
                        yield return updateDeali;
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }

                yield return null;
            }
            eating = false;
            if (closestGrassTransform != null)
            {
                closestGrassTransform.GetComponent<GrassPartScript>().tragetedByAnimal = false;
                closestGrassTransform = null;
            }
            // Uses the same bound as the loop. A meal cut short leaves stillHungry set, so the
            // search keeps going above half life.
            if (life < animal.lifeMax - regenSpeed)
            {
                stillHungry = true;

                CalculateClosestGrass();
            }
            else
            {
                stillHungry = false;

            }
            // Walking starts again whether the animal is full or not.
            StartCoroutine(Walk());
        }
        yield return 0;
    }

    /// <summary>
    /// Any value at or below zero ends Alive's loop on its next check, which then calls
    /// PrepareToDie.
    /// </summary>
    public void Kill()
    {
        life = -10;
    }

    private void UpdateLifeUI()
    {
        // The ratio is 1 at full life and 0.5 at lifeHungry, where the bar turns red.
        float ratio = life / (animal.lifeMax);

        lifeImage.localScale = new Vector3(ratio, 1, 1);

        if (life < lifeHungry)
        {
            lifeImage.GetComponent<SpriteRenderer>().color = Color.red;
        }
        else
        {
            lifeImage.GetComponent<SpriteRenderer>().color = Color.green;
        }
    }

    private void Produce()
    {
        Vector3 pos = transform.position;
        // The product appears half a unit to the right of the animal and one unit below it.
        pos = pos + new Vector3(0.5f, -1f, 0f);
        collectableItemsManager.InitItem(animal.product, pos);
        productionCurrentTime = 0f;
    }

    /// <summary>
    /// Every 0.1 seconds it sorts the animal by its position, then adds one to the life image's
    /// current sorting order.
    /// </summary>
    IEnumerator SortAnimal()
    {
        while (true)
        {
            sortElement.Sort(transform.position);
            SpriteRenderer spr = lifeImage.GetComponent<SpriteRenderer>();
            spr.sortingOrder = spr.sortingOrder + 1;
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Also clears eating and hunger flags and any claim left over from a previous pooled life
    /// before the coroutines start. Call Init first.
    /// </summary>
    public void Go(Transform topLeftExtrem, Transform bottomRightExtrem)
    {
        Anim.speed = 1f;
        speedScale = 1f;

        stillHungry = false;
        eating = false;

        Reset(topLeftExtrem, bottomRightExtrem);

        //start with delta time
        lastFrameTime = Time.time;

        if (closestGrassTransform != null)
        {
            closestGrassTransform.GetComponent<GrassPartScript>().tragetedByAnimal = false;
            closestGrassTransform = null;
        }
        //lets start
        StartCoroutine(Alive());
        StartCoroutine(Walk());
        StartCoroutine(SortAnimal());
    }

    public int GetSortingPriority()
    {
        return sortingPriority;
    }

    public void Init()
    {
        lifeBar.gameObject.SetActive(true);

        animal = new AnimalObject(animalType);
        // Hunger sets in at half of lifeMax. Random.Range with int arguments excludes the upper
        // bound, so the priority is between 1 and 99.
        lifeHungry = animal.lifeMax / 2;
        eatingSpeed = 1f;
        sortingPriority = Random.Range(1, 100);

        productionCurrentTime = 0f;
        life = animal.lifeMax;


        // Turns per-second rates into per-tick amounts, because Alive and Eat apply them once each
        // updateSpeed seconds.
        hangerSpeed = animal.hangerSpeed * updateSpeed;
        eatSpeed = animal.eatSpeed * updateSpeed;
        regenSpeed = hangerSpeed + (animal.regenSpeed * updateSpeed);
    }
}
