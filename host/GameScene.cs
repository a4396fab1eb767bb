// A farm level: the camera with the Mapper, the pool and particle effects, the field where grass is
// planted by tapping, the animals, dogs, crows and their prefabs, the six machine slots with their
// visuals per level, the well, warehouse, boat and shop, the managers (missions, special rules,
// tutorial, clicks, ads), then the UI (GameUi) and last the GameManager, whose Awake reads the level
// file and sets everything up. Roots are made in the order their Awakes must run.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Host.Kit;

namespace Host
{
    /// <summary>
    /// Creates the level scene from the top down and then links it together. The camera's Mapper
    /// comes first, then everything it will point at: pool, field markers, managers, buildings,
    /// vehicles, tutorial, UI and GameManager. One large Set at the end hands all of these and
    /// every prefab array to the Mapper. The well, warehouse, boat, shop and six machine slots
    /// share Upgradable's layout, and each one wires its panel button to its own LevelUp. The
    /// nested Prefabs class builds goods, animals, the crow, its cage, the dog and six by five
    /// machine visuals in one go, and its dictionaries become Mapper's typed arrays.
    /// </summary>
    public static class GameScene
    {
        /// <summary>World layout: the field (grass, animals) in the middle, machines above it, the well
        /// and shop on the left, the warehouse and boat on the right.</summary>
        static readonly Vector3 FieldCenter = new Vector3(0, -1, 1);
        /// <summary>
        /// A 9 by 5 collider around FieldCenter covers world x from -4.5 to 4.5 and y from -3.5 to
        /// 1.5.
        /// </summary>
        static readonly Vector2 FieldSize = new Vector2(9, 5);

