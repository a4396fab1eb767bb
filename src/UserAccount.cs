using System;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using LeaderBoardModel;

namespace Fbctr
{
    /// <summary>
    /// The player signed in with Facebook: their friends and the friends' progress, and the gifts and
    /// gift requests traded with them through the game server. Every load raises its event when the
    /// answer is in, also when the call failed (then with an empty list), so the screens stop
    /// loading. The player's own entry leads leaderBoard, requestableFriends and invitableFriends;
    /// the lists skip it by id and the pages start after it.
    /// </summary>
    public class UserAccount
    {
        public Friend user;
        public string accessToken;
        public LeaderBoard leaderBoard = new LeaderBoard();
        /// <summary>
        /// Set once the friends list is in; GlobalScript opens the map only then.
        /// </summary>
        public bool leaderBoardready = false;
        public LeaderBoard worldLeaderBoard;
        public FriendGifters gifterFriends;
        public FriendGifters requesterFriends;
        public LeaderBoard requestableFriends;
        public LeaderBoard invitableFriends;
        /// <summary>
        /// The "sent" marks of the gifts list; they hide again when the server refuses the send.
        /// </summary>
        public Animator giftSentAnim;
        public Animator reqSentAnim;
        /// <summary>
        /// Gems in each gift sent, also in answer to a request.
        /// </summary>
        public int giftGems = 1;
        public string shareLink = "https://play.google.com/store/apps/details?id=com.example.game";

        public event EventHandler HasLoggedIn;
        public event EventHandler HasErrLoggedIn;
        public event EventHandler HasLoadGifts;
        public event EventHandler HasLoadRequests;
        public event EventHandler HasLoadWorldLeaderBoard;
        public event EventHandler HasLoadRequestableFriends;

        /// <summary>
        /// Starts from a cleared account: Facebook login, then the player, their picture and friends,
        /// then the game server is told who they are and who their friends are.
        /// </summary>
        public void login(Action callBack = null)
        {
            Reset();
            if (FB.IsInitialized)
            {
                FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, OnLogin);
            }
            else
            {
                FB.Init(() => login(callBack));
            }
        }

        void OnLogin(ILoginResult result)
        {
            if (!FB.IsLoggedIn)
            {
                LoginFailed(result.Error);
                return;
            }
            accessToken = AccessToken.CurrentAccessToken.TokenString;
            FB.API("/me?fields=id,name", HttpMethod.GET, OnMe);
        }

        void OnMe(IGraphResult result)
        {
            if (!string.IsNullOrEmpty(result.Error))
            {
                LoginFailed(result.Error);
                return;
            }
            user = NewFriend<Friend>(new JSONObject(result.RawResult));
            LoadPicture(user, () => FB.API("/me/friends?fields=id,name", HttpMethod.GET, OnFriends));
        }

        void OnFriends(IGraphResult result)
        {
            if (!string.IsNullOrEmpty(result.Error))
            {
                LoginFailed(result.Error);
                return;
            }
            leaderBoard = new LeaderBoard();
            leaderBoard.friends.Add(user);
            List<string> ids = new List<string>();
            JSONObject data = new JSONObject(result.RawResult)["data"];
            for (int i = 0; i < data.Count; i++)
            {
                Friend friend = NewFriend<Friend>(data[i]);
                leaderBoard.friends.Add(friend);
                ids.Add(friend.id);
            }
            Get("fbLogin", "&id=" + WWW.EscapeURL(user.id) + "&name=" + WWW.EscapeURL(user.name) + "&friends=" + WWW.EscapeURL(string.Join(",", ids)), answer =>
            {
                if (answer == null)
                {
                    LoginFailed("the game server did not answer");
                    return;
                }
                leaderBoardready = true;
                fbctr.isInit = true;
                Raise(HasLoggedIn);
            });
        }

        void LoginFailed(string error)
        {
            Debug.LogWarning("Facebook login failed: " + error);
            Reset();
            Raise(HasErrLoggedIn);
        }

        /// <summary>
        /// The friends' progress from the load answer: [{id, level, stars, bestTime, gems}].
        /// </summary>
        public void Loaderboard(JSONObject board)
        {
            for (int i = 0; i < board.Count; i++)
            {
                Friend friend = leaderBoard.friends.Find(f => f.id == board[i]["id"].str);
                if (friend != null)
                {
                    friend.level = Int(board[i], "level");
                    friend.stars = Int(board[i], "stars");
                    friend.bestTime = Int(board[i], "bestTime");
                    friend.gems = Int(board[i], "gems");
                }
            }
        }

