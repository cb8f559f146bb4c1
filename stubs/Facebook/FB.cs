// Stand-in for the Facebook Unity SDK (FB, FBResult, Facebook.HttpMethod): signs in as the player in social.json.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod { GET, POST }
}

public class FBResult
{
    public FBResult(string text, string error = null)
    {
        Text = text;
        Error = error;
    }

    public string Text { get; private set; }
    public string Error { get; private set; }
}

public static class FB
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isGameShown);
    public delegate void FacebookDelegate(FBResult result);

    // The session lasts across starts like the SDK's stored access token (kept with the device data).
    const string SessionKey = "FacebookStandInSession";

    // What the stand-in was asked to publish, for tests and logs.
    public static readonly List<string> Posts = new List<string>();
    public static readonly List<string> Requests = new List<string>();

    public static bool IsLoggedIn { get { return PlayerPrefs.GetInt(SessionKey, 0) == 1; } }
    public static string UserId { get { return IsLoggedIn ? SocialAccounts.Player.Id.ToString() : ""; } }
    public static string AccessToken { get { return IsLoggedIn ? "stand-in-token-" + UserId : ""; } }

    /// <summary>
    /// onHideUnity is never called and authResponse is ignored here, unlike the SDK.
    /// </summary>
    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        if (onInitComplete != null)
            EngineHost.Post(() => onInitComplete());
    }

    /// <summary>
    /// Signs in at once and ignores scope, where the SDK shows a login dialog the player may
    /// cancel.
    /// </summary>
    public static void Login(string scope = "", FacebookDelegate callback = null)
    {
        PlayerPrefs.SetInt(SessionKey, 1);
        JObject auth = new JObject { ["user_id"] = UserId, ["access_token"] = AccessToken, ["is_logged_in"] = true };
        Answer(callback, auth.ToString(Newtonsoft.Json.Formatting.None), null);
    }

    public static void Logout()
    {
        PlayerPrefs.DeleteKey(SessionKey);
    }

    /// <summary>
    /// Only GET me, GET me/friends and POST me/feed get an answer here, while the SDK sends any
    /// path to the Graph API.
    /// </summary>
    public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
    {
        if (!IsLoggedIn)
        {
            Answer(callback, "", "An active access token must be used to query information about the current user.");
            return;
        }
        string path = query.Split('?')[0].Trim('/');
        if (path == "me" && method == Facebook.HttpMethod.GET)
        {
            Answer(callback, SocialAccounts.Player.ToJson().ToString(Newtonsoft.Json.Formatting.None), null);
        }
        else if (path == "me/friends" && method == Facebook.HttpMethod.GET)
        {
            Answer(callback, new JObject { ["data"] = SocialAccounts.FriendsJson() }.ToString(Newtonsoft.Json.Formatting.None), null);
        }
        else if (path == "me/feed" && method == Facebook.HttpMethod.POST)
        {
            string message = null;
            if (formData == null || !formData.TryGetValue("message", out message) || string.IsNullOrEmpty(message))
            {
                Answer(callback, "", "(#100) Missing message or attachment");
                return;
            }
            Posts.Add(message);
            Debug.Log("Facebook stand-in: posted \"" + message + "\"");
            Answer(callback, new JObject { ["id"] = UserId + "_" + Posts.Count }.ToString(Newtonsoft.Json.Formatting.None), null);
        }
        else
        {
            Answer(callback, "", "(#803) Unknown path: " + method + " " + query);
        }
    }

    /// <summary>
    /// No dialog is shown, and filters, excludeIds, maxRecipients, data and title are ignored,
    /// where the SDK opens a request dialog.
    /// </summary>
    public static void AppRequest(string message, string[] to = null, string filters = "", string[] excludeIds = null,
        int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
    {
        if (!IsLoggedIn)
        {
            Answer(callback, "", "An active access token must be used.");
            return;
        }
        JArray sentTo = new JArray();
        if (to != null)
        {
            foreach (string id in to)
            {
                long n;
                if (!long.TryParse(id, out n) || !SocialAccounts.IsFriend(n))
                {
                    Answer(callback, "", "(#100) Invalid recipient " + id);
                    return;
                }
                sentTo.Add(id);
            }
        }
        Requests.Add(string.Join(",", to ?? new string[0]) + ":" + message);
        Debug.Log("Facebook stand-in: request to " + string.Join(",", to ?? new string[0]) + " \"" + message + "\"");
        Answer(callback, new JObject { ["request"] = Requests.Count.ToString(), ["to"] = sentTo }.ToString(Newtonsoft.Json.Formatting.None), null);
    }

    // The SDK answers asynchronously: the callback runs at the next frame.
    static void Answer(FacebookDelegate callback, string text, string error)
    {
        if (callback != null)
            EngineHost.Post(() => callback(new FBResult(text, error)));
    }
}
