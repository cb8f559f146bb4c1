/*
 * Loads, saves and derives the player's persistent data. Game data is read from PlayerPrefs,
 * passed through StringSecret.Decrypt and parsed as JSON into GameData. It is then copied into a
 * SafeGameData whose score, gold, gems and free spins are SafeInt values, and saving reverses that
 * path. Per-stone data is stored under a key built from the stone index, and guide progress is
 * stored as unencrypted JSON. Upgrade tables are parsed from PrefabManager text assets when the
 * singleton is created, and the stat getters scale GameManager base values by the current stone's
 * upgrade level.
 */
using System;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;

public class GameInitData
{
    /// <summary>
    /// Starting balances for a fresh GameData, which is also used when a save cannot be read.
    /// </summary>
    public const int InitGems = 3;
    public const int InitGold = 0;
}

/// <summary>
/// The serialized shape of game data. Each field must also be copied in both CopyToSafeGameData and
/// CopyToGameData, or it is lost on load or save.
/// </summary>
public class GameData
{
    public int gems = GameInitData.InitGems;
    public int StoneIndex;
    public int MaxScore;
    public int gold = GameInitData.InitGold;
    public int OperatorMode;
    public int RapidPowerBarLevel;
    public int LessSpikesLevel;
    public int CoinSuckerLevel;
    public int InvinciSizeLevel;
    public int GemFrequencyLevel;
    public int YETIStormLevel;
    public int DUDMinesLevel;
    public int FreeSpins;
    public bool HaveCoinDoubler;
    /// <summary>
    /// 开启声音
    /// </summary>
    public bool EnableSound = true;
    /// <summary>
    /// 开启背景音乐
    /// </summary>
    public bool EnableMusic = true;
    /// <summary>
    /// The SafeInt fields are written through Value, so the target's SafeInt objects must already
    /// exist, as SafeGameData's constructor ensures.
    /// </summary>
    public void CopyToSafeGameData(SafeGameData safeGameData)
    {
        safeGameData.StoneIndex = this.StoneIndex;
        safeGameData.EnableSound = this.EnableSound;
        safeGameData.EnableMusic = this.EnableMusic;
        safeGameData.MaxScore.Value = this.MaxScore;
        safeGameData.gold.Value = this.gold;
        safeGameData.gems.Value = this.gems;
        safeGameData.OperatorMode = this.OperatorMode;
        safeGameData.RapidPowerBarLevel = this.RapidPowerBarLevel;
        safeGameData.LessSpikesLevel = this.LessSpikesLevel;
        safeGameData.CoinSuckerLevel = this.CoinSuckerLevel;
        safeGameData.InvinciSizeLevel = this.InvinciSizeLevel;
        safeGameData.GemFrequencyLevel = this.GemFrequencyLevel;
        safeGameData.YETIStormLevel = this.YETIStormLevel;
        safeGameData.DUDMinesLevel = this.DUDMinesLevel;
        safeGameData.FreeSpins.Value = this.FreeSpins;
        safeGameData.HaveCoinDoubler = this.HaveCoinDoubler;
    }
}

/// <summary>
/// In-memory counterpart of GameData, returned by DataCenter.GetGameData; its four SafeInt fields
/// come from SafeVarManager.
/// </summary>
public class SafeGameData
{
    public int StoneIndex;

    public SafeInt MaxScore;
    public SafeInt gold;
    public SafeInt gems;

    /// <summary>
    /// 开启声音
    /// </summary>
    public bool EnableSound = true;

    /// <summary>
    /// 开启背景音乐
    /// </summary>
    public bool EnableMusic = true;

    public int OperatorMode;

    public int RapidPowerBarLevel;
    public int LessSpikesLevel;
    public int CoinSuckerLevel;
    public int InvinciSizeLevel;
    public int GemFrequencyLevel;
    public int YETIStormLevel;
    public int DUDMinesLevel;

    public SafeInt FreeSpins;
    public bool HaveCoinDoubler;


    public SafeGameData()
    {
        MaxScore = SafeVarManager.Instance.CreateSafeInt();
        gold = SafeVarManager.Instance.CreateSafeInt();
        gems = SafeVarManager.Instance.CreateSafeInt();
        FreeSpins = SafeVarManager.Instance.CreateSafeInt();
    }

    /// <summary>
    /// Hands the four SafeInt values back to SafeVarManager. ReadGameData calls this before
    /// replacing an existing instance.
    /// </summary>
    public void Destroy()
    {
        SafeVarManager.Instance.DestroySafeVar(MaxScore);
        SafeVarManager.Instance.DestroySafeVar(gold);
        SafeVarManager.Instance.DestroySafeVar(gems);
        SafeVarManager.Instance.DestroySafeVar(FreeSpins);
    }

