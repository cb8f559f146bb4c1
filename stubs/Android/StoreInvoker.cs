// Stand-in for the store's Java invoker (cn.pritavio.stone.StoreInvoker): asks BillingService and answers the named object.
using UnityEngine;

public class StoreInvoker
{
    string receiver;

    public static StoreInvoker NewInstance()
    {
        return new StoreInvoker();
    }

    public void Init(AndroidJavaObject activity, string gameObjectName)
    {
        receiver = gameObjectName;
    }

    public void Buy(string productId)
    {
        bool paid = BillingService.Charge(productId);
        Debug.Log("StoreInvoker: " + productId + (paid ? " paid" : " unpaid"));
        UnityPlayer.UnitySendMessage(receiver, "OnPurchaseResult", productId + (paid ? ":paid" : ":unpaid"));
    }

    public void Restore()
    {
        foreach (string productId in BillingService.Owned)
            UnityPlayer.UnitySendMessage(receiver, "OnPurchaseResult", productId + ":restored");
        UnityPlayer.UnitySendMessage(receiver, "OnRestoreFinished", "");
    }
}
