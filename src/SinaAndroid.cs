/*
 * Bridges the Sina platform to a Java invoker object on Android through AndroidJavaObject calls.
 * The constructor finds the current Unity activity and creates the invoker and calls its Init with
 * the app key. Most later calls are wrapped in runOnUiThread so the Java side runs on the Android
 * UI thread. Because of that, the invoker exists only after the first posted runnable has run.
 * Parsing and result handling come from SinaBase.
 */
using UnityEngine;
using Pathfinding.Serialization.JsonFx;

public class SinaAndroid : SinaBase
{

	AndroidJavaObject MainActivity;
	AndroidJavaObject SinaWeiboInvokerObject;

	public SinaAndroid(string appKey)
	{
		HaveLogin = false;
		AndroidJavaClass SinaWeiboInvokerClass = new AndroidJavaClass("cn.pritavio.stone.SinaWeiboInvoker");
		AndroidJavaClass cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		MainActivity = cls.GetStatic<AndroidJavaObject>("currentActivity");
        // Creation is posted to the UI thread, so SinaWeiboInvokerObject is still null when the
        // constructor returns.
        MainActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                                                                   {
            SinaWeiboInvokerObject = SinaWeiboInvokerClass.CallStatic<AndroidJavaObject>("NewInstance");
            SinaWeiboInvokerObject.Call("Init", MainActivity, appKey);
        }));
	} 
	
	
	public override void Login()
	{
        Debug.Log("begin login");
        MainActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                                                                   {
            SinaWeiboInvokerObject.Call("Login");
        }));
    }
	
	
	public override void StartGetFriendList()
    {
        // Null marks the list as pending until NotifyFriendList replaces it.
        friendInfoMap = null;
        MainActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                                                                   {
            SinaWeiboInvokerObject.Call("GetUserFriendList");
        }));
	}
    public override void StartGetMyInfo()
    {
        MySocialUser = null;
        MainActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                                                                   {
            SinaWeiboInvokerObject.Call("GetUser");
        }));
	}
	
	/// <summary>
	/// Unlike the other calls, this one queries the invoker directly rather than through
	/// runOnUiThread. A returned "-1" maps to -1, and any other string is parsed as a long.
	/// </summary>
	public override long GetUserID()
	{
        if (HaveLogin)
        {
            string id = "-1";
            id = SinaWeiboInvokerObject.Call<string>("GetUID");
            long ret;
            if (id == "-1")
            {
                ret = -1;
            }
            else
            {
                ret = long.Parse(id);
            }
            return ret;
        }
        Debug.Log("Not Login GetUserID:-1");
        return -1;
    }
	
	public override void Share(string something)
	{
        // The text is passed to Java unchanged.
        string urlEncodeString = something;
        MainActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                                                                   {
            SinaWeiboInvokerObject.Call("Share", urlEncodeString);
        }));
	}
	
	
	public override void Invite(long id, string text, string url)
	{
        MainActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                                                                   {
            // The id is sent as a decimal string.
            SinaWeiboInvokerObject.Call("Invite", id.ToString(), text, url);
        }));
	}
	
	public override void Logout()
	{
        MainActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                                                                   {
            SinaWeiboInvokerObject.Call("LogOut");
        }));
    }
}
