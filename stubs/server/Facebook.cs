// Stands in for the game server's Facebook calls (index.php?menu=...&facebook=<access token>, plain GETs from
// the game's fbctr): who each Facebook player is and who their friends are (the game tells it at login), the
// gifts and gift requests they send each other, and, from the saves the server holds, the world leaderboard and
// the friends' progress that the load answer carries.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public partial class GameServer
{
    public class FbUser { public string Id; public string Name; public string Token; public List<string> Friends = new List<string>(); }
    public class FbGift { public string From; public string To; public int Gifts; public int Requested; public long Date; public bool Seen; }

    // Facebook players by Facebook id; gifts and gift requests by sender and receiver Facebook ids.
    [JsonProperty] public Dictionary<string, FbUser> FbUsers = new Dictionary<string, FbUser>();
    [JsonProperty] public List<FbGift> FbGifts = new List<FbGift>();
    [JsonProperty] public List<FbGift> FbRequests = new List<FbGift>();

    partial void RegisterFacebook()
    {
        Menu("fbLogin", FbLogin);
        Menu("gifts", q => FbList(q, FbGifts));
        Menu("seenGifts", q => FbSeen(q, FbGifts));
        Menu("claimGift", ClaimGift);
        Menu("sendGift", SendGift);
        Menu("requests", q => FbList(q, FbRequests));
        Menu("seenRequests", q => FbSeen(q, FbRequests));
        Menu("claimRequest", ClaimRequest);
        Menu("requestGifts", RequestGifts);
        Menu("requestableFriends", RequestableFriends);
        Menu("worldLeaderBoard", q => new JObject { { "friends", new JArray(FbUsers.Values.Select(Progress).Where(p => p != null)
            .OrderByDescending(p => (int)p["stars"]).ThenByDescending(p => (int)p["level"]).ThenByDescending(p => (int)p["gems"])) } }.ToString(Formatting.None));
    }

    // A Facebook player's load also gets their friends' progress and the number of gifts they haven't seen.
    partial void OnLoad(Player player, NameValueCollection query, JObject reply)
    {
        FbUser user = FbUserByToken(query["facebook"]);
        if (user == null)
            return;
        reply["leaderBoard"] = new JArray(user.Friends.Where(FbUsers.ContainsKey).Select(id => Progress(FbUsers[id])).Where(p => p != null));
        reply["gifts"] = FbGifts.Count(g => g.To == user.Id && !g.Seen);
    }

    FbUser FbUserByToken(string token)
    {
        return token == null ? null : FbUsers.Values.FirstOrDefault(u => u.Token == token);
    }

    static List<string> FbIds(string list)
    {
        return (list ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
    }

    static long Now()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    // From the save held for the player: the map level their picture stands at (the level before the current
    // one, at least 1, as the game places its own player), all their stars, that level's best time, their gems.
    // Null before their first load.
    JObject Progress(FbUser user)
    {
        Player player;
        if (!Players.TryGetValue("facebook:" + user.Token, out player) || string.IsNullOrEmpty(player.UserData))
            return null;
        JObject save = JObject.Parse(player.UserData);
        int level = Math.Max(((int?)save["currentLevel"] ?? 1) - 1, 1);
        JObject levels = save["Levels"] as JObject ?? new JObject();
        return new JObject { { "id", user.Id }, { "name", user.Name }, { "level", level },
            { "stars", levels.Properties().Sum(l => (int?)l.Value["Stars"] ?? 0) },
            { "bestTime", (int?)levels[level.ToString()]?["bestTime"] ?? 0 }, { "gems", (int?)save["Gems"] ?? 0 } };
    }

    string FbLogin(NameValueCollection q)
    {
        if (string.IsNullOrEmpty(q["facebook"]) || string.IsNullOrEmpty(q["id"]))
            return null;
        FbUsers[q["id"]] = new FbUser { Id = q["id"], Name = q["name"], Token = q["facebook"], Friends = FbIds(q["friends"]) };
        return "{}";
    }

    // The gifts or requests waiting for the player, each with its sender's name.
    string FbList(NameValueCollection q, List<FbGift> list)
    {
        FbUser user = FbUserByToken(q["facebook"]);
        if (user == null)
            return null;
        return new JObject { { "friends", new JArray(list.Where(g => g.To == user.Id).Select(g => new JObject { { "id", g.From },
            { "name", FbUsers.ContainsKey(g.From) ? FbUsers[g.From].Name : null }, { "gifts", g.Gifts }, { "requested", g.Requested }, { "date", g.Date } })) } }.ToString(Formatting.None);
    }

    string FbSeen(NameValueCollection q, List<FbGift> list)
    {
        FbUser user = FbUserByToken(q["facebook"]);
        if (user == null)
            return null;
        foreach (FbGift g in list.Where(g => g.To == user.Id))
            g.Seen = true;
        return "{}";
    }

    // One gift of that sender, sent on request or not, leaves the player's list; the game adds its gems.
    string ClaimGift(NameValueCollection q)
    {
        FbUser user = FbUserByToken(q["facebook"]);
        FbGift gift = user == null ? null : FbGifts.FirstOrDefault(g => g.To == user.Id && g.From == q["id"] && g.Requested.ToString() == q["requested"]);
        if (gift == null)
            return null;
        FbGifts.Remove(gift);
        return new JObject { { "gifts", gift.Gifts } }.ToString(Formatting.None);
    }

    string SendGift(NameValueCollection q)
    {
        FbUser user = FbUserByToken(q["facebook"]);
        if (user == null)
            return null;
        foreach (string id in FbIds(q["to"]))
            FbGifts.Add(new FbGift { From = user.Id, To = id, Gifts = int.Parse(q["gems"]), Date = Now() });
        return "{}";
    }

    // Answers the requests of those friends: each request of theirs goes, and they get a gift marked requested.
    string ClaimRequest(NameValueCollection q)
    {
        FbUser user = FbUserByToken(q["facebook"]);
        if (user == null)
            return null;
        foreach (string id in FbIds(q["to"]))
            if (FbRequests.RemoveAll(r => r.From == id && r.To == user.Id) > 0)
                FbGifts.Add(new FbGift { From = user.Id, To = id, Gifts = int.Parse(q["gems"]), Requested = 1, Date = Now() });
        return "{}";
    }

    // One request per sender and friend, the newest; friends who don't play get it only with invite=1.
    string RequestGifts(NameValueCollection q)
    {
        FbUser user = FbUserByToken(q["facebook"]);
        if (user == null)
            return null;
        foreach (string id in FbIds(q["to"]).Where(id => q["invite"] == "1" || FbUsers.ContainsKey(id)))
        {
            FbRequests.RemoveAll(r => r.From == user.Id && r.To == id);
            FbRequests.Add(new FbGift { From = user.Id, To = id, Date = Now() });
        }
        return "{}";
    }

    // The player's friends who play and have no request of the player's waiting.
    string RequestableFriends(NameValueCollection q)
    {
        FbUser user = FbUserByToken(q["facebook"]);
        if (user == null)
            return null;
        return new JObject { { "friends", new JArray(user.Friends.Where(id => FbUsers.ContainsKey(id) && !FbRequests.Any(r => r.From == user.Id && r.To == id))) } }.ToString(Formatting.None);
    }
}