        public static void Build()
        {
            // The camera stands 10 units back at z -10 and faces the world at z 0.
            var cam = Obj("Main Camera", null, new Vector3(0, 0, -10));
            cam.tag = "MainCamera";
            Add<Camera>(cam);
            // Mapper gets only its coin and elixir art now. Its other fields arrive in the last
            // Set of Build, once those objects exist.
            var mapper = Add<Mapper>(cam, new { coin = Art("coin"), elixir = Art("elixir") });

            var pool = Obj("Pool");
            Add<ObjectPool>(pool);
            // Effects runs before the field, managers and buildings, so the particle paths are
            // registered before any of them is made.
            Effects();

            // The field: its collider is what a tap plants grass on; the corners bound animals, dogs and drops.
            var field = Obj("Field", null, FieldCenter);
            var grassCollider = Obj("GrassCollider", field.transform);
            // The collider is a child at local zero, so it is centred on the field at world (0,
            // -1).
            Add<BoxCollider2D>(grassCollider, new { size = FieldSize });
            // The markers at local (-4, 2, -1) and (4, -2, -1) land at world (-4, 1, 0) and (4,
            // -3, 0). That bounds x from -4 to 4 and y from -3 to 1, half a unit inside the grass
            // collider.
            var topLeft = Obj("TopLeft", field.transform, new Vector3(-4, 2, -1)).transform;
            var bottomRight = Obj("BottomRight", field.transform, new Vector3(4, -2, -1)).transform;
            // PlantHere lands at world (-2, -1, 0). The tutorial gets it below as the place to
            // plant.
            var grassPlantPos = Obj("PlantHere", field.transform, new Vector3(-2, 0, -1)).transform;
            // The area and the three managers after it are all given the same two corner
            // Transforms.
            var animalArea = Add<AnimalAreaScript>(Obj("AnimalArea"), new { topLeft, bottomRight });

            var animals = Add<AnimalsManager>(Obj("Animals"), new { topLeft, bottomRight });
            var dogs = Add<DogsManager>(Obj("Dogs"), new { mapper, topLeft, bottomRight });
            var items = Add<CollectableItemsManager>(Obj("CollectableItems"), new { topLeft, bottomRight });
            // The no-water cloud at (-2, 1.5) sits above the planting spot at (-2, -1). It pops up
            // for 1 s and then loops idle.
            var grassCloud = Obj("NoWaterCloud", null, new Vector3(-2, 1.5f, 0));
            Anim(grassCloud, Clip("popup", 1f, next: "idle"), Clip("idle", loop: true));
            var grass = Add<GrassManagerScript>(Obj("Grass"), new { grassPrefab = GrassPrefab(), cloud = grassCloud.transform, soundNewGrass = SFX.PLANTGRASS, errorSound = SFX.INVALIDACTION });

            // Crows: they come in at the top left, sit on a post, eat grass, and escape to the top right.
            var birdsInit = Obj("BirdsInit", null, new Vector3(-9, 4.5f, 0)).transform;
            // Crows enter at x -9 and leave at x 9, both at y 4.5, outside the field's x range of
            // -4.5 to 4.5.
            var escape = Obj("BirdsEscape", null, new Vector3(9, 4.5f, 0)).transform;
            var birds = Add<BirdsManager>(Obj("Birds"), new { escapePos = escape });
            var posts = Obj("Posts");
            // Three posts at x -3, 0 and 3, at y 2.2, just above the field's top edge at 1.5.
            for (int i = 0; i < 3; i++) Obj("Post" + i, posts.transform, new Vector3(-3 + 3 * i, 2.2f, 0));
            var postScript = Add<PostScript>(posts);

            // Six slots spaced 2 apart at y 3.6: x -5, -3, -1, 1, 3, 5. Slot i lines up with
            // b{i}PrefabsArray in the Mapper fields below.
            var buildings = Enumerable.Range(0, 6).Select(i => Machine(i, new Vector3(-5 + 2 * i, 3.6f, 0))).ToArray();
            var well = Well(new Vector3(-7, 0.5f, 0));
            var warehouse = Warehouse(new Vector3(7, 0.5f, 0));
            var transporter = Boat(new Vector3(7, -3, 0));
            var shop = Shop(new Vector3(-7, -3, 0));
            // Where parachuted goods start: a height inside the zone (4.8-5.2), above the field, at any x over it.
            var shopItemInitPos = Ui("ShopDropZone");
            // The cast on the next line relies on Ui giving the object a RectTransform; otherwise
            // it throws InvalidCastException.
            shopItemInitPos.transform.position = new Vector3(0, 4.8f, 0);
            ((RectTransform)shopItemInitPos.transform).sizeDelta = new Vector2(8, 0.4f);

            var managers = Obj("Managers");
            var missions = Add<MissionManager>(Obj("Missions", managers.transform), new { mapper });
            var special = Add<SpecialLevelManager>(Obj("SpecialLevel", managers.transform));
            var tutorial = Tuto(managers.transform, mapper);
            Add<ClickManager>(Obj("Clicks", managers.transform), new { itemCollector = Add<itemCollector>(Obj("ItemCollector", managers.transform)) });
            var ads = Add<AdsManager>(Obj("Ads", managers.transform));
            var adsHandler = Add<IngameAdsHandler>(Obj("IngameAds", managers.transform), new { adsManager = ads, missions });

            // GameUi.Build runs after the world objects because it takes mapper, the boat and the
            // shop. It returns the panels and anchors that the later Set calls read.
            var ui = GameUi.Build(mapper, transporter, shop);

            // GameManager comes after the UI because it takes ui.sceneLoader.
            var gameManager = Add<GameManager>(Obj("GameManager"), new
            {
                sceneLoader = ui.sceneLoader, envMusic = MFX.WAVESANDBIRDS, clickNormal = SFX.NORMALCLICK, clickClose = SFX.CLOSECLICK, adsHandler
            });
            // The UI gets the GameManager back here, since it could not exist while the UI was
            // being built.
            ui.WireGameManager(gameManager);

            // Taps on the world: the well fills, the warehouse opens the sell panel, the plane the shop.
            TapTarget(well.gameObject, well, "Fill", new Vector2(1.6f, 1.6f));
            // The tap box sizes set each target's hit area: 1.6 square for the well and 1.8 square
            // for the warehouse.
            TapTarget(warehouse.gameObject, ui.panelWarehouse, "ShowUI", new Vector2(1.8f, 1.8f));
            // The tap goes on the plane child, not on the shop object. Its box is 1.4 wide and 1
            // high.
            TapTarget(shop.plane.gameObject, ui.panelShop, "ShowUI", new Vector2(1.4f, 1));

            // The tutorial's anchors come from the field, the UI and slot 0. Slot 0's panel and
            // transform fill the dough machine entries that level 4's steps use.
            Set(tutorial, new
            {
                grassPlentPos = grassPlantPos, addChickenPos = ui.addChicken, wareHousePos = warehouse.transform,
                wareHouseSellButtonPos = ui.sellButton, DoughUpgradePos = buildings[0].panel, doughMachinePos = buildings[0].transform
            });

            // The Prefabs constructor builds every prefab here, after the scene objects.
            var prefabs = new Prefabs();
            // itemPrefab and animalPrefab are the egg and chicken entries. Most sprite arrays hold
            // 5 arts, grass holds 3. FindObjectOfType returns an existing SoundManager, such as
            // the one the start screen makes, or null if none is loaded.
            Set(mapper, new
            {
                gameManager, missionManager = missions, pool = pool.transform, animalsManager = animals, dogsManager = dogs,
                collectableItemsManager = items, grassManagerScript = grass, goldPanelScript = ui.goldPanel, animalArea,
                itemPrefab = prefabs.items[ItemType.Egg], animalPrefab = prefabs.animals[AnimalType.Chicken],
                waterwellScript = well, warehouseScript = warehouse, shop = ui.shopPanelRect, transporterScript = transporter, shopScript = shop,
                panelWarehouseScript = ui.panelWarehouse, panelShopScript = ui.panelShop, panelResultsScript = ui.panelResults,
                timePanelScript = ui.timePanel, panelGoalsScript = ui.panelGoals, panelUpgradeConfirmationScript = ui.panelUpgrade,
                vehicule = ui.vehicule, shopItemInitPos = (RectTransform)shopItemInitPos.transform, postScript, birdsInitPos = birdsInit,
                birdsManager = birds, soundManager = UnityEngine.Object.FindObjectOfType<SoundManager>(), specialLevelManager = special, stopTimeScript = ui.stopTime,
                panelAddAnimalsScript = ui.addAnimals, buildingPrefabs = buildings.Select(b => b.gameObject).ToArray(),
                b0PrefabsArray = prefabs.machines[0], b1PrefabsArray = prefabs.machines[1], b2PrefabsArray = prefabs.machines[2],
                b3PrefabsArray = prefabs.machines[3], b4PrefabsArray = prefabs.machines[4], b5PrefabsArray = prefabs.machines[5],
                waterwellSpritesArray = Arts("well", 5), transporterSpritesArray = Arts("boat", 5), shopSpritesArray = Arts("shop", 5),
                grassSpritesArray = Arts("grass", 3), cageSpritesArray = Arts("cage", 5), warehouseSpritesArray = Arts("warehouse", 5),
                cage = prefabs.cage,
                itemsPrefabsArray = prefabs.items.Select(p => new Mapper.TypePrefab { type = p.Key, prefab = p.Value }).ToArray(),
                animalsPrefabsArray = prefabs.animals.Select(p => new Mapper.AnimalPrefab { type = p.Key, prefab = p.Value }).ToArray(),
                birdsPrefabsArray = new[] { new Mapper.BirdPrefab { type = BirdType.Bird1, prefab = prefabs.crow } },
                dogsPrefabsArray = new[] { new Mapper.DogPrefab { type = DogType.Dog1, prefab = prefabs.dog } },
            });
        }

