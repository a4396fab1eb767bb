/*
 * Places coinsEndPointWorld at the world point the main camera maps a given screen point to.
 */
using UnityEngine;

public class CoinsAddAnimation : MonoBehaviour {
    public Transform coinsEndPointWorld;

    public void SetUp(Vector3 coinsEndPoint)
    {
        coinsEndPointWorld.position = Camera.main.ScreenToWorldPoint(coinsEndPoint);
    }
}
