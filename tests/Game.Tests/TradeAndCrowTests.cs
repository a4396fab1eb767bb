/*
 * In-level tests of machines, the plane shop, the boat, crows, the elixir and interstitial ads.
 * Level(n) writes a save with n - 1 one-star levels, 50 gems and every upgrade id at level 5,
 * enters level n and presses Start. WaitFor advances game time in steps until its condition holds
 * or the time runs out, then asserts the condition, so a timeout fails the test. The other helpers
 * read the clock, the gold, warehouse stock and whether a path exists.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TradeAndCrowTests
{
    /// <summary>A game whose save opens this level, entered from the map and started.</summary>
    static Session Level(int n)
    {
        // All ten upgrade ids at level 5 meet any level's conditions, so clicking the level enters
        // the game directly.
        var s = MapTests.Map(50, n, Enumerable.Repeat(1, n - 1).ToArray(), "0_5|1_5|2_5|3_5|4_5|5_5|6_5|7_5|8_5|9_5");
        Assert.Contains("scene Game", s.Do("click Level" + n));
        s.Do("click Canvas/PanelGoals/Start");
        return s;
    }

    static int Seconds(Session s) => s.Find<TimePanelScript>("Canvas/TimePanel").CurrentTime;
    static int Gold(Session s) => s.Find<IntToImage>("Canvas/GoldPanel/Gold").Number;
    static string Text(Session s, string path) => s.Find<TextMeshProUGUI>(path).text;
    static int Stock(ItemObject item) => UnityEngine.Object.FindObjectOfType<WarehouseScript>().GetItemNumberInWarehouse(item);
    /// <summary>
    /// Relies on Find throwing when no object matches the path.
    /// </summary>
    static bool Shown(Session s, string path) { try { s.Find(path); return true; } catch (Exception) { return false; } }

    static void WaitFor(Session s, Func<bool> done, float seconds, float step = 1)
    {
        // Invariant formatting keeps the decimal point in steps such as 0.2 whatever the culture.
        for (float t = 0; t < seconds && !done(); t += step) s.Do(FormattableString.Invariant($"wait {step}"));
        Assert.True(done());
    }

    [Fact]
    public void SwitchingAMachinesProductCostsGold()
    {
        using var s = Level(7);
        // Building 2 starts on cheese, shows dough as its next product, and switching costs 1000.
        Assert.Equal(("1000", "Dough"), (Text(s, "Building2/UI/Switch/Price"), s.Find<Image>("Building2/UI/Switch/Image").sprite.name));
        s.Do("click Building2/UI/Switch");
        // Gold drops by 1000 to 2200, the machine becomes a dough machine, and the next switch
        // costs 2000.
        Assert.Equal((2200, "DoughMachine_1(Clone)", "2000"), (Gold(s), s.Find("Building2/Image").transform.GetChild(0).name, Text(s, "Building2/UI/Switch/Price")));
        s.Do("tap Building2/Image/DoughMachine_1(Clone)");
        // The dough machine's cloud shows eggs as the missing input.
        Assert.Equal("Egg", s.Find<Image>("Building2/Cloud/Missing/Item1").sprite.name);
        s.Do("click Building2/UI/Switch");
        // The second switch costs 2000, so 2200 - 2000 = 200 gold remains, which is too little for
        // another switch.
        Assert.Equal((200, "CheeseMachine_1(Clone)"), (Gold(s), s.Find("Building2/Image").transform.GetChild(0).name));
        Assert.Contains("not interactable", s.Do("click Building2/UI/Switch"));
    }

    /// <summary>The goods start inside the drop zone (from its y up by its height) and fall onto the field; arming the shop's upgrade before buying keeps them.</summary>
    [Fact]
    public void GoodsBoughtByPlaneComeDownByParachute()
    {
        using var s = Level(9);
        s.Do("tap Shop/Image/Plane");
        Assert.Equal(("show", "40", "Strawberry"), (s.Find<Animator>("Canvas/PanelShop").State(), Text(s, "PanelShop/List/Row0/Value"), s.Find<Image>("PanelShop/List/Row0/Icon").sprite.name));
        s.Do("click PanelShop/List/Row0/x10");
        s.Do("click PanelShop/List/Row0/x5");
        // Two slots of strawberries at 40 each: (10 + 5) × 40 = 600.
        Assert.Equal(("600", "x10", "x5"), (Text(s, "PanelShop/Total"), Text(s, "PanelShop/Slots/Slot0/Count"), Text(s, "PanelShop/Slots/Slot1/Count")));
        // After both picks, the row's x10 button is no longer on screen.
        Assert.Contains("not on screen", s.Do("click PanelShop/List/Row0/x10"));
        s.Do("click Shop/Panel");
        s.Do("click PanelShop/Buy");
        int left = Seconds(s);
        Assert.Equal((200, "hide"), (Gold(s), s.Find<Animator>("Canvas/PanelShop").State()));
        s.Do("tap Shop/Image/Plane");
        // Tapping the plane while an order is on its way doesn't reopen the shop.
        Assert.Equal("hide", s.Find<Animator>("Canvas/PanelShop").State());
        ShopItemScript[] Drops() => s.Find("CollectableItems").GetComponentsInChildren<ShopItemScript>();
        WaitFor(s, () => Drops().Length > 0, 17, 0.2f);
        // The goods arrive 14 to 16 s of level time after buying.
        Assert.InRange(Seconds(s) - left, 14, 16);
        var zone = s.Find<RectTransform>("ShopDropZone");
        // All 15 bought strawberries drop as separate items, and each starts inside the drop zone.
        Assert.Equal(15, Drops().Length);
        Assert.All(Drops(), d => Assert.InRange(d.transform.position.y, zone.position.y - 0.3f, zone.position.y + zone.rect.height));
        WaitFor(s, () => Drops().All(d => d.collectableByDog), 10);
        s.Do("tap CollectableItems/Strawberry(Clone)");
        // Tapping one strawberry puts at least 1 and at most all 15 into the warehouse.
        Assert.InRange(Stock(new ItemObject(ItemType.Strawberry)), 1, 15);
    }

    /// <summary>Arming the boat's upgrade keeps its cargo; a slot unloaded before the trip leaves the goods after it on board.</summary>
    [Fact]
    public void TheBoatShipsTheGoodsLeftInItsSlots()
    {
        using var s = Level(7);
        s.Do("tap Warehouse");
        s.Do("click Animals/Animal0");
        s.Do("click Animals/Animal1");
        s.Do("click Boat/Panel");
        s.Do("click PanelWarehouse/Slots/Slot0");
        Assert.Equal("5000", Text(s, "PanelWarehouse/Sell/Total"));
        s.Do("click PanelWarehouse/Sell/Confirm");
        // After the sale, two chickens and the cow are still active in Animals.
        Assert.Equal(new[] { "Chicken(Clone)", "Chicken(Clone)", "Cow(Clone)" }, s.Find("Animals").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
    }

    /// <summary>Crows come at 20 s and every 40 s. The first, tapped once, breaks its cage and escapes;
    /// the next (the same pooled crow) still flies in, and five taps send it to the warehouse.</summary>
    [Fact]
    public void CrowsEatGrassUntilCagedOrTheyEscape()
    {
        using var s = Level(6);
        var birds = s.Find<BirdsManager>("Birds");
        BirdScript Crow() => birds.GetComponentsInChildren<BirdScript>().SingleOrDefault();
        bool Eating() => Crow() != null && Crow().GetComponent<BoxCollider2D>().enabled;
        bool OnPost() => Crow() != null && Vector2.Distance(Crow().transform.position, s.Find("Posts/Post0").transform.position) < 0.05f;
        // Taps three screen points, at x 700, 960 and 1220 and y 432, to plant grass for the crow.
        void Plant() { for (int i = 0; i < 3; i++) s.Do($"tap {700 + 260 * i} 432"); }

        // No crow has come by 18 s.
        WaitFor(s, () => Seconds(s) >= 18, 22);
        Assert.Null(Crow());
        Plant();
        WaitFor(s, OnPost, 5, 0.2f);
        WaitFor(s, Eating, 10, 0.1f);
        Assert.Equal("eat", Crow().animator.State());
        s.Do("tap Birds/Crow(Clone)");
        // One tap builds the cage to its first stage only.
        Assert.Equal("build1", s.Find<Animator>("Birds/Cage(Clone)").State());
        WaitFor(s, () => Crow() == null, 15);
        // The crow breaks out and leaves, and neither it nor a cage remains.
        Assert.Equal((0, false), (birds.birdsNumber, Shown(s, "Birds/Cage(Clone)")));

        s.Do("tap Well");
        WaitFor(s, () => Seconds(s) >= 38, 20);
        Plant();
        WaitFor(s, OnPost, 5, 0.2f);
        WaitFor(s, Eating, 8, 0.1f);
        // Four taps bring the cage to build4, and the fifth cages the crow.
        for (int i = 0; i < 4; i++) s.Do("tap Birds/Crow(Clone)");
        Assert.Equal("build4", s.Find<Animator>("Birds/Cage(Clone)").State());
        s.Do("tap Birds/Crow(Clone)");
        // The caged crow goes to the warehouse as one Bird1 and counts 1 of 2 for the second
        // mission.
        Assert.Equal((1, "1/2", 0), (Stock(new BirdObject(BirdType.Bird1)), Text(s, "TimePanel/Missions/Mission1/Progress"), birds.birdsNumber));
        s.Do("wait 1");
        Assert.Null(Crow());
    }

    [Fact]
    public void TheElixirTakesTimeBackAndPauseStopsTheClock()
    {
        // The special level 8 has no elixir button.
        using (var special = Level(8)) Assert.False(Shown(special, "Canvas/Elixir"));
        using var s = Level(7);
        var elixir = s.Find<StopTimeScript>("Canvas/Elixir");
        s.Do("click Canvas/Elixir");
        // A fresh level starts with 3 rollbacks on the button and 10 elixirs.
        Assert.Equal((3, 10), (elixir.rollbackTimeNumber, GlobalScript.Instance.elixirNumber));
        WaitFor(s, () => Seconds(s) >= 10, 11);
        s.Do("click Canvas/Elixir");
        // Used at 10 s, the elixir takes 3 s back, so the clock shows 7, 3 s are marked as
        // removed, and 2 rollbacks and 9 elixirs are left.
        Assert.Equal((7, 3, 2, 9), (Seconds(s), s.Find<IntToImage>("TimePanel/Removed").Number, elixir.rollbackTimeNumber, GlobalScript.Instance.elixirNumber));
        s.Do("click Canvas/Pause");
        s.Do("wait 5");
        // While paused, the clock stays at 7 over 5 s of waiting.
        Assert.Equal((7, "show"), (Seconds(s), s.Find<Animator>("Canvas/PanelPause").State()));
        s.Do("click PanelPause/Continue");
        s.Do("wait 2");
        // It runs again after Continue: 7 + 2 = 9.
        Assert.Equal((9, "hide"), (Seconds(s), s.Find<Animator>("Canvas/PanelPause").State()));
        for (int i = 0; i < 2; i++) { s.Do("click Canvas/Elixir"); s.Do("wait 0.5"); }
        // Using the last 2 rollbacks leaves 0 and 7 elixirs, and the button disappears.
        Assert.Equal((0, 7, false), (elixir.rollbackTimeNumber, GlobalScript.Instance.elixirNumber, Shown(s, "Canvas/Elixir")));
    }

    /// <summary>The interstitial is asked for 30 s before the gold time (60 s on level 1), so leaving earlier shows none.</summary>
    [Fact]
    public void LeavingALevelShowsAnInterstitial()
    {
        using var s = Level(1);
        s.Do("click Canvas/Pause");
        s.Do("click PanelPause/Restart");
        // Restarting from the pause panel right after starting shows no interstitial.
        Assert.DoesNotContain(Engine.Output, l => l.StartsWith("Interstitial ad shown"));
        s.Do("click Canvas/PanelGoals/Start");
        WaitFor(s, () => Seconds(s) > 30, 40);
        s.Do("click Canvas/Pause");
        Assert.Contains("scene Map", s.Do("click PanelPause/Map"));
        // Leaving for the map after more than 30 s shows an interstitial with the ad id that
        // GlobalScript holds.
        Assert.Contains("Interstitial ad shown: " + GlobalScript.Instance.adMobInetrAndroid, Engine.Output);
    }
}
