/*
 * Holds the buffs drawn for a run and turns each into a number for gameplay code. GenerateBuff
 * picks three distinct skills, and MaxBuff marks one of them to use its top upgrade tier. The
 * getters read that tier's Increase from DataCenter's buff config and give 0 for any skill that
 * was not drawn. The class also tracks a free-spin cooldown, stored as a string in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuffManager
{
    const string FreeSpinTimeKey = "FreeSpinTimeKey";
    const float FreeSpinMinutes = 10;
    private BuffManager()
    {
        // Without a saved time, the last spin is set an hour back, so the ten-minute cooldown has
        // already passed and a free spin is available at once.
        if (PlayerPrefs.HasKey(FreeSpinTimeKey))
        {
            LastFreeSpinTime = DateTime.Parse(PlayerPrefs.GetString(FreeSpinTimeKey));
        }
        else
        {
            LastFreeSpinTime = DateTime.Now;
            LastFreeSpinTime = LastFreeSpinTime.AddHours(-1);
        }
    }

    /// <summary>
    /// Created eagerly when the class is first used, so the constructor reads PlayerPrefs at that
    /// moment.
    /// </summary>
    public static BuffManager Instance = new BuffManager();

    List<Skill> CurrentBuffs = new List<Skill>();
    List<Skill> CurrentBuffsHaveMaxed = new List<Skill>();

    DateTime LastFreeSpinTime;

    bool canSuck = false;

    public void SaveFreeSpinTime()
    {
        PlayerPrefs.SetString(FreeSpinTimeKey, LastFreeSpinTime.ToString());
    }

    /// <summary>
    /// Returns 0 unless the skill is among the current buffs. A maxed skill uses the last config
    /// entry; otherwise the player's saved level indexes the array. For example, with five entries,
    /// level 1 reads entry 1 and a maxed skill reads entry 4.
    /// </summary>
    float GetBuffIncrease(Skill skill)
    {
        var config = DataCenter.Instance.BuffUpdateConfig;
        var gameData = DataCenter.Instance.GetGameData();
        float up = 0;
        var maxed = CurrentBuffsHaveMaxed.Contains(skill);
        if (CurrentBuffs.Contains(skill))
        {
            switch (skill)
            {
                case Skill.RapidPowerBar:
                    up = config.RapidPowerBar[maxed ? config.RapidPowerBar.Length - 1 : gameData.RapidPowerBarLevel].Increase;
                    break;
                case Skill.LessSpikes:
                    up = config.LessSpikes[maxed ? config.LessSpikes.Length - 1 : gameData.LessSpikesLevel].Increase;
                    break;
                case Skill.CoinSucker:
                    up = config.CoinSucker[maxed ? config.CoinSucker.Length - 1 : gameData.CoinSuckerLevel].Increase;
                    break;
                case Skill.InvinciSize:
                    up = config.InvinciSize[maxed ? config.InvinciSize.Length - 1 : gameData.InvinciSizeLevel].Increase;
                    break;
                case Skill.GemFrequency:
                    up = config.GemFrequency[maxed ? config.GemFrequency.Length - 1 : gameData.GemFrequencyLevel].Increase;
                    break;
                case Skill.YETIStorm:
                    up = config.YETIStorm[maxed ? config.YETIStorm.Length - 1 : gameData.YETIStormLevel].Increase;
                    break;
                case Skill.DUDMines:
                    up = config.DUDMines[maxed ? config.DUDMines.Length - 1 : gameData.DUDMinesLevel].Increase;
                    break;
                default:
                    break;
            }
        }

        return up;
    }

    public float GetPowerBarSpeed()
    {
        float up = GetBuffIncrease(Skill.RapidPowerBar);

        return (1 + up);
    }

    public float GetSpikesValue()
    {
        float up = GetBuffIncrease(Skill.LessSpikes);
        return up;
    }

    public float GetCoinSuckerDistance()
    {
        float up = GetBuffIncrease(Skill.CoinSucker);
        return up;
    }

    public float GetInvinciSizeScale()
    {
        float up = GetBuffIncrease(Skill.InvinciSize);
        // Gives a size multiplier based on 3: an increase of 0.2 gives 3.6.
        return (1 + up) * 3;
    }

    public float GetGemFrequency()
    {
        float up = GetBuffIncrease(Skill.GemFrequency);
        return up;
    }

    public float GetYetiStorm()
    {
        float up = GetBuffIncrease(Skill.YETIStorm);
        return up;
    }

    public float GetDUDMines()
    {
        float up = GetBuffIncrease(Skill.DUDMines);
        return up;
    }

    public List<Skill> GenerateBuff(bool FreeSpin)
    {
        List<int> candidate = new List<int>();
        // Candidates are the enum values from RapidPowerBar through YETIStorm inclusive, and at
        // least three are needed for the draws below.
        for (int i = (int)Skill.RapidPowerBar; i <= (int)Skill.YETIStorm; i++)
        {
            candidate.Add(i);
        }
        CurrentBuffs.Clear();
        CurrentBuffsHaveMaxed.Clear();
        for (int i = 0; i < 3; i++)
        {
            // Each draw removes its value from the candidates, so the three buffs are always
            // distinct.
            int index = candidate[UnityEngine.Random.Range(0, candidate.Count)];
            candidate.Remove(index);
            CurrentBuffs.Add((Skill)index);
        }
        if (FreeSpin)
        {
            // Only a free spin restarts and saves the cooldown.
            LastFreeSpinTime = DateTime.Now;
            SaveFreeSpinTime();
        }
        // Cached so that CanSuck does not need to search the list.
        canSuck = CurrentBuffs.Contains(Skill.CoinSucker);
        return GetCurrentBuffs();
    }
    public void MaxBuff(int buffIndex)
    {
        // buffIndex is a position in the current buff list, not a Skill value, and an index out of
        // range throws.
        CurrentBuffsHaveMaxed.Add(GetCurrentBuffs()[buffIndex]);
    }
    public List<Skill> GetCurrentBuffs()
    {
        return CurrentBuffs;
    }

    public bool HaveBuffs()
    {
        return CurrentBuffs.Count > 0;
    }

    public void ClearBuffs()
    {
        // The maxed list is kept here; GenerateBuff clears it on the next draw.
        CurrentBuffs.Clear();
        canSuck = false;
    }

    public bool CanSuck()
    {
        return canSuck;
    }

    public bool GetLeftFreeSpinTime(out string LeftTime)
    {
        TimeSpan span = DateTime.Now - LastFreeSpinTime;
        if (span.TotalMinutes > FreeSpinMinutes)
        {
            LeftTime = Localization.Get("now") + "!";
            return true;
        }
        else
        {
            // The remaining time is split without zero padding. With 3.5 minutes elapsed, 6.5
            // minutes are left, which gives 6 minutes, 30 seconds and the text 00:6:30.
            double baseMinutes = FreeSpinMinutes - span.TotalMinutes;
            int minutes = (int)baseMinutes;
            int seconds = (int)((baseMinutes - minutes) * 60);
            LeftTime = "00" + ":" + minutes.ToString() + ":" + seconds.ToString();
            return false;
        }
    }
}
