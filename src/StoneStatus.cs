/// <summary>
/// State of the player's stone. Dead can still be continued; HopelessDead (a cliff) cannot.
/// </summary>
public enum StoneStatus
{
    Normal,
    Protected,      // 保护态：不会死亡，也不会撞碎障碍
    Invincible,     // 无敌态：撞碎一切
    Dead,
    HopelessDead
}
