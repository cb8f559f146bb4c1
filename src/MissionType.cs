/// <summary>
/// What a mission counts. PlayGame, GetGold, GetGems and DestroyProp add up over all runs; the
/// others count within one run and keep the best run.
/// </summary>
public enum MissionType
{
    PlayGame,               // 完成N局游戏
    GetGold,                // 累计收集N个金币
    GetGems,                // 累计收集N颗宝石
    DestroyProp,            // 累计撞碎N个指定道具（PropIndex为-1时任意道具）
    RunDistance,            // 一局跑N米
    RunDistanceWithoutJump, // 一局不跳跃跑N米
    ScoreMutiplier,         // 一局达到N倍积分
    Score,                  // 一局得N分
    DestroyPropInvincible   // 一局在无敌状态撞碎N个指定道具
}
