/*
 * Starts each wave's "waveLevelMap" animation after its own random delay of 0 to 9 whole seconds,
 * chosen once in Awake, so the waves on the map are out of step.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class waveMap : MonoBehaviour {
    WaitForSeconds delaiStart;
    Animator animWave;

    // Use this for initialization
    void Awake () {
        animWave = GetComponent<Animator>();
        delaiStart = new WaitForSeconds( Random.Range(0, 10));
        StartCoroutine(WaitToStart());
    }
    void OnEnable()
    {
        StartCoroutine(WaitToStart());
    }

    IEnumerator WaitToStart()
    {
        
        yield return delaiStart;
        animWave.Play("waveLevelMap");
    }


}
