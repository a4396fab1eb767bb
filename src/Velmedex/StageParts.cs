namespace Velmedex
{
    /// <summary>
    /// A machine slot of the level file; id is the slot position and type the BuildingType.
    /// </summary>
    public class StatBatiment
    {
        public int id, type, level, maxLevel;
    }

    /// <summary>
    /// Level and max level of a fixed building: waterwell, warehouse, transporter or shop.
    /// </summary>
    public class StatBtimentFix
    {
        public int level, maxLevel;
    }

    /// <summary>
    /// action is a MissionAction, type an item, animal, bird or dog id, quantity the goal.
    /// </summary>
    public class Mission
    {
        public int action, type, quantity;
    }

    /// <summary>
    /// Animals or dogs the level starts with.
    /// </summary>
    public class Animal
    {
        public int type, quantity;
    }

    /// <summary>
    /// Upgrade level the player must have reached for the building slot id to play the level.
    /// </summary>
    public class Condition
    {
        public int id, level;
    }
}
