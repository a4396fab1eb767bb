/*
 * Drives one warehouse row: Display fills it for an item and count, or collapses it to zero scale
 * when the count is below one. The add methods push items to the transporter. After the
 * transporter accepts some, the row redraws with the rest, and the warehouse panel refreshes its
 * slots and removes those items. For plain items and birds, a tutorial hint is waited for while
 * the warehouse panel is open.
 */
using System.Collections;
using System.Collections.Generic;


using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using TMPro;

public class WarehouseListElementScript : MonoBehaviour
{
    Mapper mapper;

    public ItemObject itemObject;

    public int number;
    TextMeshProUGUI numberText;
    TextMeshProUGUI valueText;

    public Image itemImage;

    public SFX addToSlotSound;

    ActionType actionTuto;

    void Awake()
    {
        init();
    }

    /// <summary>
    /// The icon source is chosen by the exact runtime type, so each subclass reaches only its own
    /// branch.
    /// </summary>
    public void Display(ItemObject itemObject, int number)
    {
        if (number < 1)
        {
            GetComponent<Animator>().enabled = false;
            transform.localScale = Vector3.zero;
            return;
        }

        // Calling init here fills the cached lookups whenever Display runs before Awake. It also
        // resets scale and animator, which are switched back on just below.
        init();

        GetComponent<Animator>().enabled = true;
        this.itemObject = itemObject;
        this.number = number;

        transform.localScale = Vector3.one;

        if (itemObject.GetType() == typeof(DogObject))
        {
            itemImage.sprite = mapper.GetPrefabByDogType((DogType)itemObject.type).transform.FindChild("warehouseImg").GetComponent<SpriteRenderer>().sprite;
        }
        else if (itemObject.GetType() == typeof(AnimalObject))
        {
            itemImage.sprite = mapper.GetPrefabByAnimalType((AnimalType)itemObject.type).transform.FindChild("warehouseImg").GetComponent<SpriteRenderer>().sprite;
        }
        else if (itemObject.GetType() == typeof(ItemObject))
        {
            itemImage.sprite = mapper.GetPrefabByItemType((ItemType)itemObject.type).transform.FindChild("warehouseImg").GetComponent<SpriteRenderer>().sprite;
            StartCoroutine(InvokeTuTo(ActionType.ADDEGGTOSLOT));
            actionTuto = ActionType.ADDEGGTOSLOT;
        }
        else if (itemObject.GetType() == typeof(BirdObject))
        {
            itemImage.sprite = mapper.GetPrefabByBirdType((BirdType)itemObject.type).transform.FindChild("warehouseImg").GetComponent<SpriteRenderer>().sprite;
            StartCoroutine(InvokeTuTo(ActionType.ADDCROWTOSLOT));
            actionTuto = ActionType.ADDCROWTOSLOT;
        }

        numberText.text = "x" + number;

        valueText.text = itemObject.value.ToString();

    }

    public void AddElementToTransporter()
    {
        // Adds only when the warehouse panel reports a free transport; the sound needs a positive
        // count, but AddToTransporter runs either way.
        if (mapper.panelWarehouseScript.TransportFree())
        {
            if (number > 0)
            {
                SoundManager.Play(addToSlotSound, Vector3.zero);
            }
            AddToTransporter(1);
        }
    }


    public void AddMaxElementsToTransporter()
    {
        AddToTransporter(number);
    }

    void AddToTransporter(int quantity)
    {
        // AddItems returns how many it accepted: holding 5 and accepting 3 redraws the row as x2,
        // while 0 accepted changes nothing.
        int itemAdded = mapper.transporterScript.AddItems(itemObject, quantity);
        if (itemAdded != 0)
        {
            Tutorial.Instance.ActionDone(actionTuto);
            Display(itemObject, number - itemAdded);
            mapper.panelWarehouseScript.UpdateSlotsUI();
            mapper.panelWarehouseScript.Remove(itemObject, itemAdded);
        }
    }

    void init()
    {
        GetComponent<Animator>().enabled = false;
        transform.localScale = Vector3.zero;
        if (mapper == null)
        {
            mapper = Camera.main.GetComponent<Mapper>();
        }
        if (numberText == null)
        {
            numberText = transform.FindChild("Number").GetComponent<TextMeshProUGUI>();
        }
        if (valueText == null)
        {
            valueText = transform.FindChild("priceHolder").FindChild("Value").GetComponent<TextMeshProUGUI>();
        }
    }


    /// <summary>
    /// Runs only in tutorial levels 2 and 6 and polls every frame until the warehouse panel is at
    /// full scale and ShowHint reports the hint was shown.
    /// </summary>
    IEnumerator InvokeTuTo(ActionType action)
    {
        if (Tutorial.Instance.TutoLevel == 2 || Tutorial.Instance.TutoLevel == 6)
        {
            while (true)
            {
                yield return null;
                if (mapper.panelWarehouseScript.transform.localScale == Vector3.one && Tutorial.Instance.ShowHint(action, itemImage.transform.position))
                {
                    break;
                }

            }
        }
    }

}
