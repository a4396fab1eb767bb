// One game for a test: a fresh game server stand-in, data folder and working folder (with a copy of
// Assets, where the level editor writes), the game's and stand-ins' static state as at start, and the
// host booted up to the start screen. Commands go through the host's Shell as a player's would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Session : IDisposable
{
    public readonly GameServer Server;
    public readonly string Dir;
    static string home;
    readonly bool owner;

    public Session(bool server = true, GameServer shared = null, string dir = null)
    {
        Statics.Restore();
        UnityEngine.Random.InitState(7);
        home = home ?? Directory.GetCurrentDirectory();
        owner = dir == null;
        Dir = dir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        if (dir == null) Copy(Path.Combine(AppContext.BaseDirectory, "Assets"), Path.Combine(Dir, "Assets"));
        Directory.CreateDirectory(Path.Combine(Dir, "data"));
        Directory.SetCurrentDirectory(Dir);
        Server = shared ?? (server ? GameServer.Start() : null);
        Engine.Echo = false;
        Shell.Boot(Server?.Url ?? "http://127.0.0.1:" + ClosedPort(), Path.Combine(Dir, "data"));
        Engine.Echo = false;
        NoErrors();
    }

    /// <summary>A command as the host takes it; fails the test if the game threw.</summary>
    public string Do(string line)
    {
        string answer = Shell.Do(line);
        Assert.DoesNotContain("error", answer);
        NoErrors();
        return answer;
    }

    public void NoErrors() => Assert.True(Engine.Exceptions.Count == 0, "the game threw: " + string.Join("\n", Engine.Exceptions.Select(e => e.ToString())));

    public GameObject Find(string path) => Shell.Find(path);
    public T Find<T>(string path) => Shell.Find(path).GetComponent<T>();
    public string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    /// <summary>The same install started again: same data folder and server, fresh process state.</summary>
    public Session Restart() => new Session(shared: Server, dir: Dir);

    public void Dispose()
    {
        Directory.SetCurrentDirectory(home);
        if (owner) try { Directory.Delete(Dir, true); } catch (IOException) { }
    }

    static void Copy(string from, string to)
    {
        foreach (var f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(to, Path.GetRelativePath(from, f));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(f, target);
        }
    }

    static int ClosedPort()
    {
        var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        l.Start();
        int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }
}

/// <summary>Puts every static field of the game and the stand-ins back as it was before the first test
/// (a new process in Unity); the engine resets its own.</summary>
static class Statics
{
    static List<(FieldInfo field, object value)> snapshot;

    public static void Restore()
    {
        if (snapshot == null)
        {
            snapshot = new List<(FieldInfo, object)>();
            foreach (var asm in new[] { typeof(GlobalScript).Assembly, typeof(Engine).Assembly })
                foreach (var t in asm.GetTypes().Where(t => !t.IsGenericTypeDefinition && t != typeof(Engine)))
                    foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly) snapshot.Add((f, Copy(f.GetValue(null))));
        }
        foreach (var (f, v) in snapshot) f.SetValue(null, Copy(v));
    }

    static object Copy(object v)
    {
        if (v is Array a) return a.Clone();
        // An object the game's static initializer made (e.g. fbctr.UserAccount) starts new, as in a new process.
        if (v != null && !(v is UnityEngine.Object) && !(v is Delegate) && v.GetType().IsClass
            && (v.GetType().Assembly == typeof(GlobalScript).Assembly || v.GetType().Assembly == typeof(Engine).Assembly)
            && v.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            return Activator.CreateInstance(v.GetType(), true);
        if ((v is IList || v is IDictionary) && v.GetType().GetConstructor(Type.EmptyTypes) != null)
        {
            var n = Activator.CreateInstance(v.GetType());
            if (v is IDictionary d) foreach (DictionaryEntry e in d) ((IDictionary)n).Add(e.Key, e.Value);
            else foreach (var x in (IList)v) ((IList)n).Add(x);
            return n;
        }
        return v;
    }
}
