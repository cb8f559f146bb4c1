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

        // The ad back end is Android's; in the editor, on other platforms or when ads are disabled
        // there is none, and ShowAD and RequestAD then do nothing.
        if (Application.platform == RuntimePlatform.Android)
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
