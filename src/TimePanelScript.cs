/*
 * Counts elapsed level time once per second and shows it against the current medal target. The
 * CurrentTime setter redraws the digits and, through UpdateTimeUI, moves the target from gold to
 * silver to bronze as each limit passes, recolouring and pulsing it. In the last seconds before a
 * target it plays a warning and pulses the clock. RollbackTimeBySeconds subtracts time, which can
 * restore a better tier, and floats a label showing the removed seconds; the mission rows are also
 * laid out from the mission manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


using DG.Tweening;
using UnityEngine.UI;


public class TimePanelScript : MonoBehaviour
{
    Mapper mapper;

    int _currentTime;

    bool soundTimeOutPlayed;


    public int CurrentTime
    {
        get { return _currentTime; }
        set
        {
            _currentTime = value;

            UpdateTimeUI();

            //------timeOutAnim
            if (_currentTime <= GoalTime && _currentTime > GoalTime - 4)
            {

                if (!soundTimeOutPlayed)
                {
                    SoundManager.Play(timeOut, Vector3.zero);
                    soundTimeOutPlayed = true;
                }

                // The argument runs from 2 at GoalTime-3 up to 5 at GoalTime; Countdown splits
                // about one second into that many equal waits.
                StartCoroutine(Countdown(5 - (GoalTime - _currentTime)));

                ScaleUpAndDown(currentTimeText);
            }
        }
    }

    public int _goalTime;
    public int GoalTime
    {
        get { return _goalTime; }
        set
        {
            _goalTime = value;
            soundTimeOutPlayed = false;

            // Splits seconds for display: 125 becomes 2 and 5.
            goalTimeTextM.Number = value / 60;
            goalTimeTextS.Number = value % 60;
        }
    }
    public Transform currentTimeText;
    public Transform goalTimeText;

    public IntToImage currentTimeTextM;
    public IntToImage currentTimeTextS;
    public IntToImage goalTimeTextM;
    public IntToImage goalTimeTextS;

    public RectTransform list;
    public ParticleSystem shinning;
    public IntToImage removedTimeTxt;

    public SFX timeOut;
    public SFX timePassed;

    void Awake()
    {
        mapper = Camera.main.GetComponent<Mapper>();
    }
    void Start()
    {
        StartCoroutine("StartTime");
    }

    /// <summary>
    /// Ticks for as long as the coroutine runs; each increment goes through the setter, so digits
    /// and tier update.
    /// </summary>
    IEnumerator StartTime()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);
            CurrentTime++;
        }
    }

    /// <summary>
    /// 125 gives "02:05"; TimeToString pads values below 10 with a leading zero.
    /// </summary>
    string GetTimeTextFromSeconds(int seconds)
    {
        int minutes = seconds / 60;
        string minutesString = TimeToString(minutes);
        int s = seconds % 60;
        string secondsString = TimeToString(s);

        return minutesString + ":" + secondsString;
    }

    string TimeToString(int time)
    {
        string timeString = time.ToString();
        if (time < 10)
        {
            timeString = "0" + timeString;
        }
        return timeString;
    }


    public void UpdateMissionUI(int i, bool finished)
    {
        MissionObject missionObject = mapper.missionManager.missions[i];
        list.GetChild(i).GetComponent<MissionListElementScript>().UpdateUI(missionObject.Progress, finished);
    }

    /// <summary>
    /// Row j shows mission j, and rows beyond the mission count are hidden.
    /// </summary>
    public void SetUpMissionsUI()
    {
        for (int j = 0; j < list.childCount; j++)
        {
            GameObject goImageMission = list.GetChild(j).gameObject;

            if (j < mapper.missionManager.missions.Count)
            {
                MissionObject myMissionObject = mapper.missionManager.missions[j];

                goImageMission.SetActive(true);
                MissionListElementScript missionListScript = goImageMission.GetComponent<MissionListElementScript>();
                missionListScript.SetUp(myMissionObject);
            }
            else { goImageMission.SetActive(false); }
        }
    }

    public void SetUpPanel()
    {
        SetUpMissionsUI();

        GoalTime = mapper.missionManager.goldTime;
    }

    /// <summary>
    /// Refuses a rollback that would make time negative and returns false. Otherwise the setter
    /// reapplies the tiers, so dropping back under goldTime restores the gold target and colour.
    /// </summary>
    public bool RollbackTimeBySeconds(int seconds)
    {
        if (CurrentTime < seconds) return false;

        CurrentTime -= seconds;

        StartCoroutine(RollBackTime(seconds));
        return true;
    }

    IEnumerator RollBackTime(float sec)
    {

        removedTimeTxt.gameObject.SetActive(true);
        removedTimeTxt.Number = (int)sec;

        Transform txtGO = removedTimeTxt.transform;

        shinning.Stop();
        shinning.Play();

        // The label eases toward local y 17.5 with a frame-rate scaled lerp and is hidden once
        // within 0.1 of it.
        float targetPos = 17.5f;
        float po = 0;
        float moSpeed = 5;

        while ((targetPos - po) > 0.1f)
        {
            po = Mathf.Lerp(po, targetPos, moSpeed * Time.deltaTime);
            txtGO.localPosition = new Vector3(txtGO.localPosition.x, po, txtGO.localPosition.z);
            yield return null;
        }
        removedTimeTxt.gameObject.SetActive(false);
    }

    void UpdateTimeUI()
    {
        currentTimeTextM.Number = _currentTime / 60;
        currentTimeTextS.Number = _currentTime % 60;
        Color color = new Color32(255, 247, 62, 255);
        // Tiers are tested gold first, so with goldTime 60 and silverTime 90 a time of 61 switches
        // the target to silver and plays the passed sound. Each branch acts only when the target
        // actually changes, and past bronzeTime no branch matches, so the bronze target stays.
        if (CurrentTime <= mapper.missionManager.goldTime)
        {
            if (GoalTime != mapper.missionManager.goldTime)
            {
                GoalTime = mapper.missionManager.goldTime;

                color = new Color32(255, 247, 62, 255);
                goalTimeText.GetComponent<Image>().color = color;
                goalTimeTextM.ChangeColor(color);
                goalTimeTextS.ChangeColor(color);

                ScaleUpAndDown(goalTimeText);
            }
        }
        else if (CurrentTime <= mapper.missionManager.silverTime)
        {
            if (GoalTime != mapper.missionManager.silverTime)
            {
                SoundManager.Play(timePassed, Vector3.zero);

                GoalTime = mapper.missionManager.silverTime;

                color = new Color32(192, 192, 192, 255);
                goalTimeText.GetComponent<Image>().color = color;
                goalTimeTextM.ChangeColor(color);
                goalTimeTextS.ChangeColor(color);

                ScaleUpAndDown(goalTimeText);
            }
        }
        else if (CurrentTime <= mapper.missionManager.bronzeTime && GoalTime != mapper.missionManager.bronzeTime)
        {
            SoundManager.Play(timePassed, Vector3.zero);

            GoalTime = mapper.missionManager.bronzeTime;

            color = new Color32(165, 100, 6, 255);
            goalTimeText.GetComponent<Image>().color = color;
            goalTimeTextM.ChangeColor(color);
            goalTimeTextS.ChangeColor(color);

            ScaleUpAndDown(goalTimeText);
        }
    }

    void ScaleUpAndDown(Transform theTransform)
    {
        var s = DOTween.Sequence();
        s.Append(theTransform.DOScale(1.5f, .5f));
        s.Append(theTransform.DOScale(1f, .5f));
    }

    IEnumerator Countdown(int number)
    {
        int count = 0;
        float waitingTime = (1f / number);
        while (count < number)
        {
            count++;
            yield return new WaitForSeconds(waitingTime);
        }
    }
}