        public void LoadGifts()
        {
            Get("gifts", string.Empty, answer =>
            {
                gifterFriends = Gifters(answer);
                Raise(HasLoadGifts);
            });
        }

        public void SeenGifts()
        {
            Get("seenGifts", string.Empty, null);
        }

        /// <summary>
        /// Takes one gift of that friend off the server; the caller adds its gems.
        /// </summary>
        public void ClaimGifts(int requested, string id)
        {
            Get("claimGift", "&id=" + WWW.EscapeURL(id) + "&requested=" + requested, null);
        }

        public void LoadRequest()
        {
            Get("requests", string.Empty, answer =>
            {
                requesterFriends = Gifters(answer);
                Raise(HasLoadRequests);
            });
        }

        public void SeenRequests()
        {
            Get("seenRequests", string.Empty, null);
        }

        /// <summary>
        /// Answers the requests of these friends: each gets a gift marked as requested.
        /// </summary>
        public void ClaimRequest(List<string> ids)
        {
            Get("claimRequest", "&to=" + WWW.EscapeURL(string.Join(",", ids)) + "&gems=" + giftGems, null);
        }

        public void sendgift(List<string> ids)
        {
            Get("sendGift", "&to=" + WWW.EscapeURL(string.Join(",", ids)) + "&gems=" + giftGems, answer =>
            {
                if (answer == null && giftSentAnim != null)
                {
                    giftSentAnim.Play("hide");
                }
            });
        }

        public void requestGifts(List<string> ids)
        {
            RequestGifts(ids, false);
        }

        /// <summary>
        /// Asks these friends for gifts. With invite, friends who don't play yet are asked too and
        /// find the request when they first come; without it only players are asked.
        /// </summary>
        public void RequestGifts(List<string> ids, bool invite)
        {
            Get("requestGifts", "&to=" + WWW.EscapeURL(string.Join(",", ids)) + "&invite=" + (invite ? 1 : 0), answer =>
            {
                if (answer == null && reqSentAnim != null)
                {
                    reqSentAnim.Play("hide");
                }
            });
        }

        /// <summary>
        /// Every Facebook player the server holds, best first.
        /// </summary>
        public void GetWorldLeaderBoard()
        {
            Get("worldLeaderBoard", string.Empty, answer =>
            {
                worldLeaderBoard = new LeaderBoard();
                JSONObject list = answer == null ? null : answer["friends"];
                for (int i = 0; list != null && i < list.Count; i++)
                {
                    worldLeaderBoard.friends.Add(NewFriend<Friend>(list[i]));
                }
                Raise(HasLoadWorldLeaderBoard);
            });
        }

        /// <summary>
        /// Invitable friends come from Facebook (friends who don't play); requestable ones are the
        /// playing friends that the server says have no request of ours waiting.
        /// </summary>
        public void loadRequestableFriends()
        {
            FB.API("/me/invitable_friends?fields=id,name", HttpMethod.GET, result =>
            {
                invitableFriends = new LeaderBoard();
                invitableFriends.friends.Add(user);
                JSONObject data = string.IsNullOrEmpty(result.Error) ? new JSONObject(result.RawResult)["data"] : null;
                for (int i = 0; data != null && i < data.Count; i++)
                {
                    invitableFriends.friends.Add(NewFriend<Friend>(data[i]));
                }
                Get("requestableFriends", string.Empty, answer =>
                {
                    requestableFriends = new LeaderBoard();
                    requestableFriends.friends.Add(user);
                    JSONObject ids = answer == null ? null : answer["friends"];
                    for (int i = 0; ids != null && i < ids.Count; i++)
                    {
                        Friend friend = leaderBoard.friends.Find(f => f.id == ids[i].str);
                        if (friend != null)
                        {
                            requestableFriends.friends.Add(friend);
                        }
                    }
                    Raise(HasLoadRequestableFriends);
                });
            });
        }

        /// <summary>
        /// A new list of up to count friends from index start (0-based, so 1 is the first after the
        /// player's own entry).
        /// </summary>
        public LeaderBoard GetRangerequestableFriends(int start, int count)
        {
            return GetRange(requestableFriends, start, count);
        }

