/*
 * Draws a number from 0 to 999 with three digit sprites from entier. It hides leading zero digits
 * through alpha and re-centres the digits that stay visible.
 */
using UnityEngine;

public class IntToSprite : MonoBehaviour 
{
    int number;
    public Sprite[] entier;
    public SpriteRenderer cent;
    public SpriteRenderer diz;
    public SpriteRenderer prem;
    int centaine;
    int dizaine;
    int premier;
    public float spacing = 5;

    public int Number
    {
        get
        {
            return number;
        }
        set
        {
            number = value;

            // Splits the value into hundreds, tens and units: 347 gives 3, 4 and 7, and 5 gives 0,
            // 0 and 5. Only values from 0 to 999 yield digits 0 to 9.
            centaine = value / 100 > 0 ? value / 100 : 0;
            dizaine = (value - centaine * 100) / 10 > 0 ? (value - centaine * 100) / 10 : 0;
            premier = value - centaine * 100 - dizaine * 10;
            setNumber();
        }
    }
    /// <summary>
    /// Only recolours digits that are visible, so a hidden leading digit keeps alpha 0 whatever
    /// colour is passed.
    /// </summary>
    public void ChangeColor(Color c)
    {
        if(cent.color.a != 0) cent.color = c;
        if(diz.color.a != 0) diz.color = c;
        if(prem.color.a != 0) prem.color = c;
    }
    void setNumber()
    {
        cent.sprite = entier[centaine];
        diz.sprite = entier[dizaine];
        prem.sprite = entier[premier];

        int digitNumber = 3;

        Color c = cent.color;

        // Leading zeros are hidden by alpha rather than by disabling. This method never changes
        // prem's alpha, so 0 still shows as a single digit.
        if (centaine != 0) {
            c.a = 1;
        } else {
            c.a = 0;
            digitNumber = 2;
        }
        cent.color = c;

        c = diz.color;
        if (centaine==0 && dizaine == 0)
        {
            c.a = 0;
            digitNumber = 1;
        }
        else
        {
            c.a = 1;
        }
        diz.color = c;
        Centrer(digitNumber);
    }

    /// <summary>
    /// With spacing 5, three digits sit at -5, 0 and 5, two at -2.5 and 2.5, and one at 0; y and z
    /// come from prem. A spacing of 0 is replaced by 0.15.
    /// </summary>
    void Centrer(int digitNumber) {
        if (spacing == 0) {
            spacing = .15f;
        }
        float yPos = prem.transform.localPosition.y;
        float zPos = prem.transform.localPosition.z;
        switch (digitNumber)
        {
            case 3:
                prem.transform.localPosition = new Vector3(spacing, yPos, zPos);
                diz.transform.localPosition = new Vector3(0, yPos, zPos);
                cent.transform.localPosition = new Vector3(-spacing, yPos, zPos);
                break;
            case 2:
                prem.transform.localPosition = new Vector3(spacing / 2, yPos, zPos);
                diz.transform.localPosition = new Vector3(-spacing / 2, yPos, zPos);
                break;
            case 1:
                prem.transform.localPosition = new Vector3(0, yPos, zPos);
                break;
        }
    }
}
