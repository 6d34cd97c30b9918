// Stand-in for the PlayFab client SDK, in process: accounts (custom ids, e-mail, username and
// password, Facebook), logins, links, account info, user data, recovery e-mails (recorded) and
// content download URLs. The accounts, with their links and user data, and the device's signed-in
// session are kept in one file in the data folder (playfab_accounts.json), as the service keeps
// them on its side; the rest is kept in memory. Answers come back on a later frame; the errors are the ones the service gives for bad
// input, taken names and missing logins.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using PlayFab.ClientModels;
using PlayFab.SharedModels;
using UnityEngine;
using UnityEngine.Hosting;

namespace PlayFab.SharedModels
{
    public class PlayFabRequestCommon { }
    public class PlayFabResultCommon { public object CustomData; }
}

namespace PlayFab.ClientModels
{
    public enum UserDataPermission { Private, Public }

    public class LoginResult : PlayFabResultCommon { public string PlayFabId; public string SessionTicket; public bool NewlyCreated; }
    public class RegisterPlayFabUserResult : PlayFabResultCommon { public string PlayFabId; public string SessionTicket; public string Username; }
    public class AddUsernamePasswordResult : PlayFabResultCommon { public string Username; }
    public class LinkCustomIDResult : PlayFabResultCommon { }
    public class UnlinkCustomIDResult : PlayFabResultCommon { }
    public class LinkFacebookAccountResult : PlayFabResultCommon { }
    public class UnlinkFacebookAccountResult : PlayFabResultCommon { }
    public class SendAccountRecoveryEmailResult : PlayFabResultCommon { }
    public class UpdateUserDataResult : PlayFabResultCommon { public uint DataVersion; }
    public class GetContentDownloadUrlResult : PlayFabResultCommon { public string URL; }
    public class GetAccountInfoResult : PlayFabResultCommon { public UserAccountInfo AccountInfo; }
    public class GetUserDataResult : PlayFabResultCommon { public Dictionary<string, UserDataRecord> Data; public uint DataVersion; }

    public class UserDataRecord { public string Value; public UserDataPermission? Permission; public DateTime LastUpdated; }
    public class UserFacebookInfo { public string FacebookId; public string FullName; }
    public class UserPrivateAccountInfo { public string Email; }
    public class UserAccountInfo
    {
        public string PlayFabId;
        public string Username;
        public DateTime Created;
        public UserFacebookInfo FacebookInfo;
        public UserPrivateAccountInfo PrivateInfo;
    }

    public class LoginWithCustomIDRequest : PlayFabRequestCommon { public string CustomId; public bool? CreateAccount; public string TitleId; }
    public class LoginWithEmailAddressRequest : PlayFabRequestCommon { public string Email; public string Password; public string TitleId; }
    public class LoginWithPlayFabRequest : PlayFabRequestCommon { public string Username; public string Password; public string TitleId; }
    public class LoginWithFacebookRequest : PlayFabRequestCommon { public string AccessToken; public bool? CreateAccount; public string TitleId; }
    public class RegisterPlayFabUserRequest : PlayFabRequestCommon { public string Username; public string Email; public string Password; public bool? RequireBothUsernameAndEmail; public string TitleId; public string DisplayName; }
    public class AddUsernamePasswordRequest : PlayFabRequestCommon { public string Username; public string Email; public string Password; }
    public class LinkCustomIDRequest : PlayFabRequestCommon { public string CustomId; public bool? ForceLink; }
    public class UnlinkCustomIDRequest : PlayFabRequestCommon { public string CustomId; }
    public class LinkFacebookAccountRequest : PlayFabRequestCommon { public string AccessToken; public bool? ForceLink; }
    public class UnlinkFacebookAccountRequest : PlayFabRequestCommon { }
    public class SendAccountRecoveryEmailRequest : PlayFabRequestCommon { public string Email; public string TitleId; }
    public class GetAccountInfoRequest : PlayFabRequestCommon { public string PlayFabId; }
    public class GetUserDataRequest : PlayFabRequestCommon { public string PlayFabId; public List<string> Keys; }
    public class UpdateUserDataRequest : PlayFabRequestCommon { public Dictionary<string, string> Data; public UserDataPermission? Permission; }
    public class GetContentDownloadUrlRequest : PlayFabRequestCommon { public string Key; public string HttpMethod; public bool? ThruCDN; }
}

