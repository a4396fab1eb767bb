using UnityEngine;

public class Interfaces : MonoBehaviour
{

}

/// <summary>
/// Implemented by objects that reorder their sprites from a world position.
/// </summary>
public interface ISortable
{
	void Sort(Vector3 position);
}
