using System;
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Controls animal movement and behavior interaction 
/// </summary>
public class AnimalScript : MonoBehaviour
{
    public bool showLog = false;
    public Transform ttttt;
    /// <summary>
    /// The animal state, setting it also sets the animator state.
    /// </summary>
    protected AnimalState myState
    {
        get { return MyState; }
        set
        {
            MyState = value;
            Anim.SetFloat("state", (float)value);
        }
    }
    protected AnimalState MyState;

    [SerializeField]
    private Transform myHead;
    [SerializeField]
    private Transform myBody;
    [SerializeField]
    private Transform myShadow;

    [SerializeField]
    private float movementSpeed;
    [SerializeField]
    private float rotateSpeed;
    [SerializeField]
    private float updateTargetRate;
    [SerializeField]
    private float targetDetictionRang = 0.5f;
    [SerializeField]
    protected Animator Anim;

    [SerializeField]
    private Sprite[] turnSprites = new Sprite[20];

    protected Transform topLeft;
    protected Transform bottomRight;

    /// <summary>
    /// The positions allowed for the animals to head to from the current position
    /// </summary>
    private Vector2[] targetsCoordinations =
    {
        new Vector2(-100 / 100f, 0 / 100f),
        new Vector2(-50 / 100f, 50 / 100f),
        new Vector2(0 / 100f, 100 / 100f),
        new Vector2(50 / 100f, 50 / 100f),
        new Vector2(100 / 100f, 0 / 100f)
    };

    /// <summary>
    /// Angles to snap the animals rotation to
    /// </summary>
    private int[] possibleAngles = { 0, 45, 90, 135, 180, 225, 270, 315, 360 };

    protected SpriteRenderer myImage;

    protected float elapsedTime = 5f;
    /// <summary>
    /// Sensitivity of rotation, if rotation is reversed then this is -1
    /// </summary>
    protected float rotaionSens = 1f;
    /// <summary>
    /// How much to scale the animal speed, in case animal is going to target we want it to move faster than usual
    /// </summary>
    protected float speedScale = 1f;

    /// <summary>
    /// Denotes whether the animal has been locked to move to a certain target with the LockPos function
    /// </summary>
    public bool goingToLockedTarget = false;
    protected Vector2 lockedTargetPos;

    protected Vector2 targetPos;
    protected float rotationAngle;
    protected float rotationValue;
    protected float distanceTagerRemain;
    protected bool newRotationTarget;

    protected bool outOfArea;
        
    protected virtual void Awake()
    {
        myImage = Anim.GetComponent<SpriteRenderer>();

        // Starting past the update rate lets the first aligned walk step pick a random target at
        // once.
        elapsedTime = updateTargetRate + 1f;
    }

    /// <summary>
    /// Resets all values for new spawn
    /// </summary>
    protected void Reset(Transform topLeftExtrem, Transform bottomRightExtrem)
    {
        goingToLockedTarget = false;
        elapsedTime = updateTargetRate + 1f;
        topLeft = topLeftExtrem;
        bottomRight = bottomRightExtrem;

        Anim.SetFloat("rotationSens", 10f);

        StartCoroutine(Walk());
    }

    /// <summary>
    /// Locks the target of this animal to another animals position, animal will no longer be random and will only think of the new target until it reaches it, or target is too far away
    /// </summary>
    /// <param name="newTarget"></param>
    public void LockPos(Transform newTarget)
    {
        if (outOfArea)
        {
            return;
        }

        goingToLockedTarget = true;

        lockedTargetPos = newTarget.position;
        distanceTagerRemain = Vector2.Distance(transform.position, lockedTargetPos);

        // This is the target direction in the body's local space, normalized. x is negated so that
        // in Walk a negative x turns toward lower angles (rotaionSens -1).
        targetPos = myBody.InverseTransformPoint(lockedTargetPos).normalized;
        targetPos.x *= -1;

        newRotationTarget = true;
    }

