/// <summary>
/// Item type reported to the game server with a purchase (BuyInfo.Item): 0 gold, 1 gems,
/// 2 platinum (the coin doubler).
/// </summary>
public enum ShopItemType
{
    Gold = 0,
    Gem = 1,
    Platinum = 2
}
