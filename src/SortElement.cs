/*
 * Turns a world y position into a sprite sorting order so lower objects draw in front. y from 200
 * down to -200 maps linearly onto -1000 to 1000, clamped, and sortingPriority is added to each
 * sprite.
 */
using UnityEngine;

public class SortElement : MonoBehaviour
{
	public SpriteRenderer[] sprites;
	public int sortingPriority;

	private ISortable sortable;

	private int sMin = -1000;
	private int sMax = 1000;
	//décalage
	private float s = -1000;
	//position minimale
	private float pMin = -200;
	//position max
	private float pMax = 200;

	void Awake()
	{
		sortable = GetComponent<ISortable>();
	}

	public void Sort(Vector3 position)
	{
		// For y = 0: (0 - 200) / (-400) = 0.5, times 2000 = 1000, minus 1000 gives order 0.
		s = ((position.y - pMax)/(pMin - pMax));
		s *= (sMax-sMin);
		s += sMin;
		if (s > sMax)
			s = sMax;

		if (s < sMin)
			s = sMin;

		foreach (SpriteRenderer sprite in sprites)
		{
			sprite.sortingOrder = sortingPriority + (int)s;
		}
	}
}
