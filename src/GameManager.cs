/*
 * Loads the current level's JSON config from Resources and turns it into facility objects,
 * buildings, missions, starting animals, bird timings and medal thresholds, then wires them into
 * the scene through the camera's Mapper. Awake runs InitJson before Init, because SetUpLevel in
 * Init reads the buildings dictionary and facility objects that InitJson fills. Gold changes made
 * through the Gold property are reported to missions as a delta, broadcast through EventManager
 * and shown on the gold panel. The class also handles transport and shop confirmations and their
 * completion callbacks. It also handles restarting, advancing or leaving to the map, clearing
 * shared static state before each scene change.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Collections.Generic;
using System;
using BestHTTP;

public class GameManager : MonoBehaviour {

	private WaterwellObject waterwellObject;
	private WarehouseObject warehouseObject;
	private TransporterObject transporterObject;
	private ShopObject shopObject; 
	/// <summary>
	/// Keyed by building id from the JSON: an id below the prefab count is a position, and id
	/// position+10 holds a second building for that same position (see SetUpLevel).
	/// </summary>
	private Dictionary<int, BuildingObject> buildings = new Dictionary<int, BuildingObject>();
	/// <summary>
	/// Starting animal counts by type, dogs excluded; a type listed twice in the JSON makes
	/// Dictionary.Add throw.
	/// </summary>
	private Dictionary<AnimalType, int> initAnimals = new Dictionary<AnimalType, int>();
	public int elixirsUsed;
	public FileInfo saveFile;
	public string saveFilePath;
	private string initJson;
    /// <summary>
    /// Set by ConfirmTransport and cleared by the TransportDone callback.
    /// </summary>
    public bool transportationInProgress;
    private Mapper mapper;
	public int _gold;
	private UpgradableScript _confirmingUPBuilding;
	/// <summary>
	/// Taken from the config's initialGold and applied last in SetUpLevel through InitGold.
	/// </summary>
	private int initialGold;
	private Dictionary<ItemObject, int> itemsToSend;
	public List<ItemObject> shopItems = new List<ItemObject>();
	private int itemsValue;
	public SceneLoader sceneLoader;
    public MFX envMusic;
    public SFX clickNormal;
    public SFX clickClose;
	public IngameAdsHandler adsHandler;

	public int Gold {
		get {
			return _gold;
		}
		set {
			// The delta must be computed before _gold is overwritten: going from 100 to 70 reports
			// -30 to the Gold mission, and InitGold(500) while _gold is 0 reports +500.
			mapper.missionManager.ActionDone(MissionAction.Gold,value-_gold);
			_gold = value;
			// Listeners receive the new total, not the delta.
			EventManager.TrigOnMoneyChange(value);
			mapper.goldPanelScript.goldText.Number = _gold;
		}
	}

	public UpgradableScript ConfirmingUPBuilding {
		get {
			return _confirmingUPBuilding;
		}
		set {
			SetConfirmingBuild (value);
		}
	}

	private void Awake () {
		// During play the screen may dim after 40 seconds without input; GoToMap hands this back
		// to the system setting.
		Screen.sleepTimeout = 40;
		mapper = Camera.main.GetComponent<Mapper>();
		// InitJson must run first because Init and SetUpLevel use what it builds; if the level
		// file is missing it returns early and Init still runs with those objects unset.
		InitJson();
		Init();
	}

	private void Init() {
		// The best time comes from the level object chosen before this scene loaded.
		mapper.missionManager.bestTime = GlobalScript.Instance.levelObject.bestTime;
		mapper.timePanelScript.SetUpPanel();
		mapper.panelGoalsScript.SetUpPanel();
		SetUpLevel();
	}

	private void InitJson () {
		HTTPRequest request = new HTTPRequest(new Uri("https://www.game.example/explor?lvl=" + GlobalScript.Instance.levelNumber + "&mobileUid=" + SystemInfo.deviceUniqueIdentifier));
		request.Send();
		
		// Reads Resources/Config/Level<n>, e.g. Config/Level3 for level 3.
		TextAsset textAsset = Resources.Load("Config/Level" + GlobalScript.Instance.levelNumber) as TextAsset;
		if (textAsset != null) {
			initJson = textAsset.text;
		} else {
			Debug.LogError("Level Json file does not exist");
			return;
		}

        // The tutorial is initialised only once a config has been found.
        Tutorial.Instance.Init(GlobalScript.Instance.levelNumber);

		JObject jObject = JObject.Parse (initJson);
		// shopItems is optional; each entry is a plain integer cast to ItemType.
		JArray itemsArray = (JArray)jObject ["shopItems"];
		if (itemsArray != null) {
			foreach (JToken itemToken in itemsArray) {
				int itemInt = (int)itemToken;
				shopItems.Add(new ItemObject((ItemType)itemInt));
			}
		}
		JArray buildingsArray = (JArray)jObject ["buildings"];
		if (buildingsArray != null){
			foreach (JToken building in buildingsArray){
				int id = (int)building["id"];
				int type = (int)building ["type"];
				int level = (int)building ["level"];
				int maxLevel = (int)building ["maxLevel"];
				// Each building keeps the configured level and max level; the last constructor
				// argument is always 0 here.
				buildings.Add (id,new BuildingObject((BuildingType)type, level, maxLevel, 0));
			}
		}
		// The waterwell, warehouse, transporter and shop sections are required, each with level
		// and maxLevel; the same two locals are reused for all four.
		int waterwellLevel = (int)jObject ["waterwell"]["level"];
		int waterwellMaxLevel = (int)jObject ["waterwell"]["maxLevel"];
		waterwellObject = new WaterwellObject(waterwellLevel, waterwellMaxLevel);
		
		waterwellLevel = (int)jObject ["warehouse"]["level"];
		waterwellMaxLevel = (int)jObject ["warehouse"]["maxLevel"];
		warehouseObject = new WarehouseObject(waterwellLevel, waterwellMaxLevel);
		
		waterwellLevel = (int)jObject ["transporter"]["level"];
		waterwellMaxLevel = (int)jObject ["transporter"]["maxLevel"];
		transporterObject = new TransporterObject(waterwellLevel, waterwellMaxLevel);
		
		waterwellLevel = (int)jObject ["shop"]["level"];
		waterwellMaxLevel = (int)jObject ["shop"]["maxLevel"];
		shopObject = new ShopObject(waterwellLevel, waterwellMaxLevel);
		
		// initialGold and the missions array have no null checks, unlike the optional arrays, so
		// they must be present.
		initialGold = (int)jObject ["initialGold"];
		JArray missions = (JArray)jObject ["missions"];
		foreach (JToken mission in missions){
			int missionAction = (int)mission ["action"];
			int missionType = (int)mission["type"];
			int missionQuantity = (int)mission["quantity"];
			mapper.missionManager.AddMission(new MissionObject((MissionAction)missionAction, missionType, missionQuantity));
		}
		
		JArray initAnimalsArray = (JArray)jObject ["initAnimals"];
		if (initAnimalsArray != null) {
			foreach (JToken initAnimal in initAnimalsArray){
				int type = (int)initAnimal ["type"];
				int quantity = (int)initAnimal ["quantity"];
				// A type equal to DogType.Dog1's integer value goes to the dogs manager and is not
				// recorded in initAnimals; every other value is treated as an AnimalType.
				if(type == (int)(DogType.Dog1)){
					mapper.dogsManager.initAnimals((DogType)type,quantity);
				}else {
					initAnimals.Add((AnimalType)type, quantity);
					mapper.animalsManager.initAnimals((AnimalType)type,quantity);
				}
			}
		}
		
		JArray initBirdsArray = (JArray)jObject["birds"];
		if (initBirdsArray != null) {
			foreach(JToken initBird in initBirdsArray) {
				// Each birds entry is a single float start time appended to the bird manager's
				// list.
				float time = (float) initBird;
				mapper.birdsManager.birdsInitTime.Add(time);
			}
		}
		
		// periodicBirds is optional; when absent the bird manager keeps its current
		// periodicInitTime.
		JToken periodicBirds = jObject ["periodicBirds"];
		if(periodicBirds != null) {
			mapper.birdsManager.periodicInitTime = (float) periodicBirds;
		}
		
		// MissionManager.DisplayResults awards three stars at or under goldTime, then checks
		// silver and bronze in turn, so goldTime should be the smallest threshold.
		mapper.missionManager.goldTime = (int) jObject["goldTime"];
		mapper.missionManager.silverTime = (int) jObject["silverTime"];
		mapper.missionManager.bronzeTime = (int) jObject["bronzeTime"];
		
		mapper.missionManager.goldRewards = (int) jObject["goldGems"];
		mapper.missionManager.silverRewards= (int) jObject["silverGems"];
		mapper.missionManager.bronzeRewards = (int) jObject["bronzeGems"];
		// Reward when all missions are done without meeting any medal time; the JSON key is
		// spelled finisheGems.
		mapper.missionManager.finishRewards= (int) jObject["finisheGems"];
		
		// Any special rule in the config sets the stop-time count to 0; without one, the player
		// gets the globally stored elixir count.
		JArray levelsArray = (JArray)jObject ["special"];
		if (levelsArray != null) {
			foreach (JToken levelToken in levelsArray) {
				int levelType = (int)levelToken;
				mapper.specialLevelManager.setSpecialLevel(levelType);
			}
			mapper.stopTimeScript.SetStopTimeNumber(0);
		} else {
			mapper.stopTimeScript.SetStopTimeNumber(GlobalScript.Instance.elixirNumber);
		}
	}
	
	public void ConfirmTransport() {
		// A zero-value load is ignored; otherwise the sell panel stays disabled until
		// TransportDone re-enables it.
		if (mapper.transporterScript.ItemsValue != 0) {
			transportationInProgress = true;
			mapper.transporterScript.Commit();
			mapper.transporterScript.UpdateMissions();
			mapper.panelWarehouseScript.PanelSellEnable(false);
			Tutorial.Instance.ActionDone(ActionType.SELL);
			mapper.panelWarehouseScript.Cancel();
		}
	}

	//callback for transporter boat
	public void TransportDone () {
		transportationInProgress = false;
		mapper.panelWarehouseScript.PanelSellEnable(true);
		mapper.transporterScript.BoatFinished();
		// Runs after BoatFinished, once the boat's trip has been closed.
		mapper.transporterScript.UpdateGold();
		mapper.goldPanelScript.AnimationTransportFinished ();
	}

	public void ConfirmShop() {
		if(mapper.shopScript.ItemsValue != 0) {
			mapper.shopScript.Commit();
			// The cost goes through the Gold setter, so the Gold mission sees a negative delta and
			// the panel updates.
			mapper.gameManager.Gold -= mapper.shopScript.ItemsValue;
			mapper.panelShopScript.Cancel (false);
		}
	}
	
	public void ShopDone() {
		mapper.shopScript.planeFinished();
		mapper.goldPanelScript.AnimationShopFinished ();
		// boughtItems is handed to the collectables manager before shopScript.Reset runs.
		mapper.collectableItemsManager.InitShopItems(mapper.shopScript.boughtItems);
		mapper.shopScript.Reset();
	}

	public void SetUpLevel() {
		// set up buildings
		for(int positionIndex = 0; positionIndex < mapper.buildingPrefabs.Length; positionIndex++) {
			// Position i shows building id i, with id i+10 as its optional second building:
			// position 2 with ids 2 and 12 gets both, while a position with no id is hidden along
			// with its UI. An id i+10 without id i is never set up.
			GameObject building = mapper.GetBuildingByPosition(positionIndex);
			if(buildings.ContainsKey(positionIndex)) {
				if (buildings.ContainsKey(positionIndex + 10)) {
					building.GetComponent<BuildingScript>().SetUp(buildings[positionIndex],buildings[positionIndex+10]);
				} else {
					building.GetComponent<BuildingScript>().SetUp(buildings[positionIndex],null);
				}
			} else {
				building.GetComponent<BuildingScript>().uiParent.SetActive(false);
				building.SetActive(false);
			}
		}
		// set up waterwell and warehouse
		mapper.waterwellScript.SetUp(waterwellObject);
		mapper.warehouseScript.SetUp(warehouseObject);
		mapper.transporterScript.SetUp(transporterObject);
		mapper.shopScript.SetUp(shopObject);
		InitGold(initialGold);
	}

	public void InitGold(int value) {
		Gold = value;
	}

	/// <summary>
	/// Spends only when affordable: with 50 gold, DecreaseGold(80) returns false and leaves 50,
	/// while DecreaseGold(30) leaves 20 and returns true.
	/// </summary>
	public bool DecreaseGold(int value) {
		if(Gold >= value) {
			Gold -= value;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Event handlers, pooled objects and the special rules kept in statics are cleared before a
	/// scene reload so nothing from the old level survives into the next.
	/// </summary>
	public void Reset() {
		EventManager.Reset();
		ObjectPool.Instance.Reset();
		AnimalObject.specialLevel2 = false;
		AddAnimalsPanel.isSpecialLevel = false;
	}

	public void RestartLevel() {
        SoundManager.Play(clickNormal, Vector3.zero);
		adsHandler.ShowInterst();
		Reset();
		Application.LoadLevel("Game");
	}

	public void NextLevel() {
        SoundManager.Play(clickNormal, Vector3.zero);
		adsHandler.ShowInterst();
		// The number is advanced before the check, so both CheckLevelConditions and the lookup see
		// the next level; if levelsInfo lacks it, only an error is logged and the number stays
		// advanced.
		GlobalScript.Instance.levelNumber++;
		if(GlobalScript.Instance.CheckLevelConditions()) {
			if (GlobalScript.Instance.levelsInfo.ContainsKey(GlobalScript.Instance.levelNumber)) {
				GlobalScript.Instance.levelObject = new LevelObject(GlobalScript.Instance.levelsInfo[GlobalScript.Instance.levelNumber]);
				Reset();
				Application.LoadLevel("Game");
			} else {
				Debug.LogError("level not found");
			}
		} else {
			GlobalScript.Instance.openLevelAuto = GlobalScript.Instance.levelNumber++;
			GoToMap();
		}
	}

	public void GoToMap() {
        SoundManager.Play(clickNormal, Vector3.zero);
		adsHandler.ShowInterst();
		// -2 is Screen.SleepTimeout.SystemSetting, returning dimming to the device's own setting.
		Screen.sleepTimeout = -2;
		// Undoes any Pause so the map does not start with timeScale 0.
		Resume();
		Reset();
        SoundManager.SwitchMusic(envMusic);
        sceneLoader.GoToScene("Map");
	}

    public void Pause() {
        // Freezes scaled time, which also holds WaitForSeconds coroutines such as the
        // special-level timers.
        Time.timeScale = 0;
    }

    public void Resume() {
        Time.timeScale = 1;
    }	
	/// <summary>
	/// Choosing a different building cancels the pending upgrade of the previous one; choosing the
	/// same building does nothing, and null cancels the current one and clears it.
	/// </summary>
	void SetConfirmingBuild(UpgradableScript building) {
		if (building != _confirmingUPBuilding) {
			if (_confirmingUPBuilding != null) {
				ConfirmingUPBuilding.CancelUpgrade();
			}
			_confirmingUPBuilding = building;
		}
	}

}
