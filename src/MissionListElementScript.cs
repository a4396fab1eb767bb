using UnityEngine;

/// <summary>
/// One goal row of the time panel: the goal row's icon, with the progress out of the goal in its
/// text and a check once the mission is done.
/// </summary>
public class MissionListElementScript : GoalListElementScript {
    public GameObject check;
    int goal;

    public new void SetUp(MissionObject missionObject)
    {
        base.SetUp(missionObject);
        goal = missionObject.goal;
        UpdateUI(missionObject.Progress, missionObject.valid);
    }

    /// <summary>
    /// Shows the progress, kept between 0 and the goal, e.g. "3/5". MissionManager passes as
    /// finished whether the whole level is done, so the row also checks itself once its own
    /// progress reaches the goal. Missions progress before the panel is set up, so this can come
    /// before SetUp, which then shows the current progress again.
    /// </summary>
    public void UpdateUI(int progress, bool finished)
    {
        goalText.text = Mathf.Clamp(progress, 0, goal) + "/" + goal;
        check.SetActive(finished || progress >= goal);
    }
}
