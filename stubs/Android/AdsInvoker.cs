// Stand-in for the Android ad plug-in's Java invoker ("AdsInvoker"): logs and counts requests and shows.
using System.Collections.Generic;
using UnityEngine;

public class AdsInvoker
{
    // What every invoker did, in order, for tests: "init <key>", "request", "show", "show (no ad loaded)".
    public static readonly List<string> Events = new List<string>();

    string appKey;
    bool loaded;

    public static AdsInvoker NewInstance()
    {
        return new AdsInvoker();
    }

    public void Init(AndroidJavaObject activity, string appKey)
    {
        this.appKey = appKey;
        Record("init " + appKey);
    }

    public void Request()
    {
        loaded = appKey != null;
        Record("request");
    }

    public void Show()
    {
        if (!loaded)
        {
            Record("show (no ad loaded)");
            return;
        }
        loaded = false;
        Record("show");
    }

    static void Record(string what)
    {
        Events.Add(what);
        Debug.Log("AdsInvoker: " + what);
    }
}
