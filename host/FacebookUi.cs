// The Facebook parts of the start screen and the map. Start screen: the persistent controller fbctr, the
// Facebook button with the player's picture and its panel (login button with loading and error, offline
// view). Map: each level's friends marker and its opening list, the profile panel with its tabs (world
// leaderboard, friends to ask for gifts, friends to send gifts to), the received gifts and requests panels
// with their badges.
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using static Host.Kit;

namespace Host
{
    /// <summary>
    /// Adds the Facebook parts in two passes. Connect builds on objects the start screen already
    /// made. Map runs after the levels exist: it finds LevelManager and Map under the canvas by
    /// name and adds a friends marker to every mapLevel. The map's behaviours call each other
    /// through listeners. Tab buttons switch the strip and tell Top3World and RequestFriendList
    /// which one loads and which loses focus. The empty gifts button also reloads the ask list, and
    /// the profile's login button logs in the gifts panel. Several components are added first and
    /// finished later with Set, once the buttons that target them exist.
    /// </summary>
    public static class FacebookUi
    {
        public static void Connect(Transform canvas, GameObject fbbtn)
        {
            // fbctr goes on its own object, apart from the canvas.
            Add<fbctr>(Obj("fbctr"));

            var picture = Picture("Picture", fbbtn.transform);
            // The player's picture starts at scale zero on the button. It stays active, so its
            // FbPicture still runs.
            picture.transform.localScale = Vector3.zero;
            var panel = Ui("FacebookPanel", canvas);
            var noInternet = Label("NoInternet", panel.transform, "No internet connection").gameObject;
            var login = Ui("Login", panel.transform);
            // The Close button below calls SetTrigger("Disable") straight on this same animator,
            // without going through FBinHome.
            var home = Add<FBinHome>(fbbtn, new { userPicture = picture, panelAnim = Hidden(Anim(panel, Clip("show", condition: "Enable"), Clip("hide", condition: "Disable"))), NoInternet = Shown(noInternet), fbLogin = Shown(login) });
            // The Image gives fbbtn a graphic for the Button to receive raycasts on; without one,
            // taps would not reach OpenPanel. The map background and the level markers get one for
            // the same reason.
            Add<Image>(fbbtn);
            Add<Button>(fbbtn).onClick.AddPersistentListener(home, "OpenPanel");

            // The button is made without a target. Both its listeners are added once FBLoginHandle
            // exists.
            var button = Button("LoginButton", login.transform, null, null);
            var loading = Label("Loading", login.transform, "Connecting...").transform;
            // The loading and error labels start at scale zero inside the login view.
            loading.localScale = Vector3.zero;
            var error = Label("Error", login.transform, "Facebook login failed").transform;
            error.localScale = Vector3.zero;
            var handle = Add<FBLoginHandle>(login, new { btn = button.transform, loading, errLogin = error, btnAnim = Anim(button.gameObject, Clip("enabled", condition: "Enable")) });
            // Listeners run in the order they were added: FBLoginHandle.startLogin first, then
            // FBinHome.Login.
            button.onClick.AddPersistentListener(handle, "startLogin");
            button.onClick.AddPersistentListener(home, "Login");
            Button("Close", panel.transform, home.panelAnim, "SetTrigger", "Disable");
        }

