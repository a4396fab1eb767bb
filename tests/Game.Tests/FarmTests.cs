/*
 * Plays single farm levels end to end through a Session driven by text commands, checking scene
 * objects, texts and the saved state as a player would see them. Each fact builds its own save in
 * PlayerPrefs with Farm, which also walks from the map into the level. Each fact then clicks
 * Start, taps world points that Tap converts to screen coordinates, and advances time with "wait"
 * commands. The small readers (Shown, Number, Text, Children, Stock) look objects up by path on
 * the live scene. WaitFor polls a condition once per waited second, which gives events that take
 * time, such as laying or crafting, a bounded window.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// The gold, animals, goals, prices and medal times asserted below are the values the facts expect
/// levels 2, 4, 6, 7 and 9 to load with.
/// </summary>
public class FarmTests
{
    /// <summary>A game whose save opens this level (the one before it has a star, every building condition is met),
    /// entered from the map as a player does; the goals panel is up and the clock stopped.</summary>
    static Session Farm(int level)
    {
        var s = new Session();
        // For level 6 this gives "6":{"Stars":0,...},"5":{"Stars":1,"bestTime":300}; for level 1
        // only its own entry is written, since there is no level 0.
        string levels = $"\"{level}\":{{\"Stars\":0,\"bestTime\":999999999}}" + (level > 1 ? $",\"{level - 1}\":{{\"Stars\":1,\"bestTime\":300}}" : "");
        // Written before any click, so the map opened below starts from these gems, this current
        // level and the level entries built above.
        PlayerPrefs.SetString("Save", $"{{\"Gems\":50,\"currentLevel\":{level},\"Levels\":{{{levels}}},\"Conditions\":\"0_5|1_5|2_5|3_5|4_5|5_5|6_5|7_5|8_5|9_5\"}}");
        s.Do("click Canvas/Play");
        // The click's reply must mention the Game scene, or the level never loaded and the fact
        // stops here.
        Assert.Contains("scene Game", s.Do("click Level" + level));
        return s;
    }

    static string Tap(float x, float y)
    {
        // Converts a world point on the z = 0 plane into screen pixels through the main camera, so
        // facts name field positions rather than pixels.
        Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
        return $"tap {p.x} {p.y}";
    }

    /// <summary>
    /// Any exception from Find counts as not shown, not only a missing path; the found object is
    /// not returned.
    /// </summary>
    static bool Shown(Session s, string path) { try { s.Find(path); return true; } catch (System.Exception) { return false; } }
    /// <summary>
    /// Reads the number an IntToImage displays, which is how gold, clock seconds and level badges
    /// are checked.
    /// </summary>
    static int Number(Session s, string path) => s.Find<IntToImage>(path).Number;
    static string Text(Session s, string path) => s.Find<TextMeshProUGUI>(path).text;
    /// <summary>
    /// Only direct children with their own activeSelf set are kept, so hidden children under the
    /// parent are skipped.
    /// </summary>
    static Transform[] Children(Session s, string path) => s.Find(path).transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToArray();
    /// <summary>
    /// Looks up the first WarehouseScript in the scene, independent of any session, and counts one
    /// item type.
    /// </summary>
    static int Stock(ItemType t) => Object.FindObjectOfType<WarehouseScript>().GetItemNumberInWarehouse(new ItemObject(t));

    /// <summary>Waits a second at a time until done (at most the given seconds).</summary>
    static void WaitFor(Session s, System.Func<bool> done, int seconds)
    {
        // The condition is checked before each wait, so one already true costs no time; with
        // seconds = 4 and a condition met after two waits, the loop stops at two.
        for (int i = 0; i < seconds && !done(); i++) s.Do("wait 1");
        // Checked once more after the loop, so a condition still false after the last wait fails
        // the fact.
        Assert.True(done());
    }

    /// <summary>Taps every product lying on the field (not those flying to the warehouse).</summary>
    static void CollectAll(Session s)
    {
        // Where runs lazily as the loop goes, so an item set flying by an earlier tap in this same
        // loop is skipped too.
        foreach (var item in s.Find("CollectableItems").GetComponentsInChildren<ItemScript>().Where(i => i.GetComponent<BoxCollider2D>().enabled))
            s.Do(Tap(item.transform.position.x, item.transform.position.y));
    }

    [Fact]
    public void ALevelStartsFromItsFile()
    {
        using var s = Farm(6);
        // Of the six building slots only Building1 is present when level 6 opens.
        Assert.Equal(new[] { false, true, false, false, false, false }, Enumerable.Range(0, 6).Select(i => Shown(s, "Building" + i)).ToArray());
        // Its Image holds the level 1 bacon machine instance as first child.
        Assert.Equal("BaconMachine_1(Clone)", s.Find("Building1/Image").transform.GetChild(0).name);
        Assert.Equal((1, 1, 1), (Number(s, "Well/LevelBadge/Level"), Number(s, "Warehouse/LevelBadge/Level"), Number(s, "Boat/LevelBadge/Level")));
        // No shop panel is shown at this level.
        Assert.False(Shown(s, "Shop/Panel"));
        Assert.Equal(900, Number(s, "Canvas/GoldPanel/Gold"));
        // Assert.Equal compares the sequences element by element, so chickens are expected before
        // pigs.
        Assert.Equal(new[] { "Chicken(Clone)", "Chicken(Clone)", "Pig(Clone)", "Pig(Clone)" }, Children(s, "Animals").Select(t => t.name));
        // One initial bird time of 20 and a periodic time of 40, read straight from the
        // BirdsManager fields.
        Assert.Equal(new[] { 20f }, s.Find<BirdsManager>("Birds").birdsInitTime);
        Assert.Equal(40f, s.Find<BirdsManager>("Birds").periodicInitTime);
        // Builds "count icon" per active goal, e.g. "x3 Bacon"; each goal is found again by its
        // name under Goals, so those names must be unique.
        Assert.Equal(new[] { "x3 Bacon", "x2 crow", "x3 Pig" }, Children(s, "Canvas/PanelGoals/Goals").Select(g => Text(s, "Goals/" + g.name + "/Count") + " " + s.Find<UnityEngine.UI.Image>("Goals/" + g.name + "/Icon").sprite.name));
        // Medal texts: gold in 02:00 for +40 gems, bronze in 04:20 for +15, and 5 gems for just
        // finishing.
        Assert.Equal(("02:00", "+40", "04:20", "+15", "5"), (Text(s, "PanelGoals/Gold/Time"), Text(s, "PanelGoals/Gold/Gems"), Text(s, "PanelGoals/Bronze/Time"), Text(s, "PanelGoals/Bronze/Gems"), Text(s, "PanelGoals/Finish")));
        // A mission can show progress before play starts, here 2 of 3.
        Assert.Equal("2/3", Text(s, "TimePanel/Missions/Mission2/Progress"));
        // With the goals panel still up, three waited seconds leave the clock at 0.
        s.Do("wait 3");
        Assert.Equal(0, Number(s, "CurrentTime/S"));
        s.Do("click Canvas/PanelGoals/Start");
        s.Do("wait 3");
        Assert.Equal("hide", s.Find<Animator>("Canvas/PanelGoals").State());
        // After Start and three more seconds the clock must read 2 or 3, a range rather than an
        // exact value.
        Assert.InRange(Number(s, "CurrentTime/S"), 2, 3);
    }

    [Fact]
    public void GrassTakesWaterAndAnEmptyWellIsRefilledForGold()
    {
        using var s = Farm(7);
        s.Do("click Canvas/PanelGoals/Start");
        // Five taps at x = -3, -1.5, 0, 1.5 and 3 on y = 0 each plant grass.
        for (int i = 0; i < 5; i++) s.Do(Tap(-3 + 1.5f * i, 0));
        Assert.Equal(5, Children(s, "Grass").Length);
        // The water bar is at 0 and the refill price is shown.
        Assert.Equal((0f, "show"), (s.Find<UnityEngine.UI.Image>("Well/Bar/Water").fillAmount, s.Find<Animator>("Well/FillPrice").State()));
        // A sixth tap at (0, -2.5) plants nothing while the well is empty; the NoWaterCloud pops
        // up instead.
        s.Do(Tap(0, -2.5f));
        Assert.Equal((5, "popup"), (Children(s, "Grass").Length, s.Find<Animator>("NoWaterCloud").State()));
        // Tapping the empty well pays the refill: gold goes from 3200 to 3181 and the price is
        // hidden.
        s.Do("tap Well");
        Assert.Equal((3200 - 19, "hide"), (Number(s, "Canvas/GoldPanel/Gold"), s.Find<Animator>("Well/FillPrice").State()));
        s.Do("wait 5");
        // Five seconds later the bar is full, compared to 3 decimal places.
        Assert.Equal(1f, s.Find<UnityEngine.UI.Image>("Well/Bar/Water").fillAmount, 3);
        s.Do(Tap(0, -2.5f));
        // The same tap now plants the sixth patch.
        Assert.Equal(6, Children(s, "Grass").Length);
        // Four more patches at x = -3, -1, 1 and 3 on y = -1.3 make ten.
        for (int i = 0; i < 4; i++) s.Do(Tap(-3 + 2 * i, -1.3f));
        s.Do("tap Well");
        // The confirm-then-buy click pair, as checked in UpgradesTakeTwoClicksAndTheirPrice.
        s.Do("click Well/Panel");
        s.Do("click Well/Panel");
        // Grass stays at ten, the bubbles stop, the Water animator reports idle through State(1)
        // and the progress particles are gone.
        Assert.Equal((10, false, "idle", false), (Children(s, "Grass").Length, s.Find<ParticleSystem>("Well/Bubbles").isPlaying, s.Find<Animator>("Well/Water").State(1), Shown(s, "Well/Progress/PS")));
    }

    [Fact]
    public void AnimalsEatGrassLayAndStarve()
    {
        using var s = Farm(2);
        s.Do("click Canvas/PanelGoals/Start");
        // A single grass patch at (0, -1) for level 2's animals.
        s.Do(Tap(0, -1));
        // Waits up to 14 s for any animal's Sprite animator to enter its eat state.
        WaitFor(s, () => Children(s, "Animals").Any(a => a.Find("Sprite").GetComponent<Animator>().State() == "eat"), 14);
        s.Do("wait 4");
        // The true argument also searches inactive parts; at least one must have lifeLeft below
        // maxLife.
        Assert.Contains(s.Find("Grass").GetComponentsInChildren<GrassPartScript>(true), p => p.lifeLeft < p.maxLife);
        WaitFor(s, () => Children(s, "CollectableItems").Length == 2, 4);
        // The first product is an egg, and mission 0 reads 2/3.
        Assert.Equal(("Egg(Clone)", "2/3"), (Children(s, "CollectableItems")[0].name, Text(s, "TimePanel/Missions/Mission0/Progress")));
        // With only the one patch planted, up to 60 s is allowed for every animal to go.
        WaitFor(s, () => Children(s, "Animals").Length == 0, 60);
        // The mission count follows the living animals, falling back to 0/3.
        Assert.Equal("0/3", Text(s, "TimePanel/Missions/Mission0/Progress"));
    }

    [Fact]
    public void AnimalsWanderingTurnBackAtTheEdgeOfTheField()
    {
        using var s = Farm(7);
        Random.InitState(2); // a seed under which an animal turns to 360 degrees, which reads back as 0
        s.Do("click Canvas/PanelGoals/Start");
        // Four patches at x = -3, -1, 1 and 3 on y = -1.
        for (int i = 0; i < 4; i++) s.Do(Tap(-3 + 2 * i, -1));
        for (int t = 0; t < 45; t++)
        {
            s.Do("wait 1");
            // For 45 s, each animal must stay inside |x| < 5.5 and -4.5 < y < 2.5 at every second;
            // a failure prints the position.
            Assert.All(Children(s, "Animals"), a => Assert.True(Mathf.Abs(a.position.x) < 5.5f && a.position.y > -4.5f && a.position.y < 2.5f, a.position.ToString()));
        }
    }

    [Fact]
    public void ProductsAreCollectedByTapOrDragUntilTheWarehouseIsFull()
    {
        using var s = Farm(2);
        s.Do("click Canvas/PanelGoals/Start");
        // Two patches, at (-2, -1) and (2, -1), to get two eggs.
        s.Do(Tap(-2, -1));
        s.Do(Tap(2, -1));
        WaitFor(s, () => Children(s, "CollectableItems").Length == 2, 17);
        var eggs = Children(s, "CollectableItems");
        // On the first egg, on its side away from the second, which may lie close by.
        Vector3 d = eggs[0].position - eggs[1].position;
        // The offset is 0.38 along the axis where the eggs differ most: with d = (1, 0.2) the tap
        // lands at x + 0.38 on the egg's own y.
        s.Do(Mathf.Abs(d.x) > Mathf.Abs(d.y) ? Tap(eggs[0].position.x + Mathf.Sign(d.x) * 0.38f, eggs[0].position.y) : Tap(eggs[0].position.x, eggs[0].position.y + Mathf.Sign(d.y) * 0.38f));
        // The tap stores one egg and moves mission 1 to 1/10.
        Assert.Equal((1, "1/10"), (Stock(ItemType.Egg), Text(s, "TimePanel/Missions/Mission1/Progress")));
        s.Do("wait 1");
        // Dragging from Post0 over the remaining egg collects it just as a tap does.
        s.Do("drag Posts/Post0 CollectableItems/Egg(Clone)");
        Assert.Equal((2, "2/10"), (Stock(ItemType.Egg), Text(s, "TimePanel/Missions/Mission1/Progress")));
        s.Do("wait 1");
        // A second later nothing is left on the field, flying items included.
        Assert.Empty(Children(s, "CollectableItems"));

        // 38 bacon go straight into the warehouse so that, with the two eggs already in it, the
        // next product is refused.
        Object.FindObjectOfType<WarehouseScript>().AddItems(new ItemObject(ItemType.Bacon), 38);
        WaitFor(s, () => Children(s, "CollectableItems").Length == 2, 16);
        var egg = Children(s, "CollectableItems")[0];
        s.Do(Tap(egg.position.x, egg.position.y));
        // The tap stores nothing: stock and mission stay at 2, and both new products stay on the
        // field.
        Assert.Equal((2, "2/10", 2), (Stock(ItemType.Egg), Text(s, "TimePanel/Missions/Mission1/Progress"), Children(s, "CollectableItems").Length));
        // Either of the two full clouds may be the one that pops up.
        Assert.Contains("popup", new[] { s.Find<Animator>("Warehouse/FullCloud").State(), s.Find<Animator>("Warehouse/FullCloud2").State() });
        s.Do("wait 10");
        // Products left untaken are gone within ten seconds.
        Assert.Empty(Children(s, "CollectableItems"));
    }

    [Fact]
    public void AnimalsAndDogsAreBoughtWithGoldAndADogCollectsByItself()
    {
        using var s = Farm(7);
        s.Do("click Canvas/PanelGoals/Start");
        // Buying a dog leaves 200 gold and completes mission 2 at 1/1.
        s.Do("click AddAnimals/AddDog");
        Assert.Equal((200, 1, "1/1"), (Number(s, "Canvas/GoldPanel/Gold"), Children(s, "Dogs").Length, Text(s, "TimePanel/Missions/Mission2/Progress")));
        // A refused click reports "not interactable"; the second and third animals can't be bought
        // now.
        Assert.Contains("not interactable", s.Do("click AddAnimals/AddAnimal2"));
        Assert.Contains("not interactable", s.Do("click AddAnimals/AddAnimal3"));
        s.Do("click AddAnimals/AddAnimal1");
        s.Do("click AddAnimals/AddAnimal1");
        // Two chickens at 100 each use up the gold and bring the animals to six.
        Assert.Equal((0, 6), (Number(s, "Canvas/GoldPanel/Gold"), Children(s, "Animals").Length));
        // At 0 gold a third purchase is refused.
        Assert.Contains("not interactable", s.Do("click AddAnimals/AddAnimal1"));
        for (int i = 0; i < 4; i++) s.Do(Tap(-3 + 2 * i, -1));
        // No product is tapped here, so eggs or milk that reach the stock within 25 s were brought
        // in by the dog.
        WaitFor(s, () => Stock(ItemType.Egg) + Stock(ItemType.Milk) > 0, 25);
    }

    [Fact]
    public void AMachineCraftsFromTheWarehouseAndShowsWhatIsMissing()
    {
        using var s = Farm(4);
        s.Do("click Canvas/PanelGoals/Start");
        s.Do(Tap(-2, -1));
        s.Do(Tap(2, -1));
        // Two clicks build Building0; its DoughMachine_1 instance then sits under Building0/Image.
        s.Do("click Building0/UI/Panel");
        s.Do("click Building0/UI/Panel");
        const string machine = "Building0/Image/DoughMachine_1(Clone)";
        // With no eggs in stock the tap starts nothing: the cloud pops up and the first missing
        // slot shows an egg.
        s.Do("tap " + machine);
        Assert.Equal(("popup", "Egg"), (s.Find<Animator>("Building0/Cloud").State(), s.Find<UnityEngine.UI.Image>("Missing/Item1").sprite.name));
        WaitFor(s, () => Children(s, "CollectableItems").Length > 0, 25);
        CollectAll(s);
        // Stock is read after collecting, since the number of eggs laid varies.
        int eggs = Stock(ItemType.Egg);
        s.Do("tap " + machine);
        s.Do("wait 1");
        // A tap with eggs in stock takes one and starts crafting.
        Assert.Equal((eggs - 1, "craft"), (Stock(ItemType.Egg), s.Find<Animator>(machine).State()));
        s.Do("wait 14");
        // Crafting takes more than 15 s and at most 17 s from the tap: still crafting after 1 + 14
        // s, ready after 2 more.
        Assert.Equal("craft", s.Find<Animator>(machine).State());
        s.Do("wait 2");
        Assert.Equal("ready", s.Find<Animator>(machine).State());
        s.Do("tap " + machine);
        // Tapping the ready machine drops exactly one dough on the field.
        Assert.Single(Children(s, "CollectableItems"), t => t.name == "Dough(Clone)");
    }

    [Fact]
    public void UpgradesTakeTwoClicksAndTheirPrice()
    {
        using var s = Farm(9);
        s.Do("click Canvas/PanelGoals/Start");
        // The first click only shows the confirm mark.
        s.Do("click Building2/UI/Panel");
        Assert.True(s.Find<UnityEngine.UI.Image>("Building2/UI/Panel/confirm").enabled);
        s.Do("click Building2/UI/Panel");
        // The second click leaves gold at 800 and Building2 at level 1, and the price shakes: the
        // upgrade is refused.
        Assert.Equal((800, 1, "shakeNoScale"), (Number(s, "Canvas/GoldPanel/Gold"), Number(s, "Building2/UI/LevelBadge/Level"), s.Find<Animator>("Building2/UI/Panel/Price").State()));
        s.Do("click Well/Panel");
        // A first click on another panel charges nothing.
        Assert.Equal(800, Number(s, "Canvas/GoldPanel/Gold"));
        s.Do("click Well/Panel");
        // The second click costs 500 and raises the well to level 3 and its capacity to 10; the
        // capacity is read from waterwellObject through Host.Kit.Get.
        Assert.Equal((300, 3, 10), (Number(s, "Canvas/GoldPanel/Gold"), Number(s, "Well/LevelBadge/Level"), ((WaterwellObject)Host.Kit.Get(s.Find<WaterwellScript>("Well"), "waterwellObject")).maxCapacity));
        s.Do("click Shop/Panel");
        s.Do("click Shop/Panel");
        // The shop upgrade costs 250 and gives the shop three slots.
        Assert.Equal((50, 3), (Number(s, "Canvas/GoldPanel/Gold"), s.Find<ShopScript>("Shop").slots.Length));
        s.Do("click Warehouse/Panel");
        s.Do("click Warehouse/Panel");
        // The warehouse click pair leaves gold at 50 and the warehouse badge at 2.
        Assert.Equal((50, 2), (Number(s, "Canvas/GoldPanel/Gold"), Number(s, "Warehouse/LevelBadge/Level")));
    }

    [Fact]
    public void TheBoatSellsGoodsAndAnimalsForTheirValue()
    {
        using var s = Farm(7);
        s.Do("click Canvas/PanelGoals/Start");
        s.Do(Tap(-2, -1));
        s.Do(Tap(2, -1));
        WaitFor(s, () => Children(s, "CollectableItems").Length > 0, 17);
        CollectAll(s);
        int eggs = Stock(ItemType.Egg);
        // Tapping the warehouse opens its panel; item row 0 lists the eggs and animal row 0 the
        // two chickens.
        s.Do("tap Warehouse");
        Assert.Equal(("show", "x" + eggs, "Egg", "x2", "Chicken"), (s.Find<Animator>("Canvas/PanelWarehouse").State(), Text(s, "Items/Item0/Number"),
            s.Find<UnityEngine.UI.Image>("Items/Item0/Icon").sprite.name, Text(s, "Animals/Animal0/Number"), s.Find<UnityEngine.UI.Image>("Animals/Animal0/Icon").sprite.name));
        // All puts every egg into the first slot; the animal click puts one chicken into the
        // second.
        s.Do("click Items/Item0/All");
        s.Do("click Animals/Animal0");
        // The total is 10 per egg plus 50 for the chicken: with 3 eggs, 80.
        Assert.Equal(("x" + eggs, "x1", (eggs * 10 + 50).ToString()), (Text(s, "PanelWarehouse/Slots/Slot0/Count"), Text(s, "PanelWarehouse/Slots/Slot1/Count"), Text(s, "PanelWarehouse/Sell/Total")));
        s.Do("click PanelWarehouse/Sell/Confirm");
        // Confirming removes the eggs and one chicken at once, but gold stays at 3200 until the
        // boat pays.
        Assert.Equal((0, 1, 3200), (Stock(ItemType.Egg), Children(s, "Animals").Count(a => a.name == "Chicken(Clone)"), Number(s, "Canvas/GoldPanel/Gold")));
        s.Do("wait 19");
        Assert.Equal(3200, Number(s, "Canvas/GoldPanel/Gold"));
        s.Do("wait 1.5");
        // Payment comes between 19 and 20.5 s after confirming; with 3 eggs, gold reaches 3280.
        Assert.Equal(3200 + eggs * 10 + 50, Number(s, "Canvas/GoldPanel/Gold"));
    }
}
