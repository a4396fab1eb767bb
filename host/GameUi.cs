// The farm level's UI: the gold and time panels (with the goal rows), the elixir button, the buttons
// that buy animals and dogs, the boat's gold-in-transit bubble, the pause, goals and editor buttons,
// the goals, results, warehouse (sell by boat), shop (buy by plane), pause and upgrade panels, the fade,
// the loading screen and the level editor's form. GameScene builds the world and the GameManager
// around it; the few buttons that call the GameManager are wired once it exists.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Host.Kit;

namespace Host
{
    public class GameUi
    {
        public SceneLoader sceneLoader;
        public GoldPanelScript goldPanel;
        public TimePanelScript timePanel;
        public StopTimeScript stopTime;
        public AddAnimalsPanel addAnimals;
        public Transform addChicken, sellButton;
        public RectTransform vehicule, shopPanelRect;
        public PanelGoalsScript panelGoals;
        public PanelResultsScript panelResults;
        public PanelWarehouseScript panelWarehouse;
        public PanelShopScript panelShop;
        public PanelUpgradeConfirmationScript panelUpgrade;
        Button pause;
        Animator pauseAnim;
        Fade fade;
        Button map, restart;

        /// <summary>A panel's show/hide animator, in the state the panel starts in (only the goals panel starts shown).</summary>
        static Animator PanelAnim(GameObject go, bool shown = false)
        {
            var a = Anim(go, Clip("show", 0.5f), Clip("hide", 0.5f));
            a.Play(shown ? "show" : "hide");
            return a;
        }

        public static GameUi Build(Mapper mapper, TransporterScript transporter, ShopScript shop)
        {
            var ui = new GameUi();
            // Every panel, button and the fade below is parented to this one canvas, so it has to
            // exist before any other part is built.
            var canvas = Ui("Canvas").transform;
            // The Canvas component goes on the root object returned by Ui, which makes every child
            // built from here on part of one UI canvas.
            Add<Canvas>(canvas.gameObject);
            // The HUD goes first because it fills the pause button field that WireGameManager
            // later needs, and it hands the gold bubble to the transporter.
            ui.Hud(canvas, mapper, transporter);
            ui.Goals(canvas, mapper);
            ui.Results(canvas, mapper);
            ui.Warehouse(canvas, mapper, transporter);
            ui.Shop(canvas, mapper, shop);
            ui.Pause(canvas, mapper);
            // The upgrade confirmation has no builder method of its own; it starts at scale zero,
            // so it is invisible until its script changes that.
            var upgrade = Ui("PanelUpgrade", canvas);
            upgrade.transform.localScale = Vector3.zero;
            // Each panel gets its own "Hidden" object on the canvas as hiddenPos, so several
            // objects with that name exist side by side.
            ui.panelUpgrade = Add<PanelUpgradeConfirmationScript>(upgrade, new { mapper, hiddenPos = Ui("Hidden", canvas).transform });
            Button("Confirm", upgrade.transform, ui.panelUpgrade, "Confirm");
            Button("Cancel", upgrade.transform, ui.panelUpgrade, "Cancel");
            // The fade image is kept only so the pause button can call FadeIN on it once
            // WireGameManager runs.
            ui.fade = Add<Fade>(Image("Fade", canvas).gameObject);
            var loading = Ui("Loading", canvas);
            // The loading screen's Bar image becomes the SceneLoader's progressBar; the screen is
            // switched off straight after, so it stays hidden until something turns it on.
            ui.sceneLoader = Add<SceneLoader>(loading, new { progressBar = Image("Bar", loading.transform) });
            loading.SetActive(false);
            // The LevelGenerator returned here is not stored on the GameUi; the only thing that
            // reaches it is the canvas-level Editor button, which calls its Load.
            var editor = Editor(canvas);
            Button("Editor", canvas, editor, "Load");
            return ui;
        }

        /// <summary>Buttons whose listeners are on the GameManager, made after the UI.</summary>
        public void WireGameManager(GameManager gameManager)
        {
            // All three listeners go on the single pause click: the fade, the GameManager's Pause,
            // and the pause panel's "show" state played by name through the animator kept in
            // Pause.
            pause.onClick.AddPersistentListener(fade, "FadeIN");
            pause.onClick.AddPersistentListener(gameManager, "Pause");
            pause.onClick.AddPersistentListener(pauseAnim, "Play", "show");
            // These are the pause panel's Map and Restart buttons; the results panel has its own
            // Map and Restart, which call PanelResultsScript instead of the GameManager.
            map.onClick.AddPersistentListener(gameManager, "GoToMap");
            restart.onClick.AddPersistentListener(gameManager, "RestartLevel");
        }

