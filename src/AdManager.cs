using UnityEngine;

public class AdManager : MonoBehaviour
{
    public string AppKey;
    public string IosAppKey;
    public string iPadAppkey;

    public static AdManager Instance;

    AdBase currentAdBase;

    public bool enableAd = true;

    /// <summary>
    /// Set at construction, so it refers to the most recently created manager.
    /// </summary>
    public AdManager()
    {
        Instance = this;
    }

	// Use this for initialization
	void Start ()
    {
        if (!enableAd)
        {
            return;
        }

        // There is no ad back end in the editor or when ads are disabled; ShowAD and RequestAD
        // then do nothing.
        if (!Application.isEditor)
        {
            currentAdBase = new AdAndroid(AppKey);
        }
	}

    void OnDestroy()
    {
        if (currentAdBase != null)
        {
            currentAdBase.Destroy();
        }
    }

    public void ShowAD()
    {
        if (currentAdBase != null)
        {
            currentAdBase.ShowAD();
        }
    }

    public void RequestAD()
    {
        if (currentAdBase != null)
        {
            currentAdBase.RequestAD();
        }
    }
}
