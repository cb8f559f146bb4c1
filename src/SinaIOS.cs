/*
 * Bridges the social-platform interface to natively linked Weibo functions. The constructor
 * initialises the native side with the app key, and login runs natively. Friend list, own profile,
 * share, invite and logout read the native token and user ID and pass them to
 * SinaWeiboOpenAPI.Instance, whose coroutines report back later through SendMessage.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class SinaIOS : SinaBase
{
    [DllImport("__Internal")]
    private static extern void InitSinaWeibo(string appKey);
    
    public SinaIOS(string appKey)
    {
        InitSinaWeibo(appKey);
    }

    [DllImport("__Internal")]
    private static extern void LoginWeibo();

    public override void Login()
    {
        LoginWeibo();
    }

    [DllImport("__Internal")]
    private static extern string GetSinaWeiboUserID();

    [DllImport("__Internal")]
    private static extern string GetSinaWeiboToken();

    public override void StartGetFriendList()
    {
        // Reset to null before the request starts, so it stays null until something fills it
        // again.
        friendInfoMap = null;
        string token = GetSinaWeiboToken();
        string Uid = GetSinaWeiboUserID();
        SinaWeiboOpenAPI.Instance.GetFriendList(token, Uid);
    }

    public override void StartGetMyInfo()
    {
        MySocialUser = null;
        Debug.Log("StartGetMyInfo() 1");
        SinaWeiboOpenAPI.Instance.GetUserInfo(GetSinaWeiboToken(), GetSinaWeiboUserID());
        Debug.Log("StartGetMyInfo() 2");
    }

    public override long GetUserID()
    {
        if (HaveLogin)
        {
            string temp = "-1";
            temp = GetSinaWeiboUserID();
            long result;
            // The native side's "-1" is taken as no user; any other text must be a number or
            // long.Parse throws.
            if (temp == "-1")
                result = -1;
            else
                result = long.Parse(temp);
            return result;
        }
        Debug.Log("Not Login GetUserID:-1");
        return -1;
    }

    public override void Share(string something)
    {
        SinaWeiboOpenAPI.Instance.Share(GetSinaWeiboToken(),GetSinaWeiboUserID(),something);
    }

    public override void Invite(long id, string text, string url)
    {
        SinaWeiboOpenAPI.Instance.Invite(GetSinaWeiboToken(), id.ToString(), text);
    }
    
    public override void Logout()
    {
        SinaWeiboOpenAPI.Instance.Logout(GetSinaWeiboToken());
    }
}
