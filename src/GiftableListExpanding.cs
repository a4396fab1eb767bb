using UnityEngine;

/// <summary>
/// Passes expand and collapse completion on to the RequestFriendList.
/// </summary>
public class GiftableListExpanding : MonoBehaviour
{
    public RequestFriendList giftablelist;

    public void ExpendComplete()
    {
        giftablelist.OnExpend();
    }

    public void CollapseComplete()
    {
        giftablelist.OnCollapse();
    }
}
