/*
 * Keeps a text showing the global gem count. It subscribes only while enabled and refreshes on
 * enable, so a change made while disabled still shows up.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class GemsNumberScript : MonoBehaviour {

    TextMeshProUGUI gemsNumberText;

    void Awake() {
        gemsNumberText = GetComponent<TextMeshProUGUI>();
    }
    void OnEnable()
    {
        EventManager.OnGemsChange += GemsChanged;
        GemsChanged(GlobalScript.Instance.GemsNumber);
    }
    void OnDisable() {
        EventManager.OnGemsChange -= GemsChanged;
    }
    void GemsChanged(int gems) {
        gemsNumberText.text = gems.ToString();
    }
}
