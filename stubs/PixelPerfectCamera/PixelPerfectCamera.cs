// Stand-in for the asset-store "Pixel Perfect Camera" script (global namespace): it sizes the
// orthographic camera so that one sprite pixel covers a whole number of screen pixels (ratio),
// showing at least targetCameraHalfWidth world units either side of the centre.
using System;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class PixelPerfectCamera : MonoBehaviour
{
    public float targetCameraHalfWidth = 6.4f;
    public float assetsPixelsPerUnit = 100;
    [NonSerialized] public float ratio;   // screen pixels per sprite pixel

    void Start()
    {
        Camera cam = GetComponent<Camera>();
        ratio = Mathf.Max(1, Mathf.Floor(cam.pixelWidth / (2 * targetCameraHalfWidth * assetsPixelsPerUnit)));
        cam.orthographicSize = cam.pixelHeight / (2 * ratio * assetsPixelsPerUnit);
    }
}
