// Stands in for the game's server (index.php and /explor on the game's *.example hosts, which the GAME_SERVER
// setting sends here): a small HTTP program on loopback that answers what the game asks from what it holds and
// what it is sent, kept in memory and, given a store file, in that file. Its own settings (ad ids, newest
// version and its notes, the more-games list) start from config.json.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

[JsonObject(MemberSerialization.OptIn)]
public partial class GameServer
{
    public class Player { public string Key; public string Token; public string UserName; public string UserData; public List<AddedGem> AddedGems = new List<AddedGem>(); }
    public class AddedGem { public int Gems; public string Reason; }
    public class Review { public string OS; public string Version; public string Text; }
    public class Explor { public string Lvl; public string MobileUid; }

    // Players by Key: "mobileUid:<id>", "facebook:<access token>" or "kongregateId:<id>".
    [JsonProperty] public Dictionary<string, Player> Players = new Dictionary<string, Player>();
    [JsonProperty] public string NewestVersion;
    [JsonProperty] public List<string> Notes;
    [JsonProperty] public JObject AdMob;
    [JsonProperty] public JArray Games;
    [JsonProperty] public List<Review> Reviews = new List<Review>();
    [JsonProperty] public List<Explor> Explors = new List<Explor>();
    // Seconds either side of the server's clock within which a sent v= key is taken.
    public int KeyWindow = 30;
    public string Url { get; private set; }

    static readonly byte[] BlankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");
    readonly Dictionary<string, Func<NameValueCollection, string>> menus = new Dictionary<string, Func<NameValueCollection, string>>();
    readonly string storeFile;
    TcpListener listener;

    GameServer(string storeFile)
    {
        using (StreamReader config = new StreamReader(typeof(GameServer).Assembly.GetManifestResourceStream("config.json")))
            Populate(config.ReadToEnd());
        this.storeFile = storeFile;
        if (storeFile != null && File.Exists(storeFile))
            Populate(File.ReadAllText(storeFile));
        Menu("load", Load);
        Menu("save", Save);
        Menu("addGems", AddGems);
        Menu("adsInfo", q => "{\"adMob\":" + AdMob.ToString(Formatting.None) + "}");
        Menu("moregamesv2", q => "{\"games\":" + Games.ToString(Formatting.None) + "}");
        Menu("update", Update);
        Menu("feedback", Feedback);
        Menu("/explor", q => { Explors.Add(new Explor { Lvl = q["lvl"], MobileUid = q["mobileUid"] }); return string.Empty; });
        RegisterFacebook();
    }

    partial void RegisterFacebook();
    partial void OnLoad(Player player, NameValueCollection query, JObject reply);

    public static GameServer Start(int port = 0, string storeFile = null)
    {
        GameServer server = new GameServer(storeFile);
        server.listener = new TcpListener(IPAddress.Loopback, port);
        server.listener.Start();
        server.Url = "http://127.0.0.1:" + ((IPEndPoint)server.listener.LocalEndpoint).Port;
        new Thread(server.Accept) { IsBackground = true }.Start();
        return server;
    }

    public void Stop()
    {
        listener.Stop();
    }

    public Player PlayerByToken(string token)
    {
        return token == null ? null : Players.Values.FirstOrDefault(p => p.Token == token);
    }

    // A menu of index.php by its menu= value, or another path by its path ("/explor"); a null answer refuses.
    void Menu(string name, Func<NameValueCollection, string> answer)
    {
        menus[name] = answer;
    }

