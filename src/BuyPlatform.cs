/// <summary>
/// Where a purchase was paid (BuyInfo.Platform): 1 Android billing, 3 web payment.
/// </summary>
public enum BuyPlatform
{
    Android = 1,
    Web = 3
}
