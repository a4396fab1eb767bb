using UnityEngine;

/// <summary>
/// The visual of a machine, one prefab per machine type and level, popped from the pool under the
/// building's "Image" by BuildingScript. It plays the crafting animation, and a tap on it starts a
/// craft or, once the craft is over, pops the products.
/// </summary>
public class BuildingPrefabScript : MonoBehaviour, IPoolObject
{
    public BuildingScript buildingScript;
    Animator anim;
    /// <summary>
    /// Set when a craft ends; the products wait in the machine until the next tap.
    /// </summary>
    bool itemsReady;

    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    public void Init()
    {
        itemsReady = false;
        anim.Play("idle");
    }

    /// <summary>
    /// Works for the remaining seconds of a craft of itemsCount products. BuildingScript also calls
    /// this on a visual that replaces another during a craft (after an upgrade); if that craft has
    /// already run its time, nothing more comes to stop it, so its products are ready at once.
    /// </summary>
    public void StartCraftAnimation(float seconds, int itemsCount)
    {
        if (seconds <= 0)
        {
            StopCraftAnimation();
            return;
        }
        itemsReady = false;
        anim.Play("craft");
    }

    public void StopCraftAnimation()
    {
        itemsReady = true;
        anim.Play("ready");
    }

    /// <summary>
    /// The tap on the machine (ClickManager finds its "CustomButton" collider and invokes its
    /// OnClick, whose listener is this). Products waiting are popped; otherwise a craft is prepared,
    /// which does nothing while one runs and shows the missing inputs when there are none.
    /// </summary>
    public void BuildingClicked()
    {
        if (itemsReady)
        {
            itemsReady = false;
            anim.Play("idle");
            buildingScript.PopItems();
        }
        else
        {
            buildingScript.PrepareCrafting();
        }
    }
}