        /// <summary>Called by MapScene once the levels are built (the mapLevels are under canvas).</summary>
        public static void Map(Transform canvas)
        {
            // Transform.Find looks at direct children, so LevelManager and Map have to be children
            // of this canvas. If one is missing, Find returns null and the next call throws.
            var manager = canvas.Find("LevelManager").GetComponent<LevelManager>();
            var bg = canvas.Find("Map").gameObject;
            // Taps on the map background call LevelManager.ClickOnBG.
            Add<Image>(bg);
            Add<Button>(bg).onClick.AddPersistentListener(manager, "ClickOnBG");
            // One Friend picture, turned into a prefab, is shared by every level's extended list.
            var fbPicPrefab = Prefab(Picture("Friend", null).gameObject);
            // Passing true includes inactive levels, so every level gets its marker whether it is
            // shown or not.
            foreach (var level in canvas.GetComponentsInChildren<mapLevel>(true))
                Friends(level.friendsPreview, fbPicPrefab);

            // The profile panel: its tabs slide in a strip, the world leaderboard, friends to ask, friends to send to.
            var profilePanel = Ui("Profile", canvas);
            var profile = Add<UserProfile>(profilePanel, new { panelAnim = Controller(profilePanel, false, Clip("show"), Clip("hide")), click = SFX.NORMALCLICK, closeSound = SFX.CLOSECLICK });
            Button("ProfileButton", canvas, profile, "OpenProfilePanel");
            Button("Close", profilePanel.transform, profile, "CloseProfilePanel");
            // Views gives the profile its offline, login and body faders and returns the body. The
            // strip and the title go under the body, so they fade with it.
            var body = Views(profile, profilePanel.transform, out var loginButton);
            var strip = Ui("Tabs", body);
            var world = Tab("World", strip, 0);
            var ask = Tab("Ask", strip, 1);
            // Send is built by hand rather than with Tab: it stays active and gets no Fader. Its x
            // of 2140 is the third slot after World at 0 and Ask at 1070.
            var send = Ui("Send", strip.transform);
            send.transform.localPosition = new Vector3(2140, 0, 0);
            // tabNames lists the titles in the same order as the WorldTab, AskTab and SendTab
            // buttons below, whose GoToTab arguments are 1, 2 and 3.
            var tabs = Add<FacebookTabs>(strip, new { tabTitle = Label("Title", body), tabNames = new[] { "World", "Ask for gifts", "Send gifts" }.ToList(), invitables = ask.transform, ranked = world.transform, giftable = send.transform, chnageTab = SFX.NORMALCLICK });

            // Three podium spots. Each one gets a picture, stars, gems and a name below, so index
            // i of every Top3World list is the same spot.
            var places = new[] { "First", "Second", "Third" }.Select(n => Ui(n, world.transform).transform).ToArray();
            var shine = Ui("Shine", world.transform);
            var ranked = Ui("Ranked", world.transform);
            var scroll = Ui("Scroll", ranked.transform);
            var rows = Ui("Content", scroll.transform);
            Add<ContentSizeFitter>(rows);
            var rankedWorld = Add<RankedWorld>(rows, new
            {
                parentGO = ranked, rankedFriendPrefab = RankedRow(), shine, container = rows, vLayout = Add<VerticalLayoutGroup>(rows),
                topL = Ui("Top", ranked.transform), botL = Ui("Bottom", ranked.transform)
            });
            Add<ScrollRect>(scroll, new { content = rows.GetComponent<RectTransform>(), horizontal = false }).onValueChanged.AddPersistentListener(rankedWorld, "Scrolling");
            var loading = Label("Loading", world.transform, "Loading...").gameObject;
            loading.SetActive(false);
            // Each podium picture starts inactive. listEmpty is a View: a label kept off until
            // code activates it.
            var top3 = Add<Top3World>(world, new
            {
                friends = places.Select(p => { var pic = Picture("Picture", p); pic.gameObject.SetActive(false); return pic; }).ToList(),
                nbrStars = places.Select(p => Label("Stars", p)).ToList(), nbrGems = places.Select(p => Label("Gems", p)).ToList(), names = places.Select(p => Label("Name", p)).ToList(),
                fader = world, anim = world, loading, rankedWorld, listEmpty = View("Empty", world.transform, "No players yet", Clip("show"))
            });

            // One check-box row prefab serves both the ask list and the send list.
            var checkRow = CheckRow();
            // The list is added before its select-all toggle and buttons exist, because those are
            // created next and target it. The Set below then fills in the rest.
            var askList = Add<RequestFriendList>(ask, new { fader = ask, anim = ask, fbFriendCheckBox = checkRow, clickSound = SFX.NORMALCLICK, profile, scroller = Add<ScrollRect>(Ui("Scroller", ask.transform), new { horizontal = false }) });
            var askAll = SelectAll(ask.transform, askList);
            var askButton = Button("Request", ask.transform, askList, "RequestGifts");
            // The variable is reused for the Ask tab's own loading label, since the World tab's
            // label has already gone to Top3World.
            loading = Label("Loading", ask.transform, "Loading...").gameObject;
            loading.SetActive(false);
            Set(askList, new
            {
                selectAll = askAll, toggle = Add<ButtonToggle>(askAll.gameObject), btn = Add<ButtonToggle>(askButton.gameObject), loading,
                reqSentAnim = View("Sent", ask.transform, "Sent!", Clip("show"), Clip("hide")),
                listEmpty = View("Empty", ask.transform, "No friends to ask", Clip("show"))
            });
            var expander = Ui("Expander", ask.transform);
            // Both clips last 0.3 s and mark that time with ExpendComplete or CollapseComplete.
            // RequestableListExpanding sits on the same expander object as this animator.
            var expand = Anim(expander, Clip("expand", 0.3f).On(0.3f, "ExpendComplete"), Clip("collapse", 0.3f).On(0.3f, "CollapseComplete"));
            Add<RequestableListExpanding>(expander, new { requestablelist = askList });
            // Expand and Collapse call Animator.Play with the clip's name.
            Button("Expand", ask.transform, expand, "Play", "expand");
            Button("Collapse", ask.transform, expand, "Play", "collapse");

            // selectAll is set after the Add because the toggle's listener has to target sendList
            // itself.
            var sendList = Add<GiftsFriendList>(send, new
            {
                fbFriendCheckBox = checkRow, clickSound = SFX.NORMALCLICK,
                giftSentAnim = Hidden(Anim(Label("GiftSent", send.transform, "Gifts sent!").gameObject, Clip("show"), Clip("hide"))),
                reqSentAnim = Hidden(Anim(Label("RequestSent", send.transform, "Asked!").gameObject, Clip("show"), Clip("hide")))
            });
            sendList.selectAll = SelectAll(send.transform, sendList);
            Button("SendGifts", send.transform, sendList, "SendGifts");
            Button("AskGifts", send.transform, sendList, "RequestGifts");

            // Each tab button calls GoToTab(n) and then tells both loaders. n = 1 loads Top3World
            // and unfocuses the ask list, n = 2 does the reverse, and n = 3 unfocuses both.
            foreach (var (name, n) in new[] { ("WorldTab", 1), ("AskTab", 2), ("SendTab", 3) })
            {
                var b = Button(name, body, tabs, "GoToTab", n);
                b.onClick.AddPersistentListener(top3, n == 1 ? "LoadContents" : "LoseFocus");
                b.onClick.AddPersistentListener(askList, n == 2 ? "LoadContents" : "LoseFocus");
            }

            // Received gifts: the panel with one row a gift, the button with its badge.
            var giftsPanel = Ui("Gifts", canvas);
            var giftsAnim = Controller(giftsPanel, false, Clip("show"), Clip("hide"));
            var giftsList = Ui("List", giftsPanel.transform);
            var explorGifts = Add<ExplorGifts>(giftsList, new { fbFriendGifter = GiftRow(), panelAnim = giftsAnim, click = SFX.NORMALCLICK, closeSound = SFX.CLOSECLICK, userProfile = profile, fbTabs = tabs });
            // The List was made before Views so ExplorGifts could be added to it. It is then moved
            // under the body so it fades with it; SetParent with false keeps its local layout.
            body = Views(explorGifts, giftsPanel.transform, out var giftsLogin);
            giftsList.transform.SetParent(body, false);
            // Both the profile's login button and the gifts panel's login button call
            // ExplorGifts.Login.
            loginButton.onClick.AddPersistentListener(explorGifts, "Login");
            giftsLogin.onClick.AddPersistentListener(explorGifts, "Login");
            // A tap on the empty-list button calls RequestGifts on ExplorGifts, then LoadContents
            // on the ask list.
            var empty = Button("Empty", body, explorGifts, "RequestGifts");
            empty.onClick.AddPersistentListener(askList, "LoadContents");
            Label("Text", empty.transform, "No gifts yet: ask your friends");
            Button("Close", giftsPanel.transform, explorGifts, "CloseGiftsPanel");
            var giftsButton = Button("GiftsButton", canvas, explorGifts, "OpenGiftsPanel");
            var badge = Ui("Badge", giftsButton.transform);
            // This Set runs after the empty button and the badge exist; ExplorGifts was added
            // earlier so those buttons could target it.
            Set(explorGifts, new { listEmpty = Add<ButtonToggle>(empty.gameObject), giftsNbr = Label("Count", badge.transform), giftsNotify = Controller(badge, true, Clip("show"), Clip("hide")), loading = Label("Loading", body, "Loading...").gameObject });

            // Received requests: rows with a check box, answered together.
            var requestsPanel = Ui("Requests", canvas);
            var requestsAnim = Controller(requestsPanel, false, Clip("show"), Clip("hide"));
            var requestsList = Ui("List", requestsPanel.transform);
            var explorRequests = Add<ExplorRequests>(requestsList, new { fbFriendGifter = RequestRow(), panelAnim = requestsAnim, click = SFX.NORMALCLICK, closeSound = SFX.CLOSECLICK });
            body = Views(explorRequests, requestsPanel.transform, out var requestsLogin);
            requestsList.transform.SetParent(body, false);
            requestsLogin.onClick.AddPersistentListener(explorRequests, "Login");
            // The select-all toggle goes under the body, so it fades along with the list.
            var all = SelectAll(body, explorRequests);
            var answer = Button("Send", body, explorRequests, "ClaimRequest");
            // Unlike the gifts panel's empty button, this one is made with no target and only
            // carries a label.
            var none = Button("Empty", body, null, null);
            Label("Text", none.transform, "No requests");
            Button("Close", requestsPanel.transform, explorRequests, "CloseRequestPanel");
            var requestsButton = Button("RequestsButton", canvas, explorRequests, "OpenRequestPanel");
            badge = Ui("Badge", requestsButton.transform);
            Set(explorRequests, new
            {
                selectAll = all, toggle = Add<ButtonToggle>(all.gameObject), btn = Add<ButtonToggle>(answer.gameObject), listEmpty = Add<ButtonToggle>(none.gameObject),
                requestNbr = Label("Count", badge.transform), requestNotify = Controller(badge, true, Clip("show"), Clip("hide")), loading = Label("Loading", body, "Loading...").gameObject
            });
        }

