/*
 * Fills and animates an upgrade description panel for four building kinds: machines, warehouses,
 * water wells and boats. Every Show variant writes the shared header (title, building image into
 * both image and contour, level, gem count, ability text) and then its own fields. It activates
 * only its own area and restarts the panel's "show" and the body's "hide" states, and Close plays
 * the reverse pair. Item sprites for machine inputs and output come from itemsSprite by a fixed
 * position per ItemType.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UpgradingDescription : MonoBehaviour {
    public Animator animPanel;
    public Animator animBody;

    //-------------------------   machine desc   ----------------------------------
    [SerializeField] private TMPro.TextMeshProUGUI headerTxt;
    [SerializeField] private TMPro.TextMeshProUGUI levelTxt;
    [SerializeField] private TMPro.TextMeshProUGUI gemsUnlockTxt;
    [SerializeField] private TMPro.TextMeshProUGUI abilityTxt;
     

    [SerializeField] private Image buildingContour;
    [SerializeField] private Image buildingImage;
    
    [SerializeField] GameObject machineArea;
    /// <summary>
    /// Four input slots; a machine with more inputs shows only its first four.
    /// </summary>
    [SerializeField] private Image[] inputsImages = new Image[4];
    [SerializeField] private Image[] inputsImagesContour = new Image[4];
    [SerializeField] private TMPro.TextMeshProUGUI[] InputsTxt = new TMPro.TextMeshProUGUI[4];
    [SerializeField] private Image outputImage;
    [SerializeField] private Image outputContourImage;
    [SerializeField] private TMPro.TextMeshProUGUI outPutNumberTxt;
    [SerializeField] private TMPro.TextMeshProUGUI tiemCraftTxt;
    [SerializeField] private TMPro.TextMeshProUGUI goldCostTxt;

    //-------------------------   warehouse desc   ----------------------------------


    [SerializeField]
    GameObject warehouseArea;

    [SerializeField]
    TMPro.TextMeshProUGUI boxNumberTxt;

    [SerializeField]
    TMPro.TextMeshProUGUI boxCapacityTxt;

    [SerializeField]
    TMPro.TextMeshProUGUI whgoldCostTxt;

    //-------------------------   waterwell desc   ----------------------------------

    [SerializeField]
    GameObject waterwellArea;

    [SerializeField]
    TMPro.TextMeshProUGUI grassNumberTxt;

    [SerializeField]
    TMPro.TextMeshProUGUI fillTimeTxt;

    [SerializeField]
    TMPro.TextMeshProUGUI filldCostTxt;

    [SerializeField]
    TMPro.TextMeshProUGUI wwGoldCost;

    //-------------------------   boat desc   ----------------------------------

    [SerializeField]
    GameObject boatArea;

    [SerializeField]
    TMPro.TextMeshProUGUI boatBoxNumberTxt;

    [SerializeField]
    TMPro.TextMeshProUGUI boatBoxCapacityTxt;

    [SerializeField]
    TMPro.TextMeshProUGUI boatTimeTxt;

    [SerializeField]
    TMPro.TextMeshProUGUI boatGoldCost;


    /// <summary>
    /// Positions follow GetSpriteFromType, with Egg at 0 through Lettuce last; keep them in step
    /// with that switch.
    /// </summary>
    [SerializeField] private Sprite[] itemsSprite = new Sprite[11];

    /// <summary>
    /// This variant fills only the header: area visibility and area fields keep whatever the
    /// previous Show left.
    /// </summary>
    public void Show(string name, Sprite image, int level, int gems, string ability)

    {
        headerTxt.text = name + " Machine";
        buildingContour.sprite = image;
        buildingImage.sprite = image;
        levelTxt.text = "level " + level;
        gemsUnlockTxt.text = "x " + gems;
        abilityTxt.text = ability;

        // Animator.Play with layer -1 and time 0 restarts each state from its start, even when it
        // is already playing.
        animPanel.Play("show", -1, 0f);
        animBody.Play("hide", -1, 0f);
    }

    public void Show(string name, Sprite image, int level, int gems, string ability, Dictionary<ItemType, int> itemsInput, ItemType output, int time, int gold)
    {
        // Input slot order follows the dictionary's key enumeration order.
        List<ItemType> itemsIn = new List<ItemType>(itemsInput.Keys);

        headerTxt.text = name + " Machine";
        buildingContour.sprite = image;
        buildingImage.sprite = image;
        levelTxt.text = "level " + level;
        gemsUnlockTxt.text = "x " + gems;
        abilityTxt.text = ability;
        // The output and every input show "x" plus the level; the dictionary's counts are not
        // read.
        outPutNumberTxt.text = "x" + level;
        outputImage.sprite = GetSpriteFromType(output);
        // The output contour reuses the output icon's sprite.
        outputContourImage.sprite = outputImage.sprite;
        tiemCraftTxt.text = time + " s";
        goldCostTxt.text = gold.ToString();

        // With two inputs, slots 0 and 1 get sprites and counts, while slots 2 and 3 hide both
        // images and clear their text.
        for (int i = 0; i < 4; i++)
        {
            if (i < itemsIn.Count)
            {
                inputsImages[i].enabled = true;
                inputsImagesContour[i].enabled = true;

                inputsImages[i].sprite = GetSpriteFromType(itemsIn[i]);
                inputsImagesContour[i].sprite = inputsImages[i].sprite;
                InputsTxt[i].text = "x" + level;
            }
            else
            {
                inputsImages[i].enabled = false;
                inputsImagesContour[i].enabled = false;
                InputsTxt[i].text = string.Empty;
            }
        }

        // Only the machine area stays visible; the warehouse, water well and boat variants do the
        // same for their own areas.
        machineArea.SetActive(true);
        warehouseArea.SetActive(false);
        waterwellArea.SetActive(false);
        boatArea.SetActive(false);

        animPanel.Play("show", -1, 0f);
        animBody.Play("hide", -1, 0f);
    }


    private Sprite GetSpriteFromType(ItemType type)
    {
        // An ItemType without a case returns this initial value.
        Sprite ret = new Sprite();

        switch (type)
        {
            case ItemType.Egg:
                ret = itemsSprite[0];
                break;
            case ItemType.Meat:
                ret = itemsSprite[1];
                break;
            case ItemType.Milk:
                ret = itemsSprite[2];
                break;
            case ItemType.Cheese:
                ret = itemsSprite[3];
                break;
            case ItemType.Dough:
                ret = itemsSprite[4];
                break;
            case ItemType.Bacon:
                ret = itemsSprite[5];
                break;
            case ItemType.Pizza:
                ret = itemsSprite[6];
                break;
            case ItemType.CheeseCake:
                ret = itemsSprite[7];
                break;
            case ItemType.Burger:
                ret = itemsSprite[8];
                break;
            case ItemType.Tomat:
                ret = itemsSprite[9];
                break;
            case ItemType.Strawberry:
                ret = itemsSprite[10];
                break;
            case ItemType.Lettuce:
                ret = itemsSprite[11];
                break;
        }

        return ret;
    }

    public void ShowWH(string name, Sprite image, int level, int gems, string ability,
        int boxNbr, int boxCapacity, int gold)

    {
        // Warehouse, water well and boat titles use the name as given, without the " Machine"
        // suffix.
        headerTxt.text = name;
        buildingContour.sprite = image;
        buildingImage.sprite = image;
        levelTxt.text = "level " + level;
        gemsUnlockTxt.text = "x " + gems;
        abilityTxt.text = ability;


        // Counts are shown as "x" plus the number, e.g. "x3".
        boxNumberTxt.text = "x" + boxNbr;
        boxCapacityTxt.text = "x" + boxCapacity;
        whgoldCostTxt.text = gold.ToString();


        machineArea.SetActive(false);
        warehouseArea.SetActive(true);
        waterwellArea.SetActive(false);
        boatArea.SetActive(false);

        animPanel.Play("show", -1, 0f);
        animBody.Play("hide", -1, 0f);
    }

    public void ShowWW(string name, Sprite image, int level, int gems, string ability,
        int grassnbr, int fillTime, int fillCost, int gold)

    {
        headerTxt.text = name;
        buildingContour.sprite = image;
        buildingImage.sprite = image;
        levelTxt.text = "level " + level;
        gemsUnlockTxt.text = "x " + gems;
        abilityTxt.text = ability;



        grassNumberTxt.text = "x" + grassnbr;
        // Fill time is shown in seconds, and the fill cost and upgrade gold as plain numbers.
        fillTimeTxt.text = fillTime + " s";
        filldCostTxt.text = fillCost.ToString();
        wwGoldCost.text = gold.ToString();


        machineArea.SetActive(false);
        warehouseArea.SetActive(false);
        waterwellArea.SetActive(true);
        boatArea.SetActive(false);

        animPanel.Play("show", -1, 0f);
        animBody.Play("hide", -1, 0f);
    }

    public void ShowBoat(string name, Sprite image, int level, int gems, string ability,
        int boxNbr, int boatCapacity, int time, int gold)

    {
        headerTxt.text = name;
        buildingContour.sprite = image;
        buildingImage.sprite = image;
        levelTxt.text = "level " + level;
        gemsUnlockTxt.text = "x " + gems;
        abilityTxt.text = ability;


        boatBoxNumberTxt.text = "x" + boxNbr;
        boatBoxCapacityTxt.text = "x" + boatCapacity;
        boatTimeTxt.text = time + " s";
        boatGoldCost.text = gold.ToString();


        machineArea.SetActive(false);
        warehouseArea.SetActive(false);
        waterwellArea.SetActive(false);
        boatArea.SetActive(true);

        animPanel.Play("show", -1, 0f);
        animBody.Play("hide", -1, 0f);
    }

    /// <summary>
    /// Reverses the show pair; area contents stay as set until the next Show.
    /// </summary>
    public void Close()

    {
        animPanel.Play("hide", -1, 0f);
        animBody.Play("show", -1, 0f);

    }


}
