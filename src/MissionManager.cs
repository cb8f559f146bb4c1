using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;

/// <summary>
/// Prop table and the current stone's missions. Progress of the current mission lives in the stone
/// data (CurrentMissionIndex, CurrentMissionNumber) and is saved with it.
/// </summary>
public class MissionManager
{
    const int MissionsOnePage = 12;

    private MissionManager() { }
    public static MissionManager Instance = new MissionManager();

    Prop[] allProps;
    Dictionary<int, Mission[]> stoneMissions = new Dictionary<int, Mission[]>();

    int runNumber;              // 本局的计数
    bool isInvincible;
    bool haveNotifyComplete;    // 本局已提示过任务完成

    /// <summary>
    /// The prop table, indexed like PrefabManager.AllProps.
    /// </summary>
    public Prop[] AllProps
    {
        get
        {
            if (allProps == null)
            {
                allProps = JsonReader.Deserialize<Prop[]>(PrefabManager.Instance.PropConfig.text);
            }
            return allProps;
        }
    }

    /// <summary>
    /// Reads the current stone's missions once, and moves the current mission past any whose prop
    /// is open from the start.
    /// </summary>
    public void InitIfNeed()
    {
        Mission[] missions = GetCurrentStoneMissions();
        StoneData stoneData = DataCenter.Instance.GetCurrentStoneData();
        bool changed = false;
        while (stoneData.CurrentMissionIndex < missions.Length && missions[stoneData.CurrentMissionIndex].HaveUnlocked)
        {
            stoneData.CurrentMissionIndex++;
            stoneData.CurrentMissionNumber = 0;
            changed = true;
        }
        if (changed)
        {
            DataCenter.Instance.SaveStoneData();
        }
    }

    public Mission[] GetCurrentStoneMissions()
    {
        int stoneIndex = GameManager.Instance.CurrentStone.Index;
        if (!stoneMissions.ContainsKey(stoneIndex))
        {
            Mission[] missions = JsonReader.Deserialize<Mission[]>(PrefabManager.Instance.StoneMissionConfigs[stoneIndex].text);
            for (int i = 0; i < missions.Length; i++)
            {
                missions[i].Index = i;
            }
            stoneMissions.Add(stoneIndex, missions);
        }
        return stoneMissions[stoneIndex];
    }

    public Mission GetMission(int index)
    {
        return GetCurrentStoneMissions()[index];
    }

    /// <summary>
    /// Null once every mission of the stone is done.
    /// </summary>
    public Mission GetCurrentMission()
    {
        if (AllMissionCompleted())
        {
            return null;
        }
        return GetMission(DataCenter.Instance.GetCurrentStoneData().CurrentMissionIndex);
    }

    public bool AllMissionCompleted()
    {
        InitIfNeed();
        return DataCenter.Instance.GetCurrentStoneData().CurrentMissionIndex >= GetCurrentStoneMissions().Length;
    }

    /// <summary>
    /// Page of the current mission; after the last mission it stays on the last page.
    /// </summary>
    public int GetCurrentMissionPage()
    {
        InitIfNeed();
        int index = DataCenter.Instance.GetCurrentStoneData().CurrentMissionIndex;
        int last = GetCurrentStoneMissions().Length - 1;
        if (index > last)
        {
            index = last;
        }
        if (index < 0)
        {
            return 0;
        }
        return index / MissionsOnePage;
    }

    public void AdvanceToNextMission()
    {
        StoneData stoneData = DataCenter.Instance.GetCurrentStoneData();
        if (!AllMissionCompleted())
        {
            stoneData.CurrentMissionIndex++;
            stoneData.CurrentMissionNumber = 0;
        }
        runNumber = 0;
        InitIfNeed();
        DataCenter.Instance.SaveStoneData();
    }

    /// <summary>
    /// A prop that no mission unlocks is open; otherwise it opens when its mission is passed or is
    /// marked HaveUnlocked.
    /// </summary>
    public bool IsPropUnlocked(int propIndex)
    {
        Mission[] missions = GetCurrentStoneMissions();
        int currentIndex = DataCenter.Instance.GetCurrentStoneData().CurrentMissionIndex;
        bool unlockedByMission = false;
        foreach (Mission mission in missions)
        {
            if (mission.UnlockPropIndex == propIndex)
            {
                if (mission.Index < currentIndex || mission.HaveUnlocked)
                {
                    return true;
                }
                unlockedByMission = true;
            }
        }
        return !unlockedByMission;
    }

    // 每局开始时清空本局计数
    public void BeginMission()
    {
        runNumber = 0;
        isInvincible = false;
        Mission mission = GetCurrentMission();
        haveNotifyComplete = mission == null || DataCenter.Instance.GetCurrentStoneData().CurrentMissionNumber >= mission.Number;
    }

    public void AddMissionNumber(MissionType type)
    {
        AddMissionNumber(type, 1);
    }

    public void AddMissionNumber(MissionType type, int number)
    {
        Mission mission = GetCurrentMission();
        if (mission == null || mission.Type != type)
        {
            return;
        }
        AddNumber(mission, number);
    }

    public void AddMissionScore(int score)
    {
        AddMissionNumber(MissionType.Score, score);
    }

    public void AddMissionDestroyNumber(int propIndex)
    {
        Mission mission = GetCurrentMission();
        if (mission == null || (mission.PropIndex >= 0 && mission.PropIndex != propIndex))
        {
            return;
        }
        if (mission.Type == MissionType.DestroyProp || (mission.Type == MissionType.DestroyPropInvincible && isInvincible))
        {
            AddNumber(mission, 1);
        }
    }

    // 跳跃打断“不跳跃”任务的本局计数
    public void NotifyJump()
    {
        Mission mission = GetCurrentMission();
        if (mission != null && mission.Type == MissionType.RunDistanceWithoutJump)
        {
            runNumber = 0;
        }
    }

    public void NotifyInvincible(bool invincible)
    {
        isInvincible = invincible;
    }

    /// <summary>
    /// Missions that add up over runs add to the saved number; the others keep the best run.
    /// </summary>
    void AddNumber(Mission mission, int number)
    {
        StoneData stoneData = DataCenter.Instance.GetCurrentStoneData();
        switch (mission.Type)
        {
            case MissionType.PlayGame:
            case MissionType.GetGold:
            case MissionType.GetGems:
            case MissionType.DestroyProp:
                stoneData.CurrentMissionNumber += number;
                break;
            default:
                runNumber += number;
                if (runNumber > stoneData.CurrentMissionNumber)
                {
                    stoneData.CurrentMissionNumber = runNumber;
                }
                break;
        }

        if (!haveNotifyComplete && stoneData.CurrentMissionNumber >= mission.Number && GameManager.Instance.InGame)
        {
            haveNotifyComplete = true;
            UIManager.Instance.gameUI.ShowMissionTarget(true, 3f);
        }
    }

    /// <summary>
    /// Text of a mission from the key "mission" + type, e.g. "Smash {0} {1}" with the number and the
    /// prop name.
    /// </summary>
    public static string GetMissionDesc(Mission mission)
    {
        string propName = Localization.Get("anyProp");
        if (mission.PropIndex >= 0)
        {
            propName = Localization.Get(Instance.AllProps[mission.PropIndex].Name);
        }
        return string.Format(Localization.Get("mission" + mission.Type.ToString()), mission.Number, propName);
    }
}
