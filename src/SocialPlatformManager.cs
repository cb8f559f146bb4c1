/*
 * Routes game code to one social platform chosen in Init and forwards that platform's asynchronous
 * results, which arrive as Unity messages (OnLogin, OnShare, OnInvite, OnGetFriends, OnGetUser),
 * to the platform object. Most public calls do nothing, or return a default, unless a platform
 * exists and reports being logged in. It also keeps a per-friend history of invites and gifts in
 * PlayerPrefs, loaded in Start, and refuses to repeat either for the same ID within 720 minutes.
 * An invite or gift records its target here, and InviteOrSendGiftResult later grants the reward
 * and saves the history.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using System;

/// <summary>
///     用于于本游戏中管理多个社区平台的类(facebook, sina weibo).
/// </summary>
public class SocialPlatformManager : MonoBehaviour {
    const string HaveSendGiftIDKey = "HaveSendGiftID";
    const string HaveInviteIDKey = "HaveInviteID";
    /// <summary>
    /// The repeat window in minutes: 720 minutes is 12 hours.
    /// </summary>
    const float MinMinutes = 720;
    
    public string SinaWeiboAppKey;
    public string FacebookAppKey;
    public static SocialPlatformManager Instance;

    /// <summary>
    /// Null until Init runs, and stays null if Init is never called, in which case every guarded
    /// method below skips its work or returns a default.
    /// </summary>
    SocialPlatformBase currentSocialPlatform;
    Dictionary<long, DateTime> HaveSendGiftID = new Dictionary<long, DateTime>();
    Dictionary<long, DateTime> HaveInviteID = new Dictionary<long, DateTime>();

    void Start()
    {
        Instance = this;
        Read();
    }

    bool haveInited = false;
    public void Init()
    {
        if(haveInited)
        {
            return;
        }
        // Set before a platform is chosen, so a second Init returns early and never replaces the
        // platform or its login state.
        haveInited = true;

        bool usefacebook = false;
        // On Android Chinese-language devices use Weibo (its back end is Android's) and all others
        // use Facebook; the editor and other platforms always use Facebook.
        if (Application.platform == RuntimePlatform.Android)
        {

            if (Utility.IsChineseLanguage())
            {
                currentSocialPlatform = new SinaAndroid(SinaWeiboAppKey);
            }
            else 
            {
                usefacebook = true;
            }
        }
        else
        {
            usefacebook = true;
        }

        if (usefacebook)
             currentSocialPlatform = new FaceBookSocial();
    }

    public void Login()
    {
        Debug.Log("begin login");
        if (currentSocialPlatform != null)
        {
            currentSocialPlatform.Login();
        }
        
    }

    void OnLogin(string successful)
    {
        if (currentSocialPlatform != null)
        {
            // The message text is parsed as a number. Any value of 0 or more counts as logged in,
            // and exactly 1 also clears the cached friend and profile data. So "1" logs in with an
            // empty cache, "0" logs in and keeps the cache, and "-1" stays logged out; text that
            // is not an integer makes int.Parse throw.
            int logState = int.Parse(successful);
            currentSocialPlatform.HaveLogin = logState >= 0;
            if (logState == 1)
            {
                currentSocialPlatform.Clear();
            }
            UIManager.Instance.rankUI.RefreshSocialButtons();
        }
        
    }

    public void Share(string something)
    {
        if (HaveLogined())
        {
            currentSocialPlatform.Share(something);
        }
    }

    void OnShare(string message)
    {
        if (HaveLogined())
        {
            currentSocialPlatform.OnShare(message);
        }
    }

    public bool IsInvite
    {
        get;
        set;
    }

    long CurrentInviteOrSendGiftID = 0;
    /// <summary>
    /// Only one target is remembered: a second call before the result arrives overwrites IsInvite
    /// and the ID, so the result is credited to the latest call.
    /// </summary>
    public void InviteOrSendGift(bool isInvite, long id, string text, string url)
    {
        if (HaveLogined())
        {
            currentSocialPlatform.Invite(id, text, url);
            IsInvite = isInvite;
            CurrentInviteOrSendGiftID = id;
            // The loading indicator stays up until InviteOrSendGiftResult hides it.
            DialogUI.Instance.ShowLoading(true);
        }
    }

    public void InviteOrSendGiftResult(bool success)
    {
        string hintMsg = string.Empty;
        if (success)
        {
            if (IsInvite)
            {
                // Repeat invites of one ID overwrite its timestamp, so the 720-minute window
                // restarts from the latest success.
                if (HaveInviteID.ContainsKey(CurrentInviteOrSendGiftID))
                {
                    HaveInviteID[CurrentInviteOrSendGiftID] = DateTime.Now;
                }
                else
                {
                    HaveInviteID.Add(CurrentInviteOrSendGiftID, DateTime.Now);
                }
                hintMsg = Localization.Get("inviteFriendSuccessful");
            }
            else
            {
                if (HaveSendGiftID.ContainsKey(CurrentInviteOrSendGiftID))
                {
                    HaveSendGiftID[CurrentInviteOrSendGiftID] = DateTime.Now;
                }
                else
                {
                    HaveSendGiftID.Add(CurrentInviteOrSendGiftID, DateTime.Now);
                }
                hintMsg = Localization.Get("sendGiftSuccessful");
            }
            hintMsg += Localization.Get("rewardFreeSpin");
            // Each success adds one free spin, whether it was an invite or a gift, and both the
            // game data and the history are saved.
            DataCenter.Instance.GetGameData().FreeSpins.Value++;
            DataCenter.Instance.SaveGameData();
            Save();
            UIManager.Instance.commonUI.ShowInviteFriendUI();
        }
        else
        {
            hintMsg = IsInvite ? Localization.Get("inviteFriendFail") : Localization.Get("sendGiftFail");
        }
        DialogUI.Instance.ShowLoading(false);
        DialogUI.Instance.ShowInfoDialog(hintMsg);
    }

    void OnInvite(string message)
    {
        if (HaveLogined())
        {
            currentSocialPlatform.OnInvite(message);
        }
    }

    void OnGetFriends(string friendsJason)
    {
		Debug.Log("OnGetFriends:"+friendsJason);
        if (currentSocialPlatform != null)
        {
            currentSocialPlatform.NotifyFriendList(friendsJason);
        }
    }

    void OnGetUser(string userInfoJason)
    {
        
        if (currentSocialPlatform != null)
        {
            currentSocialPlatform.NotifyUserInfo(userInfoJason);
        }
    }

    /// <summary>
    /// 获取当前社区平台的ID
    /// </summary>
    /// <returns>当前社区平台的ID.</returns>
    public short GetSocialPlatformID()
    {
        if (HaveLogined())
        {
            return currentSocialPlatform.GetSocialPlatformID();
        }
        else
        {
            return 0;
        }
    }
    /// <summary>
    /// 是否已经成功登陆
    /// </summary>
    /// <returns><c>true</c>成功登陆 , <c>false</c> 未登陆.</returns>
    public bool HaveLogined()
    {
        if (currentSocialPlatform != null)
        {
            return currentSocialPlatform.HaveLogin;
        }
        return false;
    }

    /// <summary>
    /// 开始获取玩家的好友
    /// </summary>
    public void StartGetFriendList()
    {
        if (HaveLogined())
        {
            currentSocialPlatform.StartGetFriendList();
        }
    }


    /// <summary>
    /// 返回玩家的社平台交列表(UID)的基本信息
    /// </summary>
    /// <returns>玩家的社平台交列表的基本信息.</returns>
    public Dictionary<long, SocialUser> GetFriendsInfo()
    {
        if (HaveLogined())
        {
            return currentSocialPlatform.GetFriendsInfo();
        }
        // When not logged in this gives an empty map, but when logged in it returns the platform's
        // own map, which can be null after Clear or when nothing was loaded.
        return new Dictionary<long, SocialUser>();
        
    }

    public void StartGetMyInfo()
    {
        if (HaveLogined())
        {
            currentSocialPlatform.StartGetMyInfo();
        }
    }


    /// <summary>
    /// 返回玩家的社区平台的基本信息
    /// </summary>
    /// <returns>玩家的社区平台的基本信息.</returns>
    public SocialUser GetMyInfo()
    {
        if (HaveLogined())
        {
            return currentSocialPlatform.GetMyInfo();
        }
        // A fresh SocialUser returned when logged out has id -1 and an empty name from its field
        // initialisers.
        return new SocialUser();

    }

    /// <summary>
    /// 返回玩家的ID
    /// </summary>
    /// <returns>The user D.</returns>
    public long GetUserID()
    {
        if (HaveLogined())
        {
            return currentSocialPlatform.GetUserID();
        }
        return -1;
    }

    public void CheckExpired()
    {
        if (HaveLogined())
        {
            currentSocialPlatform.CheckExpired();
        }
    }

    public void Logout()
    {
        if (HaveLogined())
        {
            currentSocialPlatform.Logout();
            DialogUI.Instance.ShowInfoDialog("已登出");
            // Setting false goes through the HaveLogin setter, which updates the login title but
            // cannot trigger the first-login reward.
            currentSocialPlatform.HaveLogin = false;
        }
    }

    public void CheckAuthTimeOut()
    {
        if (HaveLogined())
        {
            // A platform that reports -1 as its user ID while flagged as logged in is treated as
            // having lost its authorisation and is marked logged out.
            if (currentSocialPlatform.GetUserID() == -1)
            {
                Debug.Log("授权到期");
                currentSocialPlatform.HaveLogin = false;
            }
        }
    }

    #region 记录邀请和送礼物的历史, 12小时内已邀请的就算了
    public bool CanSendGift(long id)
    {
        if (HaveSendGiftID.ContainsKey(id))
        {
            // A gift sent 660 minutes ago is still inside the 720-minute window and is blocked;
            // one sent 800 minutes ago is allowed, as is any ID never recorded.
            if ((DateTime.Now - HaveSendGiftID[id]).TotalMinutes < MinMinutes)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return true;
        }
    }

    public bool CanInvite(long id)
    {
        if (HaveInviteID.ContainsKey(id))
        {
            if ((DateTime.Now - HaveInviteID[id]).TotalMinutes < MinMinutes)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {
            return true;
        }
    }
    
    void Save()
    {
        // The long-keyed dictionaries are written as JSON objects, whose keys become strings, so
        // Read deserialises string keys and parses them back with long.Parse.
        string sendGift = JsonWriter.Serialize(HaveSendGiftID);
        string invite = JsonWriter.Serialize(HaveInviteID);
        PlayerPrefs.SetString(HaveSendGiftIDKey, sendGift);
        PlayerPrefs.SetString(HaveInviteIDKey, invite);
    }

    void Read()
    {
        if (PlayerPrefs.HasKey(HaveSendGiftIDKey))
        {
            string saveData = PlayerPrefs.GetString(HaveSendGiftIDKey);
            Dictionary<string, DateTime> da = JsonReader.Deserialize<Dictionary<string, DateTime>>(saveData);
            // Cleared before filling so the Add calls never meet an existing key.
            HaveSendGiftID.Clear();
            foreach (string id in da.Keys)
            {
                HaveSendGiftID.Add(long.Parse(id), da[id]);
            }
        }

        if (PlayerPrefs.HasKey(HaveInviteIDKey))
        {
            string saveData = PlayerPrefs.GetString(HaveInviteIDKey);
            Dictionary<string, DateTime> da = JsonReader.Deserialize<Dictionary<string, DateTime>>(saveData);
            HaveInviteID.Clear();
            foreach (string id in da.Keys)
            {
                HaveInviteID.Add(long.Parse(id), da[id]);
            }
        }
    }
    #endregion
}
