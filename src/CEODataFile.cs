/*
 * Plain data holders: the lines a stone can say, a purchase record of platform and item codes, and
 * shop listings of coin doubler, gold and gem items under a shop type.
 */
using System.Collections.Generic;



public class StoneTalk
{
    public List<string> words;
}

public class BuyInfo
{
    //1是android开发,3是网页支付。
    public short Platform;
    //item表示购买商品的类型：0-金币，1-钻石，2-铂金。
    public short Item;
}

public class ShopItem
{
    public string ItemDesc;
    public string ItemPrice;
}

public class ShopItems
{
    public ShopItem coinDoubler;
    public ShopItem[] GoldItems;
    public ShopItem[] GemItems;
}

public class ShopConfig
{
    public int ShopType;

    public ShopItems[] shopItems;
}
