/*
 * Runs a shared UI layer: the gem and gold counters, the shop panel, the exit dialog, the
 * return-to-main button and the invite-friend list. Start hides every panel, reads the shop
 * configuration from JSON and fills the shop labels, so the config must parse before any price is
 * shown. Opening or closing the shop also pauses or resumes the game and opens or closes the store
 * through StoneStoreBase. The purchase and restore methods only forward to the store. The invite
 * list is rebuilt from friend data each time it is opened.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;

public class CommonUI : MonoBehaviour {

    public GameObject GemsAndGold;
    public UILabel GemsLabel;
    public UILabel GoldLabel;
    public GameObject ShopButton;
    public GameObject ScneFadeOutGO;
    public UIButtonMessage ReturnToMainButton;
    public GameObject Shop;
    public UILabel ShopGemsLabel, ShopGoldLabel;
    public GameObject ExitDlg;

    public GameObject InviteFriend;
    public GameObject FriendPrefab;
    public GameObject InviteFriendGrid;

    public TextAsset shopConfigText;
    public UILabel[] CoinDoublerItem;
    public UILabel[] GoldItems;
    public UILabel[] GemItems;

    private ShopConfig shopconfig;

    private List<GameObject> currentFriendList = new List<GameObject>();
	// Use this for initialization
    void Start()
    {
        ScneFadeOutGO.SetActive(false);
        ReturnToMainButton.gameObject.SetActive(false);
        ExitDlg.SetActive(false);
        InviteFriend.SetActive(false);
        Shop.SetActive(false);
        ShopVisible = false;
        // Must run before UpdateShopItems, which reads shopconfig; a bad or missing asset stops
        // Start here and leaves the shop labels empty.
        shopconfig = JsonReader.Deserialize<ShopConfig>(shopConfigText.text);
        UpdateShopItems();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    private void UpdateShopItems()
    {
        // ShopType picks one price set from shopItems, so one config file can hold several sets.
        ShopItems items = shopconfig.shopItems[shopconfig.ShopType];
        CoinDoublerItem[0].text = items.coinDoubler.ItemDesc;
        CoinDoublerItem[1].text = items.coinDoubler.ItemPrice;

        // Each label array holds description and price pairs, the description at the even index
        // and the price at the odd one. For example, i = 3 writes GoldItems[6] and GoldItems[7],
        // so each array needs at least eight labels and each config list at least four items.
        for (int i = 0; i < 4; i++)
        {
            GoldItems[2 * i].text = items.GoldItems[i].ItemDesc;
            GoldItems[2 * i + 1].text = items.GoldItems[i].ItemPrice;
            GemItems[2 * i].text = items.GemItems[i].ItemDesc;
            GemItems[2 * i + 1].text = items.GemItems[i].ItemPrice;
        }
    }

    public void ShowAddButton(bool show)
    {
        ShopButton.SetActive(show);
    }

    public void ShowGemsAndGold(bool show, bool showAddButton)
    {
        GemsAndGold.SetActive(show);
        ShowAddButton(showAddButton);
    }

    public void FadeScene()
    {
        ScneFadeOutGO.SetActive(true);
    }

    public void OnPause()
    {
        GameManager.Instance.Pause(true);
        GameUI.Instance.OnPause();
    }

    public void UpdateGemsAndGoldLabel()
    {
        SafeGameData gameData = DataCenter.Instance.GetGameData();
        GemsLabel.text = Utility.GetFormatNumber(gameData.gems.Value);
        GoldLabel.text = Utility.GetFormatNumber(gameData.gold.Value);
        // The shop and in-game counters copy the already formatted text, so every counter shows
        // the same value after a single read of the game data.
        ShopGemsLabel.text = GemsLabel.text;
        ShopGoldLabel.text = GoldLabel.text;

        UIManager.Instance.gameUI.GemNumberIngame.text = GemsLabel.text;
        UIManager.Instance.gameUI.GoldNumberIngame.text = GoldLabel.text;
    }

    public bool ShopVisible { get; set; }

    /// <summary>
    /// ShopVisible follows the panel, and GameEnd's fast-unlock routine waits on it. Closing the
    /// shop resumes the game, so the pause lasts exactly as long as the shop is open.
    /// </summary>
    public void ShowShop(bool show)
    {
        Shop.SetActive(show);
        GameManager.Instance.Pause(show);
        ShopVisible = show;
        SoundManager.Instance.PlayOpenUISound(show);
        if (show)
        {
            StoneStoreBase.Instance.Open();
        }
        else
        {
            StoneStoreBase.Instance.Close();
        }
    }

    void OnShowShop()
    {
        ShowShop(true);
    }

    void OnCloseShop()
    {
        ShowShop(false);
    }

    void OnExitGame()
    {
        Application.Quit();
    }

    void OnQuitExitDlg()
    {
        SwitchExitDlg();
    }

    public void SwitchExitDlg()
    {
        // Toggles the dialog, and the sound call reads the new state, so it plays the open sound
        // when the dialog appears and the close sound when it hides.
        ExitDlg.SetActive(!ExitDlg.activeSelf);
        SoundManager.Instance.PlayOpenUISound(ExitDlg.activeSelf);
    }

    public void ShowReturnToMainButton(string FunctionName)
    {
        ReturnToMainButton.gameObject.SetActive(true);
        // Changes which handler the button's click message targets, so each caller can choose
        // where "return to main" leads.
        ReturnToMainButton.functionName = FunctionName;
    }

    void BuyCoinDoubler()
    {
        StoneStoreBase.Instance.BuyCoinDoubler();
    }

    void BuyGold1()
    {
        StoneStoreBase.Instance.BuyGold1();
    }

    void BuyGold2()
    {
        StoneStoreBase.Instance.BuyGold2();
    }

    void BuyGold3()
    {
        StoneStoreBase.Instance.BuyGold3();
    }

    void BuyGold4()
    {
        StoneStoreBase.Instance.BuyGold4();
    }

    void BuyGem1()
    {
        StoneStoreBase.Instance.BuyGem1();
    }

    void BuyGem2()
    {
        StoneStoreBase.Instance.BuyGem2();
    }

    void BuyGem3()
    {
        StoneStoreBase.Instance.BuyGem3();
    }

    void BuyGem4()
    {
        StoneStoreBase.Instance.BuyGem4();
    }

    public void RestorePurchase()
    {
        Debug.Log("begin RestorePurchase");
        StoneStoreBase.Instance.RestorePurchase();
    }

    private bool haveBuyContinue = false;
    public bool HaveBuyContinue
    {
        get
        {
            return haveBuyContinue;
        }
        set
        {
            haveBuyContinue = value;
        }
    }

    public void ShowInviteFriendUI()
    {
        InviteFriend.SetActive(true);

        // Rows from the last opening are destroyed first, so opening the list again does not stack
        // duplicates.
        foreach (var item in currentFriendList)
        {
            Destroy(item);
        }
        currentFriendList.Clear();

        Dictionary<long, SocialUser> friendsInfo = SocialPlatformManager.Instance.GetFriendsInfo();
        List<long> ids = GameDataServer.Instance.GetLastRankData().FriendID;
        // Lists only friends missing from the last rank data. For example, friends {1, 2, 3} with
        // ranked IDs {2} produce rows for 1 and 3.
        foreach (var item in friendsInfo.Keys)
        {
            if (!ids.Contains(item))
            {
                AddFriend(item);
            }
        }
    }

    private void AddFriend(long id)
    {
        GameObject go = Instantiate(FriendPrefab) as GameObject;
        currentFriendList.Add(go);
        go.transform.parent = InviteFriendGrid.transform;
        go.GetComponent<InviteFriendUI>().Show(id);

        // New rows are reparented without layout, so the grid is asked to reposition its children
        // on its next update.
        InviteFriendGrid.GetComponent<UIGrid>().repositionNow = true;
    }

    void CloseInviteFriendUI()
    {
        InviteFriend.SetActive(false);
    }
}
