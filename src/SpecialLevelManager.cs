/*
 * Applies the special level rules listed in the config, called once per entry by
 * GameManager.InitJson.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpecialLevelManager : MonoBehaviour {
	
	private Mapper mapper;
	public bool isSpecialLevel;
	public int specialLevelNumber;
	public ArrayList specialLevelNumbers;
	
	
	void Awake () {
		mapper = Camera.main.GetComponent<Mapper>();
		specialLevelNumbers = new ArrayList();
	}
	
	/// <summary>
	/// Several rules can be active at once: each type is appended to specialLevelNumbers, while
	/// specialLevelNumber keeps only the last. Types 1 to 4 start repeating culls, 5 calls
	/// AnimalObject.RandomProduct once, and 6 sets a static flag that GameManager.Reset clears;
	/// other values are only recorded.
	/// </summary>
	public void setSpecialLevel(int type) {
		isSpecialLevel = true;
		specialLevelNumber = type;
		specialLevelNumbers.Add(type);
		
		switch (type) {
			case 1:
				StartCoroutine(KillAllAnimalsOfType(AnimalType.Chicken));
				break;
			case 2:
				StartCoroutine(KillAllAnimalsOfType(AnimalType.Pig));
				break;
			case 3:
				StartCoroutine(KillAllAnimalsOfType(AnimalType.Cow));
				break;
			case 4:
				StartCoroutine(KillAllAnimals());
				break;
			case 5:
				AnimalObject.RandomProduct();
				break;
			case 6:
				AddAnimalsPanel.isSpecialLevel = true;
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Waits 20 seconds of scaled time, culls, then starts itself again, so it repeats until this
	/// object is disabled or destroyed.
	/// </summary>
	IEnumerator KillAllAnimals() {
		yield return new WaitForSeconds(20);
		mapper.animalsManager.KillAllAnimals();
		StartCoroutine(KillAllAnimals());
	}

	IEnumerator KillAllAnimalsOfType(AnimalType animalType) {
		yield return new WaitForSeconds(20);
		mapper.animalsManager.KillAllAnimalsOfType(animalType);
		StartCoroutine(KillAllAnimalsOfType(animalType));
	}
}
