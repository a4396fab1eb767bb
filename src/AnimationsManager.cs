/*
 * Plays a fixed sequence of animators one step per PlayNext call and resets them all with HideAll,
 * using either plain Animators or AnimatorControllerV2 wrappers as useAnimV2 selects.
 */
using UnityEngine;

public class AnimationsManager : MonoBehaviour
{
    [SerializeField]
    private bool useAnimV2 = false;

    private int currentAnim = 0;

    private bool currentStatus;
    [SerializeField]
    private Animator[] anims = new Animator[1];
    [SerializeField]
    private AnimatorControllerV2[] animsV2 = new AnimatorControllerV2[0];

    public void PlayNext()
    {
        if (useAnimV2)
        {
            if (currentAnim < animsV2.Length && animsV2[currentAnim] != null)
            {
                animsV2[currentAnim].Activate(true);
                animsV2[currentAnim].anim.SetTrigger("Enable");
            }
        }
        else
        {
            if (currentAnim < anims.Length && anims[currentAnim] != null)
            {
                anims[currentAnim].SetTrigger("Enable");
            }
        }
        // The index advances even when the slot is null or past the end, so a null slot still uses
        // up a step; with three slots, a fourth call does nothing until HideAll resets the index.
        currentAnim++;
    }

    public void HideAll()
    {
        currentAnim = 0;
        if (useAnimV2)
        {
            for (int i = 0; i < animsV2.Length; i++)
            {
                if (animsV2[i] != null)
                {
                    // Activated first so a wrapper that switched off its GameObject or Animator is
                    // running again when the Disable trigger is set.
                    animsV2[i].Activate(true);
                    animsV2[i].anim.SetTrigger("Disable");
                }
            }
        }
        else
        {
            for (int i = 0; i < anims.Length; i++)
            {
                if (anims[i] != null)
                {
                    anims[i].SetTrigger("Disable");
                }
            }
        }
    }
}
