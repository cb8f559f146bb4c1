using UnityEngine;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class DialogUI : MonoBehaviour {

    public static DialogUI Instance;

    public GameObject infoDialog;
    public UILabel infoDlgLbl;

    public GameObject Rate;
    public GameObject Loading;

    List<string> MessageToShow = new List<string>();
#if UNITY_IPHONE
    [DllImport ("__Internal")]
    private static extern void jumpToComment(string id);
#endif

    void Start()
    {
        Instance = this;
        infoDialog.SetActive(false);
        Rate.SetActive(false);
        Loading.SetActive(false);
    }

    void Update()
    {
        UpdateShowInfoDialog();
    }

    public void OnCloseInfiDlg()
    {
        infoDialog.SendMessage("FadeOut");
    }

    public void ShowInfoDialog(string message)
    {
        MessageToShow.Add(message);
    }

    private void UpdateShowInfoDialog()
    {
        if (!infoDialog.activeSelf)
        {
            if (MessageToShow.Count > 0)
            {
                infoDlgLbl.text = MessageToShow[0];
                infoDialog.SetActive(true);
                MessageToShow.RemoveAt(0);
            }
        }
    }

    public void ShowRate()
    {
        Rate.SetActive(true);
    }

    void RateNow()
    {
        Rate.SetActive(false);
        DataCenter.Instance.GetGameGuideData().HaveRate = true;
        DataCenter.Instance.SaveGameGuideData();
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
#if UNITY_IPHONE
            jumpToComment (Localization.Get("iosBundleID"));
#endif
        }
        else if(Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("market://details?id=" + Localization.Get("bundleID"));
        }
    }

    void NeverRate()
    {
        Rate.SetActive(false);
        DataCenter.Instance.GetGameGuideData().HaveRate = true;
        DataCenter.Instance.SaveGameGuideData();
    }

    void CloseRate()
    {
        Rate.SetActive(false);
    }

    public void ShowLoading(bool show)
    {
        Loading.SetActive(show);
    }

}
