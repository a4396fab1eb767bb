/*
 * Drives a per-level tutorial as an ordered list of action steps, with one step current at a time.
 * Init selects the level's steps and starts AutoTuto, which keeps polling game state and calls
 * ShowHint or SuspendHint. Those calls affect only the current step, so the hand appears just for
 * the step the player is on. Game code reports progress through ActionDone, which hides the hand
 * and advances, and through ReturnToHint, which rewinds to an earlier step. ShowDesc separately
 * shows each description text once in the cloud.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TutAction;
using TutoDesc;

public class Tutorial : MonoBehaviour
{

    public static Tutorial Instance;
    public Hand hand;
    public Hand handui;
    public CloudTuto cloudDesc;
    public int TutoLevel;

    public Mapper mapper;

    public Transform grassPlentPos;
    public Transform addChickenPos;
    public Transform wareHousePos;
    public Transform wareHouseSellButtonPos;
    public Transform DoughUpgradePos;
    public Transform doughMachinePos;

    public List<TutAction.TutoLevel> actionsLvls = new List<TutAction.TutoLevel>();
    public List<TutoDesc.Desc> descriptions = new List<TutoDesc.Desc>();
    /// <summary>
    /// Assigned the matching level's list itself in Init rather than a copy.
    /// </summary>
    List<TutAction.Action> actions = new List<TutAction.Action>();

    /// <summary>
    /// Index into actions of the current step; starts at 0 and moves only in ActionDone and
    /// ReturnToHint.
    /// </summary>
    int currentHintIndex;
    ActionType currentHintName;

    /// <summary>
    /// True while no hand is shown; ShowHint clears it so repeated polling does not re-show the
    /// hand, and ActionDone, SuspendHint and ReturnToHint set it back.
    /// </summary>
    public bool ready = true;

    void Awake()
    {

        if (Instance == null)
        {
            Instance = this;
        }

        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    public bool ShowHint(ActionType action, Vector3 pos)
    {
        // Returns true only when the hand is shown; the step's inUI flag picks the world or UI
        // hand and, through Hand.Show, its sorting layer.
        if(ready && currentHintName == action)
        {
            ready = false;
            if (!actions[currentHintIndex].inUI)
            {
                hand.Show(pos, actions[currentHintIndex].inUI);
            }
            else
            {
                handui.Show(pos, actions[currentHintIndex].inUI);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Moves to the next step; after the last step the index stays on it and no hint is current.
    /// </summary>
    public void ActionDone(ActionType action)
    {
        // Calls naming any other action are ignored. Example: with steps [A, B] at A,
        // ActionDone(A) makes B current and resets ready.
        if (currentHintName == action)
        {
            hand.Hide();
            handui.Hide();
            ready = true;
            if (currentHintIndex + 1 < actions.Count)
            {
                currentHintIndex++;
                currentHintName = actions[currentHintIndex].name;
            }
            else
            {
                currentHintName = ActionType.NONE;
            }

        }
    }

    public void SuspendHint(ActionType action)
    {
        // Hides the hand without advancing, so the next ShowHint for the same step shows it again.
        if (currentHintName == action)
        {
            hand.Hide();
            handui.Hide();
            ready = true;
        }
    }

    public void ReturnToHint(ActionType action, ActionType dependOn = ActionType.NONE)
    {
        // If a dependOn step sits before the current step, the player is already past it and
        // nothing is rewound.
        if (dependOn != ActionType.NONE)
            for(int i = 0; i < actions.Count; ++i) 
            {
                if (dependOn == actions[i].name && i < currentHintIndex)
                {
                    return;
                }
            }

        // Only the first step with this action is considered. Example: with steps [A, B, C] at C,
        // ReturnToHint(A) rewinds to index 0, while ReturnToHint(A, B) does nothing because B is
        // at 1; a step after the current one is never jumped to.
        for (int i = 0; i < actions.Count; ++i)
        {
            if (action == actions[i].name)
            {
                if (i <= currentHintIndex)
                {
                    SuspendHint(currentHintName);
                    currentHintIndex = i;
                    currentHintName = actions[currentHintIndex].name;
                    ready = true;
                }
                    

                break;
            }
        }
    }

    public void Init(int lvl)
    {
        TutoLevel = lvl;

        // If no level index matches, actions keeps its previous list, and an empty list starts no
        // tutorial.
        foreach (TutAction.TutoLevel tut in actionsLvls)
        {
            if(lvl == tut.index)
            {
                actions = tut.actions;
                break;
            }
        }

        if (actions.Count > 0)
        {
            // Uses currentHintIndex as it stands, which is 0 on a fresh component.
            currentHintName = actions[currentHintIndex].name;
            StartCoroutine(AutoTuto());
        }
    }

    public void ShowDesc(Description description, Vector3 pos, float delai = 0)
    {
        for (int i = 0; i < descriptions.Count; ++i)
        {
            if (descriptions[i].name == description)
            {
                // done is set as soon as the cloud is scheduled, even with a delay, so later calls
                // for this description do nothing; only the first entry with the name is checked.
                if (!descriptions[i].done)
                {
                    cloudDesc.Show(pos, descriptions[i].text, descriptions[i].layer, delai);
                    descriptions[i].done = true;
                }
                break;
            }
        }
    }

    IEnumerator AutoTuto()
    {
       
        
        float timer = 0;

        // Each level branch loops forever, so only one runs; a level other than 1 to 4 ends the
        // coroutine after one frame.
        if (TutoLevel == 1)
        {
            while (true)
            {
                yield return new WaitForSeconds(1f * 5);

                timer += 1f * Time.timeScale;

                ShowHint(ActionType.PLENTGRASS, grassPlentPos.position);

            }
        }

        if (TutoLevel == 2)
        {
            while(true)
            {
                // Polls every frame; of the several ShowHint calls per pass, only the one naming
                // the current step has an effect.
                yield return null;

                // Warehouse and buy hints wait while the game is paused at timeScale 0, as it is
                // during a cloud hint; the sell hint is tried regardless.
                if (Time.timeScale > 0)
                {
                    ShowHint(ActionType.OPENWAREHOUSE, wareHousePos.position);

                    // The buy hint needs at least 100 gold and is hidden again when gold falls
                    // below that.
                    if (mapper.gameManager.Gold >= 100)
                    {
                        ShowHint(ActionType.BUYANIMAL, addChickenPos.transform.position);
                    }
                    else
                    {
                        SuspendHint(ActionType.BUYANIMAL);
                    }
                }

                ShowHint(ActionType.SELL, wareHouseSellButtonPos.position);
            }
        }

        if (TutoLevel == 3)
        {
            while (true)
            {
                // Scaled-time wait, so this check stalls while timeScale is 0.
                yield return new WaitForSeconds(1f);

                timer += 1f * Time.timeScale;

                if(mapper.gameManager.Gold >= 150)
                {
                    ShowHint(ActionType.UPGRADEDOUGH, DoughUpgradePos.transform.position);
                }
                else
                {
                    SuspendHint(ActionType.UPGRADEDOUGH);
                }

                // The craft hint needs at least one egg in the warehouse and is hidden again when
                // there is none.
                if (mapper.warehouseScript.GetItemNumberInWarehouse(new ItemObject(ItemType.Egg)) > 0)
                {
                    ShowHint(ActionType.STRATCRAFTDOUGH, doughMachinePos.transform.position);
                }
                else
                {
                    SuspendHint(ActionType.STRATCRAFTDOUGH);
                }
            }
        }

        // Level 4 repeats the level 3 checks.
        if (TutoLevel == 4)
        {
            while (true)
            {
                yield return new WaitForSeconds(1f);

                timer += 1f * Time.timeScale;

                if (mapper.gameManager.Gold >= 150)
                {
                    ShowHint(ActionType.UPGRADEDOUGH, DoughUpgradePos.transform.position);
                }
                else
                {
                    SuspendHint(ActionType.UPGRADEDOUGH);
                }

                if (mapper.warehouseScript.GetItemNumberInWarehouse(new ItemObject(ItemType.Egg)) > 0)
                {
                    ShowHint(ActionType.STRATCRAFTDOUGH, doughMachinePos.transform.position);
                }
                else
                {
                    SuspendHint(ActionType.STRATCRAFTDOUGH);
                }
            }
        }



        yield return null;

    }
}
