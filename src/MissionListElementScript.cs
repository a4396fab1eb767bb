using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One goal row of the time panel: the mission's icon, its progress out of its goal, and a check
/// once it is done.
/// </summary>
public class MissionListElementScript : MonoBehaviour {
    public Mapper mapper;
    public Image imageMission;
    public TextMeshProUGUI progressText;
    public GameObject check;
    int goal;

    /// <summary>
    /// The icon is looked up by type range as in GoalListElementScript: 300 and up a dog, 200 a
    /// bird, 100 an animal, 0 and up an item, and the coin for gold.
    /// </summary>
    public void SetUp(MissionObject missionObject)
    {
        if (missionObject.type >= 300)
        {
            imageMission.sprite = mapper.GetPrefabByDogType((DogType)missionObject.type).transform.FindChild("warehouseImg").GetComponent<SpriteRenderer>().sprite;
        }
        else if (missionObject.type >= 200)
        {
            imageMission.sprite = mapper.GetPrefabByBirdType((BirdType)missionObject.type).transform.FindChild("warehouseImg").GetComponent<SpriteRenderer>().sprite;
        }
        else if (missionObject.type >= 100)
        {
            imageMission.sprite = mapper.GetPrefabByAnimalType((AnimalType)missionObject.type).transform.FindChild("warehouseImg").GetComponent<SpriteRenderer>().sprite;
        }
        else if (missionObject.type >= 0)
        {
            imageMission.sprite = mapper.GetPrefabByItemType((ItemType)missionObject.type).transform.FindChild("warehouseImg").GetComponent<SpriteRenderer>().sprite;
        }
        else
        {
            imageMission.sprite = mapper.coin;
        }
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
        progressText.text = Mathf.Clamp(progress, 0, goal) + "/" + goal;
        check.SetActive(finished || progress >= goal);
    }
}
