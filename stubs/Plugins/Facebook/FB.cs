// Stand-in for the Facebook Unity SDK (7.x API), a sign-in service. Its Graph answers come from the JSON file named by
// the setting FACEBOOK_GRAPH: {"logged_in": bool (a session kept from an earlier run), "me": {...}, "friends": [...],
// "invitable_friends": [ids], "apprequests": [...]}. Login signs in the "me" user; an app request gets a new request
// id and its recipients; DELETE of a request id removes that request. Callbacks come on a later frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Facebook
{
}

namespace Facebook.Unity
{
    public enum HttpMethod { GET, POST, DELETE }

    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IShareResult : IResult { }

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }
        IEnumerable<string> To { get; }
    }

    internal sealed class Result : ILoginResult, IGraphResult, IShareResult, IAppRequestResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public string RequestID { get; set; }
        public IEnumerable<string> To { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
    }

    public static class FB
    {
        private static Hashtable s_graph = new Hashtable();
        private static int s_last_request_id;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        public static void Init(string appId, bool cookie = true, bool logging = true, bool status = true, bool xfbml = false, bool frictionlessRequests = true,
                                string authResponse = null, string javascriptSDKLocale = "en_US", HideUnityDelegate onHideUnity = null, InitDelegate onInitComplete = null)
        {
            string path = Environment.GetEnvironmentVariable("FACEBOOK_GRAPH");
            s_graph = (!string.IsNullOrEmpty(path) && File.Exists(path) ? JSONUtility.decode_json(File.ReadAllText(path)) as Hashtable : null) ?? new Hashtable();
            log("init app " + appId);
            StandInFrames.later(() =>
            {
                IsInitialized = true;
                if (true.Equals(s_graph["logged_in"])) sign_in();
                onInitComplete?.Invoke();
            });
        }

        public static void ActivateApp() { log("app activated"); }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            log("login with " + string.Join(",", permissions ?? new string[0]));
            StandInFrames.later(() =>
            {
                bool signed_in = s_graph["me"] is Hashtable;
                if (signed_in) sign_in();
                // Permissions are only logged and never granted or refused, and no dialog appears;
                // unlike the real SDK, success depends only on whether the graph file has a "me"
                // object.
                callback?.Invoke(new Result { Error = signed_in ? null : "Login refused", RawResult = "{}" });
            });
        }

        public static void LogOut()
        {
            IsLoggedIn = false;
            AccessToken.CurrentAccessToken = null;
            log("logged out");
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            log(method + " " + query);
            var result = new Result();
            // The query string and formData are ignored, unlike the real Graph API, which applies
            // fields and other parameters; a POST to a known path answers as a GET would.
            string path = query.Split('?')[0];
            var requests = s_graph["apprequests"] as ArrayList ?? new ArrayList();
            if (!IsLoggedIn)
            {
                result.Error = "Not logged in";
            }
            else if (method == HttpMethod.DELETE)
            {
                var request = requests.Cast<Hashtable>().FirstOrDefault(r => (string)r["id"] == path);
                requests.Remove(request);
                result.RawResult = "{\"success\":" + (request != null ? "true" : "false") + "}";
            }
            else if (path == "/me")
            {
                result.RawResult = ((Hashtable)s_graph["me"]).to_json();
            }
            else if (path == "/me/friends")
            {
                var friends = s_graph["friends"] as ArrayList ?? new ArrayList();
                result.RawResult = new Hashtable { { "data", friends }, { "summary", new Hashtable { { "total_count", friends.Count } } } }.to_json();
            }
            else if (path == "/me/apprequests")
            {
                result.RawResult = new Hashtable { { "data", requests } }.to_json();
            }
            else
            {
                result.Error = "Unknown Graph path " + path;
            }
            if (callback != null) StandInFrames.later(() => callback(result));
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
                                      int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            // With no recipients given, the request goes straight to every invitable friend; the
            // real SDK shows a friend picker. filters, excludeIds, maxRecipients and title are
            // ignored here.
            var recipients = (to ?? (s_graph["invitable_friends"] as ArrayList ?? new ArrayList()).Cast<string>()).ToList();
            var result = new Result();
            if (!IsLoggedIn)
            {
                result.Error = "Not logged in";
            }
            else if (recipients.Count == 0)
            {
                result.RawResult = "{\"cancelled\":true}";
            }
            else
            {
                result.RequestID = "request-" + (++s_last_request_id);
                result.To = recipients;
                result.RawResult = new Hashtable { { "request", result.RequestID }, { "to", recipients } }.to_json();
            }
            log("app request \"" + message + "\" to " + string.Join(",", recipients) + " data " + data);
            StandInFrames.later(() => callback?.Invoke(result));
        }

        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "",
                                     Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
        {
            // toId, picture, caption, description and mediaSource are ignored, and no share dialog
            // is shown as in the real SDK.
            var result = IsLoggedIn ? new Result { RawResult = "{\"id\":\"post-" + Guid.NewGuid().ToString("N") + "\"}" } : new Result { Error = "Not logged in" };
            log("feed post " + linkName + " " + link);
            StandInFrames.later(() => callback?.Invoke(result));
        }

        private static void sign_in()
        {
            IsLoggedIn = true;
            AccessToken.CurrentAccessToken = new AccessToken { TokenString = Guid.NewGuid().ToString("N"), UserId = (string)((Hashtable)s_graph["me"])["id"] };
            log("signed in as " + AccessToken.CurrentAccessToken.UserId);
        }

        private static void log(string message) { UnityEngine.Debug.Log("Facebook: " + message); }
    }
}
