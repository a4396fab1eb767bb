/*
 * Relays a Dead call from this object to the linked AnimalScript2.
 */
using UnityEngine;

public class AnimalImageScript : MonoBehaviour {
    public AnimalScript2 animalScript;

    public void Dead() {
        animalScript.Dead();
    }
}
