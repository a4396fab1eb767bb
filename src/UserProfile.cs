using UnityEngine;

/// <summary>
/// The Facebook profile panel holding the tabs (leaderboard, gifts to send, friends to ask). As in
/// the gifts panel, the offline view wins over the login view, and the body shows only when both
/// checks pass.
/// </summary>
public class UserProfile : MonoBehaviour
{
    public AnimatorControllerV2 panelAnim;
    public Fader fbLogin;
    public Fader NoInternet;
    public Fader body;
    public SFX click;
    public SFX closeSound;

    public void OpenProfilePanel()
    {
        panelAnim.Activate(true);
        panelAnim.anim.Play("show");
        SoundManager.Play(click);
        CheckCanDoAction();
    }

    public void CloseProfilePanel()
    {
        SoundManager.Play(closeSound);
        panelAnim.Activate(true);
        panelAnim.anim.Play("hide");
    }

    public bool CheckCanDoAction()
    {
        if (!fbctr.IsFbCanvas())
        {
            body.FadeOut();
            fbLogin.FadeOut();
            NoInternet.FadeIn(true);
            return false;
        }
        if (!fbctr.isInit)
        {
            body.FadeOut();
            NoInternet.FadeOut();
            fbLogin.FadeIn(true);
            return false;
        }

        NoInternet.FadeOut();
        fbLogin.FadeOut();
        body.FadeIn(false);
        return true;
    }
}
