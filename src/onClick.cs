/*
 * Relays a call to InvokeClick to every listener on onClick.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnClick : MonoBehaviour
{
    public UnityEvent onClick = new UnityEvent();

	public void InvokeClick()
	{
		onClick.Invoke();
	}
}
