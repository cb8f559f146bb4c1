/*
 * Shared Sina logic for both platform front ends. It turns JSON replies into SocialUser data and
 * then calls SaveUserInfo. It also reports share and invite outcomes, counting a reply as
 * successful only if it parses as JSON and contains no "error_code" text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding.Serialization.JsonFx;

public abstract class SinaBase : SocialPlatformBase
{
	protected SinaBase()
	{
	}

    /// <summary>
    /// Sina is platform 1; FaceBookSocial returns 2.
    /// </summary>
    public override short GetSocialPlatformID()
    {
        return 1;
    }
    /// <summary>
    /// Expects a "users" array whose entries carry the avatar URL directly. Bad JSON, a missing
    /// array or a repeated id makes the map empty, and SaveUserInfo runs either way.
    /// </summary>
    public override void NotifyFriendList(string friends)
    {
        try
        {
            SinaUsers users = JsonReader.Deserialize<SinaUsers>(friends);
            int Count = users.users.Length;
            friendInfoMap = new Dictionary<long, SocialUser>();
            for (int i = 0; i < Count; i++)
            {
                SocialUser friendinfo = new SocialUser();
                friendinfo.id = users.users[i].id;
                friendinfo.iconURL = users.users[i].profile_image_url;
                friendinfo.name = users.users[i].name;
                friendInfoMap.Add(users.users[i].id, friendinfo);
            }
            Debug.Log("好友数:" + friendInfoMap.Count);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            friendInfoMap = new Dictionary<long, SocialUser>();
        }
        SaveUserInfo();
    }
    /// <summary>
    /// On a parse failure a default SocialUser is stored before saving.
    /// </summary>
    public override void NotifyUserInfo(string userInfo)
    {
        try
        {
           SinaUser user = JsonReader.Deserialize<SinaUser>(userInfo);
            MySocialUser = new SocialUser();
            MySocialUser.id = user.id;
            MySocialUser.name = user.name;
            MySocialUser.iconURL = user.profile_image_url;
            Debug.Log("收到用户信息:" + userInfo);
            Debug.Log("收到用户ID:" + MySocialUser.id);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            MySocialUser = new SocialUser();
        }
        
        SaveUserInfo();
    }

	public override void OnShare(string message)
	{
        // A plain substring check: any reply containing "error_code" anywhere counts as a failure.
        if (isValidJson(message))
        {
            if (message.IndexOf("error_code") == -1)
            {
                DialogUI.Instance.ShowInfoDialog(Localization.Get("shareSuccess"));
            }
            else
            {
                DialogUI.Instance.ShowInfoDialog(Localization.Get("shareFailed"));
            }
        }
        else
        {
            DialogUI.Instance.ShowInfoDialog(Localization.Get("shareFailed"));
        }
	}

    /// <summary>
    /// Uses the same success rule as OnShare, but reports a bool to SocialPlatformManager instead
    /// of showing a dialog.
    /// </summary>
    public override void OnInvite(string message)
    {
        Debug.Log("OnInvite:" + message);
        bool ret = false;
        if (isValidJson(message))
        {
            if (message.IndexOf("error_code") == -1)
            {
                ret = true;
            }
            else
            {
                ret = false;
            }
        }
        else
        {
            ret = false;
        }
        SocialPlatformManager.Instance.InviteOrSendGiftResult(ret);
    }

    /// <summary>
    /// Untyped parsing is used only to test whether the text is JSON; the result is discarded.
    /// </summary>
    protected bool isValidJson(string message)
    {

        try{
            JsonReader.Deserialize(message);
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
}
