/*
 * Drives a plane's Animator on separate layers. Layer 2 plays send and return clips chosen by
 * speed, layer 1 plays engine on and off, and layer 3 plays one of six level looks.
 */
using UnityEngine;
using System.Collections;

public class planeShop : MonoBehaviour
{
	Animator planeAnim;
	int lvl=1;

	public float bounceZone =0.1f;
	public float bounceSpeed =1.0f;

	void Awake()
	{
		planeAnim = GetComponent<Animator>();
	}

	public void Send(int speed)
	{
		planeAnim.Play("go "+speed,2);
	}

	public void Recall(int speed)
	{
		planeAnim.Play("come "+speed,2);
	}

	public void EngineOn()
	{
		planeAnim.Play("turn",1);
	}

	public void EngineOff()
	{
		planeAnim.Play("stop",1);
	}

	public void SelectLevel(int i)
	{
		// Only values 0 to 5 are accepted; others leave both the animation and lvl unchanged.
		if (i < 6 && i >= 0) 
		{
			planeAnim.Play("level"+i,3);
			lvl=i;
		}
	}

	IEnumerator Bounce()
	{
		Vector3 target = transform.localPosition;
		while (true)
		{
			// From a resting y of 0, the target goes to bounceZone and then flips sign on each
			// arrival, so the plane moves between +bounceZone and -bounceZone.
			if (target == transform.localPosition)
			{
				if (target.y == 0)
				{
					target.y = bounceZone;
				}
				else
				{
					target.y *= -1;
				}
			}

			transform.localPosition = Vector3.MoveTowards(transform.localPosition,target,bounceSpeed * Time.deltaTime);

			yield return null;
		}
	}
}