    public void CopyToGameData(GameData gameData)
    {
        gameData.StoneIndex = this.StoneIndex;
        gameData.EnableSound = this.EnableSound;
        gameData.EnableMusic = this.EnableMusic;
        gameData.MaxScore = this.MaxScore.Value;
        gameData.gold = this.gold.Value;
        gameData.gems = this.gems.Value;
        gameData.OperatorMode = this.OperatorMode;
        gameData.RapidPowerBarLevel = this.RapidPowerBarLevel;
        gameData.LessSpikesLevel = this.LessSpikesLevel;
        gameData.CoinSuckerLevel = this.CoinSuckerLevel;
        gameData.InvinciSizeLevel = this.InvinciSizeLevel;
        gameData.GemFrequencyLevel = this.GemFrequencyLevel;
        gameData.YETIStormLevel = this.YETIStormLevel;
        gameData.DUDMinesLevel = this.DUDMinesLevel;
        gameData.FreeSpins = this.FreeSpins.Value;
        gameData.HaveCoinDoubler = this.HaveCoinDoubler;
    }
}

public class GameGuideData
{
    public bool HavePlayedOneTime;
    /// <summary>
    /// These two are ints starting at -1, unlike the boolean flags around them.
    /// </summary>
    public int HaveGuideBuff = -1;
    public int HaveGuideSpin = -1;
    public bool HaveGuideSkill;
    public bool HaveGuideMission;
    public bool HaveGuideContinue;
    public bool HaveGuideInvincible;
    public bool HaveLoginSocial;
    public bool HaveRate;
    public bool HaveGuideFly;
    public bool HaveGuideGem;
}

public class StoneData
{
    public int StoneIndex;
    public int JumpLevel;
    public int SteerLevel;
    public int InvinciDurationLevel;
    public int CurrentMissionIndex;
    public int CurrentMissionNumber;
}

public class StoneSkillUpgrade
{
    public Upgrade[] Jump;
    public Upgrade[] Steer;
    public Upgrade[] InvinciDuration;
}

public class BuffUpgrade
{
    public Upgrade[] RapidPowerBar;
    public Upgrade[] LessSpikes;
    public Upgrade[] CoinSucker;
    public Upgrade[] InvinciSize;
    public Upgrade[] GemFrequency;
    public Upgrade[] YETIStorm;
    public Upgrade[] DUDMines;
}

public class Upgrade
{
    /// <summary>
    /// Increase is a fraction; DataCenter's stat getters multiply by 1 + Increase.
    /// </summary>
    public float Increase;
    public int Number;
    public bool IsGold;
}


public class DataCenter
{
    const string gameDataKey = "GameData";
    const string stoneDataKeyPrefix = "StoneData";
    const string gameGuideDataKey = "GameGuideData";

    StoneData currentStoneData;
    SafeGameData safeGameData;
    GameGuideData gameGuideData;

    public StoneSkillUpgrade[] StoneSkillUpdateConfigs;
    public BuffUpgrade BuffUpdateConfig;

    private DataCenter()
    {
        Init();
    }

    /// <summary>
    /// Created eagerly, so Init runs on first use and needs PrefabManager.Instance and its config
    /// text assets to be ready at that point.
    /// </summary>
    public static DataCenter Instance = new DataCenter();

    public SafeGameData GetGameData()
    {
        // Null until ReadGameData has run.
        return safeGameData;
    }

    public GameGuideData GetGameGuideData()
    {
        return gameGuideData;
    }

    /// <summary>
    /// 初始化数据中心
    /// </summary>
    void Init()
    {
        int count = PrefabManager.Instance.StoneSkillConfig.Length;
        StoneSkillUpdateConfigs = new StoneSkillUpgrade[count];
        for (int i = 0; i < count; i++)
        {
            var stoneSkillConfig = PrefabManager.Instance.StoneSkillConfig[i];
            // Holds one upgrade table per stone, in the same order as StoneSkillConfig, because
            // the stat getters index it by stone index.
            StoneSkillUpdateConfigs[i] = JsonReader.Deserialize<StoneSkillUpgrade>(stoneSkillConfig.text);
        }

        BuffUpdateConfig = JsonReader.Deserialize<BuffUpgrade>(PrefabManager.Instance.BuffUpdateConfig.text);
    }


    /// <summary>
    /// 读取基本的游戏玩家数据
    /// </summary>
    public void ReadGameData()
    {
        GameData data = null;
        if (PlayerPrefs.HasKey(gameDataKey))
        {
            var stringToDecrypt = PlayerPrefs.GetString(gameDataKey);
            try
            {
                // A save that fails to decrypt or parse falls back to default data and logs the
                // message. The next SaveGameData then overwrites the stored string.
                string decryptedString = StringSecret.Decrypt(stringToDecrypt);
                data = JsonReader.Deserialize<GameData>(decryptedString);
            }
            catch (Exception e)
            {
                data = new GameData();
                Debug.Log(e.Message);
            }
        }
        else
        {
            data = new GameData();
        }
        // Releases the previous SafeInt values before a reload creates new ones.
        if (safeGameData != null)
        {
            safeGameData.Destroy();
        }
        safeGameData = new SafeGameData();
        data.CopyToSafeGameData(safeGameData);

        if (PlayerPrefs.HasKey(gameGuideDataKey))
        {
            var stringToDecrypt = PlayerPrefs.GetString(gameGuideDataKey);
            try
            {
                // Guide data is stored as plain JSON, so it is parsed without decrypting.
                gameGuideData = JsonReader.Deserialize<GameGuideData>(stringToDecrypt);
            }
            catch (Exception e)
            {
                gameGuideData = new GameGuideData();
                Debug.Log(e.Message);
            }
        }
        else
        {
            gameGuideData = new GameGuideData();
        }
    }
    /// <summary>
    /// 保存基本的游戏玩家数据
    /// </summary>
    public void SaveGameData()
    {
        var gameData = new GameData();
        safeGameData.CopyToGameData(gameData);
        var originalString = JsonWriter.Serialize(gameData);
        // Every save writes the whole record, serialized from a fresh GameData snapshot.
        string encryptedString = StringSecret.Encrypt(originalString);
        PlayerPrefs.SetString(gameDataKey, encryptedString);
    }

