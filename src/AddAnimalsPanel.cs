using System;
using UnityEngine;

public class AddAnimalsPanel : MonoBehaviour
{
    public static bool isSpecialLevel = false;

    private Mapper mapper;
    private ButtonAddAnimalScript addChicken;
    private ButtonAddAnimalScript addPig;
    private ButtonAddAnimalScript addCow;

    private void Awake()
    {
        mapper = Camera.main.GetComponent<Mapper>();

        addChicken = transform.FindChild("AddAnimal1").GetComponent<ButtonAddAnimalScript>();
        addPig = transform.FindChild("AddAnimal2").GetComponent<ButtonAddAnimalScript>();
        addCow = transform.FindChild("AddAnimal3").GetComponent<ButtonAddAnimalScript>();
    }

    /// <summary>
    /// In special levels you are step-locked and can only add certain animals, this method enables and disables buttons accordingly
    /// </summary>
    /// <param name="animalType">Type of animal</param>
    public void HandleSpecialLevel(AnimalType animalType)
    {
        // Buttons are only locked while the static flag is set, so normal levels ignore the
        // requested type.
        if(!isSpecialLevel)
        {
            return;
        }

        // Each button whose type differs from the step's type is blocked. The matching one is left
        // as it is and is not re-enabled here.
        DisableButton(addChicken, animalType);
        DisableButton(addPig, animalType);
        DisableButton(addCow, animalType);
    }

    /// <summary>
    /// Checks if animal type of animal button is corresponding to the special level add step 
    /// </summary>
    /// <param name="animalButton">Animal add button script</param>
    /// <param name="animalType">Type of animal to add in this step</param>
    private void DisableButton(ButtonAddAnimalScript animalButton, AnimalType animalType)
    {
        if(animalButton.animalType != animalType)
        {
            animalButton.DisableButtonAndBlock();
        }
    }

    /// <summary>
    /// Enables all buttons, used at end of special leveling
    /// </summary>
    public void EnableButtons()
    {
        // Re-enables all three, including buttons that were never blocked.
        addChicken.EnableButton();
        addPig.EnableButton();
        addCow.EnableButton();
    }
}
