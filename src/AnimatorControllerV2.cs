/*
 * Wraps an Animator so it can be switched on and off by disabling the Animator component, the
 * GameObject, or both, as the two flags choose; isActive turns repeated Activate or DisActivate
 * calls into no-ops.
 */
using UnityEngine;

public class AnimatorControllerV2 : MonoBehaviour
{
    public Animator anim;
    private bool isActive = false;
    [SerializeField]
    private bool disableAnimator = false;
    [SerializeField]
    private bool disableGameObject = true;
    [SerializeField]
    private bool initillyActive = true;

    private void Start()
    {
        if (anim == null)
        {
            // Falls back to an Animator on the same GameObject; Activate and DisActivate repeat
            // this lookup so calls arriving before Start still have one.
            anim = GetComponent<Animator>();
        }
        if (initillyActive)
        {
            // isActive is set to the opposite state first, so the following call passes its guard
            // and actually applies the initial state.
            isActive = false;
            Activate(true);
        }
        else
        {
            isActive = true;
            DisActivate();
        }
    }

    public void DisActivate()
    {
        if (anim == null)
        {
            anim = GetComponent<Animator>();
        }

        if (isActive)
        {
            isActive = false;

            if (disableAnimator)
            {
                anim.enabled = false;
            }

            if (disableGameObject)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void Activate(bool active = true)
    {
        if (anim == null)
        {
            anim = GetComponent<Animator>();
        }

        if (active)
        {
            if (!isActive)
            {
                isActive = true;
                if (disableAnimator)
                {
                    anim.enabled = true;
                }
                if (disableGameObject)
                {
                    gameObject.SetActive(true);
                }
            }
        }
        else
        {
            DisActivate();
        }
    }
}
