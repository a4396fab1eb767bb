/*
 * Shows a gem-priced preview for a special level. SetSettings fills the texts, greys the go button
 * when gems fall short, then shows the panel and replays its tween. tryLevel later reuses the
 * stored id and cost.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class SpecialLevelPreview : MonoBehaviour
{
    public LevelManager levelManager;
    public GameObject Panel;
    public GameObject btnGo;
    public GameObject textReady;

    public TextMeshProUGUI description,costText,costTextBtn;

    int levelid;
    int levelCost;
    bool enoughGems=false;

	public void SetSettings(int level,int cost,string desc)
	{
		levelid=level;
		levelCost=cost;
		description.text=desc;
		costText.text="Cost : "+cost;
		costTextBtn.text="- "+cost;
        // Strict comparison, so cost 10 with exactly 10 gems is affordable.
        if (cost > GlobalScript.Instance.GemsNumber)
        {
            enoughGems = false;
            btnGo.GetComponent<Image>().color = new Color(0.55f,0.55f,0.55f,0.55f);
            textReady.SetActive(false);
        }
        else
        {
            enoughGems = true ;
            btnGo.GetComponent<Image>().color = Color.white; 
            textReady.SetActive(true);

        }

        gameObject.SetActive(true);
		Panel.GetComponent<DOTweenAnimation>().DORestartById("0");
	}


	public void tryLevel()
	{
		if (!enoughGems)
			return;
		// The level is requested before gems are charged, and the charge is skipped when
		// CheckLevelConditions fails.
		levelManager.GoToLevel(levelid);
		if (!GlobalScript.Instance.CheckLevelConditions())
			return;
		GlobalScript.Instance.GemsNumber -= levelCost;
		GlobalScript.Instance.saveToJson();

	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