    public void SaveGameGuideData()
    {
        var originalString = JsonWriter.Serialize(gameGuideData);
        PlayerPrefs.SetString(gameGuideDataKey, originalString);

    }

    /// <summary>
    /// 读取玩家角色当前的数据
    /// </summary>
    public void ReadStoneData()
    {
        // Requires GameManager.Instance.CurrentStone; for example, stone 2 maps to the key
        // StoneData2.
        int stoneIndex = GameManager.Instance.CurrentStone.Index;
        string stoneDataKey = stoneDataKeyPrefix + stoneIndex;
        if (PlayerPrefs.HasKey(stoneDataKey))
        {
            try
            {
                var stringToDecrypt = PlayerPrefs.GetString(stoneDataKey);
                string des = StringSecret.Decrypt(stringToDecrypt);
                currentStoneData = JsonReader.Deserialize<StoneData>(des);
            }
            catch (Exception e)
            {
                // On failure, or when there is no save, a fresh record gets this stone's index so
                // that SaveStoneData writes back under the same key.
                currentStoneData = new StoneData();
                currentStoneData.StoneIndex = stoneIndex;
                Debug.Log(e.Message);
            }
        }
        else
        {
            currentStoneData = new StoneData();
            currentStoneData.StoneIndex = stoneIndex;
        }
    }

    /// <summary>
    /// 保存玩家当前角色的角色数据
    /// </summary>
    public void SaveStoneData()
    {
        if (currentStoneData == null)
        {
            Debug.Log("No Stone Data");
            return;
        }
        // The key comes from the loaded record's StoneIndex, not from the stone currently in play.
        string stoneDataKey = stoneDataKeyPrefix + currentStoneData.StoneIndex;
        var fileContent = JsonWriter.Serialize(currentStoneData);
        PlayerPrefs.SetString(stoneDataKey, StringSecret.Encrypt(fileContent));
    }

    /// <summary>
    /// 获取玩家当前角色的数据
    /// </summary>
    public StoneData GetCurrentStoneData()
    {
        // Null until ReadStoneData has run.
        return currentStoneData;
    }

    /// <summary>
    /// 保存所有数据，玩家游戏的数据和角色的数据
    /// </summary>
    public void SaveAllData()
    {
        // Each part is saved on its own. If no stone data has been loaded, only the first save is
        // skipped, with a log line.
        SaveStoneData();
        SaveGameData();
        SaveGameGuideData();
    }



    public float GetJumpHeight()
    {
        int index = GameManager.Instance.CurrentStone.Index;
        var level = GetCurrentStoneData().JumpLevel;
        float jumpHeight = GameManager.Instance.JumpHeight;

        // Scales the base height by the stone's upgrade: base 10 with Increase 0.25 at the saved
        // JumpLevel gives 12.5. ReadStoneData must have run first, and the level must lie within
        // the Jump table.
        jumpHeight *= (1 + StoneSkillUpdateConfigs[index].Jump[level].Increase);

        return jumpHeight;
    }

    public float GetSteerSpeed()
    {
        int index = GameManager.Instance.CurrentStone.Index;
        var level = GetCurrentStoneData().SteerLevel;
        float steerSpeed = GameManager.Instance.SteerSpeed;

        // Same scaling as the jump height, using the Steer table and SteerLevel.
        steerSpeed *= (1 + StoneSkillUpdateConfigs[index].Steer[level].Increase);

        return steerSpeed;
    }

    public float GetInvinciDuration()
    {
        int index = GameManager.Instance.CurrentStone.Index;
        var level = GetCurrentStoneData().InvinciDurationLevel;
        float invincibleTime = GameManager.Instance.InvincibleTime;

        // Same scaling, using the InvinciDuration table and level on GameManager's base invincible
        // time.
        invincibleTime *= (1 + StoneSkillUpdateConfigs[index].InvinciDuration[level].Increase);

        return invincibleTime;
    }

    public void DeleteData()
    {
        // Removes the game data, the guide data and the stone data saved under index 0, then shows
        // an info dialog.
        PlayerPrefs.DeleteKey(gameDataKey);
        PlayerPrefs.DeleteKey(gameGuideDataKey);
        PlayerPrefs.DeleteKey(stoneDataKeyPrefix+0);
        DialogUI.Instance.ShowInfoDialog("已删除数据");
    }
}
