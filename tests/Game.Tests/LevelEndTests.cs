/*
 * Drives whole levels to their end through a Session, then reads the results panel and the JSON
 * save kept in PlayerPrefs under "Save". Enter may rewrite the level's config file on disk
 * (missions, and optionally medal times) before building a save in which every earlier level has a
 * star. That lets a fact make a level finishable with a single purchase. The helpers mirror the
 * farm facts' helpers and add Clock for the play timer, Product for what an animal yields and
 * Stars for the star widths on the results panel. WaitFor can step by a fifth of a second where a
 * short pause must be caught.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The end of a level (results and saving), the special levels, the tutorial and the level editor.</summary>
public class LevelEndTests
{
    /// <summary>A save where the levels before this one have a star and every building is built, the level's
    /// missions (and medal times) changed first if asked, then the level entered from the map; the goals panel is up.</summary>
    static Session Enter(int level, string missions = null, int[] medalTimes = null)
    {
        var s = new Session();
        if (missions != null)
        {
            // The config file is edited on disk before the level is entered, so the level loads
            // the changed missions.
            string file = Path.Combine(Resources.Root, "Config", $"Level{level}.txt");
            var json = JObject.Parse(File.ReadAllText(file));
            json["missions"] = JArray.Parse(missions);
            // Medal times are taken from the array in gold, silver, bronze order.
            if (medalTimes != null) (json["goldTime"], json["silverTime"], json["bronzeTime"]) = (medalTimes[0], medalTimes[1], medalTimes[2]);
            File.WriteAllText(file, json.ToString());
        }
        // Level 3 gives "1" and "2" with one star and bestTime 300, then "3" with no star and
        // bestTime 999999999.
        string levels = string.Join(",", Enumerable.Range(1, level).Select(i => $"\"{i}\":{{\"Stars\":{(i < level ? 1 : 0)},\"bestTime\":{(i < level ? 300 : 999999999)}}}"));
        PlayerPrefs.SetString("Save", $"{{\"Gems\":50,\"currentLevel\":{level},\"Levels\":{{{levels}}},\"Conditions\":\"0_5|1_5|2_5|3_5|4_5|5_5|6_5|7_5|8_5|9_5\"}}");
        s.Do("click Canvas/Play");
        // The click's reply must mention the Game scene, or the level did not load.
        Assert.Contains("scene Game", s.Do("click Level" + level));
        return s;
    }

    /// <summary>
    /// Used with level 5, where one AddAnimal1 click fulfils it, as the results facts show.
    /// </summary>
    const string HaveFourChickens = "[{\"action\":1,\"type\":100,\"quantity\":4}]";

    static string Tap(float x, float y)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
        return $"tap {p.x} {p.y}";
    }

    static bool Shown(Session s, string path) { try { s.Find(path); return true; } catch (System.Exception) { return false; } }
    static string Text(Session s, string path) => s.Find<TextMeshProUGUI>(path).text;
    static Transform[] Children(Session s, string path) => s.Find(path).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
    /// <summary>
    /// Reads the TimePanelScript's CurrentTime, compared below against seconds of play.
    /// </summary>
    static int Clock(Session s) => s.Find<TimePanelScript>("Canvas/TimePanel").CurrentTime;
    /// <summary>
    /// Reads the animal member of AnimalScript2 through Host.Kit.Get and returns the product that
    /// animal yields.
    /// </summary>
    static ItemType Product(Transform animal) => ((AnimalObject)Host.Kit.Get(animal.GetComponent<AnimalScript2>(), "animal")).product;
    /// <summary>
    /// An earned star has a LayoutElement minWidth of 60; an unearned one reads 0 or less.
    /// </summary>
    static float[] Stars(Session s) => Enumerable.Range(0, 3).Select(i => s.Find<LayoutElement>("PanelResults/Panel/Stars/Star" + i).minWidth).ToArray();

    /// <summary>Waits in steps (a second, or a fifth of one) until done, at most the given seconds.</summary>
    static void WaitFor(Session s, System.Func<bool> done, int seconds, bool fine = false)
    {
        // Each step checks the condition before waiting; 0.2 s steps allow five times as many
        // waits, e.g. 25 for 5 s.
        for (float t = 0; t < seconds && !done(); t += fine ? 0.2f : 1) s.Do(fine ? "wait 0.2" : "wait 1");
        Assert.True(done());
    }

    [Fact]
    public void AllMissionsDoneShowTheResultsAndSaveTheLevel()
    {
        using var s = Enter(5, HaveFourChickens);
        s.Do("click Canvas/PanelGoals/Start");
        // Two seconds of play, then the purchase that fulfils the only mission.
        s.Do("wait 2");
        s.Do("click AddAnimals/AddAnimal1");
        Assert.Equal("show", s.Find<Animator>("Canvas/PanelResults").State());
        s.Do("wait 3");
        // Once the panel settles, time and best time read 00:02, and 35 gems are shown and counted
        // up.
        Assert.Equal(("00:02", "00:02", "35", "35"), (Text(s, "PanelResults/Panel/Time"), Text(s, "PanelResults/Panel/BestTime"), Text(s, "PanelResults/Panel/Gems"), Text(s, "PanelResults/Panel/GemsCounter")));
        // All three stars are at width 60.
        Assert.All(Stars(s), w => Assert.Equal(60, w, 0));
        Assert.Equal((false, true), (Shown(s, "PanelResults/Panel/Failed"), Shown(s, "PanelResults/Panel/Buttons/NextLevel")));
        var save = JObject.Parse(PlayerPrefs.GetString("Save"));
        // The save holds three stars, bestTime 2, gems 50 + 35 = 85, and a new level 6 entry with
        // no stars.
        Assert.Equal((3, 2, 85, 0), ((int)save["Levels"]["5"]["Stars"], (int)save["Levels"]["5"]["bestTime"], (int)save["Gems"], (int)save["Levels"]["6"]["Stars"]));
    }

    [Fact]
    public void SlowerThanBronzeFailsWithTheFinishRewardOnly()
    {
        // Medals at 1, 2 and 3 s, so a 4 s run misses bronze.
        using var s = Enter(5, HaveFourChickens, new[] { 1, 2, 3 });
        s.Do("click Canvas/PanelGoals/Start");
        s.Do("wait 4");
        s.Do("click AddAnimals/AddAnimal1");
        s.Do("wait 3");
        // Failed is shown and NextLevel is hidden.
        Assert.Equal(("show", true, false), (s.Find<Animator>("Canvas/PanelResults").State(), Shown(s, "PanelResults/Panel/Failed"), Shown(s, "PanelResults/Panel/Buttons/NextLevel")));
        // Only the 5-gem finishing reward is given.
        Assert.Equal(("5", "5"), (Text(s, "PanelResults/Panel/Gems"), Text(s, "PanelResults/Panel/GemsCounter")));
        Assert.All(Stars(s), w => Assert.True(w <= 0));
        var save = JObject.Parse(PlayerPrefs.GetString("Save"));
        // The save keeps 0 stars, gems 50 + 5 = 55, and no entry for level 6.
        Assert.Equal((0, 55, null), ((int)save["Levels"]["5"]["Stars"], (int)save["Gems"], save["Levels"]["6"]));
    }

    /// <summary>Medals at 1, 2 and 4 s: a 3 s run gives one star; then 4 s less an elixir's 3 gives three stars at
    /// 1 s, which count as 4 s against the 3 s record.</summary>
    [Fact]
    public void AnElixirRunKeepsItsStarsButCountsItsTimeBack()
    {
        using var s = Enter(5, HaveFourChickens, new[] { 1, 2, 4 });
        s.Do("click Canvas/PanelGoals/Start");
        s.Do("wait 3");
        s.Do("click AddAnimals/AddAnimal1");
        // Restart replays the level from its goals panel.
        s.Do("click PanelResults/Panel/Buttons/Restart");
        s.Do("click Canvas/PanelGoals/Start");
        s.Do("wait 4");
        // The elixir is used at 4 s, just before the purchase.
        s.Do("click Canvas/Elixir");
        s.Do("click AddAnimals/AddAnimal1");
        Assert.Equal(("00:01", "00:03", 3), (Text(s, "PanelResults/Panel/Time"), Text(s, "PanelResults/Panel/BestTime"), GlobalScript.Instance.levelObject.bestTime));
        var save = JObject.Parse(PlayerPrefs.GetString("Save"));
        // The save holds three stars with bestTime 3.
        Assert.Equal((3, 3), ((int)save["Levels"]["5"]["Stars"], (int)save["Levels"]["5"]["bestTime"]));
    }

    [Fact]
    public void TwoLastProductsTakenInOneTapGiveTheResultsOnce()
    {
        // A single mission with quantity 1.
        using var s = Enter(5, "[{\"action\":0,\"type\":0,\"quantity\":1}]");
        s.Do("click Canvas/PanelGoals/Start");
        s.Do(Tap(0, -1));
        // Waits until at least two products lie on the field.
        WaitFor(s, () => Children(s, "CollectableItems").Length >= 2, 30);
        var eggs = Children(s, "CollectableItems");
        // The second egg is moved onto the first, so that one tap reaches both.
        eggs[1].position = eggs[0].position;
        s.Do(Tap(eggs[0].position.x, eggs[0].position.y));
        // Gems end at 85, which is 50 plus a single 35 reward; a second pass through the results
        // would give more.
        Assert.Equal(85, (int)JObject.Parse(PlayerPrefs.GetString("Save"))["Gems"]);
    }

    /// <summary>A chicken bought three seconds before a wave can't starve before it; level 8 kills the chickens
    /// (its pigs, fed, live on), level 10 every animal, each every 20 s of play.</summary>
    [Fact]
    public void SpecialLevelsKillTheirAnimalsEveryTwentySeconds()
    {
        // Each level gets its own session, disposed at the end of its loop pass.
        foreach (int level in new[] { 8, 10 })
        {
            using var s = Enter(level);
            s.Do("click Canvas/PanelGoals/Start");
            // Five patches at x = -3, -1.5, 0, 1.5 and 3 on y = -1.
            for (int i = 0; i < 5; i++) s.Do(Tap(-3 + 1.5f * i, -1));
            for (int wave = 1; wave <= 2; wave++)
            {
                // Waits for 17 s of play in wave 1 and 37 s in wave 2, three seconds before each
                // wave.
                WaitFor(s, () => Clock(s) >= 20 * wave - 3, 20);
                s.Do("click AddAnimals/AddAnimal1");
                // Pigs are counted right after the purchase, before the wave.
                int pigs = Children(s, "Animals").Count(a => a.name == "Pig(Clone)");
                // Allows up to 6 s for the wave to remove every chicken, the new one included.
                WaitFor(s, () => Children(s, "Animals").All(a => a.name != "Chicken(Clone)"), 6);
                Assert.Equal(level == 8 ? 2 : 0, pigs);
                // Only the pigs counted before the wave remain.
                Assert.Equal(pigs, Children(s, "Animals").Length);
            }
        }
    }

    /// <summary>Level 12 swaps what bought animals give and, once one kind is bought, locks the others while
    /// animals live; played again it swaps again, and a later level is plain.</summary>
    [Fact]
    public void SwappedProductsAndLockedBuyingLastOnlyTheirLevel()
    {
        using var s = Enter(12);
        for (int run = 0; run < 2; run++)
        {
            s.Do("click Canvas/PanelGoals/Start");
            s.Do("click AddAnimals/AddAnimal1");
            // Chickens in the order the Animals children list them; the first three must yield
            // eggs.
            var chickens = Children(s, "Animals").Where(a => a.name == "Chicken(Clone)").ToArray();
            Assert.Equal(new[] { ItemType.Egg, ItemType.Egg, ItemType.Egg }, chickens.Take(3).Select(Product));
            // The bought one, last in the list, yields meat or milk instead.
            Assert.Contains(Product(chickens.Last()), new[] { ItemType.Meat, ItemType.Milk });
            // While the bought animals live, buying another kind is refused.
            Assert.Contains("not interactable", s.Do("click AddAnimals/AddAnimal2"));
            s.Do("click Canvas/Pause");
            // The first run restarts the level; the second goes back to the map.
            s.Do(run == 0 ? "click PanelPause/Restart" : "click PanelPause/Map");
        }
        // Three seconds on the map before clicking level 7's preview.
        s.Do("wait 3");
        s.Do("click Level7");
        Assert.Contains("scene Game", s.Do("click LevelPreview/Panel/Replay"));
        s.Do("click Canvas/PanelGoals/Start");
        s.Do("click AddAnimals/AddAnimal1");
        // At level 7 a bought chicken yields eggs again.
        Assert.Equal(ItemType.Egg, Product(Children(s, "Animals").Last()));
        s.Do("click AddAnimals/AddAnimal2");
        // Pigs can be bought there too: exactly one pig is present after the click.
        Assert.Single(Children(s, "Animals"), a => a.name == "Pig(Clone)");
    }

    [Fact]
    public void TheTutorialLeadsLevelOneStepByStep()
    {
        using var s = Enter(1);
        // The tutorial hand is followed through its transform; a zero scale means it is hidden.
        var hand = s.Find("Managers/Hand").transform;
        s.Do("click Canvas/PanelGoals/Start");
        s.Do("wait 5");
        // After 5 s the hand points at PlantHere at scale 1.5, compared in x and y only.
        Assert.Equal(((Vector2)s.Find("Field/PlantHere").transform.position, new Vector3(1.5f, 1.5f, 1)), ((Vector2)hand.position, hand.localScale));
        // Planting hides the hand.
        s.Do("tap GrassCollider");
        Assert.Equal(Vector3.zero, hand.localScale);
        // Fifth-of-a-second steps catch the moment play pauses for the next tip.
        WaitFor(s, () => Time.timeScale == 0, 5, fine: true);
        Assert.Equal("Chickens lay eggs while they are fed. Keep grass near them!", s.Find<TextMeshPro>("Managers/TutoCloud/Text").text);
        // Play is still paused 3.5 s later and running again within one more second.
        s.Do("wait 3.5");
        Assert.Equal(0, Time.timeScale);
        s.Do("wait 1");
        Assert.Equal(1, Time.timeScale);
        // Allows up to 15 s for the first egg.
        WaitFor(s, () => Children(s, "CollectableItems").Length > 0, 15);
        Assert.Equal(new Vector3(1.5f, 1.5f, 1), hand.localScale);
        // The hand comes back over an egg, within 0.01 units.
        Assert.Contains(Children(s, "CollectableItems"), e => Vector2.Distance(e.position, hand.position) < 0.01f);
        s.Do("tap CollectableItems/Egg(Clone)");
        // Taking the egg hides the hand, shows the warehouse tip and pauses play again.
        Assert.Equal((Vector3.zero, "Everything you collect goes to the warehouse.", 0f), (hand.localScale, s.Find<TextMeshPro>("Managers/TutoCloud/Text").text, Time.timeScale));
        // That was the last step: the eggs laid next bring no hand back.
        for (int t = 0; t < 20; t++) { s.Do("wait 1"); Assert.Equal(Vector3.zero, hand.localScale); }
    }

    [Fact]
    public void TheEditorSavesItsFormToTheLevelFileThatThenPlays()
    {
        using var s = Enter(5);
        // Opens the level editor over the running level.
        s.Do("click Canvas/Editor");
        string Field(string name) => s.Find<InputField>("LevelEditor/" + name).text;
        // The form loads level 5: 300 gold, mission 1 with quantity 3 and type 6, mission 2 with
        // quantity 4 and type 100, and 2 in batMaxLevel/7.
        Assert.Equal(("300", "3", "6", "4", "100", "2"), (Field("initGold"), Field("mis_1"), s.Find<Text>("misCap1/mis_id_1").text, Field("mis_2"), s.Find<Text>("misCap2/mis_id_2").text, Field("batMaxLevel/7")));
        // Text that is not a number in initGold is saved as 0.
        s.Do("type LevelEditor/initGold lots");
        s.Do("type LevelEditor/mis_2 2");
        // misCap2 sets the type of mission 2.
        s.Do("type LevelEditor/misCap2 102");
        s.Do("click LevelEditor/Save");
        var file = JObject.Parse(File.ReadAllText(Path.Combine(Resources.Root, "Config", "Level5.txt")));
        // The file now holds initialGold 0 and, as "action type quantity", the missions 0 6 3 and
        // 1 102 2.
        Assert.Equal((0, "0 6 3|1 102 2"), ((int)file["initialGold"], string.Join("|", file["missions"].Select(m => $"{m["action"]} {m["type"]} {m["quantity"]}"))));
        s.Do("click LevelEditor/Close");
        s.Do("click Canvas/Pause");
        s.Do("click PanelPause/Restart");
        // After a restart the goals read x3 and x2 and gold starts at 0, taken from the saved
        // file.
        Assert.Equal(("x3", "x2", 0), (Text(s, "Goals/Goal0/Count"), Text(s, "Goals/Goal1/Count"), s.Find<IntToImage>("Canvas/GoldPanel/Gold").Number));
    }
}
