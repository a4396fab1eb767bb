/*
 * Tests of how progress moves between the local save and the game server, and of the server-fed ad
 * ids, the more-games list, the update popup and the rating prompt. Played builds a level-5 player
 * who buys upgrade 3, so the progress under test differs from a plain save. HasPlayedProgress
 * checks that progress in GlobalScript after a reload. Restart boots the same install again
 * against the same server. Deleting PlayerPrefs first means that anything restored must have come
 * from the server.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServerTests
{
    /// <summary>A player at level 5 (stars 3, 2, 1, 2; times 200-203) who buys the pizza machine that level 5 needs.</summary>
    static Session Played()
    {
        // The player has 50 gems, and level 5 needs upgrade 3, which this save lacks.
        var s = MapTests.Map(50, 5, new[] { 3, 2, 1, 2 }, "0_1|6_1|7_2|8_1|9_1");
        s.Do("click Level5");
        s.Do("click Upgrades/Body/Card3/Upgrade");
        s.Do("click Upgrades/Confirm/Yes");
        return s;
    }

    static void HasPlayedProgress()
    {
        var g = GlobalScript.Instance;
        // Buying card 3 costs 10 gems (50 - 10 = 40) and raises Conditions[3] to 1. Stars and best
        // times come from Map's 200 + index rule.
        Assert.Equal((40, 5, 1), (g.GemsNumber, g.currentLevel, g.Conditions[3]));
        Assert.Equal(new[] { (3, 200), (2, 201), (1, 202), (2, 203) }, Enumerable.Range(1, 4).Select(i => (g.levelsInfo[i].Stars, g.levelsInfo[i].bestTime)));
    }

    [Fact]
    public void ProgressComesBackToANewInstallOnTheSameDevice()
    {
        using var s = Played();
        // The server keys the player by "mobileUid:" plus the device id, and already holds the new
        // upgrade as "3_1".
        Assert.Contains("3_1", s.Server.Players["mobileUid:" + SystemInfo.deviceUniqueIdentifier].UserData);
        // With the local save gone, the restarted install can only get its progress back from the
        // server.
        PlayerPrefs.DeleteAll();
        using var again = s.Restart();
        Assert.Contains("scene Map", again.Do("click Canvas/Play"));
        HasPlayedProgress();
        Assert.Equal("40", again.Find<TextMeshProUGUI>("Canvas/Gems").text);
    }

    [Fact]
    public void ProgressFollowsAKongregateIdToAnotherDevice()
    {
        using var s = Played();
        // The login message with id 7 ties this progress to that id on the server.
        s.Do("send GlobalScript OnKongregateAPILoaded 7|kim|tok");
        // A second install with its own folder and PlayerPrefs, sharing only the server.
        using var other = new Session(shared: s.Server);
        other.Do("click Canvas/Play");
        other.Do("send GlobalScript OnKongregateAPILoaded 0|Guest|");
        // A guest login with id 0 must not create a player entry on the server.
        Assert.DoesNotContain("kongregateId:0", other.Server.Players.Keys);
        other.Do("send GlobalScript OnKongregateAPILoaded 7|kim|tok");
        HasPlayedProgress();
    }

    [Fact]
    public void WithTheServerDownTheGameStartsFromTheLocalSave()
    {
        // With the server off, Session boots against a port that was just closed, so every request
        // fails.
        using var s = MapTests.Map(25, 3, new[] { 3, 1 }, server: false);
        Assert.Equal((25, 3, 1), (GlobalScript.Instance.GemsNumber, GlobalScript.Instance.currentLevel, GlobalScript.Instance.levelsInfo[2].Stars));
        // The more-games button stays disabled and the list stays empty when the server can't be
        // reached.
        Assert.False(s.Find<Button>("Canvas/MoreGames").IsInteractable());
        Assert.Equal(0, s.Find("MoreGamesPanel/List").transform.childCount);
    }

    [Fact]
    public void AServerErrorOnLoadLeavesTheLocalSave()
    {
        using var s = MapTests.Map(25, 3, new[] { 3, 1 });
        s.Server.Players.Values.Single().UserData = "{"; // the server's load fails on it: 500 with the error's text
        using var again = s.Restart();
        again.Do("click Canvas/Play");
        Assert.Equal((25, 3, 1), (GlobalScript.Instance.GemsNumber, GlobalScript.Instance.currentLevel, GlobalScript.Instance.levelsInfo[2].Stars));
        // The local save must not be overwritten after the failed load.
        Assert.Contains("\"Gems\":25", PlayerPrefs.GetString("Save"));
    }

    [Fact]
    public void AdIdsComeFromTheServer()
    {
        using var s = MapTests.Map(20, 2, new[] { 1 });
        var ads = s.Find<AdsManager>("Canvas/GemsPanel");
        // The ad manager's unit ids must equal the server's AdMob values for the Android
        // interstitial and rewarded ads.
        Assert.Equal((s.Server.AdMob.Value<string>("adMobInetrAndroid"), s.Server.AdMob.Value<string>("adMobRewarAndroid")),
            ((string)Host.Kit.Get(ads, "adMobUnitIdInter"), (string)Host.Kit.Get(ads, "adMobUnitIdReward")));
    }

    [Fact]
    public void MoreGamesShowsACardForEachGameOfTheServer()
    {
        using var s = MapTests.Map(20, 2, new[] { 1 });
        // The panel is at full scale after 1 s, so the list has been filled from the server.
        s.Do("wait 1");
        Assert.Equal(Vector3.one, s.Find("Canvas/MoreGamesPanel").transform.localScale);
        var cards = s.Find("MoreGamesPanel/List").transform.Cast<Transform>().Select(t => t.GetComponent<GameInMore>()).ToArray();
        Assert.Equal(s.Server.Games.Select(g => (string)g["name"]), cards.Select(c => c.transform.Find("Title").GetComponent<TextMeshProUGUI>().text));
        // Counts each card's star images that have the active colour; the server's two games give
        // 5 and 4.
        Assert.Equal(new[] { 5, 4 }, cards.Select(c => ((Image[])Host.Kit.Get(c, "stars")).Count(i => i.color == (Color)Host.Kit.Get(c, "starActif"))));
        // Only the first game is flagged as new.
        Assert.Equal(new[] { true, false }, cards.Select(c => c.transform.Find("New").gameObject.activeSelf));
        Assert.All(cards, c => Assert.True(((Image)Host.Kit.Get(c, "icon")).sprite != null && ((Image)Host.Kit.Get(c, "cover")).sprite != null));
        // Install on the first card opens that game's Android link.
        s.Do("click MoreGamesPanel/List/Game(Clone)/Install");
        Assert.Contains("OpenURL " + s.Server.Games[0]["androidLink"], Engine.Output);
        s.Do("click MoreGamesPanel/Close");
        Assert.Equal(Vector3.zero, s.Find("Canvas/MoreGamesPanel").transform.localScale);
    }

    [Fact]
    public void ANewerVersionShowsTheUpdatePopupWithItsNotes()
    {
        using var s = new Session();
        Assert.Equal(Vector3.zero, s.Find("Canvas/UpdatePopup").transform.localScale);
        // The newer version and its notes are set before the restart, so the popup is shown on
        // start-up.
        s.Server.NewestVersion = "1.1";
        s.Server.Notes = new List<string> { "Faster boats", "Cows & pigs" };
        var again = s.Restart(); // s clears the shared folder
        // Each note is followed by a newline in the popup text.
        Assert.Equal(("version 1.1 note", "Faster boats\nCows & pigs\n"), (again.Find<TextMeshProUGUI>("UpdatePopup/VersionCode").text, again.Find<TextMeshProUGUI>("UpdatePopup/VersionNote").text));
        again.Do("click UpdatePopup/Cancel");
        Assert.Equal(Vector3.zero, again.Find("Canvas/UpdatePopup").transform.localScale);
        Assert.DoesNotContain(Engine.Output, l => l.StartsWith("OpenURL"));
        // Cancel only closes the popup for that run; the next start shows it again.
        var third = s.Restart();
        Assert.Equal(Vector3.one, third.Find("Canvas/UpdatePopup").transform.localScale);
        third.Do("click UpdatePopup/Update");
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.example.game", Engine.Output);
        Assert.Equal(Vector3.zero, third.Find("Canvas/UpdatePopup").transform.localScale);
    }

    /// <summary>Level 6 (the prompt comes after level 5) with one mission, a third chicken, entered from the map.</summary>
    static Session Level6()
    {
        var s = MapTests.Map(20, 6, new[] { 1, 1, 1, 1, 1 }, "0_3|1_3|2_3|3_3|4_3|5_3|6_3|7_3|8_3|9_3");
        string file = Path.Combine(Resources.Root, "Config", "Level6.txt");
        var level = JObject.Parse(File.ReadAllText(file));
        // Replaces level 6's missions with one that needs a quantity of 3, so buying a third
        // chicken wins the level.
        level["missions"] = JArray.Parse("[{\"action\":1,\"type\":100,\"quantity\":3}]");
        File.WriteAllText(file, level.ToString());
        s.Do("click Level6");
        return s;
    }

    /// <summary>Starts the level and buys the chicken that ends it; the results open.</summary>
    static void Win(Session s)
    {
        s.Do("click Canvas/PanelGoals/Start");
        s.Do("click AddAnimals/AddAnimal1");
        s.Do("wait 2");
    }

    /// <summary>
    /// The prompt counts as shown when it is at full scale.
    /// </summary>
    static bool Asked(Session s) => s.Find("PanelResults/Panel/Proposing").transform.localScale == Vector3.one;

    /// <summary>
    /// Moves the stored rating time back by 86401 s, one day and one second, so the day's wait
    /// counts as over.
    /// </summary>
    static void DayLater() => PlayerPrefs.SetInt("appRated", PlayerPrefs.GetInt("appRated") - 86401);

    [Fact]
    public void AfterALevelThePromptLeadsToFeedbackOrTheStoreAndWaitsADay()
    {
        using var s = Level6();
        Win(s);
        Assert.True(Asked(s));
        // Answering No leads to the feedback form, whose text reaches the server as a review.
        s.Do("click Proposing/No");
        s.Do("type Reporting/Review Boats & cows are slow");
        s.Do("click Reporting/Send");
        Assert.Equal("Boats & cows are slow", s.Server.Reviews.Single().Text);
        s.Do("click PanelResults/Panel/Buttons/Restart");
        Win(s);
        // Within a day of being asked, winning again doesn't show the prompt.
        Assert.False(Asked(s));
        DayLater();
        s.Do("click PanelResults/Panel/Buttons/Restart");
        Win(s);
        Assert.True(Asked(s));
        s.Do("click Proposing/Yes");
        s.Do("click Enjoying/Rate");
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.example.game", Engine.Output);
        // Once the player has gone to the store, appRated holds 1.
        Assert.Equal(1, PlayerPrefs.GetInt("appRated"));
    }
}
