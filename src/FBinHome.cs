/*
 * Puts the signed-in user's picture on a home-screen button, and for a player not yet signed in
 * opens a panel with either a no-internet or a login prompt. Once logged in, either already in
 * Awake or later through HasLoggedIn, the picture is set and the button stops being interactable.
 * The success handler also unsubscribes itself and triggers "Disable" on the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class FBinHome : MonoBehaviour
{
    public FbPicture userPicture;
    public Animator panelAnim;
    public Animator NoInternet;
    public Animator fbLogin;


    void Awake()
    {
        if (fbctr.isInit && fbctr.UserAccount.user != null)
        {
            userPicture.transform.localScale = Vector3.one;
            userPicture.gameObject.SetActive(true);
            userPicture.SetPicture(fbctr.UserAccount.user.picture);
            this.GetComponent<Button>().interactable = false;
        }
        else
        {
            fbctr.UserAccount.HasLoggedIn += loginCallBack;
        }
    }

    public void OpenPanel()
    {
        panelAnim.SetTrigger("Enable");
        CheckCanDoAction();
    }

    public void Login()
    {
        fbctr.UserAccount.login(null);
    }
    void loginCallBack(object sender, EventArgs e)
    {
        userPicture.transform.localScale = Vector3.one;
        userPicture.SetPicture(fbctr.UserAccount.user.picture);
        this.GetComponent<Button>().interactable = false;
        fbctr.UserAccount.HasLoggedIn -= loginCallBack;
        panelAnim.SetTrigger("Disable");
    }

    void OnDestroy()
    {
        fbctr.UserAccount.HasLoggedIn -= loginCallBack;
    }

    /// <summary>
    /// Only the two prompt animators are set here. True is returned only when fbctr.IsFbCanvas()
    /// and fbctr.isInit both hold, and in that case neither prompt is shown.
    /// </summary>
    private bool CheckCanDoAction()
    {
        if (!fbctr.IsFbCanvas())
        {
            NoInternet.SetBool("shown", true);
            fbLogin.SetBool("shown", false);
            return false;
        }
        if (!fbctr.isInit)
        {
            fbLogin.SetBool("shown", true);
            NoInternet.SetBool("shown", false);
            return false;
        }
        
            NoInternet.SetBool("shown", false);
            fbLogin.SetBool("shown", false);
        return true;
    }
}
