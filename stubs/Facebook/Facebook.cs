// Stand-in for the Facebook SDK's sign-in: FB.Init answers on the next frame; a login request
// shows the sign-in dialog as an object "FacebookLoginDialog" (an input field "User" for the
// Facebook user, buttons "Continue" and "Cancel"), which the player completes or cancels with the
// host's `type` and `click`. Tokens are made here and stand for the user who signed in.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Hosting;
using UnityEngine.UI;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IShareResult : IResult { string PostId { get; } }

    class Result : ILoginResult, IShareResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public AccessToken AccessToken { get; set; }
        public string PostId { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
        public IEnumerable<string> Permissions { get; internal set; }
    }

    public static class Utilities
    {
        public static string ToCommaSeparateList(this IEnumerable<string> list) { return list == null ? "" : string.Join(",", list); }
    }

    public static class FB
    {
        static readonly Dictionary<string, string> users = new Dictionary<string, string>();
        static int tokens;

        static FB() { Engine.Resetting += () => { IsInitialized = false; AccessToken.CurrentAccessToken = null; users.Clear(); }; }

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        /// <summary>The Facebook user a token was given to (what the Graph API answers for it); null for an unknown token.</summary>
        public static string UserIdForToken(string token) { return token != null && users.TryGetValue(token, out var id) ? id : null; }

        /// <summary>
        /// onHideUnity and authResponse are ignored, so no hide callback ever arrives. The Facebook
        /// SDK calls onHideUnity when its own interface covers or uncovers the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            Later(() => { IsInitialized = true; onInitComplete?.Invoke(); });
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (!IsInitialized) throw new InvalidOperationException("Facebook object is not yet loaded. Did you call FB.Init()?");
            var perms = (permissions ?? Enumerable.Empty<string>()).ToArray();
            var dialog = new GameObject("FacebookLoginDialog");
            UnityEngine.Object.DontDestroyOnLoad(dialog);
            var user = new GameObject("User").AddComponent<InputField>();
            user.transform.SetParent(dialog.transform, false);
            user.text = "fb-user";
            Action<bool> answer = ok =>
            {
                UnityEngine.Object.Destroy(dialog);
                var result = new Result { Cancelled = !ok, RawResult = ok ? "{\"user_id\":\"" + user.text + "\"}" : "{\"cancelled\":true}" };
                if (ok)
                {
                    var token = new AccessToken { TokenString = "fbtoken-" + (++tokens), UserId = user.text, Permissions = perms };
                    users[token.TokenString] = token.UserId;
                    AccessToken.CurrentAccessToken = token;
                    result.AccessToken = token;
                }
                callback?.Invoke(result);
            };
            foreach (var name in new[] { "Continue", "Cancel" })
            {
                var button = new GameObject(name).AddComponent<Button>();
                button.transform.SetParent(dialog.transform, false);
                var ok = name == "Continue";
                button.onClick.AddListener(() => answer(ok));
            }
        }

        public static void LogOut() { AccessToken.CurrentAccessToken = null; }

        /// <summary>
        /// No share dialog appears. The callback answers on a later frame with a post id when
        /// someone is signed in, or an error otherwise, whereas the SDK shows Facebook's share
        /// dialog.
        /// </summary>
        public static void ShareLink(Uri contentURL, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Later(() => callback?.Invoke(IsLoggedIn
                ? new Result { PostId = "post-" + (++tokens), RawResult = "{\"url\":\"" + contentURL + "\"}" }
                : new Result { Error = "Not logged in", RawResult = "" }));
        }

        static void Later(Action a)
        {
            var frame = Time.frameCount;
            Engine.Poll(() => { if (Time.frameCount <= frame) return false; a(); return true; });
        }
    }
}
