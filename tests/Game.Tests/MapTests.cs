/*
 * End-to-end tests that drive the map scene through the host shell as a player would, with clicks,
 * taps and waits. Map builds the sessions used here and in the other test classes. It writes a
 * save into PlayerPrefs, clicks Play and asserts that the map scene loaded, so the saved progress
 * is what the map reads. BackFromLevelTests starts instead from a new player, plays level 1 until
 * the results panel shows, and then checks where each results button leads. Assertions read
 * components by scene path, and read private fields through Host.Kit.Get.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MapTests
{
    /// <summary>
    /// Conditions as id_level pairs, with every id from 0 to 9 at level 3; tests that pass this
    /// string go from the map straight into a level without the upgrades panel opening.
    /// </summary>
    const string AllBuilt = "0_3|1_3|2_3|3_3|4_3|5_3|6_3|7_3|8_3|9_3";

    /// <summary>A game whose install holds this progress (levels 1..stars.Length with those stars), started to the map.</summary>
    public static Session Map(int gems, int current, int[] stars, string conditions = null, bool server = true)
    {
        // The session is already booted to the start screen here; the save written next is in
        // place before Play is clicked.
        var s = new Session(server);
        // Level keys are 1-based and bestTime is 200 plus the index, so stars {3, 1} give
        // "1":{"Stars":3,"bestTime":200},"2":{"Stars":1,"bestTime":201}.
        string levels = string.Join(",", stars.Select((n, i) => $"\"{i + 1}\":{{\"Stars\":{n},\"bestTime\":{200 + i}}}"));
        // A null conditions argument leaves the key out of the save. An empty string still writes
        // an empty Conditions value, which StartTests relies on.
        PlayerPrefs.SetString("Save", $"{{\"Gems\":{gems},\"currentLevel\":{current},\"Levels\":{{{levels}}}" + (conditions == null ? "}" : $",\"Conditions\":\"{conditions}\"}}"));
        Assert.Contains("scene Map", s.Do("click Canvas/Play"));
        return s;
    }

    static string Text(Session s, string path) => s.Find<TextMeshProUGUI>(path).text;

    [Fact]
    public void TheMapShowsTheSavedProgress()
    {
        // Levels 1 to 5 are played with 3+1+2+3+2 = 11 stars, and level 6 is the current level.
        using var s = Map(20, 6, new[] { 3, 1, 2, 3, 2 });
        // The map's state is read after 3.5 s of game time, once its opening has run.
        s.Do("wait 3.5");
        Assert.Equal(LevelState.UNLOCKED, s.Find<mapLevel>("Level6").myState);
        Assert.Equal(LevelState.LOCKED, s.Find<mapLevel>("Level7").myState);
        Assert.Same(s.Find("Level6"), Host.Kit.Get(s.Find<LevelManager>("Canvas/LevelManager"), "currentLevel"));
        // Level 5 has 2 stars, so its first two star elements get width 15 and the third gets 0.
        Assert.Equal(new[] { 15f, 15f, 0f }, Enumerable.Range(0, 3).Select(i => s.Find<LayoutElement>("Level5/Stars/Star" + i).minWidth));
        Assert.Equal(("11", "20"), (Text(s, "Canvas/Stars"), Text(s, "Canvas/Gems")));
        // Path dots leading to an unlocked level show at full scale, and those leading to a locked
        // level show at zero.
        Assert.Equal(Vector3.one, s.Find("Level6/Path/Dot3").transform.localScale);
        Assert.Equal(Vector3.zero, s.Find("Level7/Path/Dot3").transform.localScale);
        // Find throws System.Exception when no object matches, so this asserts that no Section3
        // exists for this progress.
        Assert.Throws<System.Exception>(() => s.Find("Section3"));
        // Scrolled so that the last level played (5) is in the middle of the view.
        Assert.Equal(-s.Find("Level5").transform.position.x + s.Find("Canvas/Map/Content").transform.position.x, s.Find("Canvas/Map/Content").transform.localPosition.x, 1);
    }

    [Fact]
    public void ASmallMapCanBeScrolledOnceItHasOpened()
    {
        // With only one level played, the map content is small.
        using var s = Map(20, 2, new[] { 1 });
        var content = s.Find("Canvas/Map/Content").transform;
        s.Do("wait 1");
        content.localPosition = new Vector3(-300, 0, 0); // as the scroll view moves it under a drag
        s.Do("wait 1");
        // Once the map has opened, it must not pull the content back from where the drag left it.
        Assert.Equal(-300, content.localPosition.x);
    }

    [Fact]
    public void LevelsOpenByTheirKind()
    {
        // Level 8 is played with 2 stars, and AllBuilt meets every level's conditions.
        using var s = Map(20, 10, new[] { 1, 1, 1, 1, 1, 1, 1, 2, 1 }, AllBuilt);
        s.Do("click Level9");
        // Level 9's best time is 200 + 8 = 208 s, which shows as 03:28.
        Assert.Equal(("Level 9", "03:28"), (Text(s, "LevelPreview/Panel/Level"), Text(s, "LevelPreview/Panel/PlayerTime")));
        Assert.Equal(("gold time:", "02:30"), (Text(s, "LevelPreview/Panel/GoalTitle"), Text(s, "LevelPreview/Panel/GoalTime")));
        s.Do("click LevelPreview/Panel/Close");
        s.Do("click Level8");
        // Level 8 opens the special preview with a gem cost, not the normal level preview.
        Assert.StartsWith("Every 20 seconds all the chickens die", Text(s, "SpecialPreview/Panel/Description"));
        Assert.Equal("Cost : 10", Text(s, "SpecialPreview/Panel/Cost"));
        s.Do("click SpecialPreview/Panel/Close");
        // The current level opens straight into the game because no upgrade is missing.
        Assert.Contains("scene Game", s.Do("click Level10"));
        Assert.Equal(10, GlobalScript.Instance.levelNumber);
    }

    [Fact]
    public void ReplayStartsTheLevelAgain()
    {
        using var s = Map(20, 3, new[] { 2, 1 });
        s.Do("click Level2");
        Assert.Contains("scene Game", s.Do("click LevelPreview/Panel/Replay"));
        // Replaying level 2 keeps its stored result of 1 star in levelObject.
        Assert.Equal((2, 1), (GlobalScript.Instance.levelNumber, GlobalScript.Instance.levelObject.Stars));
    }

    [Fact]
    public void MissingUpgradesAreBoughtBeforeTheLevelOpens()
    {
        // Ids 0 to 5 are not listed in this save, and level 4 needs upgrade 0, so clicking it
        // opens the upgrades panel instead of the game.
        using var s = Map(20, 4, new[] { 2, 2, 2 }, "6_0|7_1|8_1|9_1");
        s.Do("click Level4");
        Assert.Equal("show", s.Find<Animator>("Canvas/Upgrades").State());
        // Only the card of the missing upgrade carries the arrow.
        Assert.True(s.Find("Upgrades/Body/Card0/Arrow").activeSelf);
        Assert.False(s.Find("Upgrades/Body/Card1").transform.Find("Arrow").gameObject.activeSelf);
        s.Do("click Upgrades/Body/Card0/Upgrade");
        Assert.Equal("You will spend : 10", Text(s, "Upgrades/Confirm/Spending"));
        s.Do("click Upgrades/Confirm/Yes");
        // The upgrade cost 10 gems, so 20 - 10 = 10 remain, and Conditions[0] goes from 0 to 1.
        Assert.Equal((1, 10), (GlobalScript.Instance.Conditions[0], GlobalScript.Instance.GemsNumber));
        // The purchase is written to the save straight away as the pair "0_1".
        Assert.Contains("0_1", PlayerPrefs.GetString("Save"));
        Assert.Equal(("Dough Machine", "show"), (Text(s, "Upgrades/Description/Header"), s.Find<Animator>("Upgrades/Description").State()));
        s.Do("click Upgrades/Description/Close");
        s.Do("click Upgrades/Body/Card6/Upgrade");
        s.Do("click Upgrades/Confirm/Yes");
        // Card 6 was saved at level 0, so buying it shows level 1 in its description.
        Assert.Equal(("level 1", "x40"), (Text(s, "Upgrades/Description/Level"), Text(s, "Description/Warehouse/Boxes")));
        s.Do("click Upgrades/Description/Close");
        // Continue starts the level that was clicked before the upgrades panel opened.
        Assert.Contains("scene Game", s.Do("click Upgrades/Continue"));
        Assert.Equal(4, GlobalScript.Instance.levelNumber);
    }

    [Fact]
    public void TooFewGemsChangeNothing()
    {
        // 5 gems is below both the special level's cost of 10 and the upgrade price.
        using var s = Map(5, 10, new[] { 1, 1, 1, 1, 1, 1, 1, 2, 1 });
        s.Do("click Level8");
        // The Go button's Ready marker stays hidden while gems are short, and clicking Go anyway
        // must not start the level.
        Assert.False(s.Find("SpecialPreview/Panel/Go").transform.Find("Ready").gameObject.activeSelf);
        s.Do("click SpecialPreview/Panel/Go");
        s.Do("click SpecialPreview/Panel/Close");
        s.Do("click Level10");
        s.Do("click Upgrades/Body/Card0/Upgrade");
        // A purchase that gems can't cover opens the gems panel and changes nothing else.
        Assert.Equal("show", s.Find<Animator>("GemsPanel/NoAds").State());
        Assert.Equal(("Map", 5, 0), (s.Scene, GlobalScript.Instance.GemsNumber, GlobalScript.Instance.Conditions[0]));
        Assert.Contains("\"Gems\":5", PlayerPrefs.GetString("Save"));
    }

    [Fact]
    public void ASpecialLevelCostsItsGems()
    {
        using var s = Map(30, 10, new[] { 1, 1, 1, 1, 1, 1, 1, 2, 1 }, AllBuilt);
        s.Do("click Level8");
        Assert.Contains("scene Game", s.Do("click SpecialPreview/Panel/Go"));
        // Entering the special level takes its 10 gems, so 30 - 10 = 20, and the save is written
        // at once.
        Assert.Equal((8, 20), (GlobalScript.Instance.levelNumber, GlobalScript.Instance.GemsNumber));
        Assert.Contains("\"Gems\":20", PlayerPrefs.GetString("Save"));

        // This save's upgrades fall short of what level 8 needs, so Go leaves the scene on Map and
        // the gems at 30.
        using var refused = Map(30, 10, new[] { 1, 1, 1, 1, 1, 1, 1, 2, 1 }, "0_3|1_3|2_3|3_3|4_3|5_3|6_1");
        refused.Do("click Level8");
        refused.Do("click SpecialPreview/Panel/Go");
        Assert.Equal(("Map", 30), (refused.Scene, GlobalScript.Instance.GemsNumber));
    }

    [Fact]
    public void AWatchedVideoGivesGems()
    {
        using var s = Map(20, 3, new[] { 1, 1 });
        Assert.Contains("scene Game", s.Do("click Level3"));
        s.Do("click Canvas/Pause");
        Assert.Contains("scene Map", s.Do("click PanelPause/Map"));
        // After returning to the map from the pause panel, the test waits 6 s before opening the
        // gems panel.
        s.Do("wait 6");
        s.Do("click Canvas/GetGems");
        s.Do("click GemsPanel/GemsChoice/Video");
        s.Do("wait 1.5");
        // Watching the video adds 9 gems: 20 + 9 = 29. The counter, GlobalScript and the save all
        // agree.
        Assert.Equal(("29", 29), (Text(s, "Canvas/Gems"), GlobalScript.Instance.GemsNumber));
        Assert.Contains("\"Gems\":29", PlayerPrefs.GetString("Save"));
    }

    [Fact]
    public void ChangesMadeWhileTheLoadFallbackWaitsAreKept()
    {
        using var s = Map(20, 4, new[] { 2, 2, 2 });
        s.Do("click Level4");
        s.Do("click Upgrades/Body/Card0/Upgrade");
        s.Do("click Upgrades/Confirm/Yes");
        // After 9 s of waiting, the purchase must still stand at 20 - 10 = 10 gems with
        // Conditions[0] at 1.
        s.Do("wait 9");
        Assert.Equal((10, 1), (GlobalScript.Instance.GemsNumber, GlobalScript.Instance.Conditions[0]));
    }

    [Fact]
    public void ResetStartsAgainFromLevelOne()
    {
        using var s = Map(30, 4, new[] { 2, 2, 2 });
        // Reset returns to the Connect scene and leaves no GlobalScript instance behind.
        Assert.Contains("scene Connect", s.Do("click Canvas/Reset"));
        Assert.True(GlobalScript.Instance == null);
        s.Do("click Canvas/Play");
        // A new player starts with 0 stars and 20 gems, and level 2 is locked.
        Assert.Equal(("0", "20"), (Text(s, "Canvas/Stars"), Text(s, "Canvas/Gems")));
        Assert.Equal(LevelState.LOCKED, s.Find<mapLevel>("Level2").myState);
    }

    [Fact]
    public void TheSceneryRuns()
    {
        using var s = Map(20, 2, new[] { 1 });
        Vector3 bird = s.Find("Scenery").transform.Find("Bird0").position;
        s.Do("wait 10");
        // After 10 s the bird has moved and the waves are still animating.
        Assert.NotEqual(bird, s.Find("Scenery/Bird0").transform.position);
        Assert.Equal("waveLevelMap", s.Find<Animator>("Scenery/Wave0").State());
        Assert.True(s.Find<Animator>("Scenery/Wave0").enabled);
    }
}

public class BackFromLevelTests
{
    /// <summary>
    /// Turns a world point into the screen coordinates that the shell's tap command takes.
    /// </summary>
    static string Tap(Vector3 w)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(w);
        return $"tap {p.x} {p.y}";
    }

    /// <summary>Plays level 1 to its end as a player does: grass by the chickens, every egg tapped.</summary>
    static void PlayLevelOne(Session s)
    {
        s.Do("click Canvas/PanelGoals/Start");
        // The loop is capped at 150 one-second steps, so a level that never ends fails the assert
        // below instead of hanging.
        for (int t = 0; t < 150 && s.Find<Animator>("Canvas/PanelResults").State() != "show"; t++)
        {
            // Each animal is tapped whenever the Grass object has fewer than 4 children.
            if (s.Find("Grass").transform.childCount < 4)
                foreach (var a in s.Find("Animals").GetComponentsInChildren<AnimalScript>()) s.Do(Tap(a.transform.position));
            // Only eggs whose collider is enabled are tapped, and a new egg list is read on each
            // step.
            foreach (var egg in s.Find("CollectableItems").GetComponentsInChildren<ItemScript>().Where(i => i.GetComponent<BoxCollider2D>().enabled))
                s.Do(Tap(egg.transform.position));
            s.Do("wait 1");
        }
    }

    /// <summary>A new player's level 1, played to its results; level 2's file may ask for a dough machine.</summary>
    static Session Played(bool nextNeedsDough = false)
    {
        var s = new Session();
        if (nextNeedsDough)
        {
            // Sets level 2's conditions so that it asks for upgrade 0 at level 1, which a new
            // player doesn't have. The file is changed before the map is opened.
            string file = System.IO.Path.Combine(Resources.Root, "Config", "Level2.txt");
            var level = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(file));
            level["conditions"] = Newtonsoft.Json.Linq.JArray.Parse("[{\"id\":0,\"level\":1}]");
            System.IO.File.WriteAllText(file, level.ToString());
        }
        s.Do("click Canvas/Play");
        Assert.Contains("scene Game", s.Do("click Level1"));
        PlayLevelOne(s);
        Assert.Equal("show", s.Find<Animator>("Canvas/PanelResults").State());
        return s;
    }

    [Fact]
    public void TheResultsMapButtonShowsTheNextLevelOpened()
    {
        using var s = Played();
        Assert.Contains("scene Map", s.Do("click PanelResults/Panel/Buttons/Map"));
        s.Do("wait 6");
        // Level 1 played this way earns all 3 stars.
        Assert.All(Enumerable.Range(0, 3), i => Assert.Equal(15, s.Find<LayoutElement>("Level1/Stars/Star" + i).minWidth, 0));
        Assert.Equal(LevelState.UNLOCKED, s.Find<mapLevel>("Level2").myState);
        Assert.Same(s.Find("Level2"), Host.Kit.Get(s.Find<LevelManager>("Canvas/LevelManager"), "currentLevel"));
        Assert.Equal(Vector3.one, s.Find("Level2/Path/Dot3").transform.localScale);
        // A new player starts with 20 gems (as ResetStartsAgainFromLevelOne shows), so finishing
        // level 1 gave 30, for 50 in all.
        Assert.Equal(("3", "50"), (s.Find<TextMeshProUGUI>("Canvas/Stars").text, s.Find<TextMeshProUGUI>("Canvas/Gems").text));
    }

    [Fact]
    public void RestartAndNextLevelPlayTheRightLevel()
    {
        using var s = Played();
        s.Do("click PanelResults/Panel/Buttons/Restart");
        // Restart shows level 1's goals again with the first mission's progress back at 0/6.
        Assert.Equal(("Level 1", "0/6"), (s.Find<TextMeshProUGUI>("Canvas/PanelGoals/Level").text, s.Find<TextMeshProUGUI>("Mission0/Progress").text));
        PlayLevelOne(s);
        s.Do("click PanelResults/Panel/Buttons/NextLevel");
        Assert.Equal(("Level 2", 2), (s.Find<TextMeshProUGUI>("Canvas/PanelGoals/Level").text, GlobalScript.Instance.levelNumber));
    }

    [Fact]
    public void ANextLevelShortOfItsConditionsOpensAtItsUpgrades()
    {
        using var s = Played(nextNeedsDough: true);
        // Next Level goes to the map, not the game, when level 2's conditions are unmet, and the
        // upgrades panel opens there for level 2.
        Assert.Contains("scene Map", s.Do("click PanelResults/Panel/Buttons/NextLevel"));
        Assert.Equal("show", s.Find<Animator>("Canvas/Upgrades").State());
        Assert.True(s.Find("Upgrades/Body/Card0/Arrow").activeSelf);
        Assert.Equal(2, GlobalScript.Instance.levelNumber);
    }
}
