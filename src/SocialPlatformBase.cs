/*
 * Holds the state shared by every social-platform subclass: login status, a cached friend map
 * keyed by user ID, the player's own profile, and the time these were last saved. The constructor
 * marks the player logged out and loads the cache from PlayerPrefs. SaveUserInfo writes the cache
 * back, and CheckExpired drops it once it is more than a week old. Setting HaveLogin also drives
 * the first-login reward and the login title in the main UI.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using System;

/// <summary>
/// 	社区平台的基类
///特定的社区平台继承这个类并初始化
///然后把初始化过的这个类赋给SocialPlatformManager的currentSocialPlatform
/// </summary>
public abstract class SocialPlatformBase{
    const string LastSaveUserInfoTimeKey = "LastSaveUserInfoTime";
    const string friendInfoMapKey = "friendInfoMap";
    const string MySocialUserKey = "MySocialUser";
	protected Dictionary<long, SocialUser> friendInfoMap;
    protected SocialUser MySocialUser;
    protected DateTime LastSaveUserInfoTime;

    protected bool haveLogin;
    public bool HaveLogin
    {
        get
        {
            return haveLogin;
        }
        set
        {
            // The field is set before the reward block so that the automatic Share below, which
            // goes through SocialPlatformManager and checks login state, sees this platform as
            // logged in when it is the current one.
            haveLogin = value;

            #region 第一次登陆，奖励
            // Runs once per saved game data: the flag is saved together with the gems, so later
            // logins skip both the 3-gem reward and the automatic share.
            if (!DataCenter.Instance.GetGameGuideData().HaveLoginSocial && haveLogin)
            {
                DataCenter.Instance.GetGameGuideData().HaveLoginSocial = true;
                GameManager.Instance.AddGems(3);
                DataCenter.Instance.SaveAllData();

                // Automatically share.
                SocialPlatformManager.Instance.Share(Localization.Get("firstShare"));
            }
            #endregion

            // Runs on every assignment, including the false in the constructor, so UIManager and
            // its main UI must exist before any platform is built.
            UIManager.Instance.mainUI.SetLoginTitle(haveLogin);
        }
    }

    /// <summary>
    /// 各个平台实现这个接口进行登陆
    /// </summary>
    public abstract void Login();
	/// <summary>
	/// 各个平台实现这个接口去填充好友列表
	/// </summary>
	/// <param name="friends">Friends.</param>
	public abstract void NotifyFriendList( string friends );
    /// <summary>
    /// 个平台实现这个接口去填充用户信息
    /// </summary>
    /// <param name="userInfo">User info.</param>
    public abstract void NotifyUserInfo(string userInfo);

    public SocialPlatformBase()
    {
        HaveLogin = false;
        ReadUserInfo();
    }
    /// <summary>
    /// 返回平台ID
    /// </summary>
    /// <returns>The comm platform I.</returns>
    public abstract short GetSocialPlatformID();

    /// <summary>
    /// 各个平台实现这个接口去开始获取玩家的好友列表
    /// </summary>
    public abstract void StartGetFriendList();

    /// <summary>
    /// 返回玩家的社区好友列表的信息
    /// </summary>
    /// <returns>The players in comm list.</returns>
	public Dictionary<long, SocialUser> GetFriendsInfo()
    {
        return friendInfoMap;
    }

    /// <summary>
    /// 各个平台实现这个接口去开始获取玩家自己的信息
    /// </summary>
    public abstract void StartGetMyInfo();

    /// <summary>
    /// 返回玩家的头像信息
    /// </summary>
    /// <returns>玩家的头像信息.</returns>
    public SocialUser GetMyInfo()
    {
        return MySocialUser;
    }

    /// <summary>
    /// 返回玩家ID
    /// </summary>
    /// <returns>The user I.</returns>
    public abstract long GetUserID();

    /// <summary>
    /// 分享
    /// </summary>
    /// <param name="something">Something.</param>
    public abstract void Share(string something);
    public abstract void OnShare(string message);

    public abstract void Invite(long id, string text, string url);
    public abstract void OnInvite(string message);

    public abstract void Logout();

    protected void SaveUserInfo()
    {
         #region 把获取到的用户信息保存到本地
        if (friendInfoMap != null)
        {
            Dictionary<string, SocialUser> toSave = new Dictionary<string, SocialUser>();
            // Keys become strings because JSON object keys are strings; ReadUserInfo parses them
            // back with long.Parse.
            foreach (long id in friendInfoMap.Keys)
            {
                toSave.Add(id.ToString(), friendInfoMap[id]);
            }
            PlayerPrefs.SetString(friendInfoMapKey, JsonWriter.Serialize(toSave));
        }
        if (MySocialUser != null)
        {
            PlayerPrefs.SetString(MySocialUserKey, JsonWriter.Serialize(MySocialUser));
        }
        // The save time is written even when neither value was present, which restarts the expiry
        // window checked by CheckExpired.
        LastSaveUserInfoTime = DateTime.Now;
        PlayerPrefs.SetString(LastSaveUserInfoTimeKey, LastSaveUserInfoTime.ToString());
         #endregion
    }

    protected void ReadUserInfo()
    {
        #region 从存储读取保存的用户的信息
        if (PlayerPrefs.HasKey(friendInfoMapKey))
        {
            Dictionary<string, SocialUser> da = JsonReader.Deserialize<Dictionary<string, SocialUser>>(PlayerPrefs.GetString(friendInfoMapKey));
            friendInfoMap = new Dictionary<long, SocialUser>();
            foreach (string id in da.Keys)
            {
                friendInfoMap.Add(long.Parse(id), da[id]);
            }
        }

        if (PlayerPrefs.HasKey(MySocialUserKey))
        {
            MySocialUser = JsonReader.Deserialize<SocialUser>(PlayerPrefs.GetString(MySocialUserKey));
        }
        if (PlayerPrefs.HasKey(LastSaveUserInfoTimeKey))
        {
            // If the key is missing, the field keeps DateTime's default minimum value, which
            // CheckExpired then treats as expired.
            LastSaveUserInfoTime = DateTime.Parse(PlayerPrefs.GetString(LastSaveUserInfoTimeKey));
        }
        #endregion
    }

    public void Clear()
    {
        friendInfoMap = null;
        MySocialUser = null;
        PlayerPrefs.DeleteKey(friendInfoMapKey);
        PlayerPrefs.DeleteKey(MySocialUserKey);
        PlayerPrefs.DeleteKey(LastSaveUserInfoTimeKey);
    }

    /// <summary>
    /// 如果存储数据已经超过7天，就清空缓存
    /// </summary>
    public void CheckExpired()
    {
        // 24 * 7 is 168 hours, so data saved eight days ago (192 hours) is cleared, while data
        // saved six days ago (144 hours) is kept.
        if ((DateTime.Now - LastSaveUserInfoTime).TotalHours > 24 * 7)
        {
            Clear();
        }
    }
}
