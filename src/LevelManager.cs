/*
 * Drives the level map scene. It restores the sound settings, groups leaderboard friends by level,
 * picks the last played level and eases the scroll content toward it. Level taps go through
 * GoToLevel, which either opens the upgrade panel or copies the level's data into GlobalScript and
 * loads the Game scene through SceneLoader. FocusAtLevel reads lastLevel one frame after Awake, so
 * SetLastLevel must have been called by then.
 */
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using UnityEngine.UI;
using DG.Tweening;
using Debug = UnityEngine.Debug;
using BestHTTP;
public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// The one friends panel open on the map. SetOpenedFriends hides it before replacing it, so at
    /// most one is shown.
    /// </summary>
    private FbFriends openedFriendsList;



    public ConditionsManager upgradePanel;
    //animation stuff
    public UnityEngine.UI.ScrollRect scrollRect;
    public RectTransform contentPanel;
    public RectTransform target;
    public int maxLevel;
    float minScroll = -640;
    float maxScroll;
    public TMPro.TextMeshProUGUI starsNumberText;
    public TMPro.TextMeshProUGUI gemsNumberText;
    public ParticleSystem ring;
    GameObject currentSection;
    GameObject currentLevel;
    GameObject lastSection;
    GameObject lastLevel;
    public LevelPreview levelPreview;
    public SpecialLevelPreview specialLevelPreview;
    public ParticleSystem clouds;
    bool contentPanelCorrected = false;
    int PreCheckLevel = 0;
    public int lastPlayedLevelindex = 1;
    private int gemsNumber;
    private int starsNumber;
    public int GemsNumber
    {
        get { return gemsNumber; }
        // The setter writes the label before the field, so each assignment also refreshes the
        // on-screen count. StarsNumber works the same way.
        set
        {
            gemsNumberText.text = value.ToString();
            gemsNumber = value;
        }
    }
    public int StarsNumber
    {
        get { return starsNumber; }
        set
        {
            starsNumberText.text = value.ToString();
            starsNumber = value;
        }
    }
    /// <summary>
    /// Friends other than the player, keyed by the level each has reached. It stays null when fbctr
    /// is not initialised or has no user.
    /// </summary>
    public Dictionary<int, List<LeaderBoardModel.Friend>> levelsLeaders;
    public GameObject muteSound;
    public GameObject muteMusic;
    bool soundState;
    bool musicState;
    bool soundSettingsShowen = false;
    public Animator soundAnim;
    public SFX clicknormal;
    public SFX clicknormal2;
    public MFX WAVESANDBIRDS;
    public MFX envMusic;
    public MFX envMusicGame;
    public SceneLoader sceneLoader;


    public void Save()
    {
        GlobalScript.Instance.saveToJson();
    }

    public void Load()
    {
        GlobalScript.Instance.loadFromJson();
    }


    /// <summary>
    /// Clears the account and global progress in memory before leaving for the Connect scene, so
    /// nothing from this session carries over.
    /// </summary>
    public void Home()
    {
        fbctr.UserAccount.Reset();
        GlobalScript.Instance.Reset();
        SoundManager.Play(clicknormal2, Vector3.zero);
        SoundManager.PauseMusic(WAVESANDBIRDS);
        sceneLoader.GoToScene("Connect");
    }

    /// <summary>
    /// Deletes the save file, the "Save" pref and the server's copy (which the next start would
    /// load), then goes Home so no in-memory progress is written back over the reset.
    /// </summary>
    public void resetLevelsJson()
    {
        if (File.Exists(GlobalScript.Instance.saveFilePath))
        {
            File.Delete(GlobalScript.Instance.saveFilePath);

        }
        PlayerPrefs.DeleteKey("Save");
        GlobalScript.Instance.SaveRequest(string.Empty);

        Home();
    }

    public void GoToLevel(int levelNumber)
    {
        PreCheckLevel = levelNumber;
        GlobalScript.Instance.levelNumber = levelNumber;
        // When the level's conditions fail, the upgrade panel shows what is missing and the map
        // stays open.
        if (!GlobalScript.Instance.CheckLevelConditions())
        {
            upgradePanel.Show();
            upgradePanel.CheckThisLevel(levelNumber);
            return;

        }
        else
        {
            if (GlobalScript.Instance.levelsInfo.ContainsKey(levelNumber))
            {
                // The copy constructor gives the Game scene its own LevelObject, so edits made
                // there do not change the levelsInfo entry directly.
                GlobalScript.Instance.levelObject = new LevelObject(GlobalScript.Instance.levelsInfo[levelNumber]);
            }
            else
            {
                // A missing entry is only logged. The scene change below still runs with whatever
                // levelObject GlobalScript already holds.
                Debug.LogError("level not found");
            }
        }
        SoundManager.Play(clicknormal2, Vector3.zero);
        SoundManager.SwitchMusic(envMusicGame);

        sceneLoader.GoToScene("Game");
    }


    void Awake()
    {
        Time.timeScale = 1;
        SoundManager.PlayMusic(WAVESANDBIRDS, false);
        muteSound.SetActive(SoundManager.GetMuteSoundValue());
        muteMusic.SetActive(SoundManager.GetMuteMusicValue());
        GenerateLevelsLeaders();
        GetLastPlayedLevel();
        StartCoroutine("FocusAtLevel");
        clouds.startLifetime = 250;

        //Call external URL
        HTTPRequest req = new HTTPRequest(new System.Uri("https://www.game-api.example/explor?lvl=" + "0" + "&mobileUid=" + SystemInfo.deviceUniqueIdentifier));
        // The request carries lvl=0 and the device identifier. No callback is attached, so its
        // response is ignored.
        req.Send();
    }

    /// <summary>
    /// A next level that the game found short of its conditions opens here, at its upgrades.
    /// </summary>
    void Start()
    {
        if (GlobalScript.Instance.openLevelAuto != 0)
        {
            GoToLevel(GlobalScript.Instance.openLevelAuto);
            // Cleared so that coming back to the map later does not open the same level again.
            GlobalScript.Instance.openLevelAuto = 0;
        }
    }

    private IEnumerator FocusAtLevel()
    {
        // Waits one frame so the code below runs after the Start methods of the scene's objects.
        yield return null;
        // With more than five levels the map eases to the last played level; otherwise it is
        // lerped back to x = 0.
        if (GlobalScript.Instance.levelsInfo.Count > 5 && lastPlayedLevelindex != 0)
        {
            ScrollTo(lastLevel.transform);
        }
        else
        {
            float amt = 0;
            // amt rises by 0.1 each frame, so by the tenth frame the lerp factor reaches 1, the
            // panel sits at 0 and the loop ends, leaving the map free to scroll.
            while (amt < 1)
            {
                amt += 0.1f;
                contentPanel.transform.localPosition = new Vector3(Mathf.Lerp(contentPanel.transform.localPosition.x, 0, amt), contentPanel.transform.localPosition.y, contentPanel.transform.localPosition.z);
                yield return new WaitForEndOfFrame();


            }
        }
    }


    /// <summary>
    /// Tweens the content's local x to the clamped target over three seconds with an out-quart
    /// ease, so the motion slows as it arrives.
    /// </summary>
    public void ScrollTo(Transform cible)
    {
        var xpos = ControlScrollPossible(cible);

        var easeOutFuncParams = new TweenParams().SetEase(Ease.OutQuart);
        contentPanel.DOLocalMoveX(xpos, 3f).SetAs(easeOutFuncParams);


    }
    public void SetCurrentLevel(int index, GameObject level, GameObject section)
    {
        currentSection = section;
        currentLevel = level;

    }
    public void SetLastLevel(GameObject level, GameObject section)
    {
        lastSection = section;
        lastLevel = level;
    }


    /// <summary>
    /// Negates the target's x in the scroll view's space and adds the content's offset, then clamps
    /// the result into [maxScroll, minScroll]. For a width of 3000, maxScroll is -2360, so results
    /// lie between -2360 and -640. Content narrower than 1280 makes maxScroll larger than
    /// minScroll, so maxScroll is returned.
    /// </summary>
    private float ControlScrollPossible(Transform pos)
    {

        maxScroll = -contentPanel.sizeDelta.x - minScroll;
        float xpos = -scrollRect.transform.InverseTransformPoint(pos.position).x + scrollRect.transform.InverseTransformPoint(contentPanel.transform.position).x;
        xpos = Mathf.Min(minScroll, xpos);
        xpos = Mathf.Max(maxScroll, xpos);
        return xpos;
    }

    public GameObject[] ilands = new GameObject[10];

    /// <summary>
    /// Each island within 40 world units of the main camera, measured in x and y only, is
    /// activated; each farther one is deactivated.
    /// </summary>
    public void Scrolling()
    {
        for (int i = 0; i < ilands.Length; i++)
        {


            if (Vector2.Distance(ilands[i].transform.position, Camera.main.transform.position) < 40)
            {
                ilands[i].SetActive(true);


            }
            else
            {
                ilands[i].SetActive(false);
            }
        }
    }
    public void ClickOnBG()
    {
        SetOpenedFriends(null);
    }
    public void SetOpenedFriends(FbFriends openThis = null)
    {
        if (openedFriendsList != null)
        {
            openedFriendsList.Hide();
        }
        openedFriendsList = openThis;
    }

    /// <summary>
    /// Skips the player's own entry by id and creates a list the first time a level appears, so
    /// friends on the same level share one list.
    /// </summary>
    void GenerateLevelsLeaders()
    {
        if (fbctr.isInit && fbctr.UserAccount.user != null)
        {
            levelsLeaders = new Dictionary<int, List<LeaderBoardModel.Friend>>();
            foreach (LeaderBoardModel.Friend frd in fbctr.UserAccount.leaderBoard.friends)
            {
                if (frd.id != fbctr.UserAccount.user.id)
                {
                    if (!levelsLeaders.ContainsKey(frd.level))
                    {
                        levelsLeaders.Add(frd.level, new List<LeaderBoardModel.Friend>());
                    }
                    levelsLeaders[frd.level].Add(frd);

                }

            }
        }
    }
    

    /// <summary>
    /// A stored last played level above zero wins. Otherwise the level before currentLevel is used,
    /// never below 1: currentLevel 5 gives 4, and currentLevel 1 gives 1.
    /// </summary>
    void GetLastPlayedLevel()
    {
        if(GlobalScript.Instance.lastPlayedLevel>0)
        {
            lastPlayedLevelindex = GlobalScript.Instance.lastPlayedLevel;
        }
        else
        {
            lastPlayedLevelindex = Mathf.Max(GlobalScript.Instance.currentLevel - 1, 1);
        }
    }

    public void ToggleSoundSettings()
    {
        SoundManager.Play(clicknormal, Vector3.zero);
        if (soundSettingsShowen)
        {

            soundSettingsShowen = false;

            soundAnim.Play("hide");
        }
        else
        {
            soundSettingsShowen = true;

            soundAnim.Play("show");
        }
    }

    /// <summary>
    /// SoundManager returns the new mute state and the mute icon mirrors it, just as Awake sets it
    /// from the stored value.
    /// </summary>
    public void ToggleMuteSound()
    {
        soundState = SoundManager.ToggleMuteSound();
        muteSound.SetActive(soundState);
    }

    public void ToggleMuteMusic()
    {
        musicState = SoundManager.ToggleMuteMusic();
        muteMusic.SetActive(musicState);
    }
}
