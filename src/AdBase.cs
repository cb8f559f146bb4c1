/// <summary>
/// Contract each platform ad back end implements: request, show and release.
/// </summary>
public abstract class AdBase
{
    public abstract void RequestAD();

    public abstract void ShowAD();

    public abstract void Destroy();
}