namespace PlayFab
{
    /// <summary>
    /// The enum holds only a small subset of the service's error codes, while the SDK's enum lists
    /// many more, so code that checks for a code missing here will not compile against this stub.
    /// </summary>
    public enum PlayFabErrorCode
    {
        Success = 0, InvalidParams = 1000, AccountNotFound = 1001, InvalidEmailAddress = 1005, InvalidPassword = 1007,
        InvalidUsername = 1008, UsernameNotAvailable = 1009, EmailAddressNotAvailable = 1011, InvalidEmailOrPassword = 1142,
        InvalidUsernameOrPassword = 1003, LinkedAccountAlreadyClaimed = 1012, AccountNotLinked = 1014, NotAuthenticated = 1074,
        FacebookAPIError = 1143, ServiceUnavailable = 1123
    }

    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        /// <summary>
        /// Returns only the message here, whereas the SDK's report also adds the per-field error
        /// details that come back with the error.
        /// </summary>
        public string GenerateErrorReport() { return ErrorMessage; }
        public override string ToString() { return Error + ": " + ErrorMessage; }
    }

    public static class PlayFabSettings
    {
        /// <summary>
        /// Read from the PLAYFAB_TITLE_ID environment variable, with a fixed fallback, unlike the
        /// SDK, which takes the title id from its settings asset; the TitleId fields on the
        /// requests are never read by any call in this stub.
        /// </summary>
        public static string TitleId = Environment.GetEnvironmentVariable("PLAYFAB_TITLE_ID") ?? "TOYBOX";
    }

    /// <summary>The accounts and records that the stand-in keeps (tests read them too).</summary>
    public static class PlayFabStandIn
    {
        public class Account
        {
            public string PlayFabId, Username, Email, Password, FacebookId;
            public HashSet<string> CustomIds = new HashSet<string>();
            public Dictionary<string, UserDataRecord> Data = new Dictionary<string, UserDataRecord>();
            public DateTime Created = DateTime.UtcNow;
        }

        /// <summary>What the file holds: the accounts and the id of the signed-in one, if any.</summary>
        class Store { public List<Account> Accounts = new List<Account>(); public string SignedIn; }

        static Store store;
        static Account current;
        static string authKey;
        static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };
        static string StoreFile { get { return Path.Combine(Application.persistentDataPath, "playfab_accounts.json"); } }

        /// <summary>Reads the file on first use; a session signed in when it was written is signed in again.</summary>
        static void Load()
        {
            if (store != null) return;
            store = File.Exists(StoreFile) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(StoreFile), json) : new Store();
            ids = store.Accounts.Count;
            var signedIn = store.Accounts.FirstOrDefault(a => a.PlayFabId == store.SignedIn);
            if (signedIn != null) SignIn(signedIn, false);
        }

        public static List<Account> Accounts { get { Load(); return store.Accounts; } }
        internal static Account Current { get { Load(); return current; } set { current = value; } }
        internal static string AuthKey { get { Load(); return authKey; } set { authKey = value; } }

        internal static void Save()
        {
            Load();
            store.SignedIn = authKey == null ? null : current?.PlayFabId;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(StoreFile, JsonSerializer.Serialize(store, json));
        }

        /// <summary>The addresses that a recovery e-mail was sent to.</summary>
        public static readonly List<string> RecoveryEmails = new List<string>();
        /// <summary>The content requests, in order (key and whether it went through the CDN).</summary>
        public static readonly List<GetContentDownloadUrlRequest> ContentRequests = new List<GetContentDownloadUrlRequest>();
        static int ids;

        static PlayFabStandIn() { Engine.Resetting += () => { store = null; current = null; authKey = null; RecoveryEmails.Clear(); ContentRequests.Clear(); }; }

        internal static Account Create()
        {
            Load();
            var a = new Account { PlayFabId = (0x4A3B1000 + ++ids).ToString("X") };
            store.Accounts.Add(a);
            return a;
        }

        internal static LoginResult SignIn(Account a, bool created)
        {
            Current = a;
            AuthKey = "ticket-" + a.PlayFabId + "-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            return new LoginResult { PlayFabId = a.PlayFabId, SessionTicket = AuthKey, NewlyCreated = created };
        }

        /// <summary>The base of the content download URLs: the setting PLAYFAB_CONTENT_URL, or the
        /// content folder shipped beside the program.</summary>
        public static string ContentBaseUrl
        {
            get
            {
                var set = Environment.GetEnvironmentVariable("PLAYFAB_CONTENT_URL");
                return !string.IsNullOrEmpty(set) ? set.TrimEnd('/') + "/" : new Uri(Application.streamingAssetsPath + "/").AbsoluteUri;
            }
        }
    }
}

