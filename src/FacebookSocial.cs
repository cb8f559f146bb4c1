/*
 * Connects the game to Facebook through the FB SDK behind the SocialPlatformBase interface. The
 * constructor starts FB.Init, and both the init and login callbacks tell GameManager about the
 * login state by sending it an "OnLogin" message. Each StartGet method clears its cached value and
 * then issues a Graph API GET. The callback passes the raw response text to the matching Notify
 * method, which parses it with JsonFx into SocialUser objects and then calls SaveUserInfo. Share
 * posts to the user's feed, and Invite sends an app request; their results go to a dialog or to
 * SocialPlatformManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class FaceBookSocial : SocialPlatformBase
{
    public FaceBookSocial()
    {
        // Init is asynchronous, so login state is only known once InitComplete runs.
        FB.Init(InitComplete, null);
    }

	public override void Login()
	{
        // The permission scopes are passed as one comma-separated string; AuthCallback runs when
        // the dialog closes.
        FB.Login("email,basic_info,publish_actions", AuthCallback);
	}

    /// <summary>
    /// Reports "0" if a session already exists at init time and "-1" otherwise, so GameManager can
    /// tell an existing session apart from a new login.
    /// </summary>
    void InitComplete()
    {
        Debug.Log("完成facebook初始化");
        Debug.Log(FB.IsLoggedIn ? "已登陆:" + FB.UserId : "未登陆");
        GameManager.Instance.gameObject.SendMessage("OnLogin", FB.IsLoggedIn ? "0" : "-1");
    }

    /// <summary>
    /// A successful interactive login reports "1". A cancelled or failed login sends no message at
    /// all and only writes a log entry.
    /// </summary>
    void AuthCallback(FBResult result)
    {
          if (FB.IsLoggedIn) {
            Debug.Log(FB.UserId);
            GameManager.Instance.gameObject.SendMessage("OnLogin", "1");
         } else {
            Debug.Log("User cancelled login");
         }
    }
    
	/// <summary>
	/// Expects JSON with a "data" array of objects holding id and name. The avatar URL is built
	/// from each friend id rather than read from the response. Any exception leaves an empty map
	/// and not null: bad JSON, a missing "data" array, or a repeated id (Dictionary.Add throws on
	/// it). SaveUserInfo runs whether or not parsing succeeded.
	/// </summary>
	public override void NotifyFriendList(string friends)
	{
        try
        {
            FacebookUsers users = Pathfinding.Serialization.JsonFx.JsonReader.Deserialize<FacebookUsers>(friends);
            int Count = users.data.Length;
            friendInfoMap = new Dictionary<long, SocialUser>();
            for (int i = 0; i < Count; i++)
            {
                SocialUser friendinfo = new SocialUser();
                friendinfo.id = users.data[i].id;
                friendinfo.iconURL = "http://graph.facebook.com/" + friendinfo.id + "/picture?type=square";
                friendinfo.name = users.data[i].name;
                friendInfoMap.Add(users.data[i].id, friendinfo);
            }
            Debug.Log("好友数:" + friendInfoMap.Count);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
            friendInfoMap = new Dictionary<long, SocialUser>();
        }
        SaveUserInfo();
	}
    
    /// <summary>
    /// The avatar URL comes from FB.UserId, not from the parsed id. A parse failure stores a
    /// default SocialUser, whose id defaults to -1 in FacebookUser, before SaveUserInfo runs.
    /// </summary>
    public override void NotifyUserInfo(string userInfo)
    {
        try
        {
            FacebookUser user = Pathfinding.Serialization.JsonFx.JsonReader.Deserialize<FacebookUser>(userInfo);

            string url = "http://graph.facebook.com/" + FB.UserId + "/picture?type=square";
            MySocialUser = new SocialUser();
            MySocialUser.id = user.id;
            MySocialUser.name = user.name;
            MySocialUser.iconURL = url;
            Debug.Log(MySocialUser.name);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
            MySocialUser = new SocialUser();
        }

        SaveUserInfo();
    }

    /// <summary>
    /// Facebook is platform 2; the Sina implementations return 1.
    /// </summary>
    public override short GetSocialPlatformID()
    {
        return 2;
    }

	/// <summary>
	/// Setting the map to null marks the list as pending until NotifyFriendList replaces it.
	/// </summary>
	public override void StartGetFriendList()
    {
        friendInfoMap = null;
        FB.API("/me/friends", Facebook.HttpMethod.GET,GetFriendsInfoCallback);
    }
    public override void StartGetMyInfo()
    {
        MySocialUser = null;
        FB.API("/me", Facebook.HttpMethod.GET, GetMyInfoCallback);
    }

    void GetMyInfoCallback(FBResult response)
    {
        string data = response.Text;
        NotifyUserInfo(data);
    }
	
    void GetFriendsInfoCallback(FBResult response)
    {
        string data = response.Text;
        NotifyFriendList(data);
    }
	
	/// <summary>
	/// Returns -1 when not logged in, or when FB.UserId does not parse as a long (for example an
	/// empty or null id).
	/// </summary>
	public override long GetUserID()
	{
        if (HaveLogin)
        {
            long id;
            try
            {
                id = long.Parse(FB.UserId);
            }
            catch (System.Exception)
            {
                id = -1;
            }

            return id;
        }
        else
        {
            return -1;
        }
	}
	
	/// <summary>
	/// The Graph feed endpoint takes the post text under the "message" key.
	/// </summary>
	public override void Share(string something)
	{
        Dictionary<string, string> postInfo = new Dictionary<string, string>(); 
        postInfo.Add("message", something);
        FB.API("/me/feed", Facebook.HttpMethod.POST, ShareCallback, postInfo);
	}

    void ShareCallback(FBResult response)
    {
        Debug.Log(response.Text);
        // A null Error is treated as success; the raw response text is logged in both cases.
        if (response.Error == null)
        {
            DialogUI.Instance.ShowInfoDialog(Localization.Get("shareSuccess"));
        }
        else
        {
            DialogUI.Instance.ShowInfoDialog(Localization.Get("shareFailed"));
        }
    }
    // 不能使用

	public override void OnShare(string message)
	{

	}

	/// <summary>
	/// Sends the request to exactly one recipient. The id is converted to a string, and the
	/// optional request arguments are left empty or null.
	/// </summary>
	public override void Invite(long id, string text, string url)
	{
        string[] targets = new string[1];
        targets[0] = id.ToString();
		FB.FacebookDelegate selfCallback = InviteCallback;
        FB.AppRequest(text, targets, string.Empty, null, null, string.Empty, string.Empty, selfCallback);
	}

    void InviteCallback(FBResult response)
    {
        Debug.Log(response.Text);
        Debug.Log(response.Error);
        // Only success or failure is passed on, decided by whether Error is null.
        SocialPlatformManager.Instance.InviteOrSendGiftResult(response.Error == null);
    }
    //不能使用
	public override void OnInvite(string message)
	{

	}

	public override void Logout()
	{
		FB.Logout();
	}
}

/// <summary>
/// Mirrors the top-level JSON of the friends response, whose entries sit under "data".
/// </summary>
public class FacebookUsers
{
    public FacebookUser[] data;
}

public class FacebookUser
{
    public FacebookUser()
    {
    }
    /// <summary>
    /// These defaults stay in place for any field missing from the JSON.
    /// </summary>
    public long id = -1;
    public string name = string.Empty;
}
