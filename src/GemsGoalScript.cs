/*
 * Fills one reward row with a duration as mm:ss and a gem count prefixed with "+". On special
 * levels the icon becomes the Mapper's elixir sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GemsGoalScript : MonoBehaviour
{
    Mapper mapper;

    public TextMeshProUGUI timeText;
    public TextMeshProUGUI gemsText;
    public Image rewardIcon;

	public void Awake(){
		mapper = Camera.main.GetComponent<Mapper> ();
	}

    public void SetUp(int time, int gems)
    {
        timeText.text = GetTimeTextFromSeconds(time);
        gemsText.text = "+" + gems.ToString();
        if (GlobalScript.Instance.levelObject.type == LevelType.SPECIAL) {
            rewardIcon.sprite = mapper.elixir;
        }
    }

    /// <summary>
    /// For example, 125 seconds gives 2 and 5, padded to "02:05"; minutes have no cap, so 6000
    /// seconds shows "100:00".
    /// </summary>
    string GetTimeTextFromSeconds(int seconds)
    {
        int minutes = seconds / 60;
        string minutesText = TimeToString(minutes);
        int newSeconds = seconds % 60;
        string secondsText = TimeToString(newSeconds);
        return minutesText + ":" + secondsText;
    }

    string TimeToString(int time)
    {
        string txt = time.ToString();
        if (time < 10)
        {
            txt = "0" + txt;
        }
        return txt;
    }

}
