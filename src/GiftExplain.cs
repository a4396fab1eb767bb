/*
 * Flips an animator's "shown" bool on each ToggleShow; OnEnable pre-clears it so every enable
 * starts shown.
 */
using UnityEngine;

public class GiftExplain : MonoBehaviour {
    public Animator anim;

    private bool shown = true;

    void OnEnable()
    {
        shown = false;
        ToggleShow();
    }

    public void ToggleShow()
    {
        shown = !shown;
        anim.SetBool("shown", shown);
    }
}
