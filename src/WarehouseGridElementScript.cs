/*
 * Poolable grid cell that shows an item icon, which SetUp writes into its foreground image.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using TMPro;

public class WarehouseGridElementScript : MonoBehaviour, IPoolObject
{
    public Image imageBG;
    public Image image;
    float maxCapacity;
    float currentCapacity;

    public void SetUp(Color32 color, Sprite icon)
    {
        image.sprite = icon;
    }

    public void Init()
    {
    }
}
