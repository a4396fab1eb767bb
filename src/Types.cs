/*
 * Declares interfaces for objects that grass can be consumed from and for objects that expose a
 * sorting priority.
 */
using UnityEngine;

public interface IConsumableGrass
{
	bool ConsumeGrass(float ammount);
	Vector3 GetInheritedLocalPosition();
}

public interface ISortable {
	int GetSortingPriority();
}
