/*
 * A shop button that buys one dog of a set type for gold. Awake subscribes to money changes and
 * shows the price from a DogObject. MoneyChanged enables the button with the active colour
 * whenever gold reaches that price, and disables it otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonAddDogScript : MonoBehaviour
{
    public Mapper mapper;

    public DogType dogType;
    public SFX soundOnClick;
    public IntToImage price;
    public DogObject dogObject;
    Button button;

    public Color activeColor;
    public Color inActiveColor;
    void Awake()
    {
        // Subscribed in Awake and removed in OnDestroy.
        EventManager.OnMoneyChange += MoneyChanged;

        dogObject = new DogObject(dogType);
        button = GetComponent<Button>();
        price.Number = dogObject.price;
    }

    void OnDestroy()
    {
        EventManager.OnMoneyChange -= MoneyChanged;
    }

    public void InitDog()
    {
        // The dog is created and the sound played only if DecreaseGold returns true.
        if (!mapper.gameManager.DecreaseGold(dogObject.price)) return;
        mapper.dogsManager.initdog(dogType, true, true);

        SoundManager.Play(soundOnClick);

    }

    void MoneyChanged(int money)
    {
        if (money < dogObject.price)
        {
            button.interactable = false;
            price.ChangeColor(inActiveColor);
        }
        else
        {
            button.interactable = true;
            price.ChangeColor(activeColor);
        }
    }
}
