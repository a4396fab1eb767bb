using UnityEngine;

public class boatTransport : MonoBehaviour
{
	Animator boatAnim;

	void Awake()
	{
		boatAnim = GetComponent<Animator>();
	}

	/// <summary>
	/// The boat's counterpart of planeShop, on the same layers: the trip uses layer 2 and the level
	/// layer 3, so each can change without resetting the other. speed is the boat's level.
	/// </summary>
	public void Send(int speed)
	{
		boatAnim.Play("go "+speed,2);
	}

	public void Recall(int speed)
	{
		boatAnim.Play("come "+speed,2);
	}

	public void SelectLevel(int i)
	{
		// Only levels 0 to 5 are accepted; any other value is ignored.
		if (i < 6 && i >= 0)
		{
			boatAnim.Play("level"+i,3);
		}
	}
}
