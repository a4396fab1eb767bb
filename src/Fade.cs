using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Full-screen dim overlay; fading in pauses the game and fading out resumes it, with the animation
/// driven by unscaled time.
/// </summary>
public class Fade : MonoBehaviour
{
    public static Fade instance;                    //Statiuc instance of Fade which allows it to be accessed by any other script.
    private static Image image;                     //The main image, can be null when not in play
    /// <summary>
    /// Starts true, so the first call that does anything is FadeOut.
    /// </summary>
    public static bool fadeActive = true;

    void Awake()
    {
        instance = this;
        image = GetComponent<Image>();

        // The game starts paused under the overlay until a FadeOut sets timeScale back to 1.
        Time.timeScale = 0;
        StartCoroutine(ResetTimeScale());
    }

    IEnumerator ResetTimeScale()
    {
        yield return null;
    }

    public static void FadeIn()
    {
         // The flag stops repeated calls from restarting the fade; a missing or inactive overlay is
         // skipped entirely.
         if (!fadeActive && image != null && image.gameObject.activeInHierarchy)
        {
            // Blocks touches on what lies behind while dimmed.
            image.raycastTarget = true;

            fadeActive = true;
            if (image == null)
                return;

            image.enabled = true;
            // Instance required to fix coroutine
            instance.StartCoroutine("FadeInCoroutine");
        }
    }

    public void FadeIN()
    {
        FadeIn();
    }
    public void FadeOUT()
    {
        FadeOut();
    }

    //Fade out, animates via a coroutine (decreases the colour opacity over time).
    public static void FadeOut()
    {
        if (fadeActive && image != null && image.gameObject.activeInHierarchy)
        {

            fadeActive = false;
            image.raycastTarget = false;
            image.enabled = true;
            //Start a coroutine on the instance so it will animate
            instance.StartCoroutine("FadeOutCoroutine");
        }
    }

    /// <summary>
    /// Goes from 0 to 0.5 alpha in about half a second of real time, then pauses the game.
    /// </summary>
    IEnumerator FadeInCoroutine()
    {
        Color c = Color.black;                          //Create a new black colour
        c.a = 0;                                        //Set its opacity to be transparent
        while (c.a < 0.5f)                              //As long as opacity is below a certin threshold
        {
            c.a = Mathf.Min(0.5f, c.a + Time.unscaledDeltaTime);       //Increment the opacity
            image.color = c;                            //Set the main images colour to the new one
            yield return 0;                             //Wait a frame
        }

        Time.timeScale = 0;
    }

    //Similar to fadeInCoroutine but decreses opacity instead of increasing it
    IEnumerator FadeOutCoroutine()
    {
        Color c = Color.black;
        c.a = .5f;
        while (c.a > 0)
        {
            c.a = Mathf.Max(0, c.a - Time.unscaledDeltaTime);
            image.color = c;
            yield return 0;
        }

        image.enabled = false;

        Time.timeScale = 1;

    }

}
