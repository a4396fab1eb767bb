/*
 * Shows a speech-cloud hint at a world position. Show sets the text and moves the cloud's sprites
 * to the requested sorting layer when that layer changes. After an optional scaled-time delay it
 * plays a show animation picked by the quadrant of the position. Showing also pauses the game by
 * setting Time.timeScale to 0 for four unscaled seconds, then sets it back to 1 and plays the
 * matching hide animation; frames while Fade.fadeActive is true do not count toward the four
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class CloudTuto : MonoBehaviour
{

    [SerializeField]
    Animator anim;
    [SerializeField]
    TextMeshPro hintText;

    bool inUI;
    /// <summary>
    /// Last sorting layer applied; Show compares against it so SwitchLayer runs only when the layer
    /// changes.
    /// </summary>
    string currentLayer;

    public void Show(Vector3 pos, string desc, string layer, float delai = 0)
    {
        transform.position = pos;
        hintText.text = desc;

        if (layer != currentLayer)
        {
            currentLayer = layer;
            SwitchLayer();
        }

        StartCoroutine(AutoShow(delai));      
    }

    void SwitchLayer()
    {
        hintText.sortingLayerID = SortingLayer.NameToID(currentLayer);

        // GetComponentsInChildren includes this object's own Transform, so a SpriteRenderer on the
        // root is updated as well.
        Transform[] childs = gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform ren in childs)
        {
            if (ren.GetComponent<SpriteRenderer>() != null)
            {
                ren.GetComponent<SpriteRenderer>().sortingLayerName = currentLayer;
            }
        }
    }

    void ShowAnimation()
    {
        // The quadrant comes from the signs of the world position; a point with x or y exactly 0
        // falls through to the bottom-left variant.
        if (transform.position.x > 0 && transform.position.y > 0)
        {
            anim.Play("showTR", -1, 0);
        }

        else if (transform.position.x < 0 && transform.position.y > 0)
        {
            anim.Play("showTL", -1, 0);
        }

        else if (transform.position.x > 0 && transform.position.y < 0)
        {
            anim.Play("showBR", -1, 0);
        }

        else
        {
            anim.Play("showBL", -1, 0);
        }

        StartCoroutine(AutoHide());
    }

    void HideAnimation()
    {
        if (transform.position.x > 0 && transform.position.y > 0)
        {
            anim.Play("hideTR", -1, 0);
        }

        else if (transform.position.x < 0 && transform.position.y > 0)
        {
            anim.Play("hideTL", -1, 0);
        }

        else if (transform.position.x > 0 && transform.position.y < 0)
        {
            anim.Play("hideBR", -1, 0);
        }

        else
        {
            anim.Play("hideBL", -1, 0);
        }
    }

    IEnumerator AutoShow(float delai)
    {
        // WaitForSeconds counts scaled time, so the delay does not run down while Time.timeScale
        // is 0.
        yield return new WaitForSeconds(delai);
        ShowAnimation();
    }

    IEnumerator AutoHide()
    {
        Time.timeScale = 0;
        float timer = 0;

        while (timer < 4)
        {
            yield return null;
            if (!Fade.fadeActive)
            {
                timer += Time.unscaledDeltaTime;
            }
        }

        Time.timeScale = 1;
        HideAnimation();
    }
}
