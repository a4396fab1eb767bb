// The level map: the LevelManager (first under the canvas: the levels' Awake reads it), the scrolling
// map with one mapLevel for every level file in its MapSections (path dots, stars, number, the friends
// marker that the Facebook parts fill), the previews of normal and special levels, the upgrades panel
// with one card per building condition and its description, the gems panel with the rewarded video,
// the other games list, the loading screen, the sound settings drawer, home and reset, and the scenery
// (birds, waves, clouds).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using static Host.Kit;

namespace Host
{
    public static class MapScene
    {
        const int PerSection = 4, SectionWidth = 960, LevelSpacing = 240;

        public static void Build()
        {
            var cam = Obj("Main Camera");
            Add<Camera>(cam).tag = "MainCamera";
            Add<PixelPerfectCamera>(cam);
            var canvas = Ui("Canvas").transform;
            Add<Canvas>(canvas.gameObject);
            var managerObj = Ui("LevelManager", canvas);

            // The map: sections side by side in the content, which the LevelManager scrolls.
            var view = Ui("Map", canvas);
            view.GetComponent<RectTransform>().sizeDelta = new Vector2(1280, 720);
            var content = Ui("Content", view.transform).GetComponent<RectTransform>();
            content.pivot = new Vector2(0, 0.5f);
            content.localPosition = new Vector3(-640, 0, 0);
            var scrollRect = Add<ScrollRect>(view, new { content, vertical = false });
            int count = Directory.GetFiles(Path.Combine(Resources.Root, "Config"), "Level*.txt").Length;
            int sections = (count + PerSection - 1) / PerSection;
            content.sizeDelta = new Vector2(sections * SectionWidth, 720);
            for (int s = 1; s <= sections; s++)
            {
                var section = Ui("Section" + s, content);
                section.GetComponent<RectTransform>().sizeDelta = new Vector2(SectionWidth, 720);
                section.transform.localPosition = new Vector3((s - 0.5f) * SectionWidth, 0, 0);
                Add<LayoutElement>(section, new { minWidth = SectionWidth });
                Add<MapSection>(section, new { index = s });
                Add<adjustLevelPath>(Image("LevelPath", section.transform, "levelPath").gameObject, new { initialSectionWidth = SectionWidth });
                for (int i = (s - 1) * PerSection + 1; i <= System.Math.Min(count, s * PerSection); i++)
                    Level(i, section.transform);
            }

            var starsText = Label("Stars", canvas);
            var gemsText = Label("Gems", canvas);
            Add<GemsNumberScript>(gemsText.gameObject);

            // A normal level's replay preview.
            var preview = Ui("LevelPreview", canvas);
            var blocker = Image("Blocker", preview.transform);
            blocker.enabled = false;
            var panel = Ui("Panel", preview.transform);
            var levelPreview = Add<LevelPreview>(preview, new
            {
                raycastBlocker = blocker, panelAnim = Hidden(Anim(panel, Clip("show"), Clip("hide"))), Panel = panel,
                gloalTitle = Label("GoalTitle", panel.transform), goalTime = Label("GoalTime", panel.transform),
                PlayerTime = Label("PlayerTime", panel.transform), levelIndex = Label("Level", panel.transform),
                gold = new Color(1, 0.84f, 0), silver = new Color(0.75f, 0.75f, 0.75f), bronze = new Color(0.8f, 0.5f, 0.2f),
                openSound = SFX.POPUP, CloseSound = SFX.CLOSECLICK
            });
            Button("Replay", panel.transform, levelPreview, "RetryLevel");
            Button("Close", panel.transform, levelPreview, "Hide");

            // A special level's description and cost.
            var special = Ui("SpecialPreview", canvas);
            special.SetActive(false);
            var specialPanel = Ui("Panel", special.transform);
            Add<DOTweenAnimation>(specialPanel, new { id = "0", animationType = DOTweenAnimation.AnimationType.Scale, endValueV3 = Vector3.one, duration = 0.3f, autoPlay = false, autoKill = false });
            var specialPreview = Add<SpecialLevelPreview>(special, new { Panel = specialPanel, description = Label("Description", specialPanel.transform), costText = Label("Cost", specialPanel.transform) });
            var go = Button("Go", specialPanel.transform, specialPreview, "tryLevel");
            Set(specialPreview, new { btnGo = go.gameObject, costTextBtn = Label("Cost", go.transform), textReady = Label("Ready", go.transform, "Ready!").gameObject });
            Button("Close", specialPanel.transform, specialPreview, "Hide");

            // The gems panel: the choice between the video and a Facebook share, the reward's animation.
            var gemsPanel = Ui("GemsPanel", canvas);
            var adsManager = Add<AdsManager>(gemsPanel);
            var noAds = Ui("NoAds", gemsPanel.transform);
            var noAdsAnim = Hidden(Anim(noAds, Clip("show"), Clip("hide")));
            Button("Close", noAds.transform, noAdsAnim, "Play", "hide");
            var added = Ui("AddedGems", gemsPanel.transform);
            var moreGems = Add<MoreGems>(gemsPanel, new
            {
                noAdsPanel = noAdsAnim, adsManager, add = Ui("Add", gemsPanel.transform), particleSys = Ui("Highlight", gemsPanel.transform),
                gemsAnim = Anim(gemsText.gameObject, Clip("highlight")), addedGemsAnim = Hidden(Anim(added, Clip("show", 1f, next: "hide").On(1f, "AnimFin"), Clip("hide"))),
                amountText = Label("Amount", added.transform)
            });
            Add<GemsAddAnim>(added, new { more = moreGems });
            Set(adsManager, new { rewardvideoHandler = moreGems });
            Button("GetGems", canvas, moreGems, "ShowPanelChoices");
            var choice = Ui("GemsChoice", gemsPanel.transform);
            Add<Image>(choice).enabled = false;
            var choices = Add<MoreGemsPanelChoice>(choice, new { moreGems, or = Label("Or", choice.transform, "or"), panelAnim = Hidden(Anim(choice, Clip("show"), Clip("hide"))) });
            Set(choices, new { video = Button("Video", choice.transform, choices, "Video"), share = Button("Share", choice.transform, choices, "Share") });
            Button("Close", choice.transform, choices, "Hide");
            Set(moreGems, new { panelChoices = choices });

            var upgradePanel = Upgrades(canvas, moreGems);

            // Other games from the server's list.
            var gamesPanel = Ui("MoreGamesPanel", canvas);
            gamesPanel.transform.localScale = Vector3.zero;
            var moreGames = Button("MoreGames", canvas, null, null);
            moreGames.interactable = false;
            var gamesList = Add<MoreGamesList>(moreGames.gameObject, new { gameGO = GameCard(), listContainer = Ui("List", gamesPanel.transform), moreGamesPanel = gamesPanel });
            moreGames.onClick.AddPersistentListener(gamesList, "ShowMoreGames");
            Button("Close", gamesPanel.transform, gamesList, "HideMoreGames");

            // The loading screen that SceneLoader turns on, with its walking chicken.
            var loading = Ui("Loading", canvas);
            loading.SetActive(false);
            var bar = Image("ProgressBar", loading.transform);
            bar.type = UnityEngine.UI.Image.Type.Filled;
            var sceneLoader = Add<SceneLoader>(loading, new { progressBar = bar });
            var chicken = Ui("Chicken", loading.transform);
            Anim(chicken, Clip("side", 1f, loop: true));
            var left = Ui("Left", loading.transform);
            left.transform.localPosition = new Vector3(-300, 0, 0);
            var right = Ui("Right", loading.transform);
            right.transform.localPosition = new Vector3(300, 0, 0);
            Add<ChickenLoading>(chicken, new { fLeft = left, fRight = right, grass = Image("Grass", loading.transform).gameObject, speed = 200f, distance = 60f });

            // The sound settings drawer, home and reset.
            var settings = Ui("SoundSettings", canvas);
            var manager = Add<LevelManager>(managerObj, new
            {
                upgradePanel, scrollRect, contentPanel = content, starsNumberText = starsText, gemsNumberText = gemsText,
                levelPreview, specialLevelPreview = specialPreview, clouds = Add<ParticleSystem>(Obj("Clouds")),
                muteSound = Image("MuteSound", settings.transform, "mute").gameObject, muteMusic = Image("MuteMusic", settings.transform, "mute").gameObject,
                soundAnim = Hidden(Anim(settings, Clip("show"), Clip("hide"))), clicknormal = SFX.NORMALCLICK, clicknormal2 = SFX.NORMALCLICK,
                WAVESANDBIRDS = MFX.WAVESANDBIRDS, envMusic = MFX.MAPENV, envMusicGame = MFX.INGAMEENV, sceneLoader
            });
            Button("Sound", settings.transform, manager, "ToggleMuteSound");
            Button("Music", settings.transform, manager, "ToggleMuteMusic");
            Button("Settings", canvas, manager, "ToggleSoundSettings");
            Button("Home", canvas, manager, "Home");
            Button("Reset", canvas, manager, "resetLevelsJson");
            Set(levelPreview, new { levelManager = manager });
            Set(specialPreview, new { levelManager = manager });
            Set(upgradePanel, new { levelManager = manager });

            Scenery();
            FacebookUi.Map(canvas);
        }

