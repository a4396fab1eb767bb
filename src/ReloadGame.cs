/*
 * Goes back to the Connect scene after resetting the fbctr user account, if it is initialized, and
 * destroying the GlobalScript object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReloadGame : MonoBehaviour
{
    public GameObject fbctrGO;
    public GameObject globalScriptGO;
    public GameObject FBeditorGO;

    public void Home()
    {
        if (fbctr.isInit)
            fbctr.UserAccount.Reset();
        GameObject.Destroy(GameObject.FindObjectOfType<GlobalScript>().gameObject, 0);
        SceneManager.LoadScene("Connect");
    }
}
