/*
 * Drives the pre-level goals panel. It fills the mission rows and the gold, silver and bronze
 * reward tiers from the MissionManager reached through the Mapper on the main camera, then shows
 * the panel while pausing the game. StartLevel hides the panel and resumes play. Awake must have
 * run before SetUpPanel or its two parts, because they read the cached mapper and missionManager.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class PanelGoalsScript : MonoBehaviour
{

    private Mapper mapper;
    public Animator panelAnim;

    private MissionManager missionManager;
    public Transform missionsGoalsList;
    public TextMeshProUGUI gemsRewardFinish;

    public GemsGoalScript goldGemsGoalScript;
    public GemsGoalScript silverGemsGoalScript;
    public GemsGoalScript bronzeGemsGoalScript;
    public TextMeshProUGUI currentLevel;

    public Image rewardIcon;

    public Transform hiddenPos;

    public SFX clickNormal;

    private void Awake()
    {
        mapper = Camera.main.GetComponent<Mapper>();
        missionManager = mapper.missionManager;

        currentLevel.text = "Level " + GlobalScript.Instance.levelNumber;
    }

    //when the level starts
    public void StartLevel()
    {
        SoundManager.Play(clickNormal);

        mapper.gameManager.Resume();
        panelAnim.Play("hide");
        Fade.FadeOut();
    }

    public void SetUpMissionsUI()
    {
        //make sure we set goals that exist
        for (int i = 0; i < missionsGoalsList.childCount; i++)
        {
            // Rows and missions are paired by index, and a child without GoalListElementScript is
            // skipped but still uses up its index. With four rows and two missions, rows 0 and 1
            // show missions 0 and 1 and rows 2 and 3 are hidden; missions beyond the row count
            // never appear.
            GameObject listElement = missionsGoalsList.GetChild(i).gameObject;
            if (listElement.GetComponent<GoalListElementScript>())
            {
                //display if there is a corresponding mission
                if (i < missionManager.missions.Count)
                {
                    MissionObject mission = missionManager.missions[i];

                    listElement.SetActive(true);

                    GoalListElementScript goalList =
                        listElement.GetComponent<GoalListElementScript>();
                    goalList.SetUp(mission);
                }
                else
                {
                    listElement.SetActive(false);
                }
            }
        }
    }

    public void SetUpRewardsUI()
    {
        gemsRewardFinish.text = missionManager.finishRewards.ToString();
        goldGemsGoalScript.SetUp(missionManager.goldTime,
                                 missionManager.goldRewards);
        silverGemsGoalScript.SetUp(missionManager.silverTime,
                                   missionManager.silverRewards);
        bronzeGemsGoalScript.SetUp(missionManager.bronzeTime,
                                   missionManager.bronzeRewards);

        // Only special levels swap the reward icon to the elixir sprite; other levels keep
        // whatever sprite the Image already has.
        if (GlobalScript.Instance.levelObject.type == LevelType.SPECIAL)
        {
            rewardIcon.sprite = mapper.elixir;
        }
    }

    public void SetUpPanel()
    {
        SetUpMissionsUI();
        SetUpRewardsUI();
    }

    public void ShowUi()
    {
        base.transform.localPosition= Vector3.zero;
        panelAnim.Play("show");

        mapper.gameManager.Pause();

        Fade.FadeIn();
    }


}