        /// <summary>One level: its button (OpenLevel), number, stars, the dots of the path leading to it, and the friends marker.</summary>
        static void Level(int index, Transform section)
        {
            var button = Button("Level" + index, section, null, null);
            int slot = (index - 1) % PerSection;
            button.transform.localPosition = new Vector3((slot - (PerSection - 1) / 2f) * LevelSpacing, slot % 2 == 0 ? -80 : 80, 0);
            var number = Number("Number", button.transform);
            number.gameObject.SetActive(false);
            var stars = Ui("Stars", button.transform);
            var starList = Enumerable.Range(0, 3).Select(i =>
            {
                var star = Image("Star" + i, stars.transform, "star").gameObject;
                Add<LayoutElement>(star, new { minWidth = 0f });
                return star;
            }).ToArray();
            var path = Ui("Path", button.transform);
            var dots = Enumerable.Range(0, index == 1 ? 0 : 4).Select(i =>
            {
                var dot = Image("Dot" + i, path.transform, "pathDot").gameObject;
                dot.transform.localPosition = new Vector3(-LevelSpacing + (i + 1) * LevelSpacing / 5f, 0, 0);
                dot.transform.localScale = Vector3.zero;
                return dot;
            }).ToArray();
            // mapLevel.DrawPath pops the dots; the path's own clip (no script plays it) ends by showing the level.
            Anim(path, Clip("draw", 2f).On(2f, "pathAnimationFinished"));
            Add<PathScript>(path, new { nextLevelButton = button.transform });
            var friends = Ui("Friends", button.transform);
            friends.SetActive(false);
            var level = Add<mapLevel>(button.gameObject, new
            {
                index, levelIndex = number, friendsPreview = friends, sprite = button.GetComponent<Image>(), stars = starList, paths = dots,
                pathPointPop = SFX.POPUP, starPop = SFX.SHINE, lockedColor = Color.gray, unlockedColor = Color.white
            });
            button.onClick.AddPersistentListener(level, "OpenLevel");
        }

