using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using LeaderBoardModel;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The Facebook jobs: each test signs in with the stand-in's user file (FB_USER_FILE, restored after).</summary>
public class FacebookTests : IDisposable
{
    /// <summary>
    /// From this save, Progress gives map level max(3 - 1, 1) = 2, stars 3 + 2 = 5, bestTime 60
    /// (level "2") and gems 30; "30" occurs only in Gems, so Replace("30", ...) changes just the
    /// gem count.
    /// </summary>
    const string Save = "{\"Gems\":30,\"currentLevel\":3,\"Levels\":{\"1\":{\"Stars\":3,\"bestTime\":50},\"2\":{\"Stars\":2,\"bestTime\":60}}}";
    /// <summary>
    /// xUnit makes a new instance for each test and calls Dispose after it, so the process-wide
    /// variable that Login sets is put back after every test.
    /// </summary>
    readonly string before = Environment.GetEnvironmentVariable("FB_USER_FILE");

    public void Dispose() => Environment.SetEnvironmentVariable("FB_USER_FILE", before);

    /// <summary>
    /// CallerFilePath fills in this source file's path at build time, so the user files are found
    /// under stubs/Facebook, two folders above this file's folder, whatever the working directory.
    /// </summary>
    static string UserFile(string name, [CallerFilePath] string here = "") => Path.Combine(Path.GetDirectoryName(here), "..", "..", "stubs", "Facebook", name);

    /// <summary>
    /// Sessions built on one shared server all see its state, which TwoPlayersTradeGiftsAndRequests
    /// relies on.
    /// </summary>
    static Session Fresh(GameServer server = null) => server == null ? new Session() : new Session(shared: server);

    /// <summary>Signs in from the start screen as that user (null: no user file).</summary>
    static void Login(Session s, string user = "example-user.json")
    {
        // A null value removes the variable, so sign-in has no user file to read and fails.
        Environment.SetEnvironmentVariable("FB_USER_FILE", user == null ? null : UserFile(user));
        s.Do("click FacebookButton");
        s.Do("click FacebookPanel/Login/LoginButton");
        s.Do("wait 0.5");
    }

    /// <summary>Alice with Bob's progress already on the server (both at map level 2), on the map.</summary>
    static void AliceOnMap(Session s, bool bobPlays = true, string user = "example-user.json")
    {
        if (bobPlays)
        {
            // The server finds a friend's save under "facebook:" plus the FbUser's Token, so Bob's
            // token "bob" must match the Players key below for his progress to show; the player's
            // own Token "b" is only his save token.
            s.Server.FbUsers["100002"] = new GameServer.FbUser { Id = "100002", Name = "Bob Example", Token = "bob" };
            s.Server.Players["facebook:bob"] = new GameServer.Player { Key = "facebook:bob", Token = "b", UserData = Save.Replace("30", "50") };
        }
        // The save the game starts from: 30 gems at map level 2. Alice has no player on the server
        // yet, so the load that Play triggers stores the userData it sends.
        PlayerPrefs.SetString("Save", Save);
        Login(s, user);
        Assert.Contains("scene Map", s.Do("click Canvas/Play"));
    }

    [Fact]
    public void LoginShowsThePictureAndLoadsProgressUnderTheAccountOrShowsTheError()
    {
        using var s = Fresh();
        // With no user file, sign-in fails and fbctr stays uninitialised.
        Login(s, null);
        Assert.Equal(Vector3.one, s.Find("FacebookPanel/Login/Error").transform.localScale);
        Assert.False(fbctr.isInit);

        Login(s);
        Assert.Equal(Vector3.zero, s.Find("FacebookPanel/Login/Error").transform.localScale);
        Assert.Equal("Alice Example", fbctr.UserAccount.user.name);
        Assert.Equal(Vector3.one, s.Find("FacebookButton/Picture").transform.localScale);
        Assert.Same(fbctr.UserAccount.user.picture, s.Find<Image>("FacebookButton/Picture/userPicture").sprite);
        Assert.False(s.Find<Button>("FacebookButton").interactable);
        // Puts a 77-gem save under the account after sign-in but before Play; reading 77
        // afterwards shows that Play loads the save held under "facebook:" plus the access token.
        // Key can stay unset because Load looks players up by the dictionary key.
        s.Server.Players["facebook:" + fbctr.UserAccount.accessToken] = new GameServer.Player { Token = "a", UserData = Save.Replace("30", "77") };
        Assert.Contains("scene Map", s.Do("click Canvas/Play"));
        Assert.Equal(77, GlobalScript.Instance.GemsNumber);
    }

