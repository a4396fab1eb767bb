/*
 * Walks a UI chicken back and forth between two marker rects without end. At each end it mirrors
 * the chicken through the sign of its x scale and moves a grass rect to sit distance units inside
 * the far marker. Load runs on Awake and can be called again; it stops any running walk and
 * restarts from the left marker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChickenLoading : MonoBehaviour 
{
	public RectTransform fLeft;
	public RectTransform fRight;
	public RectTransform grass;

	public float speed;
	public float distance;

	void Awake()
	{
		Load();
	}

	public void Load()
	{
		StopCoroutine("Walk");
		StartCoroutine("Walk");
	}

	IEnumerator Walk()
	{
		gameObject.GetComponent<Animator>().Play("side");


		RectTransform chicken = gameObject.GetComponent<RectTransform>();

		chicken.localPosition = fLeft.localPosition;
		// Negative x scale is used while heading to fRight and positive while heading to fLeft.
		chicken.localScale = new Vector3(-100, 100, 1);

		Vector3 target = fRight.localPosition;
		grass.localPosition = fRight.localPosition+new Vector3(-distance, 0, 0);

		while(true)
		{
			chicken.localPosition = Vector3.MoveTowards(chicken.localPosition, target, speed*Time.deltaTime);

			// MoveTowards returns the target exactly on the final step, so the equality check
			// detects arrival.
			if (chicken.localPosition == fLeft.localPosition)
			{
				target = fRight.localPosition;
				chicken.localScale = new Vector3(-100, 100, 1);
				grass.localPosition = fRight.localPosition+new Vector3(-distance, 0, 0);
			}
			else if (chicken.localPosition == fRight.localPosition)
			{
				target = fLeft.localPosition;
				chicken.localScale = new Vector3(100, 100, 1);
				grass.localPosition = fLeft.localPosition+new Vector3(distance, 0, 0);
			}

			yield return null;
		}
	}

}
