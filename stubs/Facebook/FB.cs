// Stands in for the Facebook SDK for Unity (namespace Facebook.Unity), with only what the game calls.
// FB_USER_FILE names a small JSON file holding the user who signs in:
//   {"id": "...", "name": "...", "friends": [{"id": "...", "name": "..."}], "invitable_friends": [...]}
// "friends" are the friends who play the game (Graph /me/friends), "invitable_friends" (optional) those who
// don't (/me/invitable_friends). Without the setting or the file, login fails with an error. Graph calls for
// that user and friends are answered from the file; every picture is a blank texture; a share always goes
// through. Answers come back on the engine's frame loop one frame later, as the SDK's own come later.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult { }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface IShareResult : IResult { }

    class Result : ILoginResult, IGraphResult, IShareResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public Texture2D Texture { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
    }

    public static class FB
    {
        static JObject user;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return user != null; } }

        public static void Init(InitDelegate onInitComplete = null)
        {
            Engine.Post(() =>
            {
                IsInitialized = true;
                if (onInitComplete != null)
                    onInitComplete();
            });
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            string file = Environment.GetEnvironmentVariable("FB_USER_FILE");
            Result result = new Result();
            if (string.IsNullOrEmpty(file) || !File.Exists(file))
            {
                result.Error = "No Facebook user: FB_USER_FILE names no user file";
            }
            else
            {
                user = JObject.Parse(File.ReadAllText(file));
                // The same user gets the same token each time, as a kept long-lived token would be.
                string token = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("facebook user " + (string)user["id"]))).ToLowerInvariant();
                AccessToken.CurrentAccessToken = new AccessToken { TokenString = token };
                result.RawResult = new JObject { { "access_token", token }, { "user_id", user["id"] } }.ToString();
            }
            Reply(callback, result);
        }

        public static void LogOut()
        {
            user = null;
            AccessToken.CurrentAccessToken = null;
        }

        // Answers "/me", "/me/friends", "/me/invitable_friends" (each with any fields) and "/<id>/picture".
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            string[] path = query.Split('?')[0].Trim('/').Split('/');
            Result result = new Result();
            if (path.Length == 2 && path[1] == "picture")
                result.Texture = new Texture2D(50, 50);
            else if (user == null)
                result.Error = "An active access token must be used to query information about the current user.";
            else if (path[0] == "me" && path.Length == 1)
                result.RawResult = new JObject { { "id", user["id"] }, { "name", user["name"] } }.ToString();
            else if (path[0] == "me" && (path[1] == "friends" || path[1] == "invitable_friends"))
                result.RawResult = new JObject { { "data", user[path[1]] ?? new JArray() } }.ToString();
            else
                result.Error = "Unsupported get request: " + query;
            Reply(callback, result);
        }

        public static void ShareLink(Uri contentURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Debug.Log("Facebook share: " + contentURL);
            Reply(callback, new Result { RawResult = new JObject { { "postId", Guid.NewGuid().ToString("N") } }.ToString() });
        }

        static void Reply<T>(FacebookDelegate<T> callback, T result) where T : IResult
        {
            if (callback != null)
                Engine.Post(() => callback(result));
        }
    }
}
