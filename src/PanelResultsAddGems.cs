/*
 * Stores a gem reward and, on AddGems, makes a SetTextWithAnim counter animate its shown value to
 * that reward.
 */
using UnityEngine;

public class PanelResultsAddGems : MonoBehaviour {
    [SerializeField]
    private int reward;
    [SerializeField]
    private SetTextWithAnim gemsHandler;

    public void SetReward(int nbrReward)
    {
        reward = nbrReward;
    }

    public void AddGems()
    {
        gemsHandler.SetTarget(reward);
        gemsHandler.AnimateValue();
    }
}
