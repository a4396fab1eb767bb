/*
 * Plays one of two cloud shake animations after a random delay, picking the mirrored or normal
 * clip at random, about half the time each.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CloudMap : MonoBehaviour
{
    public bool ReverseAnim;
    WaitForSeconds delai;

    Animator cloudAnim;
    // Use this for initialization
    void Awake()
    {
        ReverseAnim = UnityEngine.Random.Range(0f, 1f) > 0.5f;
        cloudAnim = GetComponent<Animator>();
        // Integer Random.Range excludes the maximum, so the delay is a whole number of seconds
        // from 0 to 7.
        delai = new WaitForSeconds(Random.Range(0, 8));

        animate();
    }

    public void animate()
    {
        StartCoroutine("Shake");
    }

    IEnumerator Shake()
    {
        yield return delai;


        if(ReverseAnim)
            cloudAnim.Play("cloudshakeInv");
        else
            cloudAnim.Play("cloudShake");
    }


}