        void Hud(Transform canvas, Mapper mapper, TransporterScript transporter)
        {
            var gold = Ui("GoldPanel", canvas);
            // Vehicule is a child of the gold panel, and its own VehiculeGold number sits under
            // it; GoldPanelScript receives both as well as the panel's Gold number.
            vehicule = (RectTransform)Ui("Vehicule", gold.transform).transform;
            goldPanel = Add<GoldPanelScript>(gold, new { mapper, goldText = Number("Gold", gold.transform), vehicule, vehiculeGold = Number("VehiculeGold", vehicule) });

            var time = Ui("TimePanel", canvas);
            var current = Ui("CurrentTime", time.transform);
            var goal = Image("GoalTime", time.transform);
            var list = Ui("Missions", time.transform);
            // Four mission rows, the same count as the goals panel's rows and as the editor's four
            // mission fields.
            for (int i = 0; i < 4; i++)
            {
                var row = Ui("Mission" + i, list.transform);
                Add<MissionListElementScript>(row, new { mapper, imageMission = Image("Icon", row.transform), goalText = Label("Progress", row.transform), check = Image("Check", row.transform, "check").gameObject });
            }
            // The Removed number is switched off at start and handed to TimePanelScript as
            // removedTimeTxt.
            var removed = Number("Removed", time.transform);
            removed.gameObject.SetActive(false);
            timePanel = Add<TimePanelScript>(time, new
            {
                currentTimeText = current.transform, goalTimeText = goal.transform,
                currentTimeTextM = Number("M", current.transform, true), currentTimeTextS = Number("S", current.transform, true),
                goalTimeTextM = Number("M", goal.transform, true), goalTimeTextS = Number("S", goal.transform, true),
                list = (RectTransform)list.transform, shinning = Add<ParticleSystem>(Ui("Shine", time.transform)), removedTimeTxt = removed,
                timeOut = SFX.TIMEOUT, timePassed = SFX.MISSTARGET
            });

            // The elixir button is built without a listener, because its StopTimeScript has to be
            // on the same object before the click can point at it.
            var elixir = Button("Elixir", canvas, null, null);
            stopTime = Add<StopTimeScript>(elixir.gameObject);
            elixir.onClick.AddPersistentListener(stopTime, "StopTimeBySeconds");

            // The buy buttons: AddAnimal1..3 (chicken, pig, cow) are found by name; the dog's sits beside them.
            var panel = Ui("AddAnimals", canvas);
            addAnimals = Add<AddAnimalsPanel>(panel);
            // Kinds and sounds are parallel arrays read by the same index; for i = 1 the loop
            // builds AddAnimal2 with AnimalType.Pig and SFX.PIG.
            var kinds = new[] { AnimalType.Chicken, AnimalType.Pig, AnimalType.Cow };
            var sounds = new[] { SFX.CHICKEN, SFX.PIG, SFX.COW };
            for (int i = 0; i < 3; i++)
            {
                var b = Button("AddAnimal" + (i + 1), panel.transform, null, null);
                // All buy buttons share the same colours, white when active and gray when not, and
                // each gets its own Price number.
                var s = Add<ButtonAddAnimalScript>(b.gameObject, new { animalType = kinds[i], soundOnClick = sounds[i], price = Number("Price", b.transform), activeColor = Color.white, inActiveColor = Color.gray });
                b.onClick.AddPersistentListener(s, "InitAnimal");
                // Only the first button, AddAnimal1 for chickens, is kept on the GameUi as
                // addChicken.
                if (i == 0) addChicken = b.transform;
            }
            var dog = Button("AddDog", panel.transform, null, null);
            // The dog button takes the mapper, which the animal buttons do not get, and it always
            // buys DogType.Dog1.
            var ds = Add<ButtonAddDogScript>(dog.gameObject, new { mapper, dogType = DogType.Dog1, soundOnClick = SFX.DOG, price = Number("Price", dog.transform), activeColor = Color.white, inActiveColor = Color.gray });
            dog.onClick.AddPersistentListener(ds, "InitDog");

            var bubble = Ui("GoldInProgress", canvas);
            // Both bubble clips loop, and playing Hide at once makes the bubble start in its
            // hidden state.
            var bubbleAnim = Anim(bubble, Clip("Show", loop: true), Clip("Hide", loop: true));
            bubbleAnim.Play("Hide");
            // The GoldInProgress script is put straight into the transporter's goldInProgress
            // field, so the transporter passed to Build must already exist.
            Set(transporter, "goldInProgress", Add<GoldInProgress>(bubble, new { boat = Image("Boat", bubble.transform), golds = Number("Gold", bubble.transform), anim = bubbleAnim }));

            // The pause button gets no listener here; WireGameManager adds all three once the
            // GameManager is made.
            pause = Button("Pause", canvas, null, null);
        }

