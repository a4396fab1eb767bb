/*
 * Runs the splash: the object survives scene loads and plays its "logo" animation, and the cat
 * methods switch the Spine animation. CatOnIdle starts LoadNext, which waits 5 seconds, loads
 * "Connect" asynchronously and then plays "fadeIn"; Distroy removes the object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using Spine.Unity;

public class splashScreen : MonoBehaviour {
    public SkeletonAnimation cat;

    AsyncOperation loader;

	// Use this for initialization
	void Start ()
    {
        // Kept alive so "fadeIn" can still play after the new scene loads.
        DontDestroyOnLoad(gameObject);
        GetComponent<Animator>().Play("logo");
	}
	
    public void CatHitGround()
    {
        cat.state.SetAnimation(0,"jump", false);
    }

    public void CatOnIdle()
    {
        cat.timeScale = 1f;
        cat.state.SetAnimation(0, "idle", true);
        StartCoroutine(LoadNext());

    }

    IEnumerator LoadNext()
    {
        yield return new WaitForSeconds(5f);
        loader = SceneManager.LoadSceneAsync("Connect");
        loader.priority = 0;
        while (!loader.isDone)
        {
            yield return null;
        }

        GetComponent<Animator>().Play("fadeIn");


    }

    public void Distroy()
    {
        Destroy(gameObject);
    }

}
