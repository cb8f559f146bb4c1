/*
 * Sends Weibo REST calls as Unity coroutines and hands each response back by message. Each public
 * method starts a coroutine that builds a request: a query string for user, friends and logout, or
 * a POST form for share and invite. The coroutine yields until the WWW finishes, then calls
 * SendMessage on this GameObject with either the response text or the error text under one method
 * name, except Logout, which only logs. The static Instance is set in Start, so callers must wait
 * until this component has started.
 */
using UnityEngine;
using System.Collections;
using Pathfinding.Serialization.JsonFx;

class InviteData
{
    public string text;
}

public class SinaWeiboOpenAPI : MonoBehaviour {
    const string UserURL = "https://api.weibo.com/2/users/show.json";
    const string FriendListURL = "https://api.weibo.com/2/friendships/friends/bilateral.json";
    const string ShareURL = "https://api.weibo.com/2/statuses/update.json";
    const string InviteURL = "https://m.api.weibo.com/2/messages/invite.json";
    const string logoutURL = "https://api.weibo.com/oauth2/revokeoauth2";
    
    public static SinaWeiboOpenAPI Instance;

    void Start()
    {
        Instance = this;
    }

    public void GetUserInfo(string token, string UID) {
        Debug.Log("开始获取用户信息");
        StartCoroutine(_GetUserInfo(token,UID));
    }

    IEnumerator _GetUserInfo(string token, string UID)
    {
        string url = UserURL + "?uid=" + UID + "&access_token=" + token;
        WWW www = new WWW(url);
        // Yielding the WWW suspends the coroutine until the download completes or fails; only then
        // are text and error meaningful.
        yield return www;
        if (www.error == null)
        {
            Debug.Log("得到用户信息:" + www.text);
            // SendMessage reaches a method of this name on every component of this GameObject, and
            // with default options logs an error if none exists. Success and failure share one
            // callback, so receivers must tell a response body from an error string themselves.
            gameObject.SendMessage("OnGetUser", www.text);
        }
        else
        {
            Debug.Log("_GetUserInfo 出错:" + www.error);
            gameObject.SendMessage("OnGetUser", www.error);
        }
    }

    public void GetFriendList(string token, string UID)
    {
        Debug.Log("开始获取好友列表");
        StartCoroutine(_GetFriendList(token,UID));
    }

    IEnumerator _GetFriendList(string token, string UID)
    {
        string url = FriendListURL + "?uid=" + UID + "&access_token=" + token;
        Debug.Log("_GetFriendList url :" + url);
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
        {
            Debug.Log("得到好友列表:" + www.text);
            gameObject.SendMessage("OnGetFriends", www.text);
        }
        else
        {
            Debug.Log("_GetFriendList 出错:" + www.error);
            gameObject.SendMessage("OnGetFriends", www.error);
        }

    }

    public void Share(string token, string UID, string data)
    {
        StartCoroutine(_Share(token, UID, data));
    }

    IEnumerator _Share(string token, string UID, string data)
    {
        WWWForm form = new WWWForm();
        form.AddField("access_token", token);
        form.AddField("status", data);
        // Passing a form makes WWW send a POST instead of a GET.
        WWW www = new WWW(ShareURL, form);
        yield return www;
        if (www.error == null)
        {
            Debug.Log("分享成功:" + www.text);
            gameObject.SendMessage("OnShare", www.text);
        }
        else
        {
            Debug.Log("分享出错:" + www.error);
            gameObject.SendMessage("OnShare", www.error);
        }

    }

    public void Invite(string token, string UID, string text)
    {
        StartCoroutine(_Invite(token, UID, text));
    }

    IEnumerator _Invite(string token, string UID, string text)
    {
        WWWForm form = new WWWForm();
        form.AddField("access_token", token);
        form.AddField("uid", UID);
        InviteData inviteData = new InviteData();
        inviteData.text = text;
        // The text is wrapped in a JSON object with one text field and sent as the data form
        // field, so hi becomes {"text":"hi"}.
        string inviteDataStr = JsonWriter.Serialize(inviteData);
        Debug.Log("开始邀请:" + inviteDataStr);
        form.AddField("data", inviteDataStr);
        WWW www = new WWW(InviteURL, form);
        yield return www;
        if (www.error == null)
        {
            Debug.Log("邀请成功:" + www.text);
            gameObject.SendMessage("OnInvite", www.text);
        }
        else
        {
            Debug.Log("邀请出错:" + www.error);
            gameObject.SendMessage("OnInvite", www.error);
        }

    }

    public void Logout(string token)
    {
        StartCoroutine(_Logout(token));
    }

    IEnumerator _Logout(string token)
    {
        string url = logoutURL + "?access_token=" + token ;
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
        {
            Debug.Log("登出成功:" + www.text);
        }
        else
        {
            Debug.Log("登出出错:" + www.error);
        }

    }

}
