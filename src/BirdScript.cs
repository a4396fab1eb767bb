/*
 * Drives a bird that flies to a free slot on the post, waits, then lands on a random grass patch
 * and eats from it until nothing is left to eat or it is pushed off, then goes back to the post.
 * Go starts the cycle, and GoToPost, GoToGrass and ConsumeGrass hand over to each other through
 * StartCoroutine. Collect handles a tap on the bird: the first tap cages it and starts Escape,
 * later taps raise the cage level up to the last index of waitToEscape, and a tap at that last
 * level sends the bird to the warehouse if it has room. If Escape's timer for the current level
 * runs out first, the cage breaks and the bird flies off to escapePos.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Random = UnityEngine.Random;


public class BirdScript : ItemScript
{

    BirdObject birdObject;
    BirdsManager birdsManager;
    public float moveSpeed = 6f;

    Transform target;
    Transform imageT;
    int ConsumeSpeedLevel;

    SortElement sortElement;
    BoxCollider2D boxCollider2D;
    public Animator animator;

    private enum AnimationState
    {
        Move, Eat, Idle
    };


    /// <summary>
    /// The post slot this bird holds. GoToPost takes it and GoToGrass frees it.
    /// </summary>
    int postPositionIndex;
    public Vector3 grassPositionOffset;
    Vector3 _targetPosition;
    /// <summary>
    /// The setter turns the sprite and the animator toward the new target before storing it, so
    /// each assignment also sets the facing.
    /// </summary>
    public Vector3 TargetPosition
    {
        get
        {
            return _targetPosition;
        }
        set
        {
            SelectAnimation(value);
            _targetPosition = value;
        }
    }

    /// <summary>
    /// Set by Go and used as the destination when the bird escapes.
    /// </summary>
    private Vector3 escapePos;

    public Cage cage;
    public Transform cagePos;

    bool isCollected; //boolean that check if the bird is taken or not

    /// <summary>
    /// Stops overlapping runs of GoToPost. Escape sets it and leaves it set, so later GoToPost
    /// calls do nothing until Init clears it.
    /// </summary>
    private bool goingToPost;
    public SFX soundBird;
    public SFX soundComming;

    protected override void Awake()
    {
        base.Awake();

        sortElement = GetComponent<SortElement>();
        boxCollider2D = GetComponent<BoxCollider2D>();

        imageT = transform.FindChild("Image");

    }

    IEnumerator GoToPost()
    {
		if(!goingToPost)
		{
            SoundManager.Play(soundBird);

			Tutorial.Instance.SuspendHint(ActionType.CATCHCROW);
	        goingToPost = true;
	        isCollected = false;
	        boxCollider2D.enabled = false;
	        ConsumeSpeedLevel = 0;
            SetAnimationState(AnimationState.Move);
            test += 1;
	        float smoothTime = 0.4F;
	        Vector3 velocity = Vector3.zero;


	        postPositionIndex = mapper.postScript.GetAvailablePostIndex();

	        if (postPositionIndex != -1)
	        { //can't be -1 but it's just a precaution



	            // The post counter and the slot flag change together here, and GoToGrass reverses
	            // both when the bird leaves.
	            mapper.postScript.birdsOnPost++;
	            mapper.postScript.SetPositionAvailability(postPositionIndex, false);

	            TargetPosition = mapper.postScript.GetPostTransformByIndex(postPositionIndex);

	            // Moves at moveSpeed units per second and stops once it is within 0.01 units.
	            while (Vector2.Distance(transform.position, TargetPosition) > 0.01f)
	            {
	                transform.position = Vector3.MoveTowards(transform.position, TargetPosition, moveSpeed * Time.deltaTime);
                    yield return 0;
	            }

	            image.sortingOrder = -25000; //last stand

	            // GoToGrass waits three seconds before it picks any grass.
	            StartCoroutine(GoToGrass());
                SetAnimationState(AnimationState.Idle);
                if (Tutorial.Instance.TutoLevel == 3)
				{
					Tutorial.Instance.ShowDesc(Description.CROW, transform.position, 0);
				}
	        }
			test -= 1 ;
			goingToPost = false;
		}
    }

	int test, test2;

    IEnumerator GoToGrass()
    {
        yield return new WaitForSeconds(3f);
        // When no grass is returned, a fresh GoToGrass waits another three seconds and tries
        // again.
        target = mapper.grassManagerScript.GetRandomGrass();
        if (target != null)
        {
            SoundManager.Play(soundBird);

            SetAnimationState(AnimationState.Move);

            mapper.postScript.birdsOnPost--;
            mapper.postScript.SetPositionAvailability(postPositionIndex, true);

            TargetPosition = target.position;

            float smoothTime = 0.5F;
            Vector3 velocity = Vector3.zero;

            // Sorted once for the landing spot before the flight starts, not on every frame.
            sortElement.Sort(TargetPosition);
            while (Vector2.Distance(transform.position, TargetPosition) > 0.01f)
            {

                Vector3 currPos = Vector3.MoveTowards(transform.position, TargetPosition, moveSpeed * Time.deltaTime);
                // Keeps the original z, so the bird's depth does not change during the flight.
                currPos.z = transform.position.z;
                transform.position = currPos;
                yield return 0;
            }

            // The collider is on only from landing until GoToPost, Collect or Escape turns it off,
            // so taps register only while the bird is on grass.
            boxCollider2D.enabled = true;

            StartCoroutine(ConsumeGrass());

        }
        else
        {
            StartCoroutine(GoToGrass());//if we cant we try again
        }
    }

    /// <summary>
    /// Every 0.2 seconds it bites, at consommationSpeed, the part of the patch nearest the bird.
    /// GrassScript returns false when no unclaimed active part is left, which ends the loop and
    /// sends the bird back to the post.
    /// </summary>
    IEnumerator ConsumeGrass()
    {
		test2++;
        bool result = true;
        SetAnimationState(AnimationState.Eat);

        Tutorial.Instance.ShowHint(ActionType.CATCHCROW, transform.position);

        while (result)
        {
            //distnace greater than 0.1 theres is no bird and no grass
            if (Vector2.Distance(transform.position, target.position) > 0.1f)
            {
                Debug.LogWarning("Bird and Grass are not in the same position");
                result = false;
                if (!isCollected) /*we check if it's collected or not, because if the bird eat the grass and waited for the player we don't need to make it come bck to post, and if the bird is not collected means that he ent put him in the warehouse*/
                    StartCoroutine(GoToPost());
                yield break;
            }
            // Passes the bird's position so that the patch picks the part nearest the bird.
            result = target.GetComponent<GrassScript>().ConsumeGrass(transform.position, birdObject.consommationSpeed);
            yield return new WaitForSeconds(0.2f);
        }

        StartCoroutine(GoToPost());
		test2--;

    }

    /// <summary>
    /// Counts elapsed time in 0.2-second steps against waitToEscape at the current level, and reads
    /// that entry again on every step. Example: after 1 second at a level with a 2-second wait, a
    /// tap that moves to a level with a 4-second wait keeps the bird caged until 4 seconds have
    /// passed in total.
    /// </summary>
    IEnumerator Escape()
    {

        float timeElapsed = 0f, updateRate = 0.2f;

        animator.Play("BirdEscape");


        while (timeElapsed < birdObject.waitToEscape[ConsumeSpeedLevel])
        {
            timeElapsed += updateRate;
            yield return new WaitForSeconds(updateRate);
        }

        // Once the time is up, the cage is destroyed and taps are turned off. Half a second later
        // the cage-break animation plays and the grass is released for other birds.
        cage.Distroy();
        gameObject.GetComponent<BoxCollider2D>().enabled = false;

        yield return new WaitForSeconds(0.5f);
        animator.SetTrigger("BrakeCage");
        target.GetComponent<GrassScript>().targetedByBird = false;

        birdsManager.DecreaseBirdNumber();
        SoundManager.Play(soundBird);

        goingToPost = true;
        isCollected = false;
        boxCollider2D.enabled = false;
        ConsumeSpeedLevel = 0;
        SetAnimationState(AnimationState.Move);

        float smoothTime = 1f;
        Vector3 velocity = Vector3.zero;
        SelectAnimation(escapePos);

        Tutorial.Instance.SuspendHint(ActionType.CATCHCROW);

        // SmoothDamp with a smooth time of 1 eases the bird toward escapePos, and the loop ends
        // within 0.01 units.
        while (Vector2.Distance(transform.position, escapePos) > 0.01f)
        {
            transform.position = Vector3.SmoothDamp(transform.position, escapePos, ref velocity, smoothTime);
            yield return 0;
        }

        // Both the bird and its cage go back to the pool.
        PushToPool();
        cage.PushToPool();

    }



    public override bool Collect()
    {
		// While the level is below the last index, a tap only raises the level. Only the first
		// raise, to level 1, creates the cage, stops the feeding cycle and starts Escape.
		if (ConsumeSpeedLevel < birdObject.waitToEscape.Length - 1)
		{
            ConsumeSpeedLevel++;
            if (ConsumeSpeedLevel == 1)
            {
				cage = birdsManager.InitCage().GetComponent<Cage>();
                cage.InitCage(cagePos.position, transform.position);
                StopAllCoroutines();
				StartCoroutine(Escape());
            }
            cage.SetLevel(ConsumeSpeedLevel);
            return true;
		}

        isCollected = true;
        //we will make the collect for the bird

		if(mapper.warehouseScript.IsThereSpaceInWarehouse(itemObject, transform.position, wareHouseImg.sprite, true))
        {

            target.GetComponent<GrassScript>().targetedByBird = false;

            birdsManager.DecreaseBirdNumber();

            // Stops any tween running on the image before the bird is shown fully opaque and
            // moved.
            image.DOKill(false);

            TweenParams tp = new TweenParams().SetEase(Ease.InSine);

            //just change the perfect color change life easy ---
            Color color = image.color;
            color.a = 1f;
            image.color = color;


            image.sortingOrder = 25000; //max value to make it ontop of all 
 
			boxCollider2D.enabled = false;

			// we change it to Go to the warehouse
			transform.DOLocalMove(mapper.warehouseScript.transform.localPosition, 0.5f).SetAs(tp).OnComplete(delegate
			{
                PushToPool();
            });

			// The warehouse item, the mission progress and the tutorial step are recorded right
			// away, without waiting for the tween.
			mapper.warehouseScript.AddItem(itemObject);

			mapper.missionManager.ActionDone(MissionAction.Collect, itemObject.type, 1);

			cage.PushToPool();

			Tutorial.Instance.ActionDone(ActionType.CATCHCROW);

			return true;
		}
		else
		{
			// No room in the warehouse. The bird stays caged, and isCollected has already been
			// set.
			return false;
		}
    }

    public void BirdClicked()
    {

    }

    public void Go(Vector3 pos)
    {
        //go
        escapePos = pos;
        // The bird must already be a child of a BirdsManager object when Go is called.
        birdsManager = transform.parent.GetComponent<BirdsManager>();//this is the parent only if we try to handle more than birds, uris... etc ; )
		SoundManager.Play(soundComming);
		StartCoroutine(GoToPost());
    }

    private void SelectAnimation(Vector3 newVector)
    {

        // Uses only the x/y direction from the bird to the target. A negative x mirrors the image,
        // and anything else, a zero vector included, faces it right.
        Vector3 dir = newVector - transform.position;
        dir.z = 0f;//reset z val
        dir = dir.normalized;

        if (dir.x < 0)
        {
            Vector3 scale = imageT.localScale;
            scale.x = -1f;
            imageT.localScale = scale;
        }
        else
        {
            Vector3 scale = imageT.localScale;
            scale.x = 1f;
            imageT.localScale = scale;
        }

        animator.SetFloat("X", dir.x);
        animator.SetFloat("Y", dir.y);

    }

    private void SetAnimationState(AnimationState animationState)
    {

        // Each case sets exactly one of Move, Eat and Idle to true and the other two to false.
        switch (animationState)
        {
            case AnimationState.Move:
                animator.SetBool("Move", true);
                animator.SetBool("Eat", false);
                animator.SetBool("Idle", false);
                break;
            case AnimationState.Eat:
                animator.SetBool("Eat", true);
                animator.SetBool("Move", false);
                animator.SetBool("Idle", false);
                break;
            case AnimationState.Idle:
                animator.SetBool("Idle", true);
                animator.SetBool("Eat", false);
                animator.SetBool("Move", false);
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Resets the per-life state so that a pooled bird starts at cage level 0, with its collider
    /// off and no collect or post flags set.
    /// </summary>
    public override void Init()
    {
        birdObject = new BirdObject(BirdType.Bird1);
        itemObject = birdObject;

        boxCollider2D.enabled = false;

        ConsumeSpeedLevel = 0;
        collectableByDog = false;

		isCollected = false;
        goingToPost = false;
    }
}
