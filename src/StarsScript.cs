/*
 * initStars shows the stars only when at least one was earned, and tints the children Star0 up to
 * Star(starsEarned-1) white. For example, two stars tint Star0 and Star1.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarsScript : MonoBehaviour
{

    public int starsEarned;
    public void showStar(int starNumber)
    {

    }
    public Transform path;


    public void initStars()
    {
        if (starsEarned != 0)
        {
            gameObject.SetActive(true);
        }

        for (int i = 0; i < starsEarned; i++)
        {
            transform.FindChild("Star" + i).GetComponent<Image>().color = Color.white;

        }

    }
}
