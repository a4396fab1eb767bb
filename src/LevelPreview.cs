/*
 * Fills and animates the level preview panel. SetSettings writes the player's best time and,
 * unless the goal type is "none", a goal time with a label and a gold, silver or bronze colour. It
 * then stores the level, so RetryLevel can start it through LevelManager and close the panel.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class LevelPreview : MonoBehaviour
{

    public LevelManager levelManager;
    public Image raycastBlocker;
    public Animator panelAnim;
    public GameObject Panel;
    public TextMeshProUGUI gloalTitle;
    public TextMeshProUGUI goalTime;
    public TextMeshProUGUI PlayerTime;
    public TextMeshProUGUI levelIndex;
    public Color gold;
    public Color silver;
    public Color bronze;
    public SFX openSound;
    public SFX CloseSound;
    int levelid;

    //called from current level to open this panel
    public void SetSettings(int level, int bestTime, int nextTime, string type)
    {
        SoundManager.Play(openSound, Vector3.zero);
        PlayerTime.text = StringifyTime(bestTime);
        // A type other than the three medal names still shows the goal but keeps the previous
        // colour.
        if (type != "none")
        {
            goalTime.text = StringifyTime(nextTime);
            if (!goalTime.gameObject.activeInHierarchy)
            {
                goalTime.gameObject.SetActive(true);
                gloalTitle.gameObject.SetActive(true);
            }
            gloalTitle.text = type + " time:";

            switch (type)
            {
                case "gold":
                    goalTime.color = gold;
                    break;
                case "silver":
                    goalTime.color = silver;
                    break;
                case "bronze":
                    goalTime.color = bronze;
                    break;
            }
        }
        else
        {
            goalTime.gameObject.SetActive(false);
            gloalTitle.gameObject.SetActive(false);
        }
        levelid = level;

        // The raycast blocker is on while the panel is shown and off after Hide, keeping taps from
        // reaching the map behind it.
        raycastBlocker.enabled = true;
        panelAnim.Play("show");
        levelIndex.text = "Level " + level.ToString();

    }

    public void Hide()
    {
        SoundManager.Play(CloseSound, Vector3.zero);

        raycastBlocker.enabled = false;
        panelAnim.Play("hide");
    }

    public void RetryLevel()
    {

        levelManager.GoToLevel(levelid);
        Hide();
    }

    void GetSettings()
    {

    }

    /// <summary>
    /// Formats seconds as zero-padded mm:ss. For example, 125 gives "02:05". Minutes are not
    /// capped, so 6000 gives "100:00".
    /// </summary>
    string StringifyTime(int secd)
    {
        int sec = secd % 60;
        int min = secd / 60;
        string minAdd = string.Empty;
        string secAdd = string.Empty;
        if (sec < 10)
        {
            secAdd = "0";
        }
        if (min < 10)
        {
            minAdd = "0";
        }
        return minAdd + min + ":" + secAdd + sec;
    }
}
