/*
 * Passes the AnimFin call on to MoreGems.AddGems.
 */
using UnityEngine;

public class GemsAddAnim : MonoBehaviour {

    public MoreGems more;

	public void AnimFin()
    {
        more.AddGems();
    }
}