        /// <summary>The three particle effects GenPart loads from Resources.</summary>
        static void Effects()
        {
            // Each effect becomes a prefab registered under "Particles/" plus its name, for
            // example "Particles/WaterJet".
            foreach (string name in new[] { "WaterJet", "SmokeBulk", "SmokeBulkItems" })
            {
                var fx = Obj(name);
                Add<ParticleSystem>(fx);
                Resources.Register("Particles/" + name, Prefab(fx));
            }
            // GenPart is added after the loop, so all three paths are registered before it exists.
            Add<GenPart>(Obj("Effects"));
        }

        static SpriteRenderer Sprite(string name, Transform parent, string art, Vector3 position = default(Vector3))
        {
            var sr = Add<SpriteRenderer>(Obj(name, parent, position));
            // A null art leaves the renderer with no sprite instead of looking one up.
            sr.sprite = art == null ? null : Art(art);
            return sr;
        }

        /// <summary>A grass patch of four edible parts, tagged so a tap on it plants nothing more.</summary>
        static GameObject GrassPrefab()
        {
            var g = Obj("GrassPatch");
            g.tag = "Grass";
            // One 1 by 1 collider on the root covers all four parts.
            Add<BoxCollider2D>(g, new { size = new Vector2(1, 1) });
            for (int i = 0; i < 4; i++)
            {
                // Parts sit at plus or minus 0.25 on each axis: i = 0 at (-0.25, 0.25), 1 at
                // (0.25, 0.25), 2 at (-0.25, -0.25), 3 at (0.25, -0.25).
                var sr = Sprite("Part" + i, g.transform, "grass3", new Vector3(i % 2 == 0 ? -0.25f : 0.25f, i < 2 ? 0.25f : -0.25f, 0));
                Add<SortElement>(sr.gameObject, new { sprites = new[] { sr } });
                Add<GrassPartScript>(sr.gameObject, new { maxLife = 20f, grassSprite = sr });
            }
            // GrassScript goes on the patch root after its four parts exist.
            Add<GrassScript>(g);
            return Prefab(g);
        }

        /// <summary>The prefabs of Mapper's arrays: goods, animals, the crow and its cage, the dog, and each machine's visual per level.</summary>
        class Prefabs
        {
            public Dictionary<ItemType, GameObject> items = new Dictionary<ItemType, GameObject>();
            public Dictionary<AnimalType, GameObject> animals = new Dictionary<AnimalType, GameObject>();
            public GameObject crow, cage, dog;
            /// <summary>
            /// Six rows, one per slot. Each row holds the visuals for levels 1 to 5.
            /// </summary>
            public GameObject[][] machines = new GameObject[6][];

