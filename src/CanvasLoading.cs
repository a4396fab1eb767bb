/*
 * Hides every listed canvas, clears the list so later calls skip those canvases, then restarts the
 * chicken's walk.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class CanvasLoading : MonoBehaviour {

	public ChickenLoading chicken;
	public List<Canvas> canvass;

	public void Load()
	{
		foreach (Canvas i in canvass)
		{
			if (i != null)
			{
				i.gameObject.SetActive(false);
			}
		}

		canvass.Clear();

		chicken.Load();
	}
}
