// Stand-in for the Weibo Java invoker (cn.pritavio.stone.SinaWeiboInvoker): signs in as the player in social.json and answers on "GameManager".
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class SinaWeiboInvoker
{
    const string Receiver = "GameManager";
    // The session lasts across starts like the SDK's stored token (kept with the device data).
    const string SessionKey = "WeiboStandInSession";

    // What was published, for tests and logs.
    public static readonly List<string> Shares = new List<string>();
    public static readonly List<string> Invites = new List<string>();

    static bool LoggedIn { get { return PlayerPrefs.GetInt(SessionKey, 0) == 1; } }

    public static SinaWeiboInvoker NewInstance()
    {
        return new SinaWeiboInvoker();
    }

    // A stored session is reported as already signed in ("0").
    public void Init(AndroidJavaObject activity, string appKey)
    {
        Debug.Log("Weibo stand-in: init " + appKey);
        if (LoggedIn)
            Send("OnLogin", "0");
    }

    public void Login()
    {
        PlayerPrefs.SetInt(SessionKey, 1);
        Send("OnLogin", "1");
    }

    public string GetUID()
    {
        return LoggedIn ? SocialAccounts.Player.Id.ToString() : "-1";
    }

    public void GetUser()
    {
        Send("OnGetUser", LoggedIn ? SocialAccounts.Player.ToJson().ToString(Formatting.None) : Error(21332, "/2/users/show.json"));
    }

    public void GetUserFriendList()
    {
        if (!LoggedIn)
        {
            Send("OnGetFriends", Error(21332, "/2/friendships/friends/bilateral.json"));
            return;
        }
        JArray users = SocialAccounts.FriendsJson();
        Send("OnGetFriends", new JObject { ["users"] = users, ["total_number"] = users.Count }.ToString(Formatting.None));
    }

    public void Share(string text)
    {
        if (!LoggedIn || string.IsNullOrEmpty(text))
        {
            Send("OnShare", Error(LoggedIn ? 10016 : 21332, "/2/statuses/update.json"));
            return;
        }
        Shares.Add(text);
        Debug.Log("Weibo stand-in: shared \"" + text + "\"");
        JObject status = new JObject { ["id"] = Shares.Count, ["text"] = text, ["user"] = SocialAccounts.Player.ToJson() };
        Send("OnShare", status.ToString(Formatting.None));
    }

    public void Invite(string uid, string text, string url)
    {
        long id;
        if (!LoggedIn || !long.TryParse(uid, out id) || !SocialAccounts.IsFriend(id))
        {
            Send("OnInvite", Error(LoggedIn ? 20003 : 21332, "/2/messages/invite.json"));
            return;
        }
        Invites.Add(uid + ":" + text);
        Debug.Log("Weibo stand-in: invited " + uid + " \"" + text + "\"");
        JObject answer = new JObject
        {
            ["sender_id"] = SocialAccounts.Player.Id,
            ["receiver_id"] = id,
            ["type"] = "invite",
            ["data"] = new JObject { ["text"] = text, ["url"] = url },
        };
        Send("OnInvite", answer.ToString(Formatting.None));
    }

    // The game clears its own login state; nothing is sent back.
    public void LogOut()
    {
        PlayerPrefs.DeleteKey(SessionKey);
    }

    // Weibo's error reply shape.
    static string Error(int code, string request)
    {
        string text = code == 21332 ? "invalid_access_token" : code == 20003 ? "User does not exists!" : "content is null!";
        return new JObject { ["error"] = text, ["error_code"] = code, ["request"] = request }.ToString(Formatting.None);
    }

    static void Send(string method, string arg)
    {
        UnityPlayer.UnitySendMessage(Receiver, method, arg);
    }
}