    [Fact]
    public void FriendsStandAtTheirLevelAndItsListOpensAndCloses()
    {
        using var s = Fresh();
        AliceOnMap(s);
        // Both saves give map level 2 (currentLevel 3 minus 1), so both pictures stand at Level2.
        Assert.Equal(new[] { "Alice Example", "Bob Example" }, s.Find<mapLevel>("Level2").friends.Select(f => f.name));
        Assert.Equal(2, s.Find<extendedFriendList>("Level2/FriendsList/List").transform.childCount);
        s.Do("click Level2/Friends");
        Assert.Equal(Vector3.one, s.Find("Level2/FriendsList").transform.localScale);
        s.Do("click Canvas/Map");
        Assert.Equal(Vector3.zero, s.Find("Level2/FriendsList").transform.localScale);
    }

    [Fact]
    public void WorldTabShowsTheTopThreeThenTheRankedList()
    {
        using var s = Fresh();
        AliceOnMap(s);
        s.Do("click ProfileButton");
        s.Do("click Profile/Body/WorldTab");
        // Stars (5 each) and level (2 each) tie, so gems decide the order: Bob's 50 beat Alice's
        // 30, putting Bob first.
        Assert.Equal("Bob Example", s.Find<TMPro.TextMeshProUGUI>("World/First/Name").text);
        Assert.Equal("Alice Example", s.Find<TMPro.TextMeshProUGUI>("World/Second/Name").text);
        var rows = s.Find("World/Ranked/Scroll/Content").GetComponentsInChildren<RankedFriend>();
        Assert.Equal(new[] { "1 Bob Example", "2 Alice Example" }, rows.Select(r => r.rankText.text + " " + r.username.text));
    }

    [Fact]
    public void GiftsGoToTheSelectedFriendsAndAskingReachesThem()
    {
        using var s = Fresh();
        string twoFriends = Path.Combine(s.Dir, "two-friends.json");
        // A copy of the user file with Dave (100004) added after Bob, giving Alice a third friend
        // who plays.
        File.WriteAllText(twoFriends, File.ReadAllText(UserFile("example-user.json")).Replace("\"Bob Example\" }", "\"Bob Example\" }, { \"id\": \"100004\", \"name\": \"Dave Example\" }"));
        s.Server.FbUsers["100004"] = new GameServer.FbUser { Id = "100004", Name = "Dave Example", Token = "dave" };
        s.Server.Players["facebook:dave"] = new GameServer.Player { Key = "facebook:dave", Token = "d", UserData = Save };
        AliceOnMap(s, user: twoFriends);
        s.Do("click ProfileButton");
        s.Do("click Profile/Body/SendTab");
        s.Do("click Send/SelectAll");
        s.Do("click Send/SendGifts");
        // Sending right after SelectAll stores no gift; a gift appears only once Row(Clone)[2] is
        // checked.
        Assert.Empty(s.Server.FbGifts);
        s.Do("click Send/Row(Clone)[2]/Check");
        s.Do("click Send/SendGifts");
        Assert.Equal("100004", s.Server.FbGifts.Single(g => g.From == "100001").To);
        Assert.Equal("show", s.Find<Animator>("Send/GiftSent").State());

        s.Do("click Profile/Body/AskTab");
        s.Do("click Ask/Request");
        // Carol (100003) has no FbUsers entry, so RequestGifts keeps her only in a call with
        // invite=1. Requests are appended, so hers coming last means that call came after the one
        // for the friends who play.
        Assert.Equal(new[] { "100002", "100004", "100003" }, s.Server.FbRequests.Select(r => r.To));
        Assert.Equal("show", s.Find<Animator>("Ask/Sent").State());
    }

