/*
 * Fills a UI card that advertises a game. Title, star rating, the "new" badge and the store link
 * are set immediately. The icon and cover images are downloaded in a coroutine and applied as they
 * arrive. Install opens the stored link.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public class game : MonoBehaviour 
{
	[SerializeField]
	private TextMeshProUGUI title;

	[SerializeField]
	private Image icon;

	[SerializeField]
	private Image cover;

    [SerializeField]
    private Image[] stars=new Image[5];

	[SerializeField]
	private Image logo;

    [SerializeField]
    private Color starActif;

	[SerializeField]
	private Color startInActif;

	private string link=string.Empty;

    [SerializeField]
	private GameObject isNewGame;

    private void SetStars(int nbr)
	{
		// All five star images are recolored: the first nbr get the active color and the rest the
		// inactive one, so nbr of 5 or more lights all and 0 or less lights none.
		for(int i=0;i<5;i++)
		{
            if (i < nbr)
            {
                stars[i].color = starActif;
            }
            else
            {
                stars[i].color = startInActif;
            }
		}
	}

	public void Install()
	{
		Application.OpenURL (link);
	}

	public void SetUpGame(string titleS,string iconS,string coverS,string logoS,float nbrStars,string linkS,bool isNew=false)
	{
		StartCoroutine(StartLoad (iconS,coverS));

		// A null or empty title keeps the current text. A null link keeps the previous one, but an
		// empty string replaces it.
		if (titleS != null && titleS != string.Empty) {
			title.text = titleS;
		}

		if (linkS != null) {
			link = linkS;
		}

		// The rating is rounded up, so 3.2 lights four stars.
		SetStars ((int)Mathf.Ceil(nbrStars));
        isNewGame.SetActive(isNew);
	}

	IEnumerator StartLoad(string iconL,string coverL)
	{
		WWW www;

		Sprite spriteI;

		// The icon loads before the cover, one after the other, and an empty URL skips that image.
		// Each sprite covers the whole texture with its pivot at the bottom-left.
		if (iconL != string.Empty) {
			www = new WWW (iconL);
			yield return www;
			spriteI = Sprite.Create (www.texture, new Rect (0, 0, www.texture.width, www.texture.height), new Vector2 (0, 0));
			www.Dispose ();
			if (spriteI != null) {
				icon.sprite = spriteI;
			}
		}

		if (coverL != string.Empty) {
			www = new WWW (coverL);
			yield return www;
			spriteI = Sprite.Create (www.texture, new Rect (0, 0, www.texture.width, www.texture.height), new Vector2 (0, 0));
			www.Dispose ();
			if (spriteI != null) {
				cover.sprite = spriteI;
			}
		}
		yield return 0;
	}
}
