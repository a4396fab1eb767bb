/*
 * Switches a login button between idle, loading and error states by scaling its parts to zero or
 * one while a login attempt runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FBLoginHandle : MonoBehaviour
{
    public Transform btn;
    public Transform loading;
    public Transform errLogin;
    public Animator btnAnim;
    /// <summary>
    /// Subscribes to both outcome events and shows only the loading indicator; the login itself is
    /// not started here.
    /// </summary>
    public void startLogin()
    {
        fbctr.UserAccount.HasLoggedIn += loginCallBack;
        fbctr.UserAccount.HasErrLoggedIn += ErrorloginCallBack;
        errLogin.localScale = Vector3.zero;
        loading.localScale = Vector3.one;
        btn.localScale = Vector3.zero;
    }
    /// <summary>
    /// Each callback removes both handlers, so only the first outcome of an attempt is handled, and
    /// startLogin must be called again for the next attempt.
    /// </summary>
    void loginCallBack(object sender, EventArgs e)
    {
        fbctr.UserAccount.HasLoggedIn -= loginCallBack;
        fbctr.UserAccount.HasErrLoggedIn -= ErrorloginCallBack;
        loading.localScale = Vector3.zero;


    }

    void ErrorloginCallBack(object sender, EventArgs e)
    {
        fbctr.UserAccount.HasLoggedIn -= loginCallBack;
        fbctr.UserAccount.HasErrLoggedIn -= ErrorloginCallBack;
        loading.localScale = Vector3.zero;
        btn.localScale = Vector3.one;
        errLogin.localScale = Vector3.one;
        btnAnim.SetTrigger("Enable");
        // The error message clears itself 4 seconds after the last error.
        StopAllCoroutines();
        StartCoroutine(HideErr());
    }
    IEnumerator HideErr()
    {
        yield return new WaitForSeconds(4f);
        errLogin.localScale = Vector3.zero;
    }
}
