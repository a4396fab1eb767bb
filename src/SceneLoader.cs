/*
 * Loads a scene asynchronously while a progress bar follows its progress each frame. The loader
 * object is activated before StartCoroutine because a coroutine cannot start on an inactive
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneLoader : MonoBehaviour
{

    private AsyncOperation operation;
    public Image progressBar;

    public void GoToScene(string level)
    {
        operation = SceneManager.LoadSceneAsync(level);
        gameObject.SetActive(true);
        StartCoroutine("LoadScene");
    }

    IEnumerator LoadScene()
    {
        progressBar.fillAmount = 0;

        while (!operation.isDone)
        {
            progressBar.fillAmount = operation.progress;

            yield return 0;
        }
    }
}
