using UnityEngine;

/// <summary>
/// The collector that ClickManager is given in the inspector. Collecting itself goes through
/// CollectableItemsManager.CollectItem, so this component does nothing of its own.
/// </summary>
public class itemCollector : MonoBehaviour
{
}