        /// <summary>The upgrades panel: a card for every building (condition ids 0-9, in Machines' order), the
        /// confirmation, the description of an upgraded building and the continue button.</summary>
        static ConditionsManager Upgrades(Transform canvas, MoreGems moreGems)
        {
            var panel = Ui("Upgrades", canvas);
            var blocker = Image("Blocker", panel.transform);
            blocker.enabled = false;
            var body = Ui("Body", panel.transform);
            body.SetActive(false);
            var confirm = Ui("Confirm", panel.transform);
            var continueButton = Button("Continue", panel.transform, null, null);
            continueButton.gameObject.SetActive(false);
            var desc = Ui("Description", panel.transform);
            var cm = Add<ConditionsManager>(panel, new
            {
                panelAnim = Hidden(Anim(panel, Clip("show"), Clip("hide"))), UpgradeConfirmPanel = Hidden(Anim(confirm, Clip("show"), Clip("hide"))),
                raycastBlocker = blocker, btnContinueText = Label("Text", continueButton.transform), btnContinue = continueButton,
                disabledBtnColor = Color.gray, body, discImage = Image("Image", desc.transform),
                openSound = SFX.POPUP, closeSound = SFX.CLOSECLICK, shadow = Image("Shadow", confirm.transform), image = Image("Image", confirm.transform),
                spending = Label("Spending", confirm.transform), level = Label("Level", confirm.transform), moreGems
            });
            continueButton.onClick.AddPersistentListener(cm, "GoToLevel");
            Button("Close", panel.transform, cm, "Close");
            Button("Yes", confirm.transform, cm, "upgradeConfirmed");
            Button("No", confirm.transform, cm.UpgradeConfirmPanel, "Play", "hide");

            var area = new Dictionary<string, GameObject>();
            foreach (string a in new[] { "Machine", "Warehouse", "Waterwell", "Boat" }) area[a] = Ui(a, desc.transform);
            Transform m = area["Machine"].transform, w = area["Warehouse"].transform, ww = area["Waterwell"].transform, b = area["Boat"].transform;
            var description = Add<UpgradingDescription>(desc, new
            {
                animPanel = Hidden(Anim(desc, Clip("show"), Clip("hide"))), animBody = Anim(body, Clip("show"), Clip("hide")),
                headerTxt = Label("Header", desc.transform), levelTxt = Label("Level", desc.transform), gemsUnlockTxt = Label("Gems", desc.transform),
                abilityTxt = Label("Ability", desc.transform), buildingContour = Image("Contour", desc.transform), buildingImage = Image("Building", desc.transform),
                machineArea = area["Machine"], inputsImages = Enumerable.Range(0, 4).Select(i => Image("Input" + i, m)).ToArray(),
                inputsImagesContour = Enumerable.Range(0, 4).Select(i => Image("InputContour" + i, m)).ToArray(),
                InputsTxt = Enumerable.Range(0, 4).Select(i => Label("InputCount" + i, m)).ToArray(),
                outputImage = Image("Output", m), outputContourImage = Image("OutputContour", m), outPutNumberTxt = Label("OutputCount", m),
                tiemCraftTxt = Label("Time", m), goldCostTxt = Label("Gold", m),
                warehouseArea = area["Warehouse"], boxNumberTxt = Label("Boxes", w), boxCapacityTxt = Label("Capacity", w), whgoldCostTxt = Label("Gold", w),
                waterwellArea = area["Waterwell"], grassNumberTxt = Label("Grass", ww), fillTimeTxt = Label("FillTime", ww), filldCostTxt = Label("FillCost", ww), wwGoldCost = Label("Gold", ww),
                boatArea = area["Boat"], boatBoxNumberTxt = Label("Boxes", b), boatBoxCapacityTxt = Label("Capacity", b), boatTimeTxt = Label("Time", b), boatGoldCost = Label("Gold", b),
                itemsSprite = Arts("item", 12)
            });
            Button("Close", desc.transform, description, "Close");
            Set(cm, new { discHolder = description });

            foreach (Machines machine in System.Enum.GetValues(typeof(Machines)))
            {
                var card = Ui("Card" + (int)machine, body.transform);
                var lights = Ui("Levels", card.transform);
                var row = Add<ConditionLevelScript>(lights, new { colorOff = Color.gray, colorOn = Color.green });
                Set(row, new
                {
                    diods = Enumerable.Range(0, 5).Select(i => Image("Light" + i, lights.transform)).ToArray(),
                    glows = Enumerable.Range(0, 5).Select(i => Anim(Ui("Glow" + i, lights.transform), Clip("show"), Clip("hide"))).ToArray(),
                    levelIndicatorText = Enumerable.Range(0, 5).Select(i => Label("Level" + i, lights.transform, (i + 1).ToString()).gameObject).ToArray(),
                    hits = Enumerable.Range(0, 5).Select(i => { var h = Ui("Hit" + i, lights.transform); h.SetActive(false); return Add<ParticleSystem>(h); }).ToArray()
                });
                var price = Ui("Price", card.transform);
                var arrow = Image("Arrow", card.transform, "arrow").gameObject;
                var conditionScript = Add<ConditionScript>(card, new
                {
                    conditionsmanager = cm, priceText = Label("Gems", price.transform), priceHolder = price, image = Image("Image", card.transform),
                    ArrowAnimation = Add<DOTweenAnimation>(arrow, new { animationType = DOTweenAnimation.AnimationType.LocalMove, endValueV3 = new Vector3(0, 20, 0), loops = -1, loopType = LoopType.Yoyo, autoKill = false }),
                    conditionId = (int)machine, maxLevel = 5, prices = new[] { 10, 15, 25, 40, 60, 0 }, images = Arts(machine + "-", 6), myName = machine,
                    myDisc = machine + " upgraded", conditionLevelScript = row, upgradeSound = SFX.SHINE
                });
                Set(conditionScript, new { upgradeButton = Button("Upgrade", card.transform, conditionScript, "Upgrade", false) });
            }
            return cm;
        }

