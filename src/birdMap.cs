/*
 * Moves a bird in circles toward a destination by rotating its transform around one of two pivot
 * objects each frame, choosing the pivot that turns it toward the target. The pivots also swing in
 * and out along local x, which changes the turning radius. The same loop replays the "fly" clip on
 * a timer, flips the sprite by which pivot is higher, and keeps a shadow at a fixed offset. The
 * loop never ends; it starts in Awake and restarts in OnEnable.
 */
using UnityEngine;
using System.Collections;

public class BirdMap : MonoBehaviour
{
	//Public
	public float movementSpeed;
	public float wingsMoveSpeed;
	public float timBetweenFly;
	public GameObject rocketHead;
	public GameObject aroundR;
	public GameObject aroundL;
	public GameObject destination;
	public GameObject shadow;

	public Vector2 shadowDecal;

	//Local
	private GameObject around;

	private Vector3 attackPos;
	private Vector3 wingsTarget1;
	private Vector3 wingsTarget2;
	private Vector3 wingsTarget;
	private Vector3 shadowPos;

	private float distancR;
	private float distancL;
	private float distancAround;
	private float errorAngle;
	private float wingsHalfDistance;
	private float flyDelai;

	private Animator fly;
	private SpriteRenderer sprite;

	void Awake ()
	{
		fly = GetComponent<Animator>();
		sprite = GetComponent<SpriteRenderer>();


		// Targets come from aroundR's starting local x. A start x of 2 gives targets 3 and 1, and
		// aroundL follows the negated targets, -3 and -1.
		wingsTarget1 = new Vector3(aroundR.transform.localPosition.x*1.5f, 0, 0);
		wingsTarget2 = new Vector3(aroundR.transform.localPosition.x*0.5f, 0, 0);

		wingsTarget = wingsTarget1;
		StartCoroutine("RotateToCorrect");
	}

	void OnEnable()
	{
		// On the first activation Awake has already started it, so that copy stops first.
		StopCoroutine("RotateToCorrect");
		StartCoroutine("RotateToCorrect");
		
	}
		
	IEnumerator RotateToCorrect () 
	{
		if (destination != null)
		{
			attackPos = destination.transform.position;
		}

		while(true) 
		{
			// Yielding first makes each pass run once per frame. If destination becomes null,
			// attackPos keeps its last value.
			yield return null;

			if (destination != null)
			{
				attackPos = destination.transform.position;
			}

			distancR = Vector3.Distance(aroundR.transform.position, attackPos);
			distancL = Vector3.Distance(aroundL.transform.position, attackPos);

			distancAround = Vector3.Distance(aroundL.transform.position, aroundR.transform.position)/2;

			Vector3 SensRotation = Vector3.zero;

			// distancAround is half the gap between the pivots. The bird turns around the left
			// pivot when the target is nearer the left pivot but farther than that half-gap, or
			// when it lies within the half-gap of the right pivot; otherwise it turns around the
			// right pivot.
			if ((distancR > distancL && distancL > distancAround) || distancR < distancAround)
			{
				around = aroundL;
				SensRotation = new Vector3(0, 0, 1);
			}
			else
			{
				around = aroundR;
				SensRotation = new Vector3(0, 0, -1);
			}

			// The angle is movementSpeed * 60 degrees per second, which is movementSpeed degrees
			// per frame at 60 fps.
			transform.RotateAround (around.transform.position, SensRotation, Time.deltaTime*movementSpeed*60);

			aroundR.transform.localPosition = Vector3.MoveTowards(aroundR.transform.localPosition, wingsTarget, Time.deltaTime*wingsMoveSpeed);
			aroundL.transform.localPosition = Vector3.MoveTowards(aroundL.transform.localPosition, -wingsTarget, Time.deltaTime*wingsMoveSpeed);

			// Only aroundR's position is checked when swapping targets; aroundL just follows the
			// mirrored target.
			if (Vector3.Distance(aroundR.transform.localPosition, wingsTarget1) < 0.1f)
			{
				wingsTarget = wingsTarget2;
			}

			if (Vector3.Distance(aroundR.transform.localPosition, wingsTarget2) < 0.1f)
			{
				wingsTarget = wingsTarget1;
			}

			// The fly clip replays every timBetweenFly seconds of accumulated frame time.
			flyDelai += Time.deltaTime;

			if (flyDelai >= timBetweenFly)
			{
				flyDelai = 0;
				fly.Play("fly");
			}

			if (aroundR.transform.position.y < aroundL.transform.position.y)
			{
				sprite.flipX = false;
			}
			else
			{
				sprite.flipX = true;
			}

			// The shadow keeps its own z and copies the bird's x and y plus shadowDecal.
			shadowPos.x = transform.position.x+shadowDecal.x;
			shadowPos.y = transform.position.y+shadowDecal.y;
			shadowPos.z = shadow.transform.position.z;

			shadow.transform.position = shadowPos;
		}
	}
}
