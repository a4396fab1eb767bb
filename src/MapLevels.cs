/*
 * Drives one level node on the level map. Awake finds the LevelManager and the node's section,
 * defaults the required level, then initLevel decides locked or unlocked from the stars saved for
 * reqIndex in GlobalScript.Instance.levelsInfo. An unlocked node parses its JSON config, becomes
 * normal or special, shows saved stars and path points, and reports current, last-played and star
 * totals to the LevelManager. LoadFriends then attaches friends at this level, and OpenLevel turns
 * a tap into a preview or a direct start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json.Linq;

public enum LevelType
{
    NORMAL,
    SPECIAL,
    NULL
}



public class mapLevel : MonoBehaviour {
    public int index = 1;
    public IntToImage levelIndex;
    public GameObject friendsPreview;
    public int reqIndex;
    public Image sprite;
    public GameObject[] stars;
    public GameObject[] paths;
    public List<LeaderBoardModel.Friend> friends;
    int starsEarned;

    LevelManager levelManager;
    GameObject section;

    JObject levelJson;
    string nextTimeType = "bronze";
    int bestTime, nextTime, newStars;

    public LevelState myState;
    public LevelType myType;

    public SFX pathPointPop;
    public SFX starPop;


    public Color lockedColor = Color.white;
    public Color unlockedColor = Color.red;

    LevelObject levelObject = new LevelObject();

    void Awake()
    {
        levelManager = FindObjectOfType<LevelManager>();
        section = transform.parent.gameObject;
        // Nodes placed under an "island" object use the grandparent as their section.
        if (section.name == "island")
        {
            section = transform.parent.parent.gameObject;
        }

        if (reqIndex < 1)
        {
            // The default unlock rule is the previous level: index 5 needs level 4, and index 1
            // needs itself, since Max keeps it at 1.
            reqIndex = Mathf.Max(index - 1, 1);
        }

        initLevel();

        LoadFriends(levelManager.levelsLeaders);



    }

    public void LoadFriends(Dictionary<int, List<LeaderBoardModel.Friend>> frs)
    {
        // The signed-in player is listed at their own current level. Entries are appended to
        // friends without clearing it first.
        if (fbctr.isInit && fbctr.UserAccount.user!=null && fbctr.UserAccount.user.level == this.index)
            {
            friends.Add(fbctr.UserAccount.user);
        }


        if (frs != null && frs.ContainsKey(this.index))
        {
            friends.AddRange(frs[this.index]);
        }

        if (friends.Count > 0 && friendsPreview!=null)
        {
            friendsPreview.SetActive(true);
            friendsPreview.GetComponent<FbFriends>().levelManager = levelManager;
            friendsPreview.GetComponent<FbFriends>().Init(friends, friends.Count);
            if (starsEarned > 0)
            {
                friendsPreview.transform.localPosition += new Vector3(0,0,0);
            }
        }
    }

    public void OpenLevel()
    {
        // Locked nodes ignore taps. A level with stars opens its preview; one never finished
        // starts directly.
        if (myState == LevelState.UNLOCKED )
        {
            if ( starsEarned>0 )
            {
                if (myType == LevelType.NORMAL)
                {
                    levelManager.levelPreview.SetSettings(index, bestTime, nextTime, nextTimeType);
                }
                else
                {
                    int cost = 0;
                    // initialCost is optional in the special config and counts as 0 when absent.
                    if (levelJson["initialCost"] != null)
                        cost =(int) levelJson["initialCost"];
                    
                    levelManager.specialLevelPreview.SetSettings(index, cost, (string)levelJson["description"]);
                }
            }
            else
                levelManager.GoToLevel(index);
        }
    }

    void initLevel()
    {

        // On the first run levelsInfo is empty, so level 1 seeds it with a copy of the levelObject
        // template.
        if (GlobalScript.Instance.levelsInfo.Count == 0 && index == 1)
        {
            LevelObject level = new LevelObject(levelObject);


            // first level
            GlobalScript.Instance.levelsInfo.Add(index, level);
        }

        // && binds tighter than ||, so level 1 is always unlocked and any other level needs a
        // saved entry for reqIndex with at least one star.
        if (GlobalScript.Instance.levelsInfo.ContainsKey( reqIndex) && GlobalScript.Instance.levelsInfo[ reqIndex].Stars > 0 || index == 1)
        {
            myState = LevelState.UNLOCKED;
            sprite.color = unlockedColor;
            starsEarned = 0;


            // Config/Level{index}, e.g. Config/Level7, is read as text and parsed as JSON; a
            // missing resource throws here.
            levelJson = JObject.Parse( ( Resources.Load("Config/Level" + index) ).ToString() );

            JArray specials = (JArray)levelJson["special"];
            if (specials == null)
            {
                myType = LevelType.NORMAL;        
                levelIndex.gameObject.SetActive(true);
                levelIndex.Number=index;
                // set current lvl
                if (index == GlobalScript.Instance.newRevealedLevel || ( GlobalScript.Instance.newRevealedLevel== 0 && index == GlobalScript.Instance.currentLevel ) )
                {

                    // This node becomes current when it is the newly revealed level, or when
                    // nothing is newly revealed and it is the saved current level; a newly
                    // revealed level is saved as current first.
                    if (GlobalScript.Instance.newRevealedLevel != GlobalScript.Instance.currentLevel && GlobalScript.Instance.newRevealedLevel != 0)
                    {
                        GlobalScript.Instance.currentLevel = GlobalScript.Instance.newRevealedLevel;
                        GlobalScript.Instance.saveToJson();
                    }

                    levelManager.SetCurrentLevel(index, gameObject, section);
                }
            }
            else
            {
                myType = LevelType.SPECIAL;
            }

            if ( GlobalScript.Instance.levelsInfo.ContainsKey(index))
            {
                GlobalScript.Instance.levelsInfo[index].type = myType;
                // Saved stars add to the manager's running total; stars animate only on the level
                // that just got a new score.
                starsEarned = GlobalScript.Instance.levelsInfo[index].Stars;
                SetStars(index == GlobalScript.Instance.newScoreLevel);
                levelManager.StarsNumber += starsEarned;

                SetPreviewInfo();

            }
            else
            {
                // A reachable level without saved data gets a fresh entry, so later nodes and
                // saves see it.
                LevelObject level = new LevelObject(levelObject);
                level.type = myType;
                GlobalScript.Instance.levelsInfo.Add(index, level);
            }


            // An unlocked level lifts its section to UNLOCKED but never lowers a CURRENT section.
            if (section.GetComponent<MapSection>().myState != LevelState.CURRENT)
                section.GetComponent<MapSection>().myState = LevelState.UNLOCKED;

            if (starsEarned > 0 && friendsPreview != null)
            {
                    friendsPreview.transform.localPosition = new Vector3(0, 26f, 0);
            }
            
            // The newly revealed level's path is drawn with the animation.
            DrawPath(index == GlobalScript.Instance.newRevealedLevel);

        }
        else
        {
            myState = LevelState.LOCKED;

            sprite.color = lockedColor;
        }

        if( index == levelManager.lastPlayedLevelindex)
        {
            levelManager.SetLastLevel(gameObject, section);
        }
    }

    /// <summary>
    /// Shows earned stars at full opacity and width 15, leaving the last newStars of them to
    /// ShowStars when animated. With 3 earned and 2 new, star 0 shows at once and stars 1 and 2 pop
    /// in.
    /// </summary>
    void SetStars(bool animated = true)
    {
        Color star = stars[0].GetComponent<Image>().color;
        star.a = 1.0f;


        if (animated)
        {
            newStars = GlobalScript.Instance.newStars;

            StartCoroutine("ShowStars");
        }

        for (int i = 0; i < (starsEarned - newStars); i++)
        {
            stars[i].GetComponent<Image>().color = star;
            stars[i].GetComponent<LayoutElement>().minWidth = 15f;

        }
    }

    IEnumerator ShowStars()
    {

        int currentStar = starsEarned - newStars;


        float targetValue = 15;
        float targetEffect = 3f;
        // Each star overshoots first: 18 for the first star, 22.5 for later ones after the reset
        // below.
        float valueScale = targetValue * 1.2f;


        float comp = 0f;
        float oldComp = 0f;

        yield return new WaitForSeconds(1.0f);


        while (currentStar < starsEarned)
        {

            // The ratio of distance left to the current leg's length starts at 1 and shrinks, so
            // the 100/accel speed grows toward each target.
            float accel = Mathf.Abs(valueScale - comp) / Mathf.Abs(valueScale - oldComp);

            comp = Mathf.MoveTowards(comp, valueScale, Time.deltaTime * 100 / accel);

            stars[currentStar].GetComponent<LayoutElement>().minWidth = comp;


            if (Mathf.Abs(valueScale - comp) < 0.1f)
            {

                SoundManager.Play(starPop);
                oldComp = valueScale;
                // The next target mirrors the last one around 15 at half the distance: 18, 13.5,
                // 15.75, 14.625, 15.19, 14.91, with a pop at each.
                valueScale = (targetEffect * targetValue - valueScale) / 2;
            }

            // Within 0.1 of 15 the star is done; after a short pause the next star starts from
            // width 0.
            if (Mathf.Abs(valueScale - targetValue) < .1f)
            {
                yield return new WaitForSeconds(0.1f);
                comp = 0;
                oldComp = 0;
                valueScale = targetValue * 1.5f;
                currentStar++;

            }



            yield return 0;

        }
    }

    public void DrawPath( bool animated=false)
    {

        StartCoroutine(ShowPath(animated));
    }

    IEnumerator ShowPath(bool animated)
    {
        TweenParams tParms = new TweenParams().SetEase(Ease.OutElastic);

        float delai = .5f;
        // Tween length shrinks as the path count grows: 3 points give 2 / 3.5, about 0.57 s each,
        // started 0.5 s apart.
        float animDuration = 2f / (paths.Length+ delai);

        foreach (GameObject path in paths)
        {

            if (animated)
            {
                path.transform.DOScale(Vector3.one, animDuration).SetAs(tParms);

                SoundManager.Play(pathPointPop);

                yield return new WaitForSeconds(delai);

            }
            else
                path.transform.localScale = Vector3.one;
        }
        yield return null;
    }

    private void SetPreviewInfo()
    {
        bestTime = GlobalScript.Instance.levelsInfo[index].bestTime;

        // Lower times are better. With gold 30, silver 45, bronze 60 and a best of 40, the next
        // tier is "gold" at 30; a best under gold gives "none".
        if ( bestTime < (int)levelJson["goldTime"])
        {
            nextTimeType = "none";
            nextTime = (int)levelJson["goldTime"];
        } else if ( bestTime < (int)levelJson["silverTime"])
        {
            nextTimeType = "gold";
            nextTime = (int)levelJson["goldTime"];

        } else if ( bestTime < (int)levelJson["bronzeTime"])
        {
            nextTimeType = "silver";
            nextTime = (int)levelJson["silverTime"];
        } else
        {
            nextTimeType = "bronze";
            nextTime = (int)levelJson["bronzeTime"];
        }

    }



}
