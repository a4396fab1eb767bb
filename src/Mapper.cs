/*
 * Acts as a scene-wide registry on the main camera: other scripts call
 * Camera.main.GetComponent<Mapper>() and reach managers, panels, prefabs and sprites through its
 * inspector-assigned fields. Awake turns the serialized type/prefab pair arrays into dictionaries,
 * so the GetPrefabBy lookups depend on Awake having run and return null for unmapped types.
 * Level-based lookups are 1-based, with level 1 at array index 0.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
 

public class Mapper : MonoBehaviour {

	//public fields managers
	public GameManager gameManager;
	public MissionManager missionManager;
	public Transform pool;
	public AnimalsManager animalsManager;
	public DogsManager dogsManager;
	public CollectableItemsManager collectableItemsManager;
	public GrassManagerScript grassManagerScript;
	public GoldPanelScript goldPanelScript;
	public AnimalAreaScript animalArea;
	public GameObject itemPrefab;
	public GameObject animalPrefab;
	public WaterwellScript waterwellScript;
	public WarehouseScript warehouseScript;
	public RectTransform shop;
	public TransporterScript transporterScript;
	public ShopScript shopScript;
	public PanelWarehouseScript panelWarehouseScript;
	public PanelShopScript panelShopScript;
	public PanelResultsScript panelResultsScript;
	public TimePanelScript timePanelScript;
	public PanelGoalsScript panelGoalsScript;
	public PanelUpgradeConfirmationScript panelUpgradeConfirmationScript;
	public RectTransform vehicule;
	public RectTransform shopItemInitPos;
	public PostScript postScript;
	public Transform birdsInitPos;
	public BirdsManager birdsManager;
	public SoundManager soundManager;
	public SpecialLevelManager specialLevelManager;
	public StopTimeScript stopTimeScript;
	public AddAnimalsPanel panelAddAnimalsScript;
	public Sprite coin;
	public Sprite elixir;
	public GameObject[] buildingPrefabs;
	public GameObject[] b0PrefabsArray;
	public GameObject[] b1PrefabsArray;
	public GameObject[] b2PrefabsArray;
	public GameObject[] b3PrefabsArray;
	public GameObject[] b4PrefabsArray;
	public GameObject[] b5PrefabsArray;
	public Sprite[] waterwellSpritesArray;
	public Sprite[] transporterSpritesArray;
	public Sprite[] shopSpritesArray;
	public Sprite[] grassSpritesArray;
	public Sprite[] cageSpritesArray;
	public Sprite[] warehouseSpritesArray;
	public GameObject cage;

	[Serializable]
	public struct TypePrefab {
		public ItemType type;
		public GameObject prefab;
	}
	/// <summary>
	/// Inspector-editable pairs copied into itemsPrefabsDictionary in Awake; a type listed twice
	/// makes Dictionary.Add throw.
	/// </summary>
	public TypePrefab[] itemsPrefabsArray;
	private Dictionary<ItemType, GameObject> itemsPrefabsDictionary;
	
	[Serializable]
	public struct AnimalPrefab {
		public AnimalType type;
		public GameObject prefab;
	}
	public AnimalPrefab[] animalsPrefabsArray;
	private Dictionary<AnimalType, GameObject> animalsPrefabsDictionary;
	
	[Serializable]
	public struct BirdPrefab {
		public BirdType type;
		public GameObject prefab;
	}
	public BirdPrefab[] birdsPrefabsArray;
	private Dictionary<BirdType, GameObject> birdsPrefabsDictionary;

	[Serializable]
	public struct DogPrefab {
		public DogType type;
		public GameObject prefab;
	}
	public DogPrefab[] dogsPrefabsArray;
	private Dictionary<DogType, GameObject> dogsPrefabsDictionary;

	[Serializable]
	public struct BuildingSprite {
		public BuildingType type;
		public Sprite sprite;
	}

	private void Awake() {
		itemsPrefabsDictionary = new Dictionary<ItemType, GameObject>();
		// Builds the item lookup; the same pattern follows for animals, birds and dogs.
		foreach(TypePrefab typePrefab in itemsPrefabsArray) {
			itemsPrefabsDictionary.Add(typePrefab.type,typePrefab.prefab);
		}

		animalsPrefabsDictionary = new Dictionary<AnimalType, GameObject>();
		foreach(AnimalPrefab animalPrefab in animalsPrefabsArray) {
			animalsPrefabsDictionary.Add(animalPrefab.type,animalPrefab.prefab);
		}

		birdsPrefabsDictionary = new Dictionary<BirdType, GameObject>();
		foreach(BirdPrefab birdPrefab in birdsPrefabsArray) {
			birdsPrefabsDictionary.Add(birdPrefab.type,birdPrefab.prefab);
		}

		dogsPrefabsDictionary = new Dictionary<DogType, GameObject>();
		foreach(DogPrefab dogPrefab in dogsPrefabsArray) {
			dogsPrefabsDictionary.Add(dogPrefab.type,dogPrefab.prefab);
		}
	}

	/// <summary>
	/// A type with no entry yields null instead of throwing.
	/// </summary>
	public GameObject GetPrefabByItemType(ItemType itemType) {
		if(itemsPrefabsDictionary.ContainsKey(itemType)) {
			return itemsPrefabsDictionary[itemType];
		}
		return null;
	}

	public GameObject GetPrefabByAnimalType(AnimalType animalType) {
		if(animalsPrefabsDictionary.ContainsKey(animalType)) {
			return animalsPrefabsDictionary[animalType];
		}
		return null;
	}

	public GameObject GetPrefabByBirdType(BirdType birdType) {
		if(birdsPrefabsDictionary.ContainsKey(birdType)) {
			return birdsPrefabsDictionary[birdType];
		}
		return null;
	}

	public GameObject GetPrefabByDogType(DogType dogType) {
		if(dogsPrefabsDictionary.ContainsKey(dogType)) {
			return dogsPrefabsDictionary[dogType];
		}
		return null;
	}

	/// <summary>
	/// Level 0 means not built and returns null; level n uses index n-1, so DoughMachine level 2
	/// returns b0PrefabsArray[1]. A level above the array length throws IndexOutOfRangeException.
	/// </summary>
	public GameObject GetPrefabByBuildingTypeAndLevel(BuildingType buildingType, int level) {
		if(level == 0) {
			return null;
		}
		switch (buildingType){
		case BuildingType.DoughMachine:
			return b0PrefabsArray[level-1];
		case BuildingType.BaconMachine:
			return b1PrefabsArray[level-1];
		case BuildingType.CheeseMachine:
			return b2PrefabsArray[level-1];
		case BuildingType.PizzaMachine:
			return b3PrefabsArray[level-1];
		case BuildingType.CheeseCakeMachine:
			return b4PrefabsArray[level-1];
		case BuildingType.BurgerMachine:
			return b5PrefabsArray[level-1];
		// An unmapped type logs an error and falls through to return null.
		default:
			Debug.LogError("Building type not mapped");
			break;
		}
		return null;
	}

	/// <summary>
	/// Same 1-based mapping as buildings: level 3 returns waterwellSpritesArray[2], and level 0
	/// returns null.
	/// </summary>
	public Sprite GetSpriteByWaterwellLevel(int level) {
		if(level == 0) {
			return null;
		}
		return waterwellSpritesArray[level-1];
	}

	public Sprite GetSpriteByWarehouseLevel(int level) {
		if(level == 0) {
			return null;
		}
		return warehouseSpritesArray[level-1];
	}

	public Sprite GetSpriteByTransporterLevel(int level) {
		if(level == 0) {
			return null;
		}
		return transporterSpritesArray[level-1];
	}
	
	public Sprite GetSpriteByShopLevel(int level) {
		if(level == 0) {
			return null;
		}
		return shopSpritesArray[level-1];
	}

	/// <summary>
	/// A raw index into buildingPrefabs; SetUpLevel loops over its full length.
	/// </summary>
	public GameObject GetBuildingByPosition(int position) {
		return buildingPrefabs[position];
	}

	/// <summary>
	/// There is no level 0 guard here, so level must be at least 1 or the index becomes -1 and
	/// throws.
	/// </summary>
	public Sprite GetSpriteByGrassLevel(int level) {
		return grassSpritesArray[level-1];
	}

	/// <summary>
	/// Same precondition as grass: level 1 maps to cageSpritesArray[0].
	/// </summary>
	public Sprite GetSpriteByCageLevel(int level) {
		return cageSpritesArray[level-1];
	}
}
