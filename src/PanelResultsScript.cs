/*
 * Shows the end-of-level results. ShowUi plays sounds, offers the rating prompt, enables the
 * next-level button and plays the show animation; EndOfLevel then pauses the game, prints the
 * times, grants the rewards and records the stars and best time. ShowStars then grows each earned
 * star in turn with a bouncing width. starsEarned and rewardsEarned drive all of it, and they are
 * 3 and 2 unless set beforehand.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;

public class PanelResultsScript : MonoBehaviour
{
    public Mapper mapper;
    public Animator panelAnim;

    public int starsEarned = 3;
    public int rewardsEarned = 2;

    public TextMeshProUGUI timeText;
    public TextMeshProUGUI bestTimeText;
    public TextMeshProUGUI GemsText;
    public GameObject newHighScore;
    public GameObject failed;
    public GameObject[] stars;
    public ParticleSystem firework;
    private Transform starsTransform;

    public GameObject nextLevelBtn;

    public GameObject sunShine;

    public SFX clickNormal;
    public SFX clickClose;
    public SFX winsound;
    public SFX loseSound;
    public SFX starPopSound;

    void Awake()
    {
        starsTransform = this.transform.FindChild("Panel").FindChild("Stars");
    }

    private void EndOfLevel()
    {
        mapper.gameManager.Pause();
        timeText.text = GetTimeTextFromSeconds(mapper.timePanelScript.CurrentTime);
        GemsText.text = rewardsEarned.ToString();
        GetComponent<PanelResultsAddGems>().SetReward(rewardsEarned);

        if (GlobalScript.Instance.levelObject.type == LevelType.SPECIAL)
        {
            GlobalScript.Instance.elixirNumber += rewardsEarned;
        }
        else
        {
            GlobalScript.Instance.GemsNumber += rewardsEarned;
        }

        // The time as the record counts it: each elixir's rollback duration is added back on.
        // Rewinding with elixirs therefore cannot produce a lower record.
        int countedTime = mapper.timePanelScript.CurrentTime +
            (mapper.gameManager.elixirsUsed *
            mapper.stopTimeScript.rollbackTimeDuration);

        //display best time
        if (countedTime < mapper.missionManager.bestTime)
        {
            // Example: a CurrentTime of 80, two elixirs used and a rollback duration of 10 give a
            // counted 100. Against a stored best of 95, the stored 95 is shown, and a tie also
            // shows the stored value.
            bestTimeText.text = GetTimeTextFromSeconds(countedTime);
        }
        else
        {
            bestTimeText.text =
                GetTimeTextFromSeconds(mapper.missionManager.bestTime);
        }

        // The stars are recorded whatever the time; LevelFinished keeps the most.
        GlobalScript.Instance.levelObject.Stars = starsEarned;
        //record only if time is better than current record in the level
        if (countedTime < GlobalScript.Instance.levelObject.bestTime)
        {
            GlobalScript.Instance.levelObject.bestTime = countedTime;
        }

        GlobalScript.Instance.LevelFinished();
    }

    public void LevelFailed()
    {
        SoundManager.Play(loseSound);
        failed.SetActive(true);
    }

    //time to minutes and seconds in text
    string GetTimeTextFromSeconds(int seconds)
    {
        // Example: 125 seconds gives 2 and 5, padded to "02:05". Minutes are not wrapped, so 6000
        // seconds gives "100:00".
        int minutes = seconds / 60;
        string minutesText = TimeToString(minutes);
        int secondes = seconds % 60;
        string secondesText = TimeToString(secondes);
        return minutesText + ":" + secondesText;
    }

    //converts the time to a string with 0 on the left if lower than 10
    string TimeToString(int time)
    {
        string text = time.ToString();
        if (time < 10)
        {
            text = "0" + text;
        }
        return text;
    }

    // ========= button functions ======== //
    public void GoToMap()
    {
        SoundManager.Play(clickNormal);
        mapper.gameManager.GoToMap();
    }
    public void Restart()
    {
        SoundManager.Play(clickNormal);
        mapper.gameManager.RestartLevel();
    }
    public void NextLevel()
    {
        SoundManager.Play(clickNormal);
        mapper.gameManager.NextLevel();
    }

    public void ShowUi()
    {
        if (starsEarned > 0)
            SoundManager.Play(winsound);

        // The rating prompt is offered only for two or more stars, and only from level 6 on.
        if (starsEarned > 1 && GlobalScript.Instance.levelNumber > 5)
            GetComponent<RateAndReport>().OpenProposation();

        ShowNextLevel();

        Fade.FadeIn();

        base.transform.localPosition = Vector3.zero;
        panelAnim.Play("show");

        // Results are computed and rewards granted after the panel is shown, once per level.
        EndOfLevel();

        StartCoroutine("ShowStars");
    }

    private void ShowNextLevel()
    {
        if (starsEarned > 0)
        {
            // The button is enabled only when the next level's config TextAsset exists under
            // Resources. This method never disables it, so a run with no stars leaves the button
            // as it already was.
            int number = GlobalScript.Instance.levelNumber + 1;
            if (Resources.Load("Config/Level" + number) as TextAsset != null)
                nextLevelBtn.SetActive(true);
        }
    }

    private IEnumerator ShowStars()
    {
        int currentStar = 0;
        float targetValue = 60;
        float valueScale = targetValue * 1.5f;
        float comp = 0;
        float oldComp = 0;
        float oldT = 0;
        float deltaT = 0;
        // Each frame advances the firework by 0.06 divided by the star count, so fewer stars run
        // it faster per frame; with zero stars the loop never runs.
        float particlesSpeed = 0.06f / starsEarned;

        if (starsEarned > 0)
            SoundManager.Play(starPopSound);

        while (currentStar < starsEarned)
        {
            firework.Simulate(particlesSpeed, true, false);
            sunShine.SetActive(true);

            // The speed divisor is the remaining distance over the whole leg's distance. It is 1
            // at the start of each leg and shrinks toward 0, so the width speeds up as it nears
            // its target.
            float accel = Mathf.Abs(valueScale - comp)
                            / Mathf.Abs(valueScale - oldComp);
            // Real time keeps the animation independent of Time.timeScale. On the first frame
            // deltaT stays 0, so nothing moves until the second frame.
            var newT = Time.realtimeSinceStartup;
            if (oldT != 0f)
                deltaT = newT - oldT;

            oldT = newT;
            comp = Mathf.MoveTowards(comp, valueScale, deltaT * 400 / accel);

            stars[currentStar].GetComponent<LayoutElement>().minWidth = comp;
            //if target value otteined change it to come back
            if (Mathf.Abs(valueScale - comp) < 0.1f)
            {
                oldComp = valueScale;
                // Each reached target becomes the start of the next leg, and the next target
                // mirrors it around 60 at half the distance: 90, 45, 67.5, 56.25, 61.875 and so
                // on.
                valueScale = (3 * targetValue - valueScale) / 2;
            }
            // After nine legs the next target is about 59.94, within 0.1 of 60, so the star counts
            // as done and the next star restarts from width 0.
            if (Mathf.Abs(valueScale - targetValue) < 0.1f)
            {
                comp = 0;
                oldComp = 0;
                valueScale = targetValue * 1.5f;
                currentStar++;
                if (currentStar < starsEarned)
                    SoundManager.Play(starPopSound);
            }

            yield return 0;
        }

    }
}