    [Fact]
    public void AskingPagesThroughTheFriendsOnePageAnOpening()
    {
        using var s = Fresh();
        AliceOnMap(s);
        s.Do("click ProfileButton");
        var ask = s.Find("Profile/Body/Tabs").transform.Find("Ask").GetComponent<RequestFriendList>();
        // Called twice before the wait; the assertion below shows each friend is still listed
        // once.
        ask.LoadContents();
        ask.LoadContents();
        s.Do("wait 1");
        Assert.Equal(new[] { "Bob Example", "Carol Example" }, ask.GetComponentsInChildren<FbFriendCheckBox>().Select(r => r.username.text));
        s.Do("click Profile/Body/SendTab");
        s.Do("click Profile/Body/AskTab");
        Assert.Empty(ask.GetComponentsInChildren<FbFriendCheckBox>());
        Assert.Equal("show", s.Find<Animator>("Ask/Empty").State());
    }

    [Fact]
    public void AskingWithTheWholeListLoadedReachesEveryFriend()
    {
        using var s = Fresh();
        AliceOnMap(s);
        s.Do("click ProfileButton");
        // Request then reaches Bob alone: Carol has no FbUsers entry, and RequestGifts drops such
        // friends unless invite=1 is sent.
        s.Find("Profile/Body/Tabs").transform.Find("Ask").GetComponent<RequestFriendList>().loadAllFriends = true;
        s.Do("click Profile/Body/AskTab");
        s.Do("click Ask/Request");
        Assert.Equal("100002", s.Server.FbRequests.Single().To);
        Assert.Equal(new[] { "100001", "100002" }, fbctr.UserAccount.requestableFriends.friends.Select(f => f.id));
    }

    [Fact]
    public void ClaimingAReceivedGiftAddsItsGemsAndRemovesIt()
    {
        using var s = Fresh();
        // Seeded before sign-in, so the load reply's count of gifts Alice hasn't seen, 1, reaches
        // the badge.
        s.Server.FbGifts.Add(new GameServer.FbGift { From = "100002", To = "100001", Gifts = 1 });
        AliceOnMap(s);
        Assert.Equal("1", s.Find<TMPro.TextMeshProUGUI>("GiftsButton/Badge/Count").text);
        s.Do("click GiftsButton");
        s.Do("click Gifts/Body/List/Gift(Clone)/Claim");
        // 30 + 1: ClaimGift only removes the gift and returns its gem count, so the game adds the
        // gem itself and saves, as the server's copy shows.
        Assert.Equal("31", s.Find<TMPro.TextMeshProUGUI>("Canvas/Gems").text);
        Assert.Contains("\"Gems\":31", s.Server.Players["facebook:" + fbctr.UserAccount.accessToken].UserData);
        Assert.Empty(s.Server.FbGifts);
        Assert.Equal("0", s.Find<TMPro.TextMeshProUGUI>("GiftsButton/Badge/Count").text);
    }

    [Fact]
    public void AnsweringRequestsSendsTheSelectedFriendsTheirGifts()
    {
        using var s = Fresh();
        // ClaimRequest removes every request from Bob to Alice and adds one gift back to Bob, with
        // Requested = 1.
        s.Server.FbRequests.Add(new GameServer.FbGift { From = "100002", To = "100001" });
        AliceOnMap(s);
        s.Do("click RequestsButton");
        Assert.Equal("Bob Example need some gifts.", s.Find<TMPro.TextMeshProUGUI>("Requests/Body/List/Request(Clone)/Name").text);
        s.Do("click Requests/Body/Send");
        var gift = s.Server.FbGifts.Single();
        Assert.Equal(("100001", "100002", 1), (gift.From, gift.To, gift.Requested));
        Assert.Empty(s.Server.FbRequests);
    }

