/// <summary>
/// Steps of an animated prop (AnimateObject): wanders, turns away from the stone, flees, and is
/// knocked out of control once hit.
/// </summary>
public enum HumanStatus
{
    Walk,
    Turn,
    Run,
    LostController
}
