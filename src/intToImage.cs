/*
 * UI counterpart of IntToSprite for up to five digits. Setting Number splits it into digit sprites
 * and deactivates leading zero digits. isATime keeps the tens digit so that times always show two
 * digits.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntToImage : MonoBehaviour

{
	int number;
    public bool isATime;
    public Sprite[] entier;
    public Image cent;
    public Image diz;
    public Image prem;
    public Image mil;
    public Image disMil;
    int centaine;
    int dizaine;
    int premier;
    int mill;
    int desMill;

    public Color initColor = Color.black;
    /// <summary>
    /// Every digit starts in initColor, black unless set otherwise, before any number is assigned.
    /// </summary>
    void Awake() {
        ChangeColor(initColor);
    }
    public int Number{
        get{
            return number;
        }
        set{
            // Values above 99999 are clamped, so Number then reads back as 99999.
            if(value > 99999)
            {
                value = 99999;
            }
            number = value;

            // number serves as a running remainder and is restored at the end; 4075 gives 0, 4, 0,
            // 7 and 5.
            desMill = number / 10000 > 0 ? number /10000 : 0;
            number -= desMill * 10000;

            mill = number / 1000 > 0 ? number /1000 : 0;
            number -= mill * 1000;

            centaine = number / 100 > 0 ? number /100 : 0;
            number-= centaine * 100;

            dizaine = number / 10 > 0 ? number /10 : 0;
            number-= dizaine * 10;
            
            premier = number;
            number = value;
            setNumber();
        }
    }
    public void ChangeColor(Color c) {
        cent.color = c;
        diz.color = c;
        prem.color = c;
        mil.color = c;
        disMil.color = c;
    }

    void setNumber() {
        disMil.gameObject.SetActive(true);
        mil.gameObject.SetActive(true);
        cent.gameObject.SetActive(true);
        diz.gameObject.SetActive(true);
        // Hiding stops at the first non-zero digit, so inner zeros stay and 4075 shows all four
        // digits. prem always stays visible, and with isATime a 7 shows as 07.
        if (desMill == 0)
        {
            disMil.gameObject.SetActive(false);
            if (mill == 0)
            {
                mil.gameObject.SetActive(false);
                if (centaine == 0)
                {
                    cent.gameObject.SetActive(false);
                    if (dizaine == 0&&!isATime)
                    {
                        diz.gameObject.SetActive(false);
                    }
                }
            }
        }
        cent.sprite = entier[centaine];
        diz.sprite = entier[dizaine];
        prem.sprite = entier[premier];
        mil.sprite = entier[mill];
        disMil.sprite = entier[desMill];
    }
}
