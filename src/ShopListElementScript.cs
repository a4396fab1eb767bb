/*
 * One shop row. Display binds an item, shows its price and the warehouse sprite of its prefab, and
 * activates the row. While the row is enabled, it listens to EventManager.OnItemsValueChange and
 * enables only those of the 1, 5 and 10 quantity buttons the player can still pay for, after the
 * gold already committed in the open panel. AddToTransporter passes a chosen quantity to the shop
 * script and refreshes the slots when anything was added.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopListElementScript : MonoBehaviour
{
    private Mapper mapper;

    public ItemObject itemObject;

    private TextMeshProUGUI valueText;

    public Image image;

    public Image shadow;

    public Color NoGold;
    public Color enoughGold;

    private int[] buttonValues = new int[] { 1, 5, 10 };
    public Button mainBtn;
    public GameObject[] buttons;

    public SFX addToSlotSound;

    //used to avoid buying more even if not confirmed by player (while he panel is still opened)
    private int tmpMoney;

    void Awake()
    {
        mapper = Camera.main.GetComponent<Mapper>();
        valueText = base.transform.FindChild("Value").
            GetComponent<TextMeshProUGUI>();
    }

    private void OnEnable()
    {
        EventManager.OnItemsValueChange += ItemsValueChanged;
        // Checks affordability at once with nothing committed. Display assigns itemObject before
        // SetActive(true), so a row that Display enables is checked against its new item.
        ItemsValueChanged(0);
    }

    private void OnDisable()
    {
        EventManager.OnItemsValueChange -= ItemsValueChanged;
    }

    public void Display(ItemObject itemObject)
    {
        this.itemObject = itemObject;
        this.gameObject.SetActive(true);
        valueText.text = itemObject.price.ToString();
        image.sprite =
            mapper.GetPrefabByItemType((ItemType)itemObject.type).
            transform.FindChild("warehouseImg").
            GetComponent<SpriteRenderer>().sprite;
    }

    public void AddToTransporter(int quantity)
    {
        // A return of 0 means nothing was added, so no sound plays and the slots stay as they are.
        int number = mapper.shopScript.AddItems(itemObject, quantity);

        if (number != 0)
        {
            SoundManager.Play(addToSlotSound);

            mapper.panelShopScript.UpdateSlotsUI();
        }
    }

    void ItemsValueChanged(int money)
    {
        tmpMoney = money;
        if (buttonValues.Length != buttons.Length)
        {
            Debug.LogError("Check buttons arrays");
            return;
        }

        for (int i = 0; i < buttonValues.Length; i++)
        {
            // Example: 100 gold with 40 committed and a price of 7 leaves 60. That covers 1 (7)
            // and 5 (35) but not 10 (70), so only the 10 button is shrunk, disabled and made half
            // transparent.
            if (mapper.gameManager.Gold - money
                < buttonValues[i] * itemObject.price)
            {
                buttons[i].GetComponent<Button>().enabled = false;
                buttons[i].GetComponent<Animator>().enabled = false;
                buttons[i].transform.localScale = Vector3.zero;
                Image img = buttons[i].GetComponent<Image>();
                Color imgC = img.color;
                imgC.a = 0.5f;
                img.color = imgC;
                if (i == 0)
                    valueText.color = NoGold;
            }
            else
            {
                buttons[i].GetComponent<Button>().enabled = true;
                buttons[i].GetComponent<Animator>().enabled = true;
                buttons[i].transform.localScale = Vector3.one;
                Image img = buttons[i].GetComponent<Image>();
                Color imgC = img.color;
                imgC.a = 1f;
                img.color = imgC;
                if (i == 0)
                    valueText.color = enoughGold;
            }
        }

        // The main button follows the single-unit button, which is also the only one that sets the
        // price colour.
        mainBtn.enabled = buttons[0].GetComponent<Button>().enabled;
    }

}
