/*
 * Widens this RectTransform at Start by half the screen's extra pixel width beyond
 * initialSectionWidth, using integer math: 1080 against 720 adds 180, and a narrower screen
 * shrinks it.
 */
using UnityEngine;
using System.Collections;

public class adjustLevelPath : MonoBehaviour {
	public int initialSectionWidth;
	private Vector2 initWidth;
	// Use this for initialization
	void Start () {
		initWidth =  this.GetComponent<RectTransform>().sizeDelta;
		this.GetComponent<RectTransform>().sizeDelta = initWidth + new Vector2( (Camera.main.pixelWidth - initialSectionWidth) / 2, 0);
	}
	
	IEnumerator adjust () {
			while (true)
			{

			this.GetComponent<RectTransform>().sizeDelta = initWidth + new Vector2( (Camera.main.pixelWidth - initialSectionWidth) / 2, 0);
			yield return null;
			}

	
	}
}
