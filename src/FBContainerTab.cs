/*
 * A tab page that shows its fader, animator and extra animators when focused and hides them when
 * focus is lost.
 */
using UnityEngine;

public class FBContainerTab : MonoBehaviour
{
    public Fader fader;
    public Animator anim;

    public bool focused = false;

    public string tabTitle = string.Empty;

    public AnimatorControllerV2[] optionalAnims = new AnimatorControllerV2[0];

    /// <summary>
    /// Virtual so a tab type can load more. The fader's object is activated before Show, and null
    /// slots in optionalAnims are skipped.
    /// </summary>
    public virtual void LoadContents()
    {
        fader.gameObject.SetActive(true);
        anim.SetBool("shown", true);
        fader.Show();
        focused = true;
        if(optionalAnims.Length>0)
        {
            for(int i = 0; i < optionalAnims.Length; i++)
            {
                if(optionalAnims[i] != null)
                {
                    optionalAnims[i].Activate(true);
                }
            }
        }
    }

    /// <summary>
    /// Reverses LoadContents, except that the fader's object stays active.
    /// </summary>
    public void LoseFocus()
    {
        anim.SetBool("shown", false);
        fader.hide();
        focused = false;
        if(optionalAnims.Length>0)
        {
            for(int i = 0; i < optionalAnims.Length; i++)
            {
                if(optionalAnims[i] != null)
                {
                    optionalAnims[i].DisActivate();
                }
            }
        }
    }
}
