/*
 * Hides locked sections. When there are fewer than seven levels, the first section waits a frame,
 * widens to the camera's pixel width divided by the pixel-perfect ratio, and shifts its parent
 * left by half that width.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapSection : MonoBehaviour {
    public int index;
    public LevelState myState;
	// Use this for initialization
	void Start ()
    {
        
		if (myState == LevelState.LOCKED)
        {
            gameObject.SetActive(false);
        }
        else if (index==1 && GlobalScript.Instance.levelsInfo.Count<7)
        {
           StartCoroutine(adjust());
        }
	}

    IEnumerator adjust()
    {
        yield return null;
        GetComponent<LayoutElement>().minWidth = Camera.main.pixelWidth / Camera.main.GetComponent<PixelPerfectCamera>().ratio;
        transform.parent.transform.localPosition = new Vector3(-GetComponent<LayoutElement>().minWidth/2, 0, 0);
    }
}
