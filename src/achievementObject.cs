/*
 * Builds an achievement record from its enum value. The id is the enum's integer value and
 * progress starts at zero. A switch sets the display name, the goal count and whether progress
 * counts up step by step; BIRDS10 is the only incremental case, with a goal of 10.
 */
using UnityEngine;

public class AchievementObject {

    private int id;
    private string name;
    private int goal;
    private int progress;
    private bool incremental; //False if run only once (farm size)

    public AchievementObject(AchievementType achievementType)
    {
        id = (int)achievementType;
        progress = 0;			
		incremental = false;

        switch (achievementType)
        {
            case AchievementType.CHICKEN1:
                name = "First Chicken";
                goal = 1;
                break;
            case AchievementType.PIG1:
                name = "First Pig";
                goal = 1;
                break;
            case AchievementType.COW1:
                name = "First Cow";
                goal = 1;
                break;
            case AchievementType.GOLD5000:
                name = "5000 GOLD";
                goal = 1;
                break;
            case AchievementType.BIRDS10:
                name = "10 BIRDS";
                goal = 10;
                incremental = true;
                break;
            // Types without a case keep a null name and a goal of zero.
            default:
                break;
        }

				
    }
}
