/*
 * Tracks which child positions of a post are free, with one flag per child set in Awake; callers
 * reserve and release slots by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class PostScript : MonoBehaviour
{
    List<bool> postsPositionAvailability = null;

    public int postPositionsNumber = 0;
    public int birdsOnPost = 0;

    void Awake()
    {
        postsPositionAvailability = new List<bool>();
        postPositionsNumber = transform.childCount;
        foreach (Transform p in transform) { 
            postsPositionAvailability.Add(true);
        }
       
    }

    /// <summary>
    /// Returns the lowest free index, or -1 when every slot is taken. It does not reserve the slot,
    /// so callers mark it through SetPositionAvailability.
    /// </summary>
    public int GetAvailablePostIndex()
    {
        for (int i = 0; i < postsPositionAvailability.Count; i++) {
            if (postsPositionAvailability[i])
            {
                return i;
            }
        }
        return -1;
    }

    public Vector3 GetPostTransformByIndex(int index) {
        return transform.GetChild(index).position;
    }

    public void SetPositionAvailability(int index, bool state) {
        if (index >= 0 && index < postsPositionAvailability.Count) {
            postsPositionAvailability[index] = state;
        }
    }
}