        /// <summary>A level's friends marker: up to three pictures, a tap opens the list of every friend there.</summary>
        static void Friends(GameObject marker, GameObject fbPicPrefab)
        {
            // The extended list is a sibling of the marker, under the marker's parent, so scaling
            // the marker leaves the list alone.
            var extended = Ui("FriendsList", marker.transform.parent);
            extended.SetActive(false);
            // The list starts inactive and at scale zero, the same state its hide tween ends in.
            extended.transform.localScale = Vector3.zero;
            // Three picture slots. Only Friend0 starts active; the other two wait to be turned on.
            var childs = Enumerable.Range(0, 3).Select(i => { var c = Picture("Friend" + i, marker.transform).gameObject; c.SetActive(i == 0); return c; }).ToArray();
            var friends = Add<FbFriends>(marker, new { friendsExtended = extended, container = Add<extendedFriendList>(Ui("List", extended.transform), new { fbPicPrefab }), childs });
            // The marker and the list each get a show tween to scale 1 and a hide tween to scale
            // 0.
            Tweens(marker, Vector3.one, Vector3.zero);
            Tweens(extended, Vector3.one, Vector3.zero);
            Add<Image>(marker);
            Add<Button>(marker).onClick.AddPersistentListener(friends, "Show");
        }

        /// <summary>The scale tweens "show" and "hide" that FbFriends restarts.</summary>
        static void Tweens(GameObject go, Vector3 shown, Vector3 hidden)
        {
            // With autoPlay and autoKill off, each 0.15 s tween stays idle after building and is
            // kept after it finishes, so it can be restarted by its id.
            foreach (var (id, end) in new[] { ("show", shown), ("hide", hidden) })
                Add<DOTweenAnimation>(go, new { id, animationType = DOTweenAnimation.AnimationType.Scale, endValueV3 = end, duration = 0.15f, autoPlay = false, autoKill = false });
        }

