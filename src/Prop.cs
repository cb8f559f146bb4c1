using UnityEngine;

/// <summary>
/// Per-prop configuration record, looked up by prop index in MissionManager.AllProps; a
/// BrokenPrefabIndex below zero marks props without a broken variant.
/// </summary>
public class Prop
{
    public int propType = 0;
    public int baseScore = 0;
    public bool IsStable = false;
    public float BaseProbabilityPrecent = 0;
    public float ProbabilityIncreasePercent = 0;
    public int GenerateGoldNumber = 0;
    public int DeathSoundIndex = 0;
    public string Name;
    public string Desc;
    public float MaxProbability = 1;
    public int BrokenPrefabIndex = -1;

    public int LodDistance = 100;
}
