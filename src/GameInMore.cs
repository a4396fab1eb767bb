/*
 * Fills one promoted-game card with a title, a rating of up to five stars, a store link and a
 * "new" badge, then downloads its icon and cover images. SetUpGame is the entry point: it starts
 * the image coroutine and sets the text, link, stars and badge at once, so images may appear a
 * moment later. Install opens whatever link the last SetUpGame stored.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameInMore : MonoBehaviour {

    [SerializeField]
    private TextMeshProUGUI title;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Image cover;
    [SerializeField]
    private Image logo;
    [SerializeField]
    private Color starActif;
    [SerializeField]
    private Color startInActif;
    [SerializeField]
    private Image[] stars = new Image[5];
    [SerializeField]
    private GameObject isNewGame;
    private string link = string.Empty; 

    /// <summary>
    /// Colours the first nbr stars as active and the rest inactive; a value of 5 or more lights
    /// every star, and 0 or less lights none.
    /// </summary>
    private void SetStars(int nbr)
    {
        for(int a =0; a < 5; a++)
        {
            if(a < nbr)
            {
                stars[a].color = starActif;
            }else
            {
                stars[a].color = startInActif;
            }
        }
    }

    public void Install()
    {
        Application.OpenURL(link);
    }

    public void SetUpGame(string titleS, string iconS, string coverS, string logoS, float nbrStars, string linkS, bool isNew = false)
    {
        StartCoroutine(loadImages(iconS, coverS));
        // An empty or null title leaves the existing text, and a null link keeps the previous one.
        if (titleS != null && titleS != string.Empty)
            title.text = titleS;
        if(linkS != null)
        {
            link = linkS;
        }
        // Ratings round up, so 3.2 shows 4 stars.
        SetStars((int)Mathf.Ceil(nbrStars));
        isNewGame.SetActive(isNew);
    }

    /// <summary>
    /// Downloads the icon, then the cover, one after the other; an empty URL skips that image. Each
    /// sprite covers the whole texture with its pivot at the bottom-left corner.
    /// </summary>
    IEnumerator loadImages(string iconL, string coverL)
    {
        if (iconL != string.Empty)
        {
            WWW www = new WWW(iconL);
            yield return www;
            Sprite spriteI = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
            www.Dispose();
            if (spriteI != null)
            {
                icon.sprite = spriteI;
            }
        }
        if (coverL != string.Empty)
        {
            WWW www = new WWW(coverL);
            yield return www;
            Sprite spriteI = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
            www.Dispose();
            if (spriteI != null)
            {
                cover.sprite = spriteI;
            }
        }
        yield return 0;
    }
}