            public Prefabs()
            {
                // Every ItemType value gets a prefab.
                foreach (ItemType t in Enum.GetValues(typeof(ItemType))) items[t] = Item(t);
                animals[AnimalType.Chicken] = Animal(AnimalType.Chicken, SFX.CHICKEN);
                animals[AnimalType.Pig] = Animal(AnimalType.Pig, SFX.PIG);
                animals[AnimalType.Cow] = Animal(AnimalType.Cow, SFX.COW);
                crow = Crow();
                cage = Cage();
                dog = Dog();
                for (int b = 0; b < 6; b++)
                    machines[b] = Enumerable.Range(1, 5).Select(level => MachineVisual((BuildingType)b, level)).ToArray();
            }

            /// <summary>A good on the ground; the shop's goods (tomato and after) come down by parachute.</summary>
            static GameObject Item(ItemType type)
            {
                var it = Obj(type.ToString());
                // Goods are tagged Collectable like the crow and get a 0.8 square collider.
                it.tag = "Collectable";
                Add<BoxCollider2D>(it, new { size = new Vector2(0.8f, 0.8f) });
                Anim(it, Clip("popup", 0.3f, next: "idle"), Clip("idle", loop: true), Clip("shake", 0.5f, loop: true));
                var image = Sprite("Image", it.transform, type.ToString());
                var shadow = Sprite("Shadow", it.transform, "shadow");
                var wimg = Sprite("warehouseImg", it.transform, type.ToString());
                wimg.enabled = false;
                var shiny = Add<ParticleSystem>(Obj("Shiny", it.transform));
                Add<SortElement>(it, new { sprites = new[] { image, shadow } });
                var fields = new { itemType = type, shiny, Shadow = shadow.gameObject, wareHouseImg = wimg, soundLoseItem = SFX.MISSTARGET };
                // Enum order decides the kind: every ItemType from Tomat onward gets
                // ShopItemScript and a parachute, and every earlier one gets ItemScript. Both
                // receive the same field values.
                if (type >= ItemType.Tomat)
                {
                    var parachute = Sprite("Parachute", it.transform, "parachute", new Vector3(0, 0.6f, 0));
                    var s = Add<ShopItemScript>(it, fields);
                    // The parachute Animator is built on the parachute child and assigned after
                    // the Add.
                    s.parachute = Anim(parachute.gameObject, Clip("idle", loop: true), Clip("fallDown", 0.5f));
                }
                else Add<ItemScript>(it, fields);
                return Prefab(it);
            }

            /// <summary>The head sits ahead of the body, so walking toward it follows the body's heading. Walkers turn
            /// fast enough (720 degrees a second) that even running (speed x3 hungry, x5 for a dog) their turning circle
            /// stays inside the half unit at which a target counts as reached.</summary>
            static void Walker(GameObject a, string art, out Transform head, out Transform body, out Transform shadow, out Animator anim, out SpriteRenderer image)
            {
                body = Obj("Body", a.transform).transform;
                head = Obj("Head", body, new Vector3(0, 0.4f, 0)).transform;
                var shadowSr = Sprite("Shadow", a.transform, "shadow");
                shadow = shadowSr.transform;
                image = Sprite("Sprite", a.transform, art);
                // Each clip waits on the int parameter state: 0 eat, 1 walk, 2 die. Only die plays
                // once, and it marks Dead at its end, 1 s.
                anim = Anim(image.gameObject, Clip("eat", 1, loop: true, condition: "state=0"), Clip("walk", 1, loop: true, condition: "state=1"),
                    Clip("die", 1, condition: "state=2").On(1, "Dead"));
                // A disabled copy of the art named warehouseImg, as goods and crows also have.
                Sprite("warehouseImg", a.transform, art).enabled = false;
                // Only the image and shadow are sorted; the head and body are plain Transforms.
                Add<SortElement>(a, new { sprites = new[] { image, shadowSr } });
            }

            static GameObject Animal(AnimalType type, SFX sound)
            {
                var a = Obj(type.ToString());
                Walker(a, type.ToString(), out var head, out var body, out var shadow, out var anim, out var image);
                // The life bar sits at 0.6, above the head at 0.4.
                var lifeBar = Obj("LifeBar", a.transform, new Vector3(0, 0.6f, 0));
                Sprite("Life", lifeBar.transform, "life");
                // The turning radius is speed divided by turn rate, and 720 degrees a second is 4π
                // radians. A hungry animal at 0.8 × 3 = 2.4 turns within 2.4 / 4π ≈ 0.19, and a
                // dog at 0.8 × 5 = 4 within ≈ 0.32, both under 0.5. Movement speed, turn rate and
                // target rate match the dog's.
                var script = Add<AnimalScript2>(a, new
                {
                    animalType = type, SoundOnClick = sound, goesToSmallGrass = true, updateSpeed = 0.5f,
                    myHead = head, myBody = body, myShadow = shadow, movementSpeed = 0.8f, rotateSpeed = 720f, updateTargetRate = 3f, Anim = anim
                });
                // Animation events such as Dead come from the animator on this sprite object and
                // go to components there. AnimalImageScript is placed there and holds a link back
                // to the animal's script.
                Add<AnimalImageScript>(image.gameObject, new { animalScript = script });
                return Prefab(a);
            }

