/*
 * Drives a profile picture slot with a loading overlay: StartLoading shows the overlay opaque
 * white, and SetPicture swaps in a sprite and hides the overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using Fbctr;
using DG.Tweening;
using TMPro;

public class FbPicture : MonoBehaviour
{
    public GameObject userPicture;
    public GameObject loading;
    public SFX clickNormal;
    public bool isLoading=false;
    
    public void StartLoading()
    {
        isLoading = true;
        loading.GetComponent<Image>().color = Color.white;
    }
    public void SetPicture(Sprite pic)
    {
        if (pic!=null)
        userPicture.GetComponent<Image>().sprite = pic;
        isLoading = false;
        // Only alpha is zeroed, keeping the overlay's colour; a null sprite still clears the
        // loading state.
        Color c = loading.GetComponent<Image>().color;
        c.a = 0;
        loading.GetComponent<Image>().color=c;
    }

    public void Login()
    {
        SoundManager.Play(clickNormal, Vector3.zero);
        StartLoading();
        fbctr.UserAccount.login();
    }
    
}
