using UnityEngine;

/// <summary>
/// The field where animals and dogs are placed and where parachuted goods land, between its top
/// left and bottom right corners.
/// </summary>
public class AnimalAreaScript : MonoBehaviour
{
    public Transform topLeft, bottomRight;

    /// <summary>
    /// A random point of the field in world coordinates, at z 0. CollectableItemsManager lands goods
    /// at its world height; AnimalsManager and DogsManager set it as their children's local
    /// position, which is the same point because both sit at the world origin with unit scale.
    /// </summary>
    public Vector3 RandomizePosition()
    {
        float x = Random.Range(topLeft.position.x, bottomRight.position.x);
        float y = Random.Range(bottomRight.position.y, topLeft.position.y);
        return new Vector3(x, y, 0);
    }
}
