/*
 * Holds one level's stars, best time and type. The default is zero stars, a best time of 999999999
 * and NORMAL, and the copy constructor duplicates all three fields.
 */
using UnityEngine;

/**
 * this class contains all the infos about a specific level
 */
public class LevelObject
{

    public int Stars;
    public int bestTime;
    public LevelType type;
    public LevelObject()
    {
        Stars = 0;
        bestTime = 999999999;
        type = LevelType.NORMAL;
    }

    public LevelObject(LevelObject lvlObj)
    {
        Stars = lvlObj.Stars;
        bestTime = lvlObj.bestTime;
        type = lvlObj.type;
    }

    public LevelObject(int stars, int bestTime)
    {
        Stars = stars;
        this.bestTime = bestTime;
    }

}
