/*
 * Runs the pre-game screen, where the player spins for three buff cards before starting. Each
 * frame Update sets the spin button's price, free badge and label, and it stores the timer's
 * free-spin flag and the gem price in fields that the Spin coroutine reads. A spin is paid by the
 * free timer, then by a stored free spin, then by gems, opening the shop when short. It then
 * animates three icons, and FillBuffDesc writes each card's current and maxed values. The max
 * buttons spend gems to raise one drawn card to its last level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// 游戏开始UI
public class PrepareUI : MonoBehaviour
{
    const int SpinCostGems = 2;     // 抽卡的花费
    const int RespinCostGems = 1;   // 重抽的花费
    public GameObject startButton;  // 开始按钮
    public FadeInUI buff;           // 抽卡
    public UILabel SpinGemsLabel;   // 抽卡花宝石标签
    public GameObject GmesSpriteGo; // 抽卡宝石
    public GameObject FreeSpinGo;   // 免费抽卡
    public UISprite[] BuffIcons;    // 三个卡牌图标
    public string[] AllBuffIconNames;   // 所有卡片图标名字
    public UILabel NextFreeSpinTime;    // 下次抽卡时间
    public UILabel SpinName;            // 抽卡按钮的名字
    public UILabel LeftFreeTimes;       // 今天剩余抽卡次数
    public UILabel[] BuffDescs;         // 三个卡牌的描述
    public UILabel[] BuffMaxDescs;      // 三个卡牌的满级描述
    public GameObject[] BuffMaxOKButtons;   // 三个满级的按钮
    public GameObject[] BuffMaxPrice;   // 三个满级的键的花费
    public GameObject[] GreenAndRedSpinBG;  // 红色和绿色的背景按钮
    public GameObject[] NoBuffs;        // 没有卡牌的显示
    public UISprite[] MxButtonSprites;  // MX按钮的Sprite用来做红绿

    bool isShow = false;                // 是否显示
    bool FreeSpin = false;              // 是否免费抽卡
    /// <summary>
    /// Set by UpdateSpin each frame: 1 gem to respin when buffs already exist, otherwise 2.
    /// </summary>
    int SpinGems = -1;                  // 抽卡宝石数量

    // Use this for initialization
    void Start()
    {
        startButton.SetActive(false);
        buff.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        UpdateSpin();
    }

    void OnEnable()
    {

    }

    /// <summary>
    /// The start button appears 2 seconds after the screen opens.
    /// </summary>
    IEnumerator ShowStartButton()
    {
        startButton.SetActive(false);
        yield return new WaitForSeconds(2);
        startButton.SetActive(true);
    }

    // 是否显示
    public void Show(bool show)
    {
        this.gameObject.SetActive(true);
        isShow = show;
        UIManager.Instance.commonUI.ShowGemsAndGold(show, true);

        if (show)
        {
            buff.gameObject.SetActive(true);
            // Started by name so that StopCoroutine("ShowStartButton") on hide can cancel it;
            // Unity stops a coroutine by name only when it was started by name.
            StartCoroutine("ShowStartButton");
            // Without current buffs, the three card slots show their empty state.
            if (!BuffManager.Instance.HaveBuffs())
            {
                ClearBuffUI();
            }
            UpdateGiftFreeTimes();

			GameGuideData gameGuideData = DataCenter.Instance.GetGameGuideData();
			// The spin guide is shown once; the flag is saved right away so it is not shown again.
			if(gameGuideData.HaveGuideSpin == 0)
			{
				UIManager.Instance.guideUI.GuideUIObject(SpinName.transform.parent.transform.parent.gameObject,true);
				gameGuideData.HaveGuideSpin = 1;
				DataCenter.Instance.SaveGameGuideData();
			}
        }
        else
        {
            StopCoroutine("ShowStartButton");
            startButton.SetActive(false);
            // Hiding fades the buff panel out instead of deactivating it at once.
            buff.FadeOut();
        }
    }

    // 是否可见
    public bool IsShow()
    {
        return isShow;
    }

    // 抽卡
    IEnumerator Spin()
    {
		UIManager.Instance.guideUI.HideAllGuide();
        bool canSpin = false;

        // Payment order: a timed free spin costs nothing, then a stored free spin is used up, then
        // gems are charged.
        if (FreeSpin)
        {
            canSpin = true;
        }
        else
        {
            SafeGameData gameData = DataCenter.Instance.GetGameData();
            if (gameData.FreeSpins.Value > 0)
            {
                -- gameData.FreeSpins.Value;
                canSpin = true;
            }
            else
            {
                // When short, the shop opens and the coroutine waits until it closes, then checks
                // the balance again; with still too few gems the spin does not happen.
                if (gameData.gems.Value < SpinGems)
                {
                    UIManager.Instance.commonUI.ShowShop(true);
                }

                while (UIManager.Instance.commonUI.ShopVisible)
                {
                    yield return null;
                }

                if (gameData.gems.Value >= SpinGems)
                {
                    GameManager.Instance.AddGems(-SpinGems);
                    canSpin = true;
                }
            }
        }

        if (canSpin)
        {
            SoundManager.Instance.PlayShortSound(Vector3.zero, 77);
            // The price is hidden during the animation and shown again once the blinking ends.
            SpinGemsLabel.transform.parent.gameObject.SetActive(false);
            ClearBuffUI();
            UpdateGiftFreeTimes();

            // The returned list is read at indices 0 to 2, one per card.
            List<Skill> buffs = BuffManager.Instance.GenerateBuff(FreeSpin);

            float BaseTime = 1.0f;
            for (int BuffIndex = 0; BuffIndex < 3; ++BuffIndex)
            {
                NoBuffs[BuffIndex].SetActive(false);
                // The three icons spin for 1.0, 1.2 and 1.4 seconds, so they settle from the first
                // card to the third.
                StartCoroutine(SpinOneIcon(BuffIndex, BuffIcons[BuffIndex], buffs[BuffIndex], BaseTime + BuffIndex*0.2f));
            }
            // Waits 2 seconds, past the last icon's stop at 1.4 seconds, before the blink.
            yield return new WaitForSeconds(BaseTime + 1);
            SoundManager.Instance.PlayShortSound(Vector3.zero, 78);

            float BlinkShowTime = 0.3f;
            float BlinkHideTime = 0.25f;
            // Three hide and show cycles of 0.25 s and 0.3 s, about 1.65 s of blinking in all.
            for (int i = 0; i < 3; ++i)
            {
                for (int j = 0; j < 3; ++j)
                {
                    BuffIcons[j].gameObject.SetActive(false);
                }
                yield return new WaitForSeconds(BlinkHideTime);
                for (int j = 0; j < 3; ++j)
                {
                    BuffIcons[j].gameObject.SetActive(true);
                }
                yield return new WaitForSeconds(BlinkShowTime);
            }

            SpinGemsLabel.transform.parent.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Cycles the icon's sprite name every 0.04 s from a random start, wrapping with the modulo,
    /// until spinTime passes (about 25 steps for 1 second). It then shows the drawn skill's icon
    /// and fills that card.
    /// </summary>
    IEnumerator SpinOneIcon(int BuffIndex, UISprite icon, Skill skill, float spinTime)
    {
        int index = UnityEngine.Random.Range(0, AllBuffIconNames.Length);
        float time = 0;
        float interval = 0.04f;

        while (time < spinTime)
        {
            icon.spriteName = AllBuffIconNames[index % AllBuffIconNames.Length];
            yield return new WaitForSeconds(interval);
            time += interval;
            index += 1;
        }

        // The icon names are indexed by the skill's enum value minus 3, so a skill with value 3
        // uses the first name.
        index = (int)skill - 3;
        icon.spriteName = AllBuffIconNames[index];
        FillBuffDesc(BuffIndex, skill, false);
        PrefabManager.Instance.CreateUIEffect(0, icon.gameObject);
    }

    // 填写抽卡的描述
    void FillBuffDesc(int BuffIndex, Skill skill, bool HaveMaxed)
    {
        // Looks up the player's saved level and the upgrade table for the skill. With HaveMaxed
        // the last table entry is used instead, so the card previews the maxed value.
        StoneData currentStone = DataCenter.Instance.GetCurrentStoneData();
        SafeGameData gameData = DataCenter.Instance.GetGameData();

        int currentStoneIndex = GameManager.Instance.CurrentStone.Index;
        BuffUpgrade buffUpdateCfg = DataCenter.Instance.BuffUpdateConfig;
        StoneSkillUpgrade stoneSkillUpdateCfg = DataCenter.Instance.StoneSkillUpdateConfigs[currentStoneIndex];

        Upgrade[] skillArr = null;
        int curSkillLevel = -1;
        switch (skill)
        {
            case Skill.RapidPowerBar:
                curSkillLevel = gameData.RapidPowerBarLevel;
                skillArr = buffUpdateCfg.RapidPowerBar;
                break;
            case Skill.LessSpikes:
                curSkillLevel = gameData.LessSpikesLevel;
                skillArr = buffUpdateCfg.LessSpikes;
                break;
            case Skill.CoinSucker:
                curSkillLevel = gameData.CoinSuckerLevel;
                skillArr = buffUpdateCfg.CoinSucker;
                break;
            case Skill.InvinciSize:
                curSkillLevel = gameData.InvinciSizeLevel;
                skillArr = buffUpdateCfg.InvinciSize;
                break;
            case Skill.GemFrequency:
                curSkillLevel = gameData.GemFrequencyLevel;
                skillArr = buffUpdateCfg.GemFrequency;
                break;
            case Skill.YETIStorm:
                curSkillLevel = gameData.YETIStormLevel;
                skillArr = buffUpdateCfg.YETIStorm;
                break;
            case Skill.DUDMines:
                curSkillLevel = gameData.DUDMinesLevel;
                skillArr = buffUpdateCfg.DUDMines;
                break;
        }
        if (HaveMaxed)
        {
            curSkillLevel = skillArr.Length - 1;
        }

        Upgrade upgrage = skillArr[curSkillLevel];
        string text = Localization.Localize(skill.ToString() + "Desc");
        // A format text containing '%' marks a fraction, so an Increase of 0.25 is shown as 25.
        bool NeedTimes100 = text.Contains("%");
        BuffDescs[BuffIndex].text = string.Format(text, Utility.Float2Int(upgrage.Increase * (NeedTimes100 ? 100 : 1)));
        BuffMaxOKButtons[BuffIndex].transform.parent.gameObject.SetActive(true);
        // Below max level the card shows the maxed value and its price, with a white max button.
        // At max level it shows the maxed text and the OK button, with a green max button.
        if (curSkillLevel < skillArr.Length - 1)
        {
            // 没有满级
            BuffMaxDescs[BuffIndex].text = Localization.Get("maxedTo") + "\n" + (Utility.Float2Int(skillArr[skillArr.Length - 1].Increase * (NeedTimes100 ? 100 : 1))).ToString();
            // Adds the one character after the first '}' of the format, such as '%', after the max
            // value; none when the placeholder ends the text.
            int unitIndex = text.IndexOf('}') + 1;
            BuffMaxDescs[BuffIndex].text += unitIndex < text.Length ? text[unitIndex].ToString() : "";

            BuffMaxOKButtons[BuffIndex].SetActive(false);
            BuffMaxPrice[BuffIndex].SetActive(true);
            MxButtonSprites[BuffIndex].color = Color.white;
        }
        else
        {
            // 满级了
            BuffMaxDescs[BuffIndex].text = Localization.Get("haveMaxed");
            BuffMaxOKButtons[BuffIndex].SetActive(true);
            BuffMaxPrice[BuffIndex].SetActive(false);
            MxButtonSprites[BuffIndex].color = Color.green;
        }
    }

    /// <summary>
    /// Resets all three cards to the empty display and hides their max controls.
    /// </summary>
    void ClearBuffUI()
    {
        for (int i = 0; i < 3; ++i)
        {
            NoBuffs[i].SetActive(true);
            BuffDescs[i].text = string.Empty;
            BuffMaxDescs[i].text = string.Empty;
            BuffMaxOKButtons[i].transform.parent.gameObject.SetActive(false);
        }
    }

    void UpdateSpin()
    {
        // Skips all work while the buff panel is inactive.
        if (!buff.gameObject.activeSelf)
        {
            return;
        }

        string FreeSpinTimeText;
        // The local flag holds the timer's free spin and is copied to the field below, for Spin to
        // read.
        bool FreeSpin = BuffManager.Instance.GetLeftFreeSpinTime(out FreeSpinTimeText);
        NextFreeSpinTime.text = FreeSpinTimeText;

        SpinGems = BuffManager.Instance.HaveBuffs() ? RespinCostGems : SpinCostGems;
        // The free badge replaces the gem price when either the timer or a stored free spin is
        // available.
        if (FreeSpin || DataCenter.Instance.GetGameData().FreeSpins.Value > 0)
        {
            SpinGemsLabel.gameObject.SetActive(false);
            FreeSpinGo.SetActive(true);
            GmesSpriteGo.SetActive(false);
        }
        else
        {
            SpinGemsLabel.gameObject.SetActive(true);
            SpinGemsLabel.text = SpinGems.ToString();
            FreeSpinGo.SetActive(false);
            GmesSpriteGo.SetActive(true);
        }
        SpinName.text = Localization.Localize(BuffManager.Instance.HaveBuffs() ? "respin" : "spin");
        this.FreeSpin = FreeSpin;

        // Background 0 is shown when there is nothing to respin, background 1 once buffs exist.
        if (BuffManager.Instance.HaveBuffs())
        {
            GreenAndRedSpinBG[0].SetActive(false);
            GreenAndRedSpinBG[1].SetActive(true);
        }
        else
        {
            GreenAndRedSpinBG[0].SetActive(true);
            GreenAndRedSpinBG[1].SetActive(false);
        }
    }

    // 更新免费抽卡次数
    void UpdateGiftFreeTimes()
    {
        LeftFreeTimes.text = DataCenter.Instance.GetGameData().FreeSpins.Value.ToString();
    }

    void OnMaxBuff0()
    {
        StartCoroutine(OnMaxBuff(0));
    }

    void OnMaxBuff1()
    {
        StartCoroutine(OnMaxBuff(1));
    }

    void OnMaxBuff2()
    {
        StartCoroutine(OnMaxBuff(2));
    }

    /// <summary>
    /// If the card's OK button is active, the buff is already maxed and nothing is charged.
    /// Otherwise it costs the same 2 gems as a spin, with the same shop-and-wait path when short.
    /// </summary>
    IEnumerator OnMaxBuff(int buffIndex)
    {
        if (BuffMaxOKButtons[buffIndex].activeSelf)
        {
            yield break;
        }

        SafeGameData gameData = DataCenter.Instance.GetGameData();
        if (gameData.gems.Value < SpinCostGems)
        {
            UIManager.Instance.commonUI.ShowShop(true);
        }

        while (UIManager.Instance.commonUI.ShopVisible)
        {
            yield return null;
        }

        if (gameData.gems.Value >= SpinCostGems)
        {
            GameManager.Instance.AddGems(-SpinCostGems);
            // The card is redrawn as maxed before BuffManager raises the buff in this card's slot.
            FillBuffDesc(buffIndex, BuffManager.Instance.GetCurrentBuffs()[buffIndex], true);
            BuffManager.Instance.MaxBuff(buffIndex);

            SoundManager.Instance.PlaySkillUpSound();
        }
    }
}