        /// <summary>The panel shown as the level opens: the goals, the medal times with their gems, and the start button.</summary>
        void Goals(Transform canvas, Mapper mapper)
        {
            var p = Ui("PanelGoals", canvas);
            var list = Ui("Goals", p.transform);
            // Four goal rows, each with a count label, an icon and a shadow image for
            // GoalListElementScript.
            for (int i = 0; i < 4; i++)
            {
                var row = Ui("Goal" + i, list.transform);
                Add<GoalListElementScript>(row, new { mapper, goalText = Label("Count", row.transform), imageMission = Image("Icon", row.transform), shadow = Image("Shadow", row.transform) });
            }
            // Medal builds one medal block under the panel (time label, gems label and gem icon)
            // and returns its script; it is called once each for Gold, Silver and Bronze.
            GemsGoalScript Medal(string name)
            {
                var m = Ui(name, p.transform);
                return Add<GemsGoalScript>(m, new { timeText = Label("Time", m.transform), gemsText = Label("Gems", m.transform), rewardIcon = Image("Icon", m.transform, "gem") });
            }
            panelGoals = Add<PanelGoalsScript>(p, new
            {
                panelAnim = PanelAnim(p, true), missionsGoalsList = list.transform, gemsRewardFinish = Label("Finish", p.transform),
                goldGemsGoalScript = Medal("Gold"), silverGemsGoalScript = Medal("Silver"), bronzeGemsGoalScript = Medal("Bronze"),
                currentLevel = Label("Level", p.transform), rewardIcon = Image("RewardIcon", p.transform, "gem"), hiddenPos = Ui("Hidden", canvas).transform,
                clickNormal = SFX.NORMALCLICK
            });
            Button("Start", p.transform, panelGoals, "StartLevel");
            // ShowGoals sits on the canvas, not inside the panel, and calls the panel script's
            // ShowUi.
            Button("ShowGoals", canvas, panelGoals, "ShowUi");
        }

