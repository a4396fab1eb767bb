/*
 * Shows an upgrade level as a row of lit or unlit diodes, with glow animations and labels, and can
 * switch on a hit effect at the newly reached level. Show remembers that level so OnDisable can
 * switch those effects off again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConditionLevelScript : MonoBehaviour
{
    public Color colorOff;
    public Color colorOn;

    public Image[] diods = new Image[5];
    public Animator[] glows = new Animator[5];
    public GameObject[] levelIndicatorText = new GameObject[5];
    public ParticleSystem[] hits = new ParticleSystem[5];
    int curLevel;
    public void Show(int currentLevel, int maxLevel, bool justUpgraded = false)
    {
        // The arrays hold five entries by default; a larger maxLevel is only logged, and nothing
        // changes.
        if (maxLevel > diods.Length)
        {
            Debug.LogError("Max level > transform.childCount");
            return;
        }
        // Zero-based index of the highest lit diode: currentLevel 3 gives 2, so hits[2] belongs to
        // the third diode, and OnDisable clears hits 0 through 2.
        curLevel = currentLevel - 1;
        for (int i = 0; i < maxLevel; i++)
        {
            if (i >= currentLevel)
            {
                diods[i].color = colorOff;
                glows[i].Play("hide", -1, 0f);
                levelIndicatorText[i].SetActive(false);
            }
            else
            {
                diods[i].color = colorOn;
                glows[i].Play("show", -1, 0f);
                levelIndicatorText[i].SetActive(true);
            }
        }
        if (justUpgraded && curLevel < hits.Length) hits[curLevel].gameObject.SetActive(true);
    }
    void OnDisable()
    {
        for (int i = 0; i <= curLevel; i++)
        {
            hits[i].gameObject.SetActive(false);
        }
    }

}
