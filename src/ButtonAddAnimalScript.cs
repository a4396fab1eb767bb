/*
 * A shop button that buys one animal of a set type for gold. Awake caches the Mapper and the
 * parent AddAnimalsPanel, subscribes to money changes and shows the price taken from a fresh
 * AnimalObject. MoneyChanged then enables the button and colours the price according to whether
 * the gold covers it. The parent panel can block the button with DisableButtonAndBlock. The button
 * then stays off even with enough gold, until EnableButton clears the block and rechecks the
 * current gold.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonAddAnimalScript : MonoBehaviour
{
    Mapper mapper;

    public AnimalType animalType;
    public SFX soundOnClick;
    public IntToImage price;
    public AnimalObject animalObject;
    Button button;
    AddAnimalsPanel parentScript;

    /// <summary>
    /// While true, MoneyChanged can still switch the button off but never back on.
    /// </summary>
    bool blocked = false;

    public Color activeColor;
    public Color inActiveColor;
    void Awake()
    {
        mapper = Camera.main.GetComponent<Mapper>();
        parentScript = transform.parent.GetComponent<AddAnimalsPanel>();

        // Subscribed in Awake and removed in OnDestroy.
        EventManager.OnMoneyChange += MoneyChanged;

        animalObject = new AnimalObject(animalType);
        price.Number = animalObject.price;
        button = GetComponent<Button>();
    }

    void OnDestroy()
    {
        EventManager.OnMoneyChange -= MoneyChanged;
    }

    public void InitAnimal()
    {
		// When DecreaseGold returns false, the method stops before the animal is created or any
		// sound, tutorial or panel call runs.
		if(!mapper.gameManager.DecreaseGold(animalObject.price)) return;

        mapper.animalsManager.initAnimal(animalType, true, true);

        Tutorial.Instance.ActionDone(ActionType.BUYANIMAL);
        SoundManager.Play(soundOnClick);

        parentScript.HandleSpecialLevel(animalType);
    }

    void UniqueKindOfAnimals() {
    }



    void MoneyChanged(int money) {
        if (money < animalObject.price)
        {
            button.interactable = false;
			price.ChangeColor(inActiveColor);
        }
        else if(!blocked){
            button.interactable = true;
			price.ChangeColor(activeColor);
        }
    }

    public void DisableButtonAndBlock() {
        blocked = true;
        button.interactable = false;
    }

    public void EnableButton()
    {
        blocked = false;
        MoneyChanged(mapper.gameManager.Gold);
    }
}