        /// <summary>The results: time, best time, stars, gems (counted up by the show clip's AddGems event), the rating prompt, and the way on.</summary>
        void Results(Transform canvas, Mapper mapper)
        {
            var p = Ui("PanelResults", canvas);
            var panel = Ui("Panel", p.transform);
            var stars = Ui("Stars", panel.transform);
            // This makes three star images, Star0 to Star2, each with a LayoutElement, and hands
            // them on as a GameObject array in that order.
            var starList = Enumerable.Range(0, 3).Select(i => { var s = Image("Star" + i, stars.transform, "star"); Add<LayoutElement>(s.gameObject); return s.gameObject; }).ToArray();
            // The Failed and SunShine objects start switched off.
            var failed = Ui("Failed", panel.transform);
            failed.SetActive(false);
            var sun = Ui("SunShine", panel.transform);
            sun.SetActive(false);
            var buttons = Ui("Buttons", panel.transform);
            // The NextLevel button starts switched off, and its click is wired further down, once
            // PanelResultsScript exists.
            var next = Button("NextLevel", buttons.transform, null, null);
            next.gameObject.SetActive(false);
            // The show clip lasts one second and fires AddGems at its one-second mark, its last
            // frame; the hide clip lasts half a second.
            var resultsAnim = Anim(p, Clip("show", 1f).On(1f, "AddGems"), Clip("hide", 0.5f));
            resultsAnim.updateMode = AnimatorUpdateMode.UnscaledTime; // shown while the game is paused
            resultsAnim.Play("hide");
            panelResults = Add<PanelResultsScript>(p, new
            {
                mapper, panelAnim = resultsAnim,
                timeText = Label("Time", panel.transform), bestTimeText = Label("BestTime", panel.transform), GemsText = Label("Gems", panel.transform),
                newHighScore = Ui("NewHighScore", panel.transform), failed, stars = starList, firework = Add<ParticleSystem>(Ui("Firework", panel.transform)),
                nextLevelBtn = next.gameObject, sunShine = sun, clickNormal = SFX.NORMALCLICK, clickClose = SFX.CLOSECLICK, winsound = SFX.WIN,
                loseSound = SFX.LOSE, starPopSound = SFX.SHINE
            });
            next.onClick.AddPersistentListener(panelResults, "NextLevel");
            Button("Map", buttons.transform, panelResults, "GoToMap");
            Button("Restart", buttons.transform, panelResults, "Restart");
            var counter = Label("GemsCounter", panel.transform, "0");
            // PanelResultsAddGems goes on the panel root, the same object as the results animator,
            // because Unity sends animation events to components on the Animator's GameObject. The
            // counter starts at "0" and is animated with a step of 1 over 0.5 to 1.5 seconds.
            Add<PanelResultsAddGems>(p, new { gemsHandler = Add<SetTextWithAnim>(counter.gameObject, new { targetText = counter, pas = 1f, minAnimDuration = 0.5f, maxAnimDuration = 1.5f }) });

            // The rating prompt (levels after 5), hidden until RateAndReport opens it.
            Transform Prompt(string name) { var t = Ui(name, panel.transform).transform; t.localScale = Vector3.zero; return t; }
            // Each prompt is built at scale zero, so all three are invisible at start.
            var proposing = Prompt("Proposing");
            var enjoying = Prompt("Enjoying");
            var reporting = Prompt("Reporting");
            // The review label lives inside the reporting prompt, and the panel's normal Buttons
            // group is passed so RateAndReport can reach it.
            var rate = Add<RateAndReport>(p, new { proposing, enjoying, reporting, normalButtons = buttons.transform, review = Label("Review", reporting) });
            // Each prompt's pair of buttons calls the same method, with true for the accepting
            // button and false for the other.
            Button("Yes", proposing, rate, "Proposation", true);
            Button("No", proposing, rate, "Proposation", false);
            Button("Rate", enjoying, rate, "Enjoy", true);
            Button("Later", enjoying, rate, "Enjoy", false);
            Button("Send", reporting, rate, "FeedBack", true);
            Button("Cancel", reporting, rate, "FeedBack", false);
        }

        /// <summary>The sell panel: rows of goods and of animals (a tap loads one, "All" loads every one), the boat's slots (a tap unloads one), and the sell button.</summary>
        void Warehouse(Transform canvas, Mapper mapper, TransporterScript transporter)
        {
            var p = Ui("PanelWarehouse", canvas);
            var lists = Ui("Lists", p.transform);
            var items = Ui("Items", lists.transform);
            var animals = Ui("Animals", lists.transform);
            // The panel has 14 rows for goods and 4 rows for animals, built with the same Row
            // helper.
            for (int i = 0; i < 14; i++) Row("Item" + i, items.transform);
            for (int i = 0; i < 4; i++) Row("Animal" + i, animals.transform);
            // The warehouse slots report to the transporter, with sellSlot set to false.
            var slots = Slots(p.transform, false, transporter);
            var sell = Ui("Sell", p.transform);
            var underway = Ui("Underway", p.transform);
            // The Underway notice starts at scale zero and gets a 0.3 second shake clip; its
            // animator is not kept anywhere.
            underway.transform.localScale = Vector3.zero;
            Anim(underway, Clip("shake", 0.3f));
            panelWarehouse = Add<PanelWarehouseScript>(p, new
            {
                mapper, panelAnim = PanelAnim(p), listItem = (RectTransform)items.transform, listAnimal = (RectTransform)animals.transform,
                slotsButtons = slots, panelSell = sell, listItemsAnimals = Add<CanvasGroup>(lists), transportationUnderway = (RectTransform)underway.transform,
                hiddenPos = Ui("Hidden", canvas).transform, clickNormal = SFX.NORMALCLICK, clickClose = SFX.CLOSECLICK
            });
            // The Confirm button is kept on the GameUi as sellButton, and its click calls
            // ConfirmSell.
            sellButton = Button("Confirm", sell.transform, panelWarehouse, "ConfirmSell").transform;
            Button("Close", p.transform, panelWarehouse, "Cancel");
            // The sell area's Total label is written into the transporter's warehouseGoldText
            // field.
            Set(transporter, "warehouseGoldText", Label("Total", sell.transform));
        }

