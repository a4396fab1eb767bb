/*
 * Shows one mission goal as an icon and an "x" count, and picks the icon from the mission's
 * numeric type.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GoalListElementScript : MonoBehaviour {
    public Mapper mapper;
    public MissionObject missionObject;
    public TextMeshProUGUI goalText;
    public Image imageMission;
    public Image shadow;

    public void SetUp(MissionObject missionObject)
    {
        // Type ranges choose the prefab family: 300 and up are dogs, 200 to 299 birds, 100 to 199
        // animals, 0 to 99 items, and negatives get the coin. For example, 205 is cast to
        // BirdType. The sprite comes from each prefab's warehouseImg child.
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
        // The count is shown as the mission's goal, so a goal of 12 reads "x12".
        goalText.text = "x" + missionObject.goal.ToString();
    }
}
