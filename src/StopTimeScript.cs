/*
 * A clock button that spends one elixir to roll the level timer back by rollbackTimeDuration
 * seconds. It allows at most three uses per set-up and hides itself when they run out.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StopTimeScript : MonoBehaviour {

    Mapper mapper;
    [HideInInspector]
    public int rollbackTimeNumber;
    Button clockButton;

    [HideInInspector]
    public int rollbackTimeDuration = 3;

    void Awake() {
        mapper = Camera.main.GetComponent<Mapper>();
        clockButton = GetComponent<Button>();
    }

    public void StopTimeBySeconds() {
        // Nothing is spent when the timer panel refuses the rollback.
        if (!mapper.timePanelScript.RollbackTimeBySeconds(rollbackTimeDuration))
        {
            return;
        }
        mapper.gameManager.elixirsUsed += 1;
        GlobalScript.Instance.elixirNumber -= 1;
        rollbackTimeNumber-=1;



        // With uses left, the button ignores taps for 0.2 seconds; with none left,
        // CheckIfStopTimeAvailable has already deactivated the object.
        if (CheckIfStopTimeAvailable())
        {
            StartCoroutine(DisableButton());
        }

    }

    public void SetStopTimeNumber(int availableStopTimer) {
        // Counts above 3 are capped at 3; zero or less hides the button straight away.
        rollbackTimeNumber = availableStopTimer<=3?availableStopTimer:3;
        CheckIfStopTimeAvailable();
    }

    bool CheckIfStopTimeAvailable()
    {
        //need moe elixirs
        if (rollbackTimeNumber <= 0)
        {
            gameObject.SetActive(false);
            return false;
        }
        return true;
    }

    IEnumerator DisableButton() {
        clockButton.enabled = false;
        yield return new WaitForSeconds(0.2f);
        clockButton.enabled = true;
    }
}
