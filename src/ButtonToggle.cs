using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns the Button or Toggle on this object on and off; Unity's transition shows the state.
/// </summary>
public class ButtonToggle : MonoBehaviour
{
    public void Interactable(bool interactable)
    {
        GetComponent<Selectable>().interactable = interactable;
    }
}
