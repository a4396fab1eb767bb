/*
 * Places a hint-hand sprite at the XY of a position, with z set to 0, and shows it at 1.5 scale on
 * the UI or animal sorting layer; Hide collapses the scale to zero.
 */
using UnityEngine;

public class Hand : MonoBehaviour
{
    public void Show(Vector3 pos, bool inUI)
    {
        transform.position = new Vector2(pos.x, pos.y);
        transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        if (inUI)
        {
            GetComponent<SpriteRenderer>().sortingLayerName = "UI";
        }
        else
        {
            GetComponent<SpriteRenderer>().sortingLayerName = "Sort animals";
        }
    }

    public void Hide()
    {
        transform.localScale = Vector3.zero;
    }
}