    /// <summary>
    /// State of walking, handles animal movement path
    /// </summary>
    protected IEnumerator Walk()
    {
        myState = AnimalState.WALK;

        while (myState == AnimalState.WALK)
        {          
            // The field bounds are only checked once the body is within 1 degree of its snapped
            // angle. If the head is outside, the animal turns back toward the world origin.
            if (Vector3.Distance(myBody.eulerAngles, new Vector3(0, 0, rotationAngle)) < 1f &&
                (myHead.position.x < topLeft.position.x ||
                myHead.position.x > bottomRight.position.x ||
                myHead.position.y > topLeft.position.y ||
                myHead.position.y < bottomRight.position.y))
            {
                elapsedTime = 0f;
                targetPos = myBody.InverseTransformPoint(Vector3.zero).normalized;

                targetPos.x *= -1;

                newRotationTarget = true;
                // While this is set, LockPos ignores new targets.
                outOfArea = true;
            }
            else
            {
                outOfArea = false;

                if (goingToLockedTarget)
                {
                    var tmpAngle = Vector2.Angle(myHead.position - myBody.position, lockedTargetPos - (Vector2)myBody.position);

                    // The animal re-aims at the locked target only when its heading is roughly 45
                    // or 90 degrees off.
                    if ((tmpAngle > 40f && tmpAngle < 50f) || (tmpAngle > 80f && tmpAngle < 100f))
                    {
                        targetPos = myBody.InverseTransformPoint(lockedTargetPos).normalized;
                        targetPos.x *= -1;
                        newRotationTarget = true;
                    }

                    if (Vector2.Distance(transform.position, lockedTargetPos) < targetDetictionRang || (Vector2.Distance(transform.position, lockedTargetPos) > distanceTagerRemain && tmpAngle < 90))
                    {
                        reachedTarget();
                    }

                    distanceTagerRemain = Vector2.Distance(transform.position, lockedTargetPos);
                }
                else if (Vector3.Distance(myBody.eulerAngles, new Vector3(0, 0, rotationAngle)) < 1f && elapsedTime >= updateTargetRate)
                {
                    elapsedTime = 0f;
                    // Random.Range with ints excludes the maximum, so the index is 0 to 4.
                    targetPos = targetsCoordinations[Random.Range(0, 5)];

                    newRotationTarget = true;
                }
            }

            if (newRotationTarget)
            {
                // This is the unsigned angle (0 to 180) between the heading (body to head) and the
                // target direction. The turn side comes from the sign of targetPos.x.
                rotationAngle = Vector2.Angle(myHead.position - myBody.position, myBody.TransformPoint(targetPos) - myBody.position);

                if (targetPos.x < 0)
                {
                    rotationAngle = myBody.eulerAngles.z - rotationAngle;

                    // Wraps into 0..360, e.g. z 30 minus 90 gives -60, then 300.
                    if (rotationAngle < 0)
                    {
                        rotationAngle += 360;
                    }

                    rotaionSens = -1;
                }
                else
                {
                    rotationAngle = myBody.eulerAngles.z + rotationAngle;

                    if (rotationAngle > 360)
                    {
                        rotationAngle -= 360;
                    }

                    rotaionSens = 1;
                }

                // Snaps to the nearest 45 degree step, e.g. 100 becomes 90; 360 is kept as 0, the
                // angle eulerAngles reads back, so the alignment checks above can pass again.
                rotationAngle = SnapInt(rotationAngle) % 360;
               
                newRotationTarget = false;
            }

            if (rotaionSens != 10)
            {
                // This is the signed turn for this frame. Its sign follows rotaionSens.
                rotationValue = rotaionSens * rotateSpeed * Time.deltaTime;

                var preRotateDiff = Vector3.Distance(myBody.eulerAngles, new Vector3(0, 0, rotationAngle));

                // Differences over 180 are folded so angles across the 0/360 seam count as close,
                // e.g. 350 vs 10 gives 340, folded to 20.
                if (preRotateDiff > 180)
                {
                    preRotateDiff = 360 - preRotateDiff;
                }

                var posRotateDiff = Vector3.Distance(myBody.eulerAngles, new Vector3(0, 0, rotationAngle - rotationValue));

                if (posRotateDiff > 180)
                {
                    posRotateDiff = 360 - posRotateDiff;
                }

                // If stepping further would not get closer, the target angle is reached or passed.
                // The body is set exactly to it and the animator takes over again.
                if (preRotateDiff < posRotateDiff)
                {
                    Anim.enabled = true;
                    myBody.eulerAngles = new Vector3(0, 0, rotationAngle);
                    myShadow.eulerAngles = myBody.eulerAngles;
                    Anim.SetFloat("rotationSens", 10f);
                }
                else
                {
                    // During a turn the animator is off and the sprite is picked from turnSprites
                    // by angle.
                    Anim.enabled = false;
                    myBody.Rotate(0, 0, rotationValue);
                    myShadow.eulerAngles = myBody.eulerAngles;

                    if (myBody.eulerAngles.z < 180)
                    {
                        // The index is the angle times 0.11, mirrored above 180. For example, 90
                        // gives 9 and 270 gives 9.9, truncated to 9. The largest index is 19,
                        // within the default 20 slots. Null slots keep the current sprite.
                        if (turnSprites[(int)(myBody.eulerAngles.z * 0.11f)] != null)
                        {
                            myImage.sprite = turnSprites[(int)(myBody.eulerAngles.z * 0.11f)];
                        }
                    }
                    else if (turnSprites[(int)((360 - myBody.eulerAngles.z) * 0.11f)] != null)
                    {
                        myImage.sprite = turnSprites[(int)((360 - myBody.eulerAngles.z) * 0.11f)];
                    }

                    Anim.SetFloat("rotationSens", rotaionSens);
                }

                // Angles strictly between 0 and 180 show the sprite mirrored.
                if (myBody.eulerAngles.z > 0 && myBody.eulerAngles.z < 180)
                {
                    Anim.GetComponent<SpriteRenderer>().flipX = true;
                }
                else
                {
                    Anim.GetComponent<SpriteRenderer>().flipX = false;
                }

                Anim.SetFloat("direction", myBody.eulerAngles.z);
            }

            // Moving toward the head makes the animal walk along its current heading.
            transform.position = Vector2.MoveTowards(transform.position, myHead.position, movementSpeed * speedScale * Time.deltaTime);
            yield return new WaitForSeconds(0);

            // This adds the frame time, so the rate check counts seconds.
            elapsedTime += Time.deltaTime;
        }
    }

    /// <summary>
    /// Called when animal reaches target
    /// </summary>
    protected virtual void reachedTarget()
    {
        // Clearing the lock lets random wandering resume on later steps.
        goingToLockedTarget = false;
    }

    private int SnapInt(float rotatation = 0)
    {
        var i = 0;

        // Finds the first angle above the input, stopping at 360, the last entry.
        while (i < possibleAngles.Length-1)
        {
            if (rotatation < possibleAngles[i])
            {
                break;
            }
            
            ++i;
        }

        // Inputs below 0 give 0.
        if(i == 0)
        {
            return possibleAngles[i];
        }
        else
        {
            // Returns the closer neighbour. Ties go to the lower angle, e.g. 22.5 gives 0.
            return ((possibleAngles[i] - rotatation < rotatation - possibleAngles[i -1]) ? possibleAngles[i] : possibleAngles[i - 1]);
        }
    }
}
