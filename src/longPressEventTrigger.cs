/*
 * Fires onLongPress repeatedly while a pointer stays down on a UI element. The first fire comes
 * after durationThreshold seconds. Later fires come each time the current gap has passed, and that
 * gap is multiplied by incrementalSpeed after every fire. Releasing, leaving or disabling the
 * element restores the gap, and the polling coroutine ends on its next frame.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class LongPressEventTrigger : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
	[Tooltip("How long must pointer be down on this object to trigger a long press")]
	public float durationThreshold;
	[Tooltip("Duration between Steps")]
	public float distanceThreshold = 0.2f;
	public float incrementalSpeed = 1f;


	public UnityEvent onLongPress = new UnityEvent();

	private bool isPointerDown;
	private float timePressStarted;
	private float lastDistanceThreshold;
	public System.Action action{ get; set; }
	private float timeLastInvoke = -99f;


	void Start()
	{
		lastDistanceThreshold = distanceThreshold;

	}

	System.Collections.IEnumerator ChangeVal()
	{
		while (isPointerDown)
		{
			// Real time is used, so changes to timeScale do not affect the repeats.
			if (Time.realtimeSinceStartup - timePressStarted > durationThreshold  && 
			    Time.realtimeSinceStartup - timeLastInvoke > lastDistanceThreshold)
			{
				// With a gap of 0.2 and incrementalSpeed 0.5, the second fire comes 0.1 s after
				// the first and the third 0.05 s after that.
				lastDistanceThreshold = lastDistanceThreshold * incrementalSpeed;
				timeLastInvoke = Time.realtimeSinceStartup;
				onLongPress.Invoke();
			}
			yield return null;
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		timePressStarted = Time.realtimeSinceStartup;
		isPointerDown = true;
		StartCoroutine("ChangeVal");

	}

	public void OnPointerUp(PointerEventData eventData)
	{
		Reset();
		isPointerDown = false;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		Reset();
	}

	public void OnDisable()
	{
		Reset();
	}

	private void Reset()
	{
		isPointerDown = false;
		lastDistanceThreshold = distanceThreshold;
	}
}
