using UnityEngine;

/// <summary>
/// The game's store: sells the coin doubler, four gold packs and four gem packs. A platform store
/// asks its billing service, and only a paid answer delivers the product through Deliver.
/// </summary>
public abstract class StoneStoreBase : MonoBehaviour
{
    public const string CoinDoublerID = "coin_doubler";
    public const string GoldIDPrefix = "gold_";
    public const string GemIDPrefix = "gem_";

    // 金币包和宝石包的数量，按商店配置中的顺序
    public static readonly int[] GoldPacks = { 2000, 6000, 15000, 40000 };
    public static readonly int[] GemPacks = { 10, 35, 80, 200 };

    public static StoneStoreBase Instance;

    protected virtual void Awake()
    {
        Instance = this;
    }

    public abstract void Open();
    public abstract void Close();
    public abstract void RestorePurchase();

    // 购买指定商品
    protected abstract void Buy(string productID);

    // 上报给服务器的支付平台
    protected abstract BuyPlatform Platform { get; }

    public void BuyCoinDoubler()
    {
        if (DataCenter.Instance.GetGameData().HaveCoinDoubler)
        {
            DialogUI.Instance.ShowInfoDialog(Localization.Get("haveBought"));
            return;
        }
        Buy(CoinDoublerID);
    }

    public void BuyGold1() { Buy(GoldIDPrefix + 1); }
    public void BuyGold2() { Buy(GoldIDPrefix + 2); }
    public void BuyGold3() { Buy(GoldIDPrefix + 3); }
    public void BuyGold4() { Buy(GoldIDPrefix + 4); }

    public void BuyGem1() { Buy(GemIDPrefix + 1); }
    public void BuyGem2() { Buy(GemIDPrefix + 2); }
    public void BuyGem3() { Buy(GemIDPrefix + 3); }
    public void BuyGem4() { Buy(GemIDPrefix + 4); }

    /// <summary>
    /// Credits a product the billing service reported as paid, saves, and reports the purchase to
    /// the game server. Unknown ids credit nothing.
    /// </summary>
    protected bool Deliver(string productID)
    {
        SafeGameData gameData = DataCenter.Instance.GetGameData();
        ShopItemType itemType;
        int pack;
        if (productID == CoinDoublerID)
        {
            gameData.HaveCoinDoubler = true;
            itemType = ShopItemType.Platinum;
        }
        else if (TryGetPack(productID, GoldIDPrefix, GoldPacks, out pack))
        {
            GameManager.Instance.AddGold(pack);
            itemType = ShopItemType.Gold;
        }
        else if (TryGetPack(productID, GemIDPrefix, GemPacks, out pack))
        {
            GameManager.Instance.AddGems(pack);
            itemType = ShopItemType.Gem;
        }
        else
        {
            Debug.Log("Unknown product: " + productID);
            return false;
        }
        DataCenter.Instance.SaveGameData();
        GameDataServer.Instance.SendBuyInfoToServer(Platform, itemType);
        return true;
    }

    // Restoring gives back only the non-consumable coin doubler; nothing is reported as bought.
    protected bool Restore(string productID)
    {
        if (productID != CoinDoublerID)
        {
            return false;
        }
        DataCenter.Instance.GetGameData().HaveCoinDoubler = true;
        DataCenter.Instance.SaveGameData();
        return true;
    }

    // "gold_3" with prefix "gold_" gives the third pack.
    static bool TryGetPack(string productID, string prefix, int[] packs, out int pack)
    {
        pack = 0;
        int number;
        if (!productID.StartsWith(prefix) || !int.TryParse(productID.Substring(prefix.Length), out number))
        {
            return false;
        }
        if (number < 1 || number > packs.Length)
        {
            return false;
        }
        pack = packs[number - 1];
        return true;
    }
}
