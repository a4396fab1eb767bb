/*
 * A result button. A starsValue of -1 just returns to the Map scene. Any other value records that
 * many stars, a best time of 99 and 5, 10 or 15 gems, then finishes the level and swaps the stars
 * panel for the map button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelSceneButton : MonoBehaviour
{
    public int starsValue;
    public GameObject starsPanel;
    public GameObject goToMap;
    
    // Use this for initialization
    void Start()
    {

        GetComponent<Button>().onClick.AddListener(() => { setLevelFinished(); });
    }

    void setLevelFinished()
    {
        if (starsValue == -1)
        {
            Application.LoadLevel("Map");
            return;
        }
        
        GlobalScript.Instance.levelObject.Stars = starsValue;
        GlobalScript.Instance.levelObject.bestTime = 99;
        int gemsRead = Random.Range(1, 4);
        GlobalScript.Instance.GemsNumber += gemsRead *5;
       
        GlobalScript.Instance.LevelFinished();
       
        starsPanel.SetActive(false);
       goToMap.SetActive(true);
    }
}