    [Fact]
    public void SharingFromTheGemsPanelGivesItsReward()
    {
        using var s = Fresh();
        // Without Bob, only Alice's 30-gem save is involved.
        AliceOnMap(s, false);
        int reward = UnityEngine.Object.FindObjectOfType<MoreGems>().rewardAmount;
        s.Do("click GetGems");
        s.Do("click GemsPanel/GemsChoice/Share");
        s.Do("wait 1.5");
        Assert.Equal(30 + reward, GlobalScript.Instance.GemsNumber);
    }

    [Fact]
    public void HomeLogsOut()
    {
        using var s = Fresh();
        AliceOnMap(s, false);
        Assert.Contains("scene Connect", s.Do("click Canvas/Home"));
        s.Do("wait 1");
        Assert.False(fbctr.isInit);
        Assert.Null(fbctr.UserAccount.user);
        Assert.False(Facebook.Unity.FB.IsLoggedIn);
        Assert.True(s.Find<Button>("FacebookButton").interactable);
        Assert.Equal(Vector3.zero, s.Find("FacebookButton/Picture").transform.localScale);
    }

    [Fact]
    public void TwoPlayersTradeGiftsAndRequests()
    {
        // One server for all four sessions, so what each user does is still there for the next
        // session.
        var server = GameServer.Start();
        using (var b = Fresh(server))
        {
            // Bob signs in and plays first, so the server holds his FbUser and save. Without that
            // entry, RequestGifts would drop Alice's request to him unless invite=1 were sent.
            Login(b, "example-friend.json");
            Assert.Contains("scene Map", b.Do("click Canvas/Play"));
            Assert.Contains("scene Connect", b.Do("click Canvas/Home"));
        }
        using (var a = Fresh(server))
        {
            Login(a);
            a.Do("click Canvas/Play");
            a.Do("click ProfileButton");
            a.Do("click Profile/Body/SendTab");
            // Nothing is checked first; the gift Bob finds later shows that this send still
            // reached him.
            a.Do("click Send/SendGifts");
            a.Do("click Send/AskGifts");
        }
        using (var b = Fresh(server))
        {
            Login(b, "example-friend.json");
            b.Do("click Canvas/Play");
            int gems = GlobalScript.Instance.GemsNumber;
            b.Do("click GiftsButton");
            Assert.Equal("Alice Example", b.Find<TMPro.TextMeshProUGUI>("Gifts/Body/List/Gift(Clone)/Name").text);
            b.Do("click Gifts/Body/List/Gift(Clone)/Claim");
            // Bob's gem count before the claim plus the one gem of Alice's gift.
            Assert.Contains("\"Gems\":" + (gems + 1), server.Players["facebook:" + fbctr.UserAccount.accessToken].UserData);
            b.Do("click Gifts/Close");
            b.Do("click RequestsButton");
            Assert.Equal("Alice Example need some gifts.", b.Find<TMPro.TextMeshProUGUI>("Requests/Body/List/Request(Clone)/Name").text);
            b.Do("click Requests/Body/Send");
        }
        using (var a = Fresh(server))
        {
            Login(a);
            a.Do("click Canvas/Play");
            a.Do("click GiftsButton");
            var row = a.Find<fbFriendGifter>("Gifts/Body/List/Gift(Clone)");
            Assert.Equal("Bob Example", row.username.text);
            // Bob's gift answers Alice's request, so ClaimRequest stored it with Requested = 1,
            // and the row shows it in its special colour.
            Assert.Equal(row.specialGifterColor, row.bg.color);
        }
        server.Stop();
    }
}
