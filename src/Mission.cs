// One entry of a stone's mission config (PrefabManager.StoneMissionConfigs[stone]), a JSON array
// in mission order; Type may be the name or the number of a MissionType. Example entry:
// {"Type":"DestroyProp","PropIndex":3,"Number":10,"UnlockGems":5,"UnlockPropIndex":4,"HaveUnlocked":false}

/// <summary>
/// A mission: reach Number of Type to unlock the prop UnlockPropIndex, or pay UnlockGems.
/// HaveUnlocked marks a prop that is open from the start; such a mission needs no playing.
/// </summary>
public class Mission
{
    public int Index;               // 在任务列表中的位置，读取时填写
    public MissionType Type;
    public int PropIndex = -1;      // 撞碎任务的道具，-1表示任意道具
    public int Number;              // 目标数量，不能为0
    public int UnlockGems;          // 直接解锁需要的宝石
    public int UnlockPropIndex;     // 完成后解锁的道具
    public bool HaveUnlocked;       // 道具一开始就已解锁
}
