/*
 * Start creates the Java invoker on Android's UI thread, and Buy and RestorePurchase show the
 * loading spinner and post their calls the same way. Each answer string is split into an id and a
 * state: restored items go to Restore, and any other answer hides the spinner and shows a success
 * or failure dialog.
 */
using UnityEngine;

/// <summary>
/// Android store: purchases go to the Java StoreInvoker on the UI thread, and its answers come back
/// to this object as OnPurchaseResult("id:paid" | "id:unpaid" | "id:restored") and OnRestoreFinished.
/// </summary>
public class StoneStoreAndroid : StoneStoreBase
{
    AndroidJavaObject MainActivity;
    AndroidJavaObject StoreInvokerObject;

    protected override BuyPlatform Platform
    {
        get { return BuyPlatform.Android; }
    }

    void Start()
    {
        AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        MainActivity = javaClass.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass storeInvokerClass = new AndroidJavaClass("cn.pritavio.stone.StoreInvoker");
        // The name is read here, not inside the runnable, because the runnable runs on Android's
        // UI thread, where Unity objects should not be touched.
        string receiverName = gameObject.name;
        MainActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
            StoreInvokerObject = storeInvokerClass.CallStatic<AndroidJavaObject>("NewInstance");
            StoreInvokerObject.Call("Init", MainActivity, receiverName);
        }));
    }

    public override void Open()
    {
    }

    // 关闭商店时不再等待结果的转圈
    public override void Close()
    {
        DialogUI.Instance.ShowLoading(false);
    }

    protected override void Buy(string productID)
    {
        DialogUI.Instance.ShowLoading(true);
        MainActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
            StoreInvokerObject.Call("Buy", productID);
        }));
    }

    public override void RestorePurchase()
    {
        DialogUI.Instance.ShowLoading(true);
        MainActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
            StoreInvokerObject.Call("Restore");
        }));
    }

    void OnPurchaseResult(string result)
    {
        Debug.Log("OnPurchaseResult:" + result);
        // Splitting at the last colon keeps colons inside the id: "a:b:paid" gives id "a:b" and
        // state "paid". With no colon the whole string is the id and the state is empty, which
        // counts as a failure.
        int split = result.LastIndexOf(':');
        string productID = split < 0 ? result : result.Substring(0, split);
        string state = split < 0 ? string.Empty : result.Substring(split + 1);

        // For restored items the spinner stays until OnRestoreFinished.
        if (state == "restored")
        {
            Restore(productID);
            return;
        }

        DialogUI.Instance.ShowLoading(false);
        // Only a paid answer delivers.
        if (state == "paid" && Deliver(productID))
        {
            DialogUI.Instance.ShowInfoDialog(Localization.Get("buySuccessful"));
        }
        else
        {
            DialogUI.Instance.ShowInfoDialog(Localization.Get("buyFail"));
        }
    }

    void OnRestoreFinished(string message)
    {
        DialogUI.Instance.ShowLoading(false);
        DialogUI.Instance.ShowInfoDialog(Localization.Get("restoreFinished"));
    }
}