            static GameObject Dog()
            {
                var d = Obj("Dog");
                Walker(d, "dog", out var head, out var body, out var shadow, out var anim, out var image);
                Add<DogScript>(d, new
                {
                    dogType = DogType.Dog1, foundCollectable = SFX.DOG,
                    myHead = head, myBody = body, myShadow = shadow, movementSpeed = 0.8f, rotateSpeed = 720f, updateTargetRate = 3f, Anim = anim
                });
                return Prefab(d);
            }

            static GameObject Crow()
            {
                var c = Obj("Crow");
                c.tag = "Collectable";
                Add<BoxCollider2D>(c, new { size = new Vector2(1, 1) });
                var image = Sprite("Image", c.transform, "crow");
                var animator = Anim(image.gameObject, Clip("fly", loop: true, condition: "Move"), Clip("eat", loop: true, condition: "Eat"),
                    Clip("idle", loop: true, condition: "Idle"), Clip("BirdEscape", loop: true), Clip("free", 0.5f, condition: "BrakeCage", next: "fly"));
                var shadow = Sprite("Shadow", c.transform, "shadow");
                var wimg = Sprite("warehouseImg", c.transform, "crow");
                wimg.enabled = false;
                var shiny = Add<ParticleSystem>(Obj("Shiny", c.transform));
                // Only the crow's image is sorted; its shadow is left out, unlike goods and
                // walkers.
                Add<SortElement>(c, new { sprites = new[] { image } });
                Add<BirdScript>(c, new
                {
                    animator, cagePos = Obj("CagePos", c.transform, new Vector3(0, 0.2f, 0)).transform, wareHouseImg = wimg,
                    Shadow = shadow.gameObject, shiny, soundBird = SFX.CROW, soundComming = SFX.CROWCOMMING
                });
                return Prefab(c);
            }

            static GameObject Cage()
            {
                var c = Obj("Cage");
                var sr = Add<SpriteRenderer>(c);
                sr.sprite = Art("cage");
                // Five build stages, build1 to build5, then shake and distruction, all 0.5 s.
                var clips = Enumerable.Range(1, 5).Select(i => Clip("build" + i, 0.5f)).ToList();
                clips.Add(Clip("shake", 0.5f, loop: true));
                clips.Add(Clip("distruction", 0.5f));
                // The SortElement is created in the argument itself and handed to Cage as sorting.
                Add<Cage>(c, new { sorting = Add<SortElement>(c, new { sprites = new[] { sr } }), anim = Anim(c, clips.ToArray()) });
                return Prefab(c);
            }

            /// <summary>A machine as it looks at one level; a tap on it crafts or pops the products.</summary>
            static GameObject MachineVisual(BuildingType type, int level)
            {
                // The object and its art share one name: the type's name, an underscore and the
                // level.
                var v = Obj(type + "_" + level);
                Add<SpriteRenderer>(v).sprite = Art(type + "_" + level);
                Anim(v, Clip("idle", loop: true), Clip("craft", loop: true), Clip("ready", loop: true));
                var script = Add<BuildingPrefabScript>(v);
                // Each visual is a 1.6 square tap target that calls BuildingClicked on its own
                // BuildingPrefabScript.
                TapTarget(v, script, "BuildingClicked", new Vector2(1.6f, 1.6f));
                return Prefab(v);
            }
        }

        // ---- the buildings ----

        /// <summary>What every upgradable building has: its "Image" child first, then its upgrade panel
        /// (arrow, check, lock, price; a click on the panel upgrades) and its level badge.</summary>
        static (GameObject go, Transform image, Transform panel, IntToImage level, Button button) Upgradable(string name, Vector3 position)
        {
            var go = Obj(name, null, position);
            var image = Obj("Image", go.transform).transform;
            // The panel is a Button made without a target, 1 unit below the building. Each caller
            // adds LevelUp once its script exists.
            var panel = Button("Panel", go.transform, null, null);
            panel.transform.localPosition = new Vector3(0, -1, 0);
            Image("upgrade", panel.transform, "arrow");
            Image("confirm", panel.transform, "check");
            // Of the panel's three icons, only blocked starts disabled.
            Image("blocked", panel.transform, "lock").enabled = false;
            var price = Number("Price", panel.transform);
            Anim(price.gameObject, Clip("shakeNoScale", 0.3f));
            var badge = Ui("LevelBadge", go.transform);
            // The level returned is the Number inside the badge. Callers reach the badge itself
            // through level.transform.parent, as Machine does.
            return (go, image, panel.transform, Number("Level", badge.transform), panel);
        }

