using System.Collections;
using UnityEngine;

/// <summary>
/// Fades a panel in and out through its CanvasGroup, in unscaled time so it also runs while the
/// game is paused. A panel faded out is deactivated; fading in activates it first.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class Fader : MonoBehaviour
{
    public float duration = 0.25f;

    public void Show()
    {
        FadeIn(true);
    }

    public void hide()
    {
        FadeOut();
    }

    /// <summary>
    /// With restart the fade starts again from transparent; without it a panel already shown stays
    /// as it is instead of blinking.
    /// </summary>
    public void FadeIn(bool restart)
    {
        if (restart || !gameObject.activeSelf)
            GetComponent<CanvasGroup>().alpha = 0;
        gameObject.SetActive(true);
        GetComponent<CanvasGroup>().blocksRaycasts = true;
        FadeTo(1);
    }

    public void FadeOut()
    {
        GetComponent<CanvasGroup>().blocksRaycasts = false;
        FadeTo(0);
    }

    void FadeTo(float alpha)
    {
        StopAllCoroutines();
        // Coroutines only run on an active object; a hidden one takes the end state at once.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(Fading(alpha));
        }
        else
        {
            GetComponent<CanvasGroup>().alpha = alpha;
            gameObject.SetActive(alpha > 0);
        }
    }

    IEnumerator Fading(float alpha)
    {
        CanvasGroup group = GetComponent<CanvasGroup>();
        while (group.alpha != alpha)
        {
            group.alpha = Mathf.MoveTowards(group.alpha, alpha, Time.unscaledDeltaTime / duration);
            yield return null;
        }
        gameObject.SetActive(alpha > 0);
    }
}
