/*
 * Fires an "Enable" trigger on each animator in order with a fixed gap, after an optional start
 * delay, and can cancel that sequence and fire "Disable" on all of them at once.
 */
using UnityEngine;
using System.Collections;

public class AnimatorGroupManger : MonoBehaviour {
    [SerializeField]
    private float delaiBeforeStart = 0;
    [SerializeField]
    private float delaiBetweenAnims = 0.3f;
    [SerializeField]
    private Animator[] animations = new Animator[1];

    private float tmpTime;
    private int CurrentAnimIndex = 0;

    public void Enable()
    {
        StopAllCoroutines();
        StartCoroutine(OrderedEnable());
    }

    private IEnumerator OrderedEnable()
    {
        if (delaiBeforeStart != 0)
        {
            tmpTime = Time.unscaledTime;
            // Unscaled time keeps the delays running while Time.timeScale is 0; with a 0.3 gap and
            // three animators the triggers fall at about 0, 0.3 and 0.6 seconds.
            yield return new WaitUntil(() => Time.unscaledTime > tmpTime + delaiBeforeStart);
        }

        for (int i = 0; i < animations.Length; i++)
        {
            if (animations[i] != null)
            {
                animations[i].SetTrigger("Enable");
                tmpTime = Time.unscaledTime;
                yield return new WaitUntil(() => Time.unscaledTime > tmpTime + delaiBetweenAnims);
            }
            else
            {
                // A null slot costs one frame instead of a gap.
                yield return null;
            }
        }
        yield return null;
    }

    public void Disable()
    {
        // Cancels any pending Enable triggers first, so none fires after the Disable.
        StopAllCoroutines();
        for (int i = 0; i < animations.Length; i++)
        {
            if (animations[i] != null)
            {
                animations[i].SetTrigger("Disable");
            }
        }
    }
}
