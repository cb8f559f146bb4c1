// Stand-in for com.unity3d.player.UnityPlayer and its activity: the UI thread queue and UnitySendMessage.
using UnityEngine;

public class UnityPlayer
{
    public static readonly AndroidJavaObject currentActivity = new AndroidJavaObject(new UnityPlayerActivity());

    // Java -> Unity message: delivered at the next frame to the named object, like the engine's message queue.
    public static void UnitySendMessage(string obj, string method, string arg)
    {
        EngineHost.Post(() =>
        {
            GameObject go = GameObject.Find(obj);
            if (go != null)
                go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
        });
    }
}

public class UnityPlayerActivity
{
    // The UI thread runs queued work after the current frame, in order.
    public void runOnUiThread(AndroidJavaRunnable runnable)
    {
        EngineHost.Post(() => runnable());
    }
}