    void Populate(string json)
    {
        JsonConvert.PopulateObject(json, this, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
    }

    void Accept()
    {
        while (true)
        {
            TcpClient client;
            try { client = listener.AcceptTcpClient(); }
            catch (Exception) { return; }
            ThreadPool.QueueUserWorkItem(_ => Serve(client));
        }
    }

    void Serve(TcpClient client)
    {
        using (client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                StreamReader reader = new StreamReader(stream);
                string[] target = reader.ReadLine().Split(' ')[1].Split('?', 2);
                while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                string path = target[0];
                NameValueCollection query = HttpUtility.ParseQueryString(target.Length > 1 ? target[1] : string.Empty);
                int status = 200;
                string type = "application/json";
                byte[] body = new byte[0];
                lock (this)
                {
                    Func<NameValueCollection, string> answer;
                    if (path.EndsWith(".png") && Games.Any(g => ImagePath(g["iconLink"]) == path || ImagePath(g["coverLink"]) == path))
                    {
                        type = "image/png";
                        body = BlankPng;
                    }
                    else if (menus.TryGetValue(path == "/index.php" ? query["menu"] ?? string.Empty : path, out answer))
                    {
                        string text;
                        try { text = answer(query); }
                        // A failing menu answers 500 with its error's message, as a PHP error page does.
                        catch (Exception e) { Console.Error.WriteLine(e); text = e.Message; status = 500; }
                        if (text == null && status == 200)
                            status = 403;
                        body = Encoding.UTF8.GetBytes(text ?? string.Empty);
                    }
                    else
                        status = 404;
                    if (storeFile != null)
                    {
                        File.WriteAllText(storeFile + ".tmp", JsonConvert.SerializeObject(this, Formatting.Indented));
                        File.Move(storeFile + ".tmp", storeFile, true);
                    }
                }
                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + " " + (status == 200 ? "OK" : status == 403 ? "Forbidden" : status == 404 ? "Not Found" : "Internal Server Error")
                    + "\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(body, 0, body.Length);
            }
            catch (Exception) { }
        }
    }

    static string ImagePath(JToken link)
    {
        return link == null ? null : new Uri((string)link).AbsolutePath;
    }

    // GlobalScript.GenSucretKey recomputed for each second within KeyWindow of the server's clock.
    bool KeyOk(string v)
    {
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        for (long t = now - KeyWindow; t <= now + KeyWindow; t++)
        {
            int timeInt = (int)t;
            int leftInt = timeInt % 100000;
            int rightInt = (timeInt - leftInt) / 100000;
            if ((leftInt * 7 + rightInt * 2).ToString() == v)
                return true;
        }
        return false;
    }

    string Load(NameValueCollection q)
    {
        string key = q["mobileUid"] != null ? "mobileUid:" + q["mobileUid"]
            : q["facebook"] != null ? "facebook:" + q["facebook"]
            : q["kongregateId"] != null ? "kongregateId:" + q["kongregateId"] : null;
        if (key == null || !KeyOk(q["v"]))
            return null;
        Player player;
        if (!Players.TryGetValue(key, out player))
            Players[key] = player = new Player { Key = key, Token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant(), UserName = q["userName"], UserData = q["userData"] };
        JObject reply = string.IsNullOrEmpty(player.UserData) ? new JObject() : JObject.Parse(player.UserData);
        reply["Token"] = player.Token;
        OnLoad(player, q, reply);
        return reply.ToString(Formatting.None);
    }

    string Save(NameValueCollection q)
    {
        Player player = PlayerByToken(q["token"]);
        if (player == null || !KeyOk(q["v"]))
            return null;
        player.UserData = q["userData"];
        player.UserName = q["userName"];
        return "{}";
    }

    string AddGems(NameValueCollection q)
    {
        Player player = PlayerByToken(q["token"]);
        if (player == null || !KeyOk(q["v"]))
            return null;
        player.AddedGems.Add(new AddedGem { Gems = int.Parse(q["gems"]), Reason = q["reason"] });
        return "{}";
    }

    string Update(NameValueCollection q)
    {
        bool newer = Newer(NewestVersion, q["v"] ?? string.Empty);
        JObject reply = new JObject();
        reply["new_version"] = newer ? NewestVersion : "false";
        reply["note"] = newer ? JArray.FromObject(Notes) : new JArray();
        return reply.ToString(Formatting.None);
    }

    static bool Newer(string newest, string sent)
    {
        int[] a = newest.Split('.').Select(p => int.TryParse(p, out int n) ? n : 0).ToArray();
        int[] b = sent.Split('.').Select(p => int.TryParse(p, out int n) ? n : 0).ToArray();
        for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
        {
            int x = i < a.Length ? a[i] : 0, y = i < b.Length ? b[i] : 0;
            if (x != y)
                return x > y;
        }
        return false;
    }

    string Feedback(NameValueCollection q)
    {
        Reviews.Add(new Review { OS = q["OS"], Version = q["v"], Text = q["review"] });
        return "{}";
    }

    public static void Main(string[] args)
    {
        int port = 0;
        string store = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else if (args[i] == "--store") store = args[i + 1];
        }
        GameServer server = Start(port, store);
        Console.WriteLine(server.Url);
        Console.In.ReadToEnd();
        server.Stop();
    }
}