        static void Row(string name, Transform list)
        {
            // The whole row is a button whose tap calls AddElementToTransporter, while its All
            // child calls AddMaxElementsToTransporter on the same row script.
            var row = Button(name, list, null, null);
            Anim(row.gameObject, Clip("show", 0.3f));
            Label("Number", row.transform);
            Label("Value", Ui("priceHolder", row.transform).transform);
            var s = Add<WarehouseListElementScript>(row.gameObject, new { itemImage = Image("Icon", row.transform), addToSlotSound = SFX.ADD });
            row.onClick.AddPersistentListener(s, "AddElementToTransporter");
            Button("All", row.transform, s, "AddMaxElementsToTransporter");
        }

        /// <summary>Seven slots, the most a boat or plane has; a click on one gives its goods back.</summary>
        static RectTransform Slots(Transform parent, bool sellSlot, UpgradableScript owner)
        {
            var slots = Ui("Slots", parent);
            for (int i = 0; i < 7; i++)
            {
                // Each slot passes its own index to the owner's ReturnSlot, so Slot3 calls
                // ReturnSlot(3).
                var b = Button("Slot" + i, slots.transform, owner, "ReturnSlot", i);
                // Slots start at scale zero and each has a 0.3 second show clip.
                b.transform.localScale = Vector3.zero;
                Anim(b.gameObject, Clip("show", 0.3f));
                var bar = Image("Bar", b.transform);
                // A Filled image draws only the part set by its fill amount, which lets the bar
                // show a partly filled slot.
                bar.type = UnityEngine.UI.Image.Type.Filled;
                Add<SlotScript>(b.gameObject, new { barAmount = bar, itemImage = Image("Icon", b.transform), nbSell = Label("Count", b.transform), totalSell = Label("Total", b.transform), coin = Image("Coin", b.transform, "coin").gameObject, sellSlot });
            }
            return (RectTransform)slots.transform;
        }

        /// <summary>The shop panel: rows of the level's goods (a tap or x1/x5/x10 loads the plane), the plane's slots, and the buy button.</summary>
        void Shop(Transform canvas, Mapper mapper, ShopScript shop)
        {
            var p = Ui("PanelShop", canvas);
            // The panel's root is also kept on the GameUi as shopPanelRect.
            shopPanelRect = (RectTransform)p.transform;
            var list = Ui("List", p.transform);
            for (int i = 0; i < 4; i++)
            {
                var row = Button("Row" + i, list.transform, null, null);
                Label("Value", row.transform);
                // The x1, x5 and x10 buttons are built in that order, each with a 0.3 second show
                // clip, and they are handed to the row script as GameObjects.
                var buttons = new[] { 1, 5, 10 }.Select(n => { var b = Button("x" + n, row.transform, null, null); Anim(b.gameObject, Clip("show", 0.3f)); return b; }).ToArray();
                var s = Add<ShopListElementScript>(row.gameObject, new
                {
                    image = Image("Icon", row.transform), shadow = Image("Shadow", row.transform), NoGold = Color.gray, enoughGold = Color.white,
                    mainBtn = row, buttons = buttons.Select(b => b.gameObject).ToArray(), addToSlotSound = SFX.ADD
                });
                // A tap on the row itself always adds one.
                row.onClick.AddPersistentListener(s, "AddToTransporter", 1);
                // Button n is paired with the same {1, 5, 10} list, so for n = 2 the x10 button
                // calls AddToTransporter(10).
                for (int n = 0; n < 3; n++) buttons[n].onClick.AddPersistentListener(s, "AddToTransporter", new[] { 1, 5, 10 }[n]);
                // Every shop row starts switched off.
                row.gameObject.SetActive(false);
            }
            // The shop builds its slots with sellSlot set to true and the ShopScript as owner, so
            // its slots call the shop's ReturnSlot.
            var slots = Slots(p.transform, true, shop);
            panelShop = Add<PanelShopScript>(p, new { mapper, panelAnim = PanelAnim(p), list = (RectTransform)list.transform, slotsButtons = slots, hiddenPos = Ui("Hidden", canvas).transform, clickNormal = SFX.NORMALCLICK, clickClose = SFX.CLOSECLICK });
            // The shop panel's Total label is written into the shop's warehouseGoldText field.
            Set(shop, "warehouseGoldText", Label("Total", p.transform));
            Button("Buy", p.transform, panelShop, "ConfirmBuy");
            // The shop's Close passes true to Cancel, while the warehouse's Close passes no
            // argument.
            Button("Close", p.transform, panelShop, "Cancel", true);
        }

