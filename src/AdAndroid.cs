/*
 * Bridges to a Java ad class through Unity's Android JNI wrappers. Every Java call is posted onto
 * the activity's UI thread with runOnUiThread.
 */
using UnityEngine;

/// <summary>
/// AdsMogo广告
/// </summary>
public class AdAndroid : AdBase
{
    AndroidJavaObject MainActivity;

    AndroidJavaObject AdInvokerObject;

    public AdAndroid(string appKey)
    {
        AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        MainActivity = javaClass.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass AdsMogoInvokerClass = new AndroidJavaClass("AdsInvoker");
        // The Java instance is created and initialised inside the posted runnable, so
        // AdInvokerObject stays null until the UI thread has run it.
        MainActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
            AdInvokerObject = AdsMogoInvokerClass.CallStatic<AndroidJavaObject>("NewInstance");
            AdInvokerObject.Call("Init", MainActivity, appKey);
        }));
    }

    public override void RequestAD()
    {
        // The call is posted rather than made directly. The UI thread runs posted runnables in
        // order, so this one runs after the constructor's runnable has set AdInvokerObject.
        MainActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
            AdInvokerObject.Call("Request");
        }));
    }

    public override void ShowAD()
    {
        MainActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
            AdInvokerObject.Call("Show");
        }));
    }

    public override void Destroy()
    {
    }
}