        static GameObject Clock(Transform parent)
        {
            var clock = Ui("Clock", parent);
            var mask = Image("ClockTimeMask", clock.transform, "clock");
            // A Filled mask at fillAmount 0 starts with none of the clock face drawn.
            mask.type = UnityEngine.UI.Image.Type.Filled;
            mask.fillAmount = 0;
            Add<ParticleSystem>(Obj("Hit_04", clock.transform));
            return clock;
        }

        static CraftProgressBar ProgressBar(Transform parent, out Transform background)
        {
            background = Ui("ProgressBg", parent).transform;
            var bar = Ui("Progress", parent);
            var ps = Obj("PS", bar.transform);
            ps.SetActive(false);
            // xProjection is the identity curve: 0.3 in gives 0.3 out.
            return Add<CraftProgressBar>(bar, new { PS = ps.transform, xProjection = AnimationCurve.Linear(0, 0, 1, 1) });
        }

        /// <summary>A machine slot: visuals go under "Image"; the inputs fly in from "SpawnIncome";
        /// products pop at the Out points; the cloud shows missing inputs; the switch swaps the product.</summary>
        static BuildingScript Machine(int position, Vector3 at)
        {
            var (go, image, panel, level, button) = Upgradable("Building" + position, at);
            Obj("SpawnIncome", go.transform, new Vector3(0, 1.5f, 0));
            var uiParent = Ui("UI", go.transform);
            // The panel and the level badge move into UI, so they are grouped with the clock and
            // switch under uiParent. Passing false keeps their local positions.
            panel.SetParent(uiParent.transform, false);
            level.transform.parent.SetParent(uiParent.transform, false);
            var clock = Clock(uiParent.transform);
            var bar = ProgressBar(go.transform, out var progressBg);
            var switchButton = Button("Switch", uiParent.transform, null, null);
            Label("Price", switchButton.transform);
            Image("Image", switchButton.transform);
            var cloud = Ui("Cloud", go.transform);
            Anim(cloud, Clip("popup", 1f, next: "idle"), Clip("idle", loop: true));
            var missing = Ui("Missing", cloud.transform);
            // Four missing-item slots, Item1 to Item4, each with an inner image.
            for (int i = 1; i <= 4; i++) Image("image", Image("Item" + i, missing.transform).transform);
            var missingItemScript = Add<MissingItemsScript>(missing, new { soundCloudPopup = SFX.POPUP });
            // Five Out points 0.4 apart at y -1.3: x -0.8, -0.4, 0, 0.4, 0.8.
            var outs = Enumerable.Range(0, 5).Select(i => Obj("Out" + i, go.transform, new Vector3(-0.8f + 0.4f * i, -1.3f, 0)).transform).ToArray();
            var target = Obj("IncomeTarget", go.transform).transform;
            var empty = Sprite("BuildingNull", go.transform, "lot").gameObject;
            var script = Add<BuildingScript>(go, new
            {
                panel, levelText = level, progressBg, spawnOutcome = outs, progressBarCraft = bar, spawnIncomeTarget = target,
                clockParentGO = clock, switchTransform = switchButton.transform, missingItemScript, uiParent, BuildingNull = empty,
                soundClockRinging = SFX.CLOCKRINGING, levelUpSound = SFX.BOOST, errorSound = SFX.INVALIDACTION, disabedPanelColor = Color.gray
            });
            // The false argument is stored with the listener and passed to LevelUp on every click;
            // the well, warehouse, boat and shop do the same.
            button.onClick.AddPersistentListener(script, "LevelUp", false);
            switchButton.onClick.AddPersistentListener(script, "SwitchBuilding");
            return script;
        }