        void Pause(Transform canvas, Mapper mapper)
        {
            var p = Ui("PanelPause", canvas);
            // The pause panel's animator is stored in pauseAnim so WireGameManager can play its
            // "show" state on the pause click.
            pauseAnim = PanelAnim(p);
            var script = Add<PanelPauseScript>(p, new
            {
                mapper, panelAnim = pauseAnim, soundButton = Button("Sound", p.transform, null, null), musicButton = Button("Music", p.transform, null, null),
                hiddenPos = Ui("Hidden", canvas).transform, currentLevel = Label("Level", p.transform), clickNormal = SFX.NORMALCLICK, clickClose = SFX.CLOSECLICK
            });
            // The sound and music buttons are made inside the anonymous object and then reached
            // through the script's own fields to wire their toggles.
            script.soundButton.onClick.AddPersistentListener(script, "ToggleMuteSound");
            script.musicButton.onClick.AddPersistentListener(script, "ToggleMuteMusic");
            Button("Continue", p.transform, script, "Cancel");
            // Map and Restart are created with no listener; WireGameManager points them at the
            // GameManager.
            map = Button("Map", p.transform, null, null);
            restart = Button("Restart", p.transform, null, null);
        }

        /// <summary>The level editor's form (hidden until the Editor button loads the current level into it): times, gems, gold,
        /// starting animals, four missions (quantity and a dropdown of type ids), crow times, and level / max level of the ten buildings
        /// (0-5 machines, 6 warehouse, 7 well, 8 boat, 9 shop).</summary>
        static LevelGenerator Editor(Transform canvas)
        {
            var e = Ui("LevelEditor", canvas);
            // The editor form starts at scale zero, so it is invisible until its LevelGenerator
            // changes that.
            e.transform.localScale = Vector3.zero;
            InputField Field(string name, Transform parent) => Add<InputField>(Ui(name, parent));
            // Every mission dropdown offers these strings as options, in this order.
            var ids = new[] { "-1", "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "12", "100", "102", "103", "300", "200" };
            // Mission builds the dropdown misCapN with a Text child mis_id_N as its caption; the
            // caption starts at "-1", the first option, and is returned through id.
            Dropdown Mission(int n, out Text id)
            {
                var d = Add<Dropdown>(Ui("misCap" + n, e.transform));
                d.options = ids.Select(x => new Dropdown.OptionData(x)).ToList();
                id = Add<Text>(Ui("mis_id_" + n, d.transform));
                id.text = "-1";
                d.captionText = id;
                return d;
            }
            // Fields makes one group object holding count InputFields named "0", "1" and so on;
            // batLevel, for example, gets ten fields named 0 to 9, matching the building indices.
            InputField[] Fields(string name, int count) { var g = Ui(name, e.transform).transform; return Enumerable.Range(0, count).Select(i => Field(i.ToString(), g)).ToArray(); }
            // The four mission dropdowns are built in order, and each caption Text comes back
            // through its out variable for the LevelGenerator.
            var misCap1 = Mission(1, out var id1); var misCap2 = Mission(2, out var id2); var misCap3 = Mission(3, out var id3); var misCap4 = Mission(4, out var id4);
            var editor = Add<LevelGenerator>(e, new
            {
                goldTime = Field("goldTime", e.transform), silverTime = Field("silverTime", e.transform), bronzeTime = Field("bronzeTime", e.transform),
                goldGems = Field("goldGems", e.transform), silverGems = Field("silverGems", e.transform), bronzeGems = Field("bronzeGems", e.transform),
                finishGems = Field("finishGems", e.transform), initGold = Field("initGold", e.transform),
                chicken = Field("chicken", e.transform), pig = Field("pig", e.transform), cow = Field("cow", e.transform), dog = Field("dog", e.transform),
                mis_1 = Field("mis_1", e.transform), mis_2 = Field("mis_2", e.transform), mis_3 = Field("mis_3", e.transform), mis_4 = Field("mis_4", e.transform),
                mis_id_1 = id1, mis_id_2 = id2, mis_id_3 = id3, mis_id_4 = id4, misCap1, misCap2, misCap3, misCap4,
                corbeau = Fields("corbeau", 5), batLevel = Fields("batLevel", 10), batMaxLevel = Fields("batMaxLevel", 10)
            });
            // Save, Load and Close sit inside the form and call the LevelGenerator methods of the
            // same names.
            Button("Save", e.transform, editor, "Save");
            Button("Load", e.transform, editor, "Load");
            Button("Close", e.transform, editor, "Close");
            return editor;
        }
    }
}
