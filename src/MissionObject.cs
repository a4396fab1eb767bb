/// <summary>
/// One goal of a level: do missionAction goal times on type, an ItemType, AnimalType, BirdType or
/// DogType id, or -1 for gold.
/// </summary>
public class MissionObject
{
    public MissionAction missionAction;
    public int type;
    public int goal;

    /// <summary>
    /// Counted by MissionManager.ActionDone. It can go down, e.g. when an animal of a "have"
    /// mission dies or is shipped, or gold is spent.
    /// </summary>
    public int Progress { get; set; }

    /// <summary>
    /// Done once the progress reaches the goal; MissionManager stops counting from then on, so it
    /// stays done.
    /// </summary>
    public bool valid
    {
        get { return Progress >= goal; }
    }

    public MissionObject(MissionAction missionAction, int type, int quantity)
    {
        this.missionAction = missionAction;
        this.type = type;
        goal = quantity;
    }
}
