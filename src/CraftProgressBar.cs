/*
 * Scales the bar vertically by a fill value and moves the particle object left by the curve value
 * at that fill; Show and Hide switch the particle object.
 */
using UnityEngine;


public class CraftProgressBar : MonoBehaviour {
    [SerializeField] Transform PS;
    [SerializeField] AnimationCurve xProjection;

    public void Set(float positionY) {
        float spreadFactor = xProjection.Evaluate(positionY);
        transform.localScale = new Vector3(1,positionY,1);
        PS.localPosition = new Vector3(-spreadFactor,30.5f,0);
    }

    public void Show() {
        PS.gameObject.SetActive(true);
    }

    public void Hide() {
        PS.gameObject.SetActive(false);
    }
}