        /// <summary>A panel's offline and login views and its body (faders); the body is returned.</summary>
        static Transform Views(MonoBehaviour panel, Transform parent, out Button loginButton)
        {
            // Only the body starts active; the offline and login views start off.
            var noInternet = Fader("NoInternet", parent, false);
            Label("Text", noInternet.transform, "No internet connection");
            var login = Fader("Login", parent, false);
            loginButton = Button("LoginButton", login.transform, null, null);
            var body = Fader("Body", parent, true);
            // Set hands the three faders to the panel's fbLogin, NoInternet and body fields.
            Set(panel, new { fbLogin = login, NoInternet = noInternet, body });
            return body.transform;
        }

        static Fader Fader(string name, Transform parent, bool active)
        {
            var f = Add<Fader>(Ui(name, parent));
            f.gameObject.SetActive(active);
            return f;
        }

        /// <summary>A tab of the strip: its content fades in when it gets the focus.</summary>
        static GameObject Tab(string name, GameObject strip, int index)
        {
            var tab = Ui(name, strip.transform);
            // Tabs sit 1070 apart on x: index 0 at 0, index 1 at 1070.
            tab.transform.localPosition = new Vector3(1070 * index, 0, 0);
            tab.SetActive(false);
            Add<Fader>(tab);
            // Alpha is set after Fader is added. A CanvasGroup has to be on the object by then, or
            // GetComponent returns null and this line throws.
            tab.GetComponent<CanvasGroup>().alpha = 0;
            Shown(tab);
            return tab;
        }

