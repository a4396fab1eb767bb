/*
 * Supplies data for each slot position: the item, its quantity and a float fill percentage.
 */
using UnityEngine;

public interface ISlotsDatasource
{

	int GetItemQuantityByPosition(int position);
	ItemObject GetItemByPosition(int position);
	float FillPercentage(int position);
}
