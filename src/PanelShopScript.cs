using UnityEngine;
using System.Collections.Generic;
#if UNITY_5
using UnityEngine.UI;
#endif

public class PanelShopScript : MonoBehaviour
{
    public Mapper mapper;
    public Animator panelAnim;

    public RectTransform list;

    public RectTransform slotsButtons;

    public Transform hiddenPos;

    public SFX clickNormal;
    public SFX clickClose;

    // List.Display
    public void DisplayItems()
    {
        Reset();
        List<ItemObject> items = mapper.gameManager.shopItems;
        for (int i = 0; i < mapper.gameManager.shopItems.Count; i++)
        {
            list.GetChild(i).GetComponent<ShopListElementScript>()
                .Display(items[i]);
        }
    }

    private void Reset()
    {
        for (int i = 0; i < list.childCount; i++)
        {
            list.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void DisplaySlots()
    {
        for (int i = 0; i < mapper.shopScript.slots.Length; i++)
        {
            slotsButtons.GetChild(i).GetComponent<Animator>().enabled = true;
            slotsButtons.GetChild(i).localScale = Vector3.one;
        }
    }

    public void UpdateSlotsUI()
    {
        for (int i = 0; i < mapper.shopScript.slots.Length; i++)
        {
            UpdateSlotUI(i);
        }
    }

    public void UpdateSlotUI(int position)
    {
        slotsButtons.GetChild(position).GetComponent<SlotScript>().
            UpdateUI(position, mapper.shopScript);
    }

    public void ConfirmBuy()
    {
        SoundManager.Play(clickNormal);
        mapper.gameManager.ConfirmShop();
    }

    public void Cancel(bool resetI = true)
    {
        panelAnim.Play("hide");
        mapper.gameManager.Resume();
        Fade.FadeOut();
        if (resetI)
        {
            SoundManager.Play(clickClose);
            mapper.shopScript.Reset();
        }

    }

    public void ShowUI()
    {
        SoundManager.Play(clickNormal);
        base.transform.localPosition = Vector3.zero;
        panelAnim.Play("show");

        mapper.gameManager.Pause();
        Fade.FadeIn();

        DisplayItems();
        DisplaySlots();
        UpdateSlotsUI();
    }
}
