// Stand-in for the Facebook SDK (Facebook.Unity). Not the SDK: signed out until a login call; the
// friends and the app requests are what the game sends or what a test (or the start's setup file)
// puts here, kept in memory; a profile picture is a blank texture.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public enum HttpMethod { GET, DELETE }
    public enum OGActionType { SEND, ASKFOR }
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }
    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IGraphResult : IResult { Texture2D Texture { get; } }
    public interface IAppRequestResult : IResult { string RequestID { get; } IEnumerable<string> To { get; } }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
        public string TokenString { get; internal set; }
    }

    internal sealed class Result : IGraphResult, ILoginResult, IAppRequestResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; } = "";
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
        public Texture2D Texture { get; set; }
        public AccessToken AccessToken { get; set; }
        public string RequestID { get; set; }
        public IEnumerable<string> To { get; set; } = new string[0];
    }

    /// <summary>One app request as the Graph API lists it for the signed-in player.</summary>
    public sealed class StandInRequest
    {
        public string Id, FromId, FromName, Data, Message;
    }

    public static class FB
    {
        /// <summary>The signed-in player's id and name once logged in.</summary>
        public static string UserId = "100", UserName = "Player";
        /// <summary>Friends who play; what FB.AppRequest may send to.</summary>
        public static readonly Dictionary<string, string> Friends = new Dictionary<string, string>();
        /// <summary>Requests sent to the signed-in player, as a test or the start's setup puts them.</summary>
        public static readonly List<StandInRequest> Inbox = new List<StandInRequest>();
        /// <summary>Requests the game sent, for a test to read.</summary>
        public static readonly List<StandInRequest> Sent = new List<StandInRequest>();
        private static int _nextId = 1;

        static FB() { Engine.ResetHooks += () => { IsInitialized = false; IsLoggedIn = false; Friends.Clear(); Inbox.Clear(); Sent.Clear(); AccessToken.CurrentAccessToken = null; }; }

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            LoadSetup();
            Deferred.Call(() => { IsInitialized = true; onInitComplete?.Invoke(); });
        }

        private sealed class Setup { public Dictionary<string, string> Friends = new Dictionary<string, string>(); public List<StandInRequest> Inbox = new List<StandInRequest>(); }

        /// <summary>The start's setup: friends and received requests from facebook.json in the save folder, read at each start.</summary>
        private static void LoadSetup()
        {
            string path = System.IO.Path.Combine(Application.persistentDataPath, "facebook.json");
            if (!System.IO.File.Exists(path)) return;
            var setup = System.Text.Json.JsonSerializer.Deserialize<Setup>(System.IO.File.ReadAllText(path), new System.Text.Json.JsonSerializerOptions { IncludeFields = true });
            foreach (var friend in setup.Friends) Friends[friend.Key] = friend.Value;
            Inbox.AddRange(setup.Inbox);
        }
        /// <summary>
        /// An empty body here, unlike the SDK's ActivateApp, which logs an app activation event for
        /// Facebook's analytics.
        /// </summary>
        public static void ActivateApp() { }
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            // The permissions are ignored and the login always succeeds on a later frame, where
            // the SDK shows its login dialog and may report a cancel or an error.
            Deferred.Call(() =>
            {
                IsLoggedIn = true;
                AccessToken.CurrentAccessToken = new AccessToken { UserId = UserId, TokenString = "stand-in" };
                Debug.Log("Facebook: logged in as " + UserName);
                callback?.Invoke(new Result { AccessToken = AccessToken.CurrentAccessToken, RawResult = "{}" });
            });
        }
        public static void LogOut() { IsLoggedIn = false; AccessToken.CurrentAccessToken = null; Debug.Log("Facebook: logged out"); }

        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            AppRequest(message, to, null, null, null, data, title, callback);
        }
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            // When no recipients are given, every friend kept here receives the request, unlike
            // the SDK, which lets the player choose in its dialog; filters, excluded ids, the
            // limit and the title are ignored.
            var recipients = (to ?? Friends.Keys).ToList();
            Deferred.Call(() =>
            {
                if (!IsLoggedIn || recipients.Count == 0) { callback?.Invoke(new Result { Cancelled = true }); return; }
                string id = (_nextId++).ToString();
                foreach (var friend in recipients)
                    Sent.Add(new StandInRequest { Id = id, FromId = UserId, FromName = UserName, Data = data, Message = message + " -> " + friend });
                Debug.Log("Facebook: request '" + data + "' sent to " + string.Join(",", recipients));
                callback?.Invoke(new Result { RequestID = id, To = recipients, RawResult = "{\"request\":\"" + id + "\"}" });
            });
        }

        /// <summary>Answers "me/apprequests" with the inbox, a DELETE of a request id by removing it, and a picture query with a blank texture.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Deferred.Call(() =>
            {
                var result = new Result();
                // Unlike the Graph API, only these few queries get an answer; any other query
                // succeeds with an empty result and no error, and form data is ignored.
                if (!IsLoggedIn) result.Error = "Not logged in";
                else if (query.Contains("picture")) result.Texture = new Texture2D(50, 50);
                else if (method == HttpMethod.DELETE)
                {
                    string id = query.Trim('/').Split('/', '?')[0];
                    Inbox.RemoveAll(r => r.Id == id || r.Id + "_" + UserId == id);
                    result.RawResult = "{\"success\":true}";
                }
                else if (query.Contains("apprequests"))
                {
                    var data = Inbox.Select(r => (object)new Dictionary<string, object>
                    {
                        { "id", r.Id + "_" + UserId }, { "data", r.Data }, { "message", r.Message ?? "" },
                        { "from", new Dictionary<string, object> { { "id", r.FromId }, { "name", r.FromName } } }
                    }).ToList();
                    result.ResultDictionary = new Dictionary<string, object> { { "data", data } };
                    result.RawResult = System.Text.Json.JsonSerializer.Serialize(result.ResultDictionary);
                }
                callback?.Invoke(result);
            });
        }
    }
}
