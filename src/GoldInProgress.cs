/*
 * Shows a boat sprite for a level and an amount of gold, then plays Show; level is 1-based, so
 * level 1 uses boats[0].
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class GoldInProgress : MonoBehaviour {
    public Image boat;
    public IntToImage golds;

    public Animator anim;

    public Sprite[] boats = new Sprite[5];

    public void Show(int level, int gold) {
        golds.Number = gold;
        boat.sprite = boats[level - 1];
        anim.Play("Show");
    }

    public void Hide() {
        anim.Play("Hide");
    }

}
