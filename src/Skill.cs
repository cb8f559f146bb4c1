/// <summary>
/// Upgradable skills. The first three are per stone; the buffs start at 3 (the buff icon index is
/// skill - 3) and the spin draws from RapidPowerBar to YETIStorm, so YETIStorm stays last.
/// </summary>
public enum Skill
{
    JumpHeight = 0,
    SteeringSpeed = 1,
    InvinciDuration = 2,

    RapidPowerBar = 3,
    LessSpikes,
    CoinSucker,
    InvinciSize,
    GemFrequency,
    DUDMines,
    YETIStorm
}