        /// <summary>A card of the other games list (a prefab): title, icon, cover, rating stars, "new", install.</summary>
        static GameObject GameCard()
        {
            var card = Ui("Game");
            var g = Add<GameInMore>(card, new
            {
                title = Label("Title", card.transform), icon = Image("Icon", card.transform), cover = Image("Cover", card.transform), logo = Image("Logo", card.transform),
                starActif = Color.yellow, startInActif = Color.gray, stars = Enumerable.Range(0, 5).Select(i => Image("Star" + i, card.transform)).ToArray(),
                isNewGame = Label("New", card.transform, "new").gameObject
            });
            Button("Install", card.transform, g, "Install");
            return Prefab(card);
        }

        /// <summary>Birds, waves and clouds over the map; the EnvirmentEffectManager turns the birds and waves on
        /// once the frame rate allows it.</summary>
        static void Scenery()
        {
            var scenery = Obj("Scenery");
            var target = Obj("BirdTarget", scenery.transform, new Vector3(3, 2, 0));
            var birds = new List<GameObject>();
            var waves = new List<Animator>();
            for (int i = 0; i < 2; i++)
            {
                var bird = Obj("Bird" + i, scenery.transform, new Vector3(-4 + 8 * i, 0, 0));
                Add<SpriteRenderer>(bird);
                Anim(bird, Clip("fly", 0.5f));
                Add<BirdMap>(bird, new
                {
                    movementSpeed = 2f, wingsMoveSpeed = 1f, timBetweenFly = 3f, rocketHead = bird, aroundR = Obj("AroundR", bird.transform, new Vector3(1, 0, 0)),
                    aroundL = Obj("AroundL", bird.transform, new Vector3(-1, 0, 0)), destination = target, shadow = Obj("Shadow" + i, scenery.transform),
                    shadowDecal = new Vector2(0.3f, -0.3f)
                });
                birds.Add(bird);
                var wave = Obj("Wave" + i, scenery.transform, new Vector3(-2 + 4 * i, -3, 0));
                waves.Add(Anim(wave, Clip("waveLevelMap", 2f)));
                Add<waveMap>(wave);
                var cloud = Obj("Cloud" + i, scenery.transform, new Vector3(-3 + 6 * i, 3, 0));
                Anim(cloud, Clip("cloudShake", 2f), Clip("cloudshakeInv", 2f));
                Add<CloudMap>(cloud);
            }
            Add<EnvirmentEffectManager>(scenery, new { anims = waves, gos = birds, minAverageFps = 25f });
        }
    }
}
