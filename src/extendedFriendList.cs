/*
 * Adds one friend entry per call by spawning the picture prefab, giving it the friend's picture
 * and placing it under this object.
 */
using UnityEngine;
public class extendedFriendList : MonoBehaviour
{
    public GameObject fbPicPrefab;
    public void AddFriendToTheList(LeaderBoardModel.Friend friend)
    {
        var picture = Instantiate (fbPicPrefab, new Vector3 (0,0,0), Quaternion.identity) as GameObject;
        picture.GetComponent<FbPicture> ().SetPicture (friend.picture);
        picture.transform.SetParent (gameObject.transform);
        // SetParent keeps world scale by default, so the local scale is reset to one.
        picture.transform.localScale = Vector3.one;
    }
}