        static WaterwellScript Well(Vector3 at)
        {
            var (go, image, panel, level, button) = Upgradable("Well", at);
            Add<SpriteRenderer>(image.gameObject).sprite = Art("well");
            // Layer 1 holds idle or load and layer 2 holds six fill levels, level0 to level5, so
            // the two can play together.
            var water = Anim(Obj("Water", go.transform), Clip("idle", layer: 1, loop: true), Clip("load", layer: 1, loop: true));
            for (int i = 0; i <= 5; i++) water.clips.Add(Clip("level" + i, layer: 2, loop: true));
            var bar = Image("Water", Ui("Bar", go.transform).transform);
            bar.type = UnityEngine.UI.Image.Type.Filled;
            var fillPrice = Ui("FillPrice", go.transform);
            Anim(fillPrice, Clip("show", loop: true), Clip("hide", loop: true), Clip("shake", 0.3f, next: "show"));
            var script = Add<WaterwellScript>(go, new
            {
                panel, levelText = level, barAmount = bar, progressBarCraft = ProgressBar(go.transform, out _),
                progressAnim = Anim(bar.gameObject), fillPrice = fillPrice.GetComponent<Animator>(), fillPriceText = Number("Price", fillPrice.transform),
                bubbles = Add<ParticleSystem>(Obj("Bubbles", go.transform)), WaterSprite = water, endProdParticleSys = Add<ParticleSystem>(Obj("Done", go.transform)),
                soundOnClick = SFX.WATERMACHINECLICK, soundOnFill = SFX.WTERMACHINEFILLING, levelUpSound = SFX.BOOST, errorSound = SFX.INVALIDACTION,
                disabedPanelColor = Color.gray
            });
            button.onClick.AddPersistentListener(script, "LevelUp", false);
            return script;
        }

        /// <summary>The warehouse: a box per unit of room in the grid, the fill bar, and the two "full" clouds (one per side of the field).</summary>
        static WarehouseScript Warehouse(Vector3 at)
        {
            var (go, image, panel, level, button) = Upgradable("Warehouse", at);
            Add<SpriteRenderer>(image.gameObject).sprite = Art("warehouse");
            // Six looping clips, level0 to level5, matching the six warehouseLevel arts handed
            // over below.
            var warehouseAnim = Anim(image.gameObject, Enumerable.Range(0, 6).Select(i => Clip("level" + i, loop: true)).ToArray());
            var bar = Image("Bar", go.transform);
            bar.type = UnityEngine.UI.Image.Type.Filled;
            var grid = Add<GridLayoutGroup>(Ui("Grid", go.transform));
            // Box is built at the root and becomes the gridElement prefab.
            var box = Ui("Box");
            Add<WarehouseGridElementScript>(box, new { imageBG = Image("BG", box.transform), image = Image("Icon", box.transform) });
            var clouds = new List<(Transform cloud, Image level, Image item)>();
            // FullCloud feeds cloud, warehouseLvlCloud and ItemInCloud; FullCloud2 feeds the
            // fields ending in 2.
            foreach (string name in new[] { "FullCloud", "FullCloud2" })
            {
                var cloud = Obj(name, go.transform);
                Anim(cloud, Clip("popup", 1f, next: "idle"), Clip("idle", loop: true));
                clouds.Add((cloud.transform, Image("Level", cloud.transform), Image("Item", cloud.transform)));
            }
            var script = Add<WarehouseScript>(go, new
            {
                panel, levelText = level, gridItems = grid, barAmount = bar, progressBarAnim = Anim(bar.gameObject), gridElement = Prefab(box), grid,
                warehouseAnim, cloud = clouds[0].cloud, cloud2 = clouds[1].cloud, warehouseLvlCloud = clouds[0].level, ItemInCloud = clouds[0].item,
                warehouseLvlCloud2 = clouds[1].level, ItemInCloud2 = clouds[1].item, wareHouseLevelsImage = Arts("warehouseLevel", 6),
                levelUpSound = SFX.BOOST, errorSound = SFX.INVALIDACTION, disabedPanelColor = Color.gray
            });
            button.onClick.AddPersistentListener(script, "LevelUp", false);
            return script;
        }

        /// <summary>The animator of the boat and the plane: the trip on layer 2, the engine on layer 1, the level on layer 3.</summary>
        static Animator Vehicle(GameObject go)
        {
            // The layers let engine, trip and level play at once. There are two engine clips, six
            // level clips and a 2 s go and come clip for each trip 1 to 5, eighteen clips in all.
            var a = Anim(go, Clip("turn", layer: 1, loop: true), Clip("stop", layer: 1, loop: true));
            for (int i = 0; i <= 5; i++) a.clips.Add(Clip("level" + i, layer: 3, loop: true));
            for (int i = 1; i <= 5; i++) { a.clips.Add(Clip("go " + i, 2, layer: 2)); a.clips.Add(Clip("come " + i, 2, layer: 2)); }
            return a;
        }

        static TransporterScript Boat(Vector3 at)
        {
            var (go, image, panel, level, button) = Upgradable("Boat", at);
            // The ship sprite goes under Image, just as the plane does for the shop.
            var ship = Sprite("Ship", image, "boat").gameObject;
            Vehicle(ship);
            // boatTransport sits on the ship sprite, next to its animator.
            var boat = Add<boatTransport>(ship);
            var script = Add<TransporterScript>(go, new
            {
                panel, levelText = level, progressBarCraft = ProgressBar(go.transform, out var progressBg), progressBg, boat,
                clockParentGO = Clock(go.transform), soundClockRinging = SFX.CLOCKRINGING, clickNormal = SFX.NORMALCLICK, clickClose = SFX.CLOSECLICK,
                removeFromSlotSound = SFX.CLEAR, levelUpSound = SFX.BOOST, errorSound = SFX.INVALIDACTION, disabedPanelColor = Color.gray
            });
            button.onClick.AddPersistentListener(script, "LevelUp", false);
            return script;
        }