        public LeaderBoard GetRangeInvitableFriends(int start, int count)
        {
            return GetRange(invitableFriends, start, count);
        }

        LeaderBoard GetRange(LeaderBoard board, int start, int count)
        {
            LeaderBoard range = new LeaderBoard();
            if (start < board.friends.Count)
            {
                range.friends.AddRange(board.friends.GetRange(start, Mathf.Min(count, board.friends.Count - start)));
            }
            return range;
        }

        /// <summary>
        /// Shares the game's page; a share that went through earns the free-gems reward.
        /// </summary>
        public void Share(MoreGems moreGems)
        {
            FB.ShareLink(new Uri(shareLink), result =>
            {
                if (!result.Cancelled && string.IsNullOrEmpty(result.Error))
                {
                    moreGems.RewardPlayer();
                }
            });
        }

        /// <summary>
        /// Logs out of Facebook and forgets the player and every list.
        /// </summary>
        public void Reset()
        {
            FB.LogOut();
            fbctr.isInit = false;
            user = null;
            accessToken = null;
            leaderBoard = new LeaderBoard();
            leaderBoardready = false;
            worldLeaderBoard = null;
            gifterFriends = null;
            requesterFriends = null;
            requestableFriends = null;
            invitableFriends = null;
        }

        /// <summary>
        /// Gifts or requests as the server lists them: [{id, name, gifts, requested, date}].
        /// </summary>
        FriendGifters Gifters(JSONObject answer)
        {
            FriendGifters gifters = new FriendGifters();
            gifters.friends = new List<FriendGifter>();
            JSONObject list = answer == null ? null : answer["friends"];
            for (int i = 0; list != null && i < list.Count; i++)
            {
                FriendGifter gifter = NewFriend<FriendGifter>(list[i]);
                gifter.gifts = Int(list[i], "gifts");
                gifter.requested = Int(list[i], "requested");
                gifter.date = Int(list[i], "date");
                gifters.friends.Add(gifter);
            }
            return gifters;
        }

        /// <summary>
        /// A friend from its JSON entry, with the picture already loaded for that id when there is
        /// one; the player's own picture is loaded by the login.
        /// </summary>
        T NewFriend<T>(JSONObject data) where T : Friend, new()
        {
            T friend = new T();
            friend.id = data["id"].str;
            friend.name = data["name"] != null ? data["name"].str : null;
            friend.level = Int(data, "level");
            friend.stars = Int(data, "stars");
            friend.bestTime = Int(data, "bestTime");
            friend.gems = Int(data, "gems");
            Friend known = leaderBoard.friends.Find(f => f.id == friend.id && f.picture != null);
            if (known != null)
            {
                friend.picture = known.picture;
            }
            else if (user != null)
            {
                LoadPicture(friend, null);
            }
            return friend;
        }

        void LoadPicture(Friend friend, Action done)
        {
            FB.API("/" + friend.id + "/picture?type=square", HttpMethod.GET, result =>
            {
                if (result.Texture != null)
                {
                    friend.picture = Sprite.Create(result.Texture, new Rect(0, 0, result.Texture.width, result.Texture.height), new Vector2(0.5f, 0.5f));
                }
                if (done != null)
                {
                    done();
                }
            });
        }

        /// <summary>
        /// A GET on the game server for the player of accessToken; done gets the answer, or null
        /// when the call failed or was refused.
        /// </summary>
        void Get(string menu, string args, Action<JSONObject> done)
        {
            var handler = new BestHTTP.HTTPRequest(new Uri(GlobalScript.DOMAIN + "/index.php?menu=" + menu + "&facebook=" + WWW.EscapeURL(accessToken ?? string.Empty) + args),
                (BestHTTP.HTTPRequest request, BestHTTP.HTTPResponse response) =>
                {
                    JSONObject answer = null;
                    if (request.State == BestHTTP.HTTPRequestStates.Finished && response != null && response.IsSuccess && response.DataAsText != string.Empty)
                    {
                        answer = new JSONObject(response.DataAsText);
                    }
                    if (done != null)
                    {
                        done(answer);
                    }
                });
            handler.Timeout = TimeSpan.FromSeconds(8);
            handler.Send();
        }

        static int Int(JSONObject data, string field)
        {
            return data[field] == null ? 0 : int.Parse(data[field].ToString());
        }

        void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
