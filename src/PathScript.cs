/*
 * When pathAnimationFinished runs, the next level's button becomes visible.
 */
using UnityEngine;

public class PathScript : MonoBehaviour {
    public Transform nextLevelButton;


    private void pathAnimationFinished()
    {
        nextLevelButton.gameObject.SetActive(true);
    }
}