        /// <summary>The shop: its plane (under "Image", so a shop of level 0 has no plane to tap) opens the shop panel.</summary>
        static ShopScript Shop(Vector3 at)
        {
            var (go, image, panel, level, button) = Upgradable("Shop", at);
            var plane = Sprite("Plane", image, "plane").gameObject;
            Vehicle(plane);
            var script = Add<ShopScript>(go, new
            {
                panel, levelText = level, progressBarCraft = ProgressBar(go.transform, out var progressBg), progressBg, plane = Add<planeShop>(plane),
                clockParentGO = Clock(go.transform), soundGo = SFX.PLANEGO, soundCome = SFX.PLANECOME, soundClockRinging = SFX.CLOCKRINGING,
                clearSlot = SFX.CLEAR, levelUpSound = SFX.BOOST, errorSound = SFX.INVALIDACTION, disabedPanelColor = Color.gray
            });
            button.onClick.AddPersistentListener(script, "LevelUp", false);
            return script;
        }

        // ---- the tutorial ----

        /// <summary>The hints of levels 1 to 4 (grass and chickens; selling by boat; crows; the dough
        /// machine), the pointing hands and the description bubble.</summary>
        static Tutorial Tuto(Transform parent, Mapper mapper)
        {
            var hand = Add<Hand>(Sprite("Hand", parent, "hand").gameObject);
            var handui = Add<Hand>(Sprite("HandUI", parent, "hand").gameObject);
            hand.transform.localScale = handui.transform.localScale = Vector3.zero;
            var cloudGo = Obj("TutoCloud", parent);
            Sprite("Bubble", cloudGo.transform, "bubble");
            var clips = new List<Animator.Clip>();
            // Four corners, each with a 0.3 s show and hide clip, such as showTR and hideTR: eight
            // clips in all.
            foreach (string corner in new[] { "TR", "TL", "BR", "BL" }) { clips.Add(Clip("show" + corner, 0.3f)); clips.Add(Clip("hide" + corner, 0.3f)); }
            var cloudDesc = Add<CloudTuto>(cloudGo, new { anim = Anim(cloudGo, clips.ToArray()), hintText = Add<TextMeshPro>(Obj("Text", cloudGo.transform)) });

            // The steps keep the order given, so a level's actions list is the sequence in its
            // call.
            TutAction.TutoLevel Level(int index, params (ActionType name, bool inUI)[] steps) => new TutAction.TutoLevel
            {
                index = index, actions = steps.Select(s => new TutAction.Action { name = s.name, inUI = s.inUI }).ToList()
            };
            TutoDesc.Desc Desc(Description name, string text) => new TutoDesc.Desc { name = name, text = text };
            // Only levels 1 to 4 get actions here. The descriptions are a separate list keyed by
            // Description.
            return Add<Tutorial>(Obj("Tutorial", parent), new
            {
                hand, handui, cloudDesc, mapper,
                actionsLvls = new List<TutAction.TutoLevel>
                {
                    Level(1, (ActionType.PLENTGRASS, false), (ActionType.COLLECTITEM, false)),
                    Level(2, (ActionType.OPENWAREHOUSE, false), (ActionType.ADDEGGTOSLOT, true), (ActionType.SELL, true), (ActionType.BUYANIMAL, true)),
                    Level(3, (ActionType.CATCHCROW, false)),
                    Level(4, (ActionType.UPGRADEDOUGH, true), (ActionType.STRATCRAFTDOUGH, false), (ActionType.COLLECTDOUGH, false)),
                },
                descriptions = new List<TutoDesc.Desc>
                {
                    Desc(Description.CHICKEN, "Chickens lay eggs while they are fed. Keep grass near them!"),
                    Desc(Description.WAREHOUSE, "Everything you collect goes to the warehouse."),
                    Desc(Description.BOAT, "The boat brings back gold for what it sold."),
                    Desc(Description.CROW, "Crows eat your grass. Tap them again and again to cage them!"),
                    Desc(Description.DOUGHMACHINE, "The dough machine turns an egg into dough. Tap it to start."),
                    Desc(Description.PLANE, "The plane brings goods from the market."),
                    Desc(Description.PIG, "Pigs give meat."),
                    Desc(Description.COW, "Cows give milk."),
                },
            });
        }
    }
}
