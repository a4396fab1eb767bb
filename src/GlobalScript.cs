/*
 * Keeps the player's progress, gems, level conditions and sound settings in one object that lives
 * across scenes, and syncs them with a game server. The first instance loads the PlayerPrefs save,
 * fetches ad ids, sends a load request using a platform identity, and starts an 8-second fallback
 * timer. A server reply runs loadFromJson whenever it arrives; the timer runs it only if no reply
 * came first. loadFromJson merges the JSON into levelsInfo and Conditions, saves, and may move
 * from the Connect scene to Map. Every saveToJson writes PlayerPrefs and posts the same JSON when
 * a token is held.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class GlobalScript : MonoBehaviour
{
    public const string DOMAIN = "https://www.game-server.example";
    public const bool Testing = false;

    /// <summary>
    /// Set only from a "Token" field in loaded JSON; while null, SaveRequest and SaveToServerDBAG
    /// send nothing.
    /// </summary>
    private string token;
    public int newRevealedLevel;
    public int newScoreLevel;
    public int newStars;

    /// <summary>
    /// Set by LoadRequest and cleared when a load or ads reply arrives; LoadMap reads it.
    /// </summary>
    private bool requestSent;

    private string fbAccessToken;
    /// <summary>
    /// Next key AddLevel uses; starts at 0.
    /// </summary>
    private int i;



    private LeaderBoardModel.LeaderBoard tmpLeaderBoard;

    public int recievedGifts;

    #region Sigletton
    /// <summary>
    /// Set by the first Awake; any later copy destroys itself.
    /// </summary>
    public static GlobalScript Instance;

    #endregion
    private DevicePlatform platform = DevicePlatform.Undefined;
    private int _gemsNumber = 20;
    public int openLevelAuto = 0;
    public int elixirNumber;
    public int currentLevel = 1;


    public bool IsMusicActivated { get; set; }
    /// <summary>
    /// Every set, even to the same value, raises EventManager.TrigOnGemsChange with the new value.
    /// </summary>
    public int GemsNumber
    {
        get { return _gemsNumber; }
        set
        {
            _gemsNumber = value;
            EventManager.TrigOnGemsChange(value);
        }
    }

    string initJson;
    string userName = "a@b'c d/e\f";
    string mobileUid;
    int kongregateId = 55;

    public int levelNumber;
    public bool levelUnlocked;
    public bool levelAmeliorated;
    public int lastPlayedLevel;
    public int oldStars;

    public Dictionary<int, LevelObject> levelsInfo;

    public Dictionary<int, int> _conditions;

    /// <summary>
    /// Reading this while it is empty first fills condition ids 6 to 9 and 100 to 102 with 1, so a
    /// freshly assigned empty dictionary gets these defaults on its next read.
    /// </summary>
    public Dictionary<int, int> Conditions {
        get
        {
            if(_conditions.Count == 0)
            {
                initConditions();
            }
            return _conditions;
        }
        set
        {
            _conditions = value;
        }
    }
    public string saveFilePath;

    public LevelObject levelObject;
    public bool isSoundActivated = true;
    public bool isMusicActivated = true;
    /// <summary>
    /// Marks that the load step has run, from the reply or the fallback; LoadJson checks it so the
    /// fallback does not load a second time.
    /// </summary>
    private bool reqTimeOut;

    void Awake()
    {
        if (Instance == null)
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
            // These collections must exist before LoadUserData, because loadFromJson adds to them.
            levelsInfo = new Dictionary<int, LevelObject>();
            // Assigned empty through the setter so the first read of Conditions fills in the
            // defaults.
            Conditions = new Dictionary<int, int>();
            levelObject = new LevelObject();
            saveFilePath = Application.persistentDataPath + "\\myFile.txt";

            // Read before LoadUserData, since whether a token exists decides which identity the
            // load request uses.
            if (fbctr.isInit)
            {
                fbAccessToken = fbctr.UserAccount.accessToken;
            }

            GetAdsInfo();
            LoadUserData();

            // Nothing else in Awake depends on this coroutine; it only waits one frame.
            StartCoroutine(ResetTimeScale());

        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }

    IEnumerator ResetTimeScale()
    {

        yield return null;
    }
    //AdMob
    public string adMobInetrAndroid = "YOUR_ADMOB_INTERSTITIAL_ANDROID_ID";
    public string adMobRewarAndroid = "YOUR_ADMOB_REWARDED_ANDROID_ID";
    public string adMobInetrIOS = "YOUR_ADMOB_INTERSTITIAL_IOS_ID";
    public string adMobRewardIOS = "YOUR_ADMOB_REWARDED_IOS_ID";
    private void SetAdsId(JSONObject adMob)
    {
        // With no fields the default ids stay. The printed values may carry quotes and escape
        // backslashes, which the Replace calls remove.
        if (adMob.Count > 0)
        {
            adMobInetrAndroid = adMob["adMobInetrAndroid"].ToString();
            adMobRewarAndroid = adMob["adMobRewarAndroid"].ToString();
            adMobInetrIOS = adMob["adMobInetrIOS"].ToString();
            adMobRewardIOS = adMob["adMobRewardIOS"].ToString();
            adMobInetrAndroid = adMobInetrAndroid.Replace("\"", string.Empty).Replace("\\", string.Empty);
            adMobRewarAndroid = adMobRewarAndroid.Replace("\"", string.Empty).Replace("\\", string.Empty);
            adMobInetrIOS = adMobInetrIOS.Replace("\"", string.Empty).Replace("\\", string.Empty);
            adMobRewardIOS = adMobRewardIOS.Replace("\"", string.Empty).Replace("\\", string.Empty);
        }
    }
    public void Reset()
    {
        Destroy(gameObject);
    }

    #region Users
    /// <summary>
    /// With no token, it tries the mobile device id; otherwise it loads with the token. The
    /// fallback timer starts either way.
    /// </summary>
    public void LoadUserData()
    {
        LoadFromLocalDB();

        //Try Loading UserData from server
        if (fbAccessToken == null|| fbAccessToken== string.Empty)
        {
            //Kongregate Api
            tryInitKongregate();
            tryInitMobile();
        }  
        else
        {
            platform = DevicePlatform.Facebook;
            LoadRequest();
        }
        

        // Fallback
        StartCoroutine(LoadJson());
    }
    private void initConditions()
    {
        
        _conditions.Add(6, 1);
        _conditions.Add(7, 1);
        _conditions.Add(8, 1);
        _conditions.Add(9, 1);  
        _conditions.Add(100, 1);
        _conditions.Add(101, 1);    
        _conditions.Add(102, 1);    
    }
    /// <summary>
    /// initJson holds the successful server reply if there was one, else the PlayerPrefs save.
    /// </summary>
    public void loadFromJson()
    {
        JSONObject tmp = new JSONObject(initJson);

        JSONObject tokenR = tmp.GetField("Token");
        if(tokenR != null)
        {
            token = tokenR.str;
        }

        

        JSONObject gems = tmp.GetField("Gems");
        if(gems!= null)
        {
            // Gems is read through its printed form, so a non-numeric value makes int.Parse throw.
            GemsNumber = int.Parse(gems.ToString());
        }

        if(tmp.GetField("currentLevel") != null)
        {
            JSONObject cur = tmp.GetField("currentLevel");
            string tmpCurLvl = cur.ToString();
            // Quotes are stripped so both "5" and 5 parse as 5.
            tmpCurLvl = tmpCurLvl.Replace("\"", string.Empty);
            currentLevel = int.Parse(tmpCurLvl);
        }
        
        JSONObject levels = tmp.GetField("Levels");

        if (levels != null) {
            for (int i = 0; i < levels.Count; i++)
            {
                // Levels is keyed by the level number as a string; levels not yet known are added
                // as stored.
                if (!levelsInfo.ContainsKey(int.Parse(levels.keys[i])))
                {
                    LevelObject tmpLevelO = new LevelObject(int.Parse((levels.list[i].GetField("Stars").ToString())), int.Parse((levels.list[i].GetField("bestTime").ToString())));
                    levelsInfo.Add(int.Parse(levels.keys[i]), tmpLevelO);
                }
                else if (int.Parse((levels.list[i].GetField("bestTime").ToString())) < levelsInfo[int.Parse(levels.keys[i])].bestTime)
                {
                    // A level already here takes the stored record when it is better.
                    levelsInfo[int.Parse(levels.keys[i])].Stars = int.Parse((levels.list[i].GetField("Stars").ToString()));
                    levelsInfo[int.Parse(levels.keys[i])].bestTime = int.Parse((levels.list[i].GetField("bestTime").ToString()));
                }
            }
        }

        JSONObject Conds = tmp.GetField("Conditions");
        if(Conds != null)
        {
            string tmpStr = Conds.str;
            
            // An empty string gives an empty dictionary, which the Conditions getter then fills
            // with its defaults.
            Conditions = ConditionsFromString(tmpStr);

        }
        // Ensures ids 0 through 10 exist, adding 0 where missing; after the defaults, ids 0 to 5
        // and 10 get 0 while 6 to 9 keep 1.
        for (int i = 0; i <= 10; i++)
        {
                if (!Conditions.ContainsKey(i))
                {
                    Conditions.Add(i, 0);
                }

        }

        JSONObject leaderboard = tmp.GetField("leaderBoard");
        if (fbctr.isInit)
        {
            if(levelsInfo != null &&  levelsInfo.Count > 0)
            {
                // Reports the level before the current one, but never below 1: currentLevel 5
                // gives 4, and currentLevel 1 gives 1.
                fbctr.UserAccount.user.level = (currentLevel - 1 > 0 ? currentLevel - 1 : 1);
                fbctr.UserAccount.user.stars = levelsInfo[fbctr.UserAccount.user.level].Stars;
                fbctr.UserAccount.user.bestTime = levelsInfo[fbctr.UserAccount.user.level].bestTime;
            }
            if (leaderboard != null && leaderboard.Count > 0)
            {
                fbctr.UserAccount.Loaderboard(leaderboard);
            }
        }
        if (tmp.GetField("gifts") != null)
        {
            JSONObject reci = tmp.GetField("gifts");
            string tmpRec = reci.ToString();
            tmpRec = tmpRec.Replace("\"", string.Empty);
            // Quotes are removed first, so a JSON null shows up as the text "null" and leaves
            // recievedGifts unchanged.
            if (tmpRec != null && tmpRec != "null")
            {
                recievedGifts = int.Parse(tmpRec);
            }
        }
        // Writes the merged state locally and to the server, then tries to leave the Connect
        // scene.
        saveToJson();
        LoadMap();
    }

    private void LoadFromLocalDB()
    {
        // Without a save, initJson stays null until a server reply fills it.
        if (PlayerPrefs.HasKey("Save"))
        {
            initJson = (PlayerPrefs.GetString("Save"));
        }
        isSoundActivated = GetSoundPref();
        isMusicActivated = GetMusicPref();
        // The elixir count is set to 10 on every load; it is not stored in the save.
        elixirNumber = 10;
    }

    /// <summary>
    /// Writes Gems, currentLevel, Levels and Conditions only, so this save carries no Token or
    /// gifts field. For example, level 1 with 3 stars and time 40 becomes
    /// "Levels":{"1":{"Stars":3,"bestTime":40}}, and Conditions becomes one string.
    /// </summary>
    public void saveToJson()
    {
        Dictionary<string, JSONObject> go = new Dictionary<string, JSONObject>();
        Dictionary<string, JSONObject> loI = new Dictionary<string, JSONObject>();
        Dictionary<string, JSONObject> coI = new Dictionary<string, JSONObject>();
        foreach (var levelO in levelsInfo)
        {
            JSONObject tmp;
            tmp = new JSONObject(JSONObject.Type.OBJECT);
            tmp.AddField("Stars", levelO.Value.Stars);
            tmp.AddField("bestTime", levelO.Value.bestTime);
            loI.Add(levelO.Key.ToString(), tmp);
        }

        foreach(var cond in Conditions)
        {
            JSONObject tmp;
            tmp = new JSONObject(JSONObject.Type.OBJECT);
            tmp.AddField("level", cond.Value);
            coI.Add(cond.Key.ToString(), tmp);
        }
        // Conditions are stored as the pipe string that loadFromJson reads back with
        // ConditionsFromString.
        string conditionsString = ConditionsToString(Conditions);

        JSONObject GemsGets = new JSONObject(GemsNumber);
        JSONObject levelsInfoJson = new JSONObject(loI);

        JSONObject level = new JSONObject(currentLevel);

        JSONObject conditionsJson = new JSONObject(JSONObject.Type.STRING);
        conditionsJson.str = conditionsString;

        go.Add("Gems", GemsGets);
        go.Add("currentLevel", level);
        go.Add("Levels", levelsInfoJson);
        go.Add("Conditions", conditionsJson);
        JSONObject finale = new JSONObject(go);


        // The same compact JSON is both saved locally and sent to the server.
        PlayerPrefs.SetString("Save", finale.Print(false));
        PlayerPrefs.Save();
        SaveRequest(finale.Print(false));

    }

    #endregion
    /// <summary>
    /// Needs levelsInfo to hold levelNumber and levelObject to hold the finished run, and keeps the
    /// best of both.
    /// </summary>
    public void LevelFinished()
    {
        levelAmeliorated = false;
        lastPlayedLevel = levelNumber;
        // A lower time counts as better.
        if (levelObject.bestTime < levelsInfo[levelNumber].bestTime)
        {
            levelsInfo[levelNumber].bestTime = levelObject.bestTime;
        }
        if (levelObject.Stars > (levelsInfo[levelNumber].Stars))
        {
            // Stored 1 star and earned 3 gives newStars 2.
            newStars = levelObject.Stars - levelsInfo[levelNumber].Stars;
            levelsInfo[levelNumber].Stars = levelObject.Stars;
            levelAmeliorated = true;
            newScoreLevel = levelNumber;
            
        }
        // Unlocks the next level only when it is not yet known, the run earned at least one star,
        // and the finished level is NORMAL.
        if (!levelsInfo.ContainsKey(levelNumber + 1) && levelObject.Stars > 0 && levelsInfo[levelNumber].type == LevelType.NORMAL)
        {
            LevelObject tmp = new LevelObject();
            newRevealedLevel = levelNumber + 1;
            currentLevel= newRevealedLevel;
            levelsInfo.Add(levelNumber + 1, tmp);
            levelUnlocked = true;
            levelAmeliorated = true;
            if (fbctr.isInit)
            {
                // Reports the level just finished, since newRevealedLevel - 1 equals levelNumber.
                fbctr.UserAccount.user.level =  newRevealedLevel-1;
                fbctr.UserAccount.user.stars = levelsInfo[newRevealedLevel - 1].Stars;
                fbctr.UserAccount.user.bestTime = levelsInfo[newRevealedLevel - 1].bestTime;
            }
        }

        
        saveToJson();
    }



	
    /// <summary>
    /// Reads the required condition levels for levelNumber from the Config/Level resource, such as
    /// Config/Level3. It returns null for level 0 or a missing file, and an empty dictionary when
    /// the file has no conditions.
    /// </summary>
    public Dictionary<int,int> GetLevelConditionsDictionary()
    {
        if (levelNumber == 0)
            return null;

        Dictionary<int, int> conditions = new Dictionary<int, int>();

        string result;
        
        TextAsset levelJson = Resources.Load("Config/Level" + levelNumber) as TextAsset;
        if (levelJson != null)
            result = levelJson.text;
        else
        {
            Debug.LogError("Level Json file does not exist");
            return null;
        }

        JSONObject tmp = new JSONObject(result);
        JSONObject conds = tmp.GetField("conditions");
        if (conds != null)
        {
            for (int i = 0; i < conds.Count; i++)
            {
                int tmpId = int.Parse(conds.list[i].GetField("id").ToString());
                int tmpR = int.Parse(conds.list[i].GetField("level").ToString());

                // If an id appears twice, the later entry wins.
                if (!conditions.ContainsKey(tmpId))
                {
                    conditions.Add(tmpId, tmpR);
                }
                else
                {
                    conditions[tmpId] = tmpR;
                }
            }
            
        }
        return conditions;

    }

    /// <summary>
    /// True only when every required condition id has a player value at least equal to its required
    /// level. For example, a requirement of {3:2} with player value 1 gives false.
    /// </summary>
    public bool CheckLevelConditions()
    {
        bool complete = true;
        string result;
        Dictionary<int, int> conditionsD = GetLevelConditionsDictionary();
        
        TextAsset levelJson = Resources.Load("Config/Level" + levelNumber) as TextAsset;
        if (levelJson != null)
            result = levelJson.text;
        else
        {
            Debug.LogError("Level Json file does not exist");
            return false;
        }



        if (conditionsD != null){
            foreach(var cond in conditionsD)
            {
                int tmpId = cond.Key;
                int tmpR = cond.Value;

                if (!Conditions.ContainsKey(tmpId))
                {
                    // Missing player ids are recorded as 0, which the save below keeps.
                    Conditions.Add(tmpId, 0);
                }

                if (Conditions[tmpId] < tmpR)
                {
                    complete = false;
                }
            }
            // Saves because Conditions may have gained entries above.
            saveToJson();
        }
        return complete;

        
    }

    /// <summary>
    /// Adds a level with 2 stars and time 12 at key i, then moves i on; Dictionary.Add throws if
    /// that key already exists.
    /// </summary>
    public void AddLevel()
    {
        LevelObject tmp = new LevelObject(2, 12);
        levelsInfo.Add(i, tmp);
        i++;
    }


    #region Request

    /// <summary>
    /// Sends the escaped save JSON and user name with the token and the GenSucretKey value, and
    /// waits at most 2 seconds.
    /// </summary>
    public void SaveRequest(string userData)
    {
        if (token == null)
            return;
        string userNames = WWW.EscapeURL(userName);
        string dataUser = WWW.EscapeURL(userData);
        string tokenS = WWW.EscapeURL(token);
        var handler = new BestHTTP.HTTPRequest(new Uri(DOMAIN+ "/index.php?menu=save&token="+ tokenS +"&userData=" + dataUser + "&userName="+ userNames  + "&v=" + GenSucretKey()),
       (BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response) => onRequestSaveFinished(request, response));
        handler.Timeout = TimeSpan.FromSeconds(2);
        handler.Send();
    }

    /// <summary>
    /// Reports a gem change and its reason to the server under the same token and 2-second limit.
    /// </summary>
    public void SaveToServerDBAG(int gems, string reason)
    {
        if (token == null)
            return;
        string tokenS = WWW.EscapeURL(token);
        var handler = new BestHTTP.HTTPRequest(new Uri(DOMAIN+ "/index.php?menu=addGems&token="+ tokenS +"&gems=" + gems + "&reason="+ WWW.EscapeURL(reason)  + "&v=" + GenSucretKey()),
       (BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response) => onRequestSaveFinished(request, response));
        handler.Timeout = TimeSpan.FromSeconds(2);
        handler.Send();
    }

    /// <summary>
    /// Picks the identity parameter from platform; Undefined and unknown values send the same
    /// kongregateId query as Kongregate. The current PlayerPrefs save goes along as userData.
    /// </summary>
    private void LoadRequest()
    {
        BestHTTP.HTTPRequest handler;
        string userNames = WWW.EscapeURL(userName);
        string dataUser = WWW.EscapeURL(PlayerPrefs.GetString("Save"));
        switch (platform)
        {
            case DevicePlatform.Facebook:
                handler = new BestHTTP.HTTPRequest(new Uri(DOMAIN+ "/index.php?menu=load&facebook=" + WWW.EscapeURL(fbAccessToken ?? string.Empty) + "&userName=" + userNames + "&userData=" + dataUser + "&v=" + GenSucretKey()),
              (BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response) => onRequestLoadFinished(request, response));
                // Logs the request with the token masked.
                print(DOMAIN+ "/index.php?menu=load&facebook=***&userName=" + userNames + "&userData=" + dataUser + "&v=" + GenSucretKey());
                break;

            case DevicePlatform.Mobile:
                handler = new BestHTTP.HTTPRequest(new Uri(DOMAIN+ "/index.php?menu=load&mobileUid=" + WWW.EscapeURL(mobileUid ?? string.Empty) + "&userName=" + userNames + "&userData=" + dataUser + "&v=" + GenSucretKey()),
              (BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response) => onRequestLoadFinished(request, response));
                break;

            case DevicePlatform.Kongregate:
                handler = new BestHTTP.HTTPRequest(new Uri(DOMAIN+ "/index.php?menu=load&kongregateId=" + kongregateId + "&userName=" + userNames + "&userData=" + dataUser + "&v=" + GenSucretKey()),
              (BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response) => onRequestLoadFinished(request, response));
                break;

            case DevicePlatform.Undefined:
                handler = new BestHTTP.HTTPRequest(new Uri(DOMAIN+ "/index.php?menu=load&kongregateId=" + kongregateId + "&userName=" + userNames + "&userData=" + dataUser + "&v=" + GenSucretKey()),
              (BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response) => onRequestLoadFinished(request, response));
                break;

            default:
                handler = new BestHTTP.HTTPRequest(new Uri(DOMAIN+ "/index.php?menu=load&kongregateId=" + kongregateId + "&userName=" + userNames + "&userData=" + dataUser + "&v=" + GenSucretKey()),
              (BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response) => onRequestLoadFinished(request, response));
                break;
        }
        // The 8-second limit matches the fallback wait in LoadJson.
        handler.Timeout = TimeSpan.FromSeconds(8);
        handler.Send();

        requestSent = true;
    }
    void onRequestSaveFinished(BestHTTP.HTTPRequest originalRequest, BestHTTP.HTTPResponse response)
    {
        HandleTimeout(originalRequest, response);
    }

    /// <summary>
    /// A failed or empty reply keeps the local initJson, so loadFromJson still runs with the local
    /// data. Setting reqTimeOut first stops the fallback from loading again.
    /// </summary>
    void onRequestLoadFinished(BestHTTP.HTTPRequest originalRequest, BestHTTP.HTTPResponse response)
    {
        HandleTimeout(originalRequest, response);

        requestSent = false;

        if (response != null && response.IsSuccess && response.DataAsText != string.Empty)
        {
            initJson = response.DataAsText;

        }
        reqTimeOut = true;
        loadFromJson();
        
    }

    /// <summary>
    /// Only logs the outcome by request state, and Finished logs nothing; callers carry on the same
    /// way whatever the state.
    /// </summary>
    public void HandleTimeout(BestHTTP.HTTPRequest req, BestHTTP.HTTPResponse resp)
    {
        switch (req.State)
        {
            case BestHTTP.HTTPRequestStates.Finished:
                break;

            // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
            case BestHTTP.HTTPRequestStates.Error:
                Debug.LogWarning("Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));
                break;

            // The request aborted, initiated by the user.
            case BestHTTP.HTTPRequestStates.Aborted:
                Debug.LogWarning("Request Aborted!");
                break;

            // Connecting to the server timed out.
            case BestHTTP.HTTPRequestStates.ConnectionTimedOut:
                Debug.LogWarning("Connection Timed Out!");
                break;

            // The request didn't finished in the given time.
            case BestHTTP.HTTPRequestStates.TimedOut:
                Debug.LogWarning("Processing the request Timed Out!");
                break;
        }
    }

    #endregion
 

    #region Kongregate
    void tryInitKongregate()
    {
       
    }
    #endregion
    #region Mobile
    /// <summary>
    /// Uses the device's unique identifier as the player identity and sends the load request at
    /// once.
    /// </summary>
    void tryInitMobile()
    {
        platform = DevicePlatform.Mobile;
        mobileUid = SystemInfo.deviceUniqueIdentifier;
        LoadRequest();
    }
    #endregion


    /// <summary>
    /// Expects "id|name|authToken". Fewer than three parts or a non-numeric id throws. An id of 0
    /// means the user is not signed in, so no request is sent.
    /// </summary>
    public void OnKongregateAPILoaded(string userInfoString)
    {
        platform = DevicePlatform.Kongregate;
        string[] userInfoParams = userInfoString.Split('|');
        kongregateId = Convert.ToInt32(userInfoParams[0]);
        userName = userInfoParams[1];
        string gameAuthToken = userInfoParams[2];
        Debug.Log("Kongregate User Info: " + userName + ", kongregateId: " + kongregateId);

        if (kongregateId == 0)//User is not signed Kongregate
        {
            return;
        }
        LoadRequest();
    }

    /// <summary>
    /// Clears the flag before waiting, then after 8 seconds loads the local data only if nothing
    /// loaded in the meantime.
    /// </summary>
    IEnumerator LoadJson()
    {
        reqTimeOut = false;
        yield return new WaitForSeconds(8);
        // The server's answer, once loaded, is not loaded again over what the player did since.
        if (reqTimeOut)
            yield break;
        reqTimeOut = true;
        loadFromJson();


    }
    #region conditions
    /// <summary>
    /// {6:1, 7:0} becomes "6_1|7_0"; Substring drops the leading "|". Returns null for a null or
    /// empty dictionary.
    /// </summary>
    public string ConditionsToString(Dictionary<int, int> conditions)
    {
        if (conditions == null || conditions.Count == 0)
            return null;

        string str = string.Empty;
        foreach(var cond in conditions)
        {
            str += "|" + cond.Key + "_" + cond.Value;
        }
        return str.Substring(1, str.Length - 1);
    }

    /// <summary>
    /// Reverses ConditionsToString. A part without "_", a non-numeric value or a repeated id
    /// throws.
    /// </summary>
    public Dictionary<int, int> ConditionsFromString(string conditionsString)
    {
        if (conditionsString == null || conditionsString == string.Empty)
            return new Dictionary<int, int>();

        Dictionary<int, int> conds = new Dictionary<int, int>();
        
        string[] conS = conditionsString.Split('|');

        foreach (string line in conS)
        {
            string[] condStr = line.Split('_');
            conds.Add(int.Parse(condStr[0]), int.Parse(condStr[1]));
        }
        return conds;
    }
    #endregion

    /// <summary>
    /// Goes on only when there is no fbctr session, or its leaderboard is ready. Then it needs no
    /// saved JSON, no load request pending, or the load step already done, and the active scene
    /// must be Connect.
    /// </summary>
    public bool LoadMap()
    {
        if ((fbctr.isInit && fbctr.UserAccount.leaderBoardready) || (!fbctr.isInit))
        {
            if (initJson == null || !requestSent || reqTimeOut)
            {
                if (SceneManager.GetActiveScene().name == "Connect")
                {
                    StartCoroutine(LoadSceneByName("Map"));
                    return true;
                }



            }
        }
        return false;
    }

    /// <summary>
    /// Waits one frame, then loads asynchronously and drives the splash bar from 0.25 to 0.75.
    /// Unity reports progress up to 0.9 while loading, so a progress of 0.45 gives 0.25 + 0.5 / 2 =
    /// 0.5.
    /// </summary>
    IEnumerator LoadSceneByName(string name)
    {
        yield return null;
        if (SceneManager.GetActiveScene().name != name)
        {

            AsyncOperation async = SceneManager.LoadSceneAsync(name);
            SplashStartGame ssg = FindObjectOfType<SplashStartGame>();

            while ((!async.isDone))
            {

                if (ssg.bar != null)
                    ssg.bar.fillAmount = 0.25f + ((async.progress / 0.9f) / 2);
                yield return null;
            }
        }


    }

    /// <summary>
    /// Stored as 1 or 0 and flushed at once.
    /// </summary>
    public void SetSoundPref(bool soundActivated)
    {
        isSoundActivated = soundActivated;
        PlayerPrefs.SetInt("Sound", soundActivated ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A missing key is written as on, so the first run defaults to sound enabled.
    /// </summary>
    public bool GetSoundPref()
    {
        if (PlayerPrefs.HasKey("Sound"))
        {
            return PlayerPrefs.GetInt("Sound") == 1 ? true : false;
        }
        else
        {
            SetSoundPref(true);
            return true;
        }
    }

    public void SetMusicPref(bool musicActivated)
    {
        isMusicActivated = musicActivated;
        PlayerPrefs.SetInt("Music", musicActivated ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Same default-on behaviour as GetSoundPref, under the "Music" key.
    /// </summary>
    public bool GetMusicPref()
    {
        if (PlayerPrefs.HasKey("Music"))
        {
            return PlayerPrefs.GetInt("Music") == 1 ? true : false;
        }
        else
        {
            SetMusicPref(true);
            return true;
        }
    }

    /// <summary>
    /// Derives a number from the seconds since the Unix epoch. For 1234567890, left 67890 times 7
    /// is 475230 and right 12345 times 2 is 24690; lastDigit 0 picks the sum, giving "499920".
    /// </summary>
    public string GenSucretKey()
    {


        System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        double currentEpochTime = (System.DateTime.UtcNow - epochStart).TotalSeconds;

        int timeInt = (int)currentEpochTime;

        int leftInt = timeInt % 100000;
        int rightInt = (timeInt - leftInt) / 100000;

        leftInt = leftInt * 7;
        rightInt = rightInt * 2;

        int lastDigit = leftInt % 10;

        string fullKey = string.Empty;
        if (lastDigit < 50)
        {
            fullKey = (leftInt + rightInt).ToString();

        }
        else
        {
            fullKey = (leftInt - rightInt).ToString();
        }
        return fullKey;
    }

    /// <summary>
    /// The r value joins two random numbers from 1000000 to 7999999, giving 14 digits that differ
    /// per call.
    /// </summary>
    private void GetAdsInfo()
    {
        string id = string.Empty;
        id += UnityEngine.Random.Range(1000000, 8000000);
        id += UnityEngine.Random.Range(1000000, 8000000);

        var handler = new BestHTTP.HTTPRequest(new Uri(DOMAIN + "/index.php?menu=adsInfo&r=" + id),
         (BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response) => onRequestAdsFinished(request, response));
        handler.Timeout = TimeSpan.FromSeconds(8);
        handler.Send();
    }

    /// <summary>
    /// Also clears requestSent, which LoadMap reads. A null response stops here; a non-empty body
    /// with an adMob field updates the ad ids.
    /// </summary>
    void onRequestAdsFinished(BestHTTP.HTTPRequest originalRequest, BestHTTP.HTTPResponse response)
    {
        HandleTimeout(originalRequest, response);

        requestSent = false;

        if (response == null)
        {
            return;
        }
        else if (response.DataAsText != string.Empty)
        {
            JSONObject data = new JSONObject(response.DataAsText);
            JSONObject adMob = data.GetField("adMob");
            if (adMob != null)
            {
                SetAdsId(adMob);
            }

        }
    }
}
