#define UNITY_5
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
#if UNITY_5
using UnityEngine.UI;
#endif


public class PanelWarehouseScript : MonoBehaviour
{
    public Mapper mapper;
    public Animator panelAnim;

    public RectTransform listItem;

    public RectTransform listAnimal;

    public RectTransform slotsButtons;

    public GameObject panelSell;

    public CanvasGroup listItemsAnimals;
    public RectTransform transportationUnderway;

    private Dictionary<ItemObject, int> warehouseItems;

    private Dictionary<AnimalObject, int> animals;

    public Transform hiddenPos;

    public SFX clickNormal;
    public SFX clickClose;

    bool transportBusy = false; // used in panel to avoid to be able to sell when transportation not finished

    // List.Display
    public void DisplayItems()
    {
        Reset(listItem);

        IList<int> values = new List<int>(warehouseItems.Values);
        IList<ItemObject> keys = new List<ItemObject>(warehouseItems.Keys);
        for (int i = 0; i < warehouseItems.Count; i++)
        {
            listItem.GetChild(i).GetComponent<WarehouseListElementScript>().
                Display(keys[i], values[i]);
        }
    }

    // List.Display
    public void DisplayAnimals()
    {
        Reset(listAnimal);

        IList<int> values = new List<int>(animals.Values);
        IList<AnimalObject> keys = new List<AnimalObject>(animals.Keys);
        for (int i = 0; i < animals.Count; i++)
        {
            listAnimal.GetChild(i).GetComponent<WarehouseListElementScript>().
                Display(keys[i], values[i]);
        }
    }

    // Transporter.Display
    public void DisplaySlots()
    {
        for (int i = 0; i < mapper.transporterScript.slots.Length; i++)
        {
            slotsButtons.GetChild(i).GetComponent<Animator>().enabled = true;
            slotsButtons.GetChild(i).localScale = Vector3.one;
        }
    }

    public void UpdateSlotsUI()
    {
        for (int i = 0; i < mapper.transporterScript.slots.Length; i++)
        {
            UpdateSlotUI(i);
        }
    }

    public void UpdateSlotUI(int position)
    {
        slotsButtons.GetChild(position).GetComponent<SlotScript>().
            UpdateUI(position, mapper.transporterScript);
    }

    private void Reset(RectTransform list)
    {
        for (int i = 0; i < list.childCount; i++)
        {
            list.GetChild(i).GetComponent<Animator>().enabled = false;
            list.GetChild(i).transform.localScale = Vector3.zero;
        }
    }

    public void Add(ItemObject item, int number)
    {
        if (item.GetType() == typeof(AnimalObject)
            || item.GetType() == typeof(DogObject))
        {
            AnimalObject animal = (AnimalObject)item;
            if (animals.ContainsKey(animal))
            {
                animals[animal] += number;
            }
            else
            {
                animals.Add(animal, number);
            }
            DisplayAnimals();
        }
        else
        {
            if (warehouseItems.ContainsKey(item))
            {
                warehouseItems[item] += number;
            }
            else
            {
                warehouseItems.Add(item, number);
            }
            DisplayItems();
        }
    }

    public void Remove(ItemObject item, int number)
    {
        if (item.GetType() == typeof(AnimalObject)
            || item.GetType() == typeof(DogObject))
        {
            AnimalObject animal = (AnimalObject)item;
            if (animals.ContainsKey(animal))
            {
                if (animals[animal] > number)
                    animals[animal] -= number;
                else
                    animals.Remove(animal);
            }
        }
        else if (warehouseItems.ContainsKey(item))
        {
            if (warehouseItems[item] > number)
                warehouseItems[item] -= number;
            else
                warehouseItems.Remove(item);
        }
    }

    //return true if free
    public bool TransportFree()
    {
        //if free return true
        if (!transportBusy)
        {
            return true;
        }

        //show that there is already sth in the transportation
        transportationUnderway.GetComponent<Animator>().Play("shake");
        return false;
    }

    public void PanelSellEnable(bool state = true)
    {
        //transport ended
        transportBusy = !state;

        if (state) //if not transporting display sell panel
        {
            panelSell.transform.localScale = Vector3.one;
            transportationUnderway.gameObject.transform.localScale = Vector3.zero;
        }
        else //else show that we are transporting
        {
            panelSell.transform.localScale = Vector3.zero;
            transportationUnderway.gameObject.transform.localScale = Vector3.one;
        }
    }

    // ========= button methods ========== //

    public void ConfirmSell()
    {
        SoundManager.Play(clickNormal);
        mapper.gameManager.ConfirmTransport();
    }

    public void Cancel()
    {
        SoundManager.Play(clickClose);
        Tutorial.Instance.ReturnToHint(ActionType.OPENWAREHOUSE, ActionType.SELL);
        panelAnim.Play("hide");
        Fade.FadeOut();
        mapper.gameManager.Resume();
        if (!mapper.gameManager.transportationInProgress)
        {
            mapper.transporterScript.Reset();
        }

    }

    public void ShowUI()
    {
        SoundManager.Play(clickNormal);

        Fade.FadeIn();

        mapper.gameManager.Pause();

        warehouseItems =
            new Dictionary<ItemObject, int>(mapper.warehouseScript.GetWarehouseItems());

        animals =
            new Dictionary<AnimalObject, int>(mapper.animalsManager.Getanimals());

        DisplayItems();

        DisplayAnimals();

        DisplaySlots();
        UpdateSlotsUI();

        base.transform.localPosition = Vector3.zero;
        panelAnim.Play("show");

        Tutorial.Instance.ActionDone(ActionType.OPENWAREHOUSE);
    }
}