namespace PlayFab.Internal
{
    public static class PlayFabHttp
    {
        public static void SetAuthKey(string authKey)
        {
            PlayFabStandIn.AuthKey = authKey;
            if (authKey == null) PlayFabStandIn.Current = null;
            PlayFabStandIn.Save();
        }
    }
}

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        public static bool IsClientLoggedIn() { return PlayFabStandIn.AuthKey != null; }

        static PlayFabStandIn.Account Current { get { return PlayFabStandIn.Current; } }

        /// <summary>Does the work now and answers on a later frame; a call that changes the accounts
        /// or the session writes them to the file.</summary>
        static void Answer<T>(Func<T> work, Action<T> ok, Action<PlayFabError> fail, bool changes = true) where T : PlayFabResultCommon
        {
            T result = null; PlayFabError error = null;
            try
            {
                if (!HostInput.Online) Refuse(PlayFabErrorCode.ServiceUnavailable, "Cannot resolve destination host");
                result = work();
                if (changes) PlayFabStandIn.Save();
            }
            catch (Refusal r) { error = r.Error; }
            var frame = Time.frameCount;
            Engine.Poll(() =>
            {
                if (Time.frameCount <= frame) return false;
                if (error != null) fail?.Invoke(error); else ok?.Invoke(result);
                return true;
            });
        }

        class Refusal : Exception
        {
            public readonly PlayFabError Error;
            public Refusal(PlayFabErrorCode code, string message) : base(message) { Error = new PlayFabError { Error = code, ErrorMessage = message }; }
        }

        static void Refuse(PlayFabErrorCode code, string message) { throw new Refusal(code, message); }
        static PlayFabStandIn.Account LoggedIn()
        {
            if (!IsClientLoggedIn() || Current == null) Refuse(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
            return Current;
        }

        static readonly Regex EmailPattern = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        static void CheckNewCredentials(string username, string email, string password, bool requireBoth, PlayFabStandIn.Account self)
        {
            if (requireBoth && (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(email))) Refuse(PlayFabErrorCode.InvalidParams, "Invalid input parameters: Username and Email are both required");
            if (!string.IsNullOrEmpty(email) && !EmailPattern.IsMatch(email)) Refuse(PlayFabErrorCode.InvalidEmailAddress, "Email address is not valid.");
            if (!string.IsNullOrEmpty(username) && (username.Length < 3 || username.Length > 20)) Refuse(PlayFabErrorCode.InvalidUsername, "Username must be between 3 and 20 characters.");
            if (password == null || password.Length < 6 || password.Length > 100) Refuse(PlayFabErrorCode.InvalidPassword, "Password must be between 6 and 100 characters.");
            if (!string.IsNullOrEmpty(email) && PlayFabStandIn.Accounts.Any(a => a != self && string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase)))
                Refuse(PlayFabErrorCode.EmailAddressNotAvailable, "Email address not available");
            if (!string.IsNullOrEmpty(username) && PlayFabStandIn.Accounts.Any(a => a != self && string.Equals(a.Username, username, StringComparison.OrdinalIgnoreCase)))
                Refuse(PlayFabErrorCode.UsernameNotAvailable, "Username not available");
        }

        static string FacebookUser(string token)
        {
            var id = Facebook.Unity.FB.UserIdForToken(token);
            if (id == null) Refuse(PlayFabErrorCode.FacebookAPIError, "Error from Facebook: invalid access token");
            return id;
        }

        /// <summary>
        /// Every call in this stub ignores customData and extraHeaders, so results always come back
        /// with CustomData null, unlike the SDK, which hands the caller's customData back on the
        /// result.
        /// </summary>
        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                if (string.IsNullOrEmpty(request.CustomId)) Refuse(PlayFabErrorCode.InvalidParams, "Invalid input parameters: CustomId is required");
                var a = PlayFabStandIn.Accounts.FirstOrDefault(x => x.CustomIds.Contains(request.CustomId));
                var created = false;
                if (a == null)
                {
                    if (request.CreateAccount != true) Refuse(PlayFabErrorCode.AccountNotFound, "User not found");
                    a = PlayFabStandIn.Create();
                    a.CustomIds.Add(request.CustomId);
                    created = true;
                }
                return PlayFabStandIn.SignIn(a, created);
            }, resultCallback, errorCallback);
        }

        public static void LoginWithEmailAddress(LoginWithEmailAddressRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                var a = PlayFabStandIn.Accounts.FirstOrDefault(x => x.Email != null && string.Equals(x.Email, request.Email, StringComparison.OrdinalIgnoreCase));
                if (a == null || a.Password != request.Password) Refuse(PlayFabErrorCode.InvalidEmailOrPassword, "Invalid email address or password");
                return PlayFabStandIn.SignIn(a, false);
            }, resultCallback, errorCallback);
        }

        public static void LoginWithPlayFab(LoginWithPlayFabRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                var a = PlayFabStandIn.Accounts.FirstOrDefault(x => x.Username != null && string.Equals(x.Username, request.Username, StringComparison.OrdinalIgnoreCase));
                if (a == null || a.Password != request.Password) Refuse(PlayFabErrorCode.InvalidUsernameOrPassword, "Invalid username or password");
                return PlayFabStandIn.SignIn(a, false);
            }, resultCallback, errorCallback);
        }

        public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                var fb = FacebookUser(request.AccessToken);
                var a = PlayFabStandIn.Accounts.FirstOrDefault(x => x.FacebookId == fb);
                var created = false;
                if (a == null)
                {
                    if (request.CreateAccount != true) Refuse(PlayFabErrorCode.AccountNotFound, "User not found");
                    a = PlayFabStandIn.Create();
                    a.FacebookId = fb;
                    created = true;
                }
                return PlayFabStandIn.SignIn(a, created);
            }, resultCallback, errorCallback);
        }

        public static void RegisterPlayFabUser(RegisterPlayFabUserRequest request, Action<RegisterPlayFabUserResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                CheckNewCredentials(request.Username, request.Email, request.Password, request.RequireBothUsernameAndEmail != false, null);
                var a = PlayFabStandIn.Create();
                a.Username = request.Username; a.Email = request.Email; a.Password = request.Password;
                var login = PlayFabStandIn.SignIn(a, true);
                return new RegisterPlayFabUserResult { PlayFabId = a.PlayFabId, SessionTicket = login.SessionTicket, Username = a.Username };
            }, resultCallback, errorCallback);
        }

        public static void AddUsernamePassword(AddUsernamePasswordRequest request, Action<AddUsernamePasswordResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                var a = LoggedIn();
                if (string.IsNullOrEmpty(request.Username) || string.IsNullOrEmpty(request.Email)) Refuse(PlayFabErrorCode.InvalidParams, "Invalid input parameters: Username and Email are required");
                if (a.Username != null) Refuse(PlayFabErrorCode.InvalidParams, "This account already has a username and password");
                CheckNewCredentials(request.Username, request.Email, request.Password, true, a);
                a.Username = request.Username; a.Email = request.Email; a.Password = request.Password;
                return new AddUsernamePasswordResult { Username = a.Username };
            }, resultCallback, errorCallback);
        }

        public static void LinkCustomID(LinkCustomIDRequest request, Action<LinkCustomIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                var a = LoggedIn();
                var other = PlayFabStandIn.Accounts.FirstOrDefault(x => x != a && x.CustomIds.Contains(request.CustomId));
                if (other != null)
                {
                    if (request.ForceLink != true) Refuse(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "Linked account already claimed");
                    other.CustomIds.Remove(request.CustomId);
                }
                a.CustomIds.Add(request.CustomId);
                return new LinkCustomIDResult();
            }, resultCallback, errorCallback);
        }

        public static void UnlinkCustomID(UnlinkCustomIDRequest request, Action<UnlinkCustomIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                LoggedIn().CustomIds.Remove(request.CustomId);
                return new UnlinkCustomIDResult();
            }, resultCallback, errorCallback);
        }

        public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                var a = LoggedIn();
                var fb = FacebookUser(request.AccessToken);
                var other = PlayFabStandIn.Accounts.FirstOrDefault(x => x != a && x.FacebookId == fb);
                if (other != null)
                {
                    if (request.ForceLink != true) Refuse(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "Linked account already claimed");
                    other.FacebookId = null;
                }
                a.FacebookId = fb;
                return new LinkFacebookAccountResult();
            }, resultCallback, errorCallback);
        }

        public static void UnlinkFacebookAccount(UnlinkFacebookAccountRequest request, Action<UnlinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                var a = LoggedIn();
                if (a.FacebookId == null) Refuse(PlayFabErrorCode.AccountNotLinked, "No Facebook account is linked to this account");
                a.FacebookId = null;
                return new UnlinkFacebookAccountResult();
            }, resultCallback, errorCallback);
        }

        public static void SendAccountRecoveryEmail(SendAccountRecoveryEmailRequest request, Action<SendAccountRecoveryEmailResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                if (string.IsNullOrEmpty(request.Email) || !EmailPattern.IsMatch(request.Email)) Refuse(PlayFabErrorCode.InvalidEmailAddress, "Email address is not valid.");
                if (!PlayFabStandIn.Accounts.Any(x => string.Equals(x.Email, request.Email, StringComparison.OrdinalIgnoreCase))) Refuse(PlayFabErrorCode.AccountNotFound, "No account with that email address");
                PlayFabStandIn.RecoveryEmails.Add(request.Email);
                return new SendAccountRecoveryEmailResult();
            }, resultCallback, errorCallback, changes: false);
        }

        /// <summary>
        /// request.PlayFabId is ignored, and the answer always describes the signed-in account,
        /// whereas the service looks up the player that the request names.
        /// </summary>
        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                var a = LoggedIn();
                return new GetAccountInfoResult
                {
                    AccountInfo = new UserAccountInfo
                    {
                        PlayFabId = a.PlayFabId,
                        Username = a.Username,
                        Created = a.Created,
                        FacebookInfo = a.FacebookId == null ? null : new UserFacebookInfo { FacebookId = a.FacebookId },
                        PrivateInfo = new UserPrivateAccountInfo { Email = a.Email }
                    }
                };
            }, resultCallback, errorCallback, changes: false);
        }

        /// <summary>
        /// request.PlayFabId is ignored, so the caller's own records come back, private ones
        /// included, and DataVersion stays 0; the service instead returns another player's data
        /// when given that player's id, without the private records, and reports the data version.
        /// </summary>
        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                var data = LoggedIn().Data.Where(kv => request.Keys == null || request.Keys.Contains(kv.Key)).ToDictionary(kv => kv.Key, kv => kv.Value);
                return new GetUserDataResult { Data = data };
            }, resultCallback, errorCallback, changes: false);
        }

        /// <summary>
        /// The result's DataVersion is always 0 here, while the service reports the version of the
        /// data after the write.
        /// </summary>
        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                var a = LoggedIn();
                foreach (var kv in request.Data ?? new Dictionary<string, string>())
                {
                    if (kv.Value == null) a.Data.Remove(kv.Key);
                    else a.Data[kv.Key] = new UserDataRecord { Value = kv.Value, Permission = request.Permission ?? UserDataPermission.Private, LastUpdated = DateTime.UtcNow };
                }
                return new UpdateUserDataResult();
            }, resultCallback, errorCallback);
        }

        /// <summary>
        /// HttpMethod and ThruCDN are only recorded and never change the answer; the URL is the
        /// base joined to the key, whereas the service returns a signed link that expires after a
        /// while.
        /// </summary>
        public static void GetContentDownloadUrl(GetContentDownloadUrlRequest request, Action<GetContentDownloadUrlResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Answer(() =>
            {
                LoggedIn();
                if (string.IsNullOrEmpty(request.Key)) Refuse(PlayFabErrorCode.InvalidParams, "Invalid input parameters: Key is required");
                PlayFabStandIn.ContentRequests.Add(request);
                return new GetContentDownloadUrlResult { URL = PlayFabStandIn.ContentBaseUrl + request.Key.TrimStart('/') };
            }, resultCallback, errorCallback, changes: false);
        }
    }
}
