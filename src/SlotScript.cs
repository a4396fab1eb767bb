/*
 * Renders one slot from an ISlotsDatasource by position, as the shop and warehouse panels use it:
 * a fill bar, the item sprite, a quantity and a total. An empty position hides every part except
 * the fill bar.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SlotScript : MonoBehaviour
{
    private Mapper mapper;
    public Image barAmount;
    public Image itemImage;
    public TextMeshProUGUI nbSell;
    public TextMeshProUGUI totalSell;
    public GameObject coin;

    public bool sellSlot;

    void Awake()
    {
        mapper = Camera.main.GetComponent<Mapper>();
    }

    public void UpdateUI(int position, ISlotsDatasource datasource)
    {
        // The bar is filled before the null check, so it also updates for empty positions.
        barAmount.fillAmount = datasource.FillPercentage(position);

        ItemObject itemObject = datasource.GetItemByPosition(position);

        if (itemObject == null)
        {
            nbSell.gameObject.SetActive(false);
            totalSell.gameObject.SetActive(false);
            itemImage.enabled = false;
            coin.SetActive(false);
        }
        else
        {
            itemImage.enabled = true;
            nbSell.gameObject.SetActive(true);
            totalSell.gameObject.SetActive(true);
            coin.SetActive(true);
            // Types are compared exactly, so a subclass of AnimalObject or ItemObject skips these
            // branches. Any type other than the first three falls through to the dog branch.
            if (itemObject.GetType() == typeof(AnimalObject))
            {
                itemImage.sprite =
                    mapper.GetPrefabByAnimalType((AnimalType)itemObject.type).
                    transform.FindChild("warehouseImg").
                    GetComponent<SpriteRenderer>().sprite;
            }
            else if (itemObject.GetType() == typeof(ItemObject))
            {
                itemImage.sprite =
                mapper.GetPrefabByItemType((ItemType)itemObject.type).
                transform.FindChild("warehouseImg").
                GetComponent<SpriteRenderer>().sprite;
            }  else if (itemObject.GetType() == typeof(BirdObject))
            {
                itemImage.sprite =
                    mapper.GetPrefabByBirdType((BirdType)itemObject.type).
                    transform.FindChild("warehouseImg").
                    GetComponent<SpriteRenderer>().sprite;
            }
            else
            {
                itemImage.sprite =
                    mapper.GetPrefabByDogType((DogType)itemObject.type).
                    transform.FindChild("warehouseImg").
                    GetComponent<SpriteRenderer>().sprite;
            }

            int quantity = datasource.GetItemQuantityByPosition(position);

            nbSell.text = "x" + quantity;
            // A slot with sellSlot set totals price, otherwise value. A price of 12 and a quantity
            // of 3 show "x3" and "36".
            if (sellSlot)
            {
                totalSell.text = (itemObject.price * quantity).ToString();
            }
            else
            {
                totalSell.text = (itemObject.value * quantity).ToString();
            }
        }


    }
}