        /// <summary>A panel (active while the scene wakes, hidden from Start unless initillyActive) or a badge.</summary>
        static AnimatorControllerV2 Controller(GameObject go, bool initillyActive, params Animator.Clip[] clips) =>
            Add<AnimatorControllerV2>(go, new { anim = Anim(go, clips), initillyActive });

        /// <summary>A view off until the code activates it (its Start then keeps it on).</summary>
        static AnimatorControllerV2 View(string name, Transform parent, string text, params Animator.Clip[] clips)
        {
            var go = Label(name, parent, text).gameObject;
            go.SetActive(false);
            return Controller(go, true, clips);
        }

        /// <summary>A select-all toggle (on) whose changes reach the list's ToggleAll.</summary>
        static Toggle SelectAll(Transform parent, MonoBehaviour list)
        {
            var t = Add<Toggle>(Ui("SelectAll", parent));
            // isOn is set before the listener is added, so this first change does not call
            // ToggleAll.
            t.isOn = true;
            t.onValueChanged.AddPersistentListener(list, "ToggleAll");
            return t;
        }

        static GameObject RankedRow()
        {
            // The row is built at the root, and its RankedFriend fields point at the row's own
            // children before it becomes a prefab.
            var row = Ui("Row");
            Add<RankedFriend>(row, new { friendPic = Picture("Picture", row.transform), rankText = Label("Rank", row.transform), username = Label("Name", row.transform), nbrStars = Label("Stars", row.transform), nbrGems = Label("Gems", row.transform) });
            return Prefab(row);
        }

        static GameObject CheckRow()
        {
            var row = Ui("Row");
            Add<FbFriendCheckBox>(row, new { friendPic = Picture("Picture", row.transform), checkBox = Add<Toggle>(Ui("Check", row.transform)), username = Label("Name", row.transform) });
            return Prefab(row);
        }

        static GameObject GiftRow()
        {
            var row = Ui("Gift");
            var g = Add<fbFriendGifter>(row, new
            {
                friendPic = Picture("Picture", row.transform), gifts = Label("Gems", row.transform), username = Label("Name", row.transform), date = Label("Date", row.transform),
                normalGifterColor = Color.white, specialGifterColor = Color.yellow, bg = Add<Image>(row)
            });
            // The Claim button calls ClaimGift on the row's own fbFriendGifter.
            Button("Claim", row.transform, g, "ClaimGift");
            return Prefab(row);
        }

        static GameObject RequestRow()
        {
            var row = Ui("Request");
            var check = Add<Toggle>(Ui("Check", row.transform));
            // Each request starts checked, which matches the select-all toggle starting on.
            check.isOn = true;
            Add<fbFriendRequester>(row, new { friendPic = Picture("Picture", row.transform), checkBox = check, username = Label("Name", row.transform), date = Label("Date", row.transform) });
            return Prefab(row);
        }

        /// <summary>An FbPicture: the picture and its loading indicator.</summary>
        static FbPicture Picture(string name, Transform parent)
        {
            var go = Ui(name, parent);
            // Both children are Images made from the named art: noPicture for the picture and
            // loading for the indicator.
            return Add<FbPicture>(go, new { userPicture = Image("userPicture", go.transform, "noPicture"), loading = Image("loading", go.transform, "loading"), clickNormal = SFX.NORMALCLICK });
        }

        /// <summary>An animator driven by the bool "shown".</summary>
        static Animator Shown(GameObject go) => Anim(go, Clip("show", condition: "shown"), Clip("hide", condition: "shown=false"));
    }
}
