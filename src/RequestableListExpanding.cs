/*
 * Relays ExpendComplete and CollapseComplete to the linked RequestFriendList's OnExpend and
 * OnCollapse.
 */
using UnityEngine;

public class RequestableListExpanding : MonoBehaviour
{
    public RequestFriendList requestablelist;

    public void ExpendComplete()
    {
        requestablelist.OnExpend();
    }

    public void CollapseComplete()
    {
        requestablelist.OnCollapse();
    }
}
