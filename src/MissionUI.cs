/*
 * Drives the mission screen for the current stone: a paged grid of prop buttons plus a detail
 * panel for the selected mission. A button's slot index plus CurrentPage times the page size gives
 * the mission index. That index is compared with the stone's current mission index to choose
 * locked, current or unlocked. OnEnable jumps to the page holding the current mission and redraws,
 * and OnClickProp fills the detail panel through InitShowProp. The gem unlock coroutine advances
 * the mission and then redraws both the grid and the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// 任务UI
public class MissionUI : MonoBehaviour
{
    public const int MaxPage = 6;           // 每个石头的任务页数
    const int ObjectOnePage = 12;           // 每页最多显示物体数

    public GameObject PrevButton;           // 上一页按钮
    public GameObject NextButton;           // 下一页按钮
    public PropShowButton[] AllPropShows;   // 所有道具显示
    public UILabel PageLabel;               // 页面数量标签

    public GameObject ShowProp;                     // 显示道具根节点
    public UILabel FastUnlockButtonLbl;             // 快速解锁按钮的数字
    public PropShow CurrentSelectPropShow;          // 当前选中的道具
    public UILabel CurrentSelectMissionDesc;        // 道具描述
    public UILabel CurrentSelectMissionProgressLbl; // 物体解锁进度标签
    public UISprite CurrentSelectMissionProgress;   // 物体解锁进度
    public UILabel CurrentMissionPropTitle;         // 当前选中的道具名称
    public UILabel CurrentMissionPropDesc;          // 当前选中的道具描述
    public UILabel CurrentMissionPropPoints;        // 当前选中的道具得分

    public GameObject theLock;              // 锁
    int CurrentPage = 0;                    // 当前页面
    int lastMissIndex = 0;                  // 上次点击的物体，方便在解锁物体后直接刷新
    void Start()
    {
    }

    void Update()
    {
    }

    void OnEnable()
    {
        // Opens on the page holding the current mission before redrawing; the detail panel stays
        // hidden until a prop is clicked.
        CurrentPage = MissionManager.Instance.GetCurrentMissionPage();
        FreshPage();
        ShowProp.SetActive(false);

        SoundManager.Instance.PlayOpenUISound(true);
    }

    void OnDisable()
    {
        SoundManager.Instance.PlayOpenUISound(false);
    }

    // 点击道具按钮
    public void OnClickProp(int missIndex)
    {
        // The slot is page-local: with 12 per page, slot 5 on page 2 is mission 29. Slots past the
        // stone's last mission are ignored.
        int realMissIndex = missIndex + CurrentPage * ObjectOnePage;
        if (realMissIndex >= MissionManager.Instance.GetCurrentStoneMissions().Length)
        {
            return;
        }

        ShowProp.SetActive(true);
        // Stores the page-local slot rather than the mission index, so InitShowProp can recompute
        // the same mission after an unlock on this page.
        lastMissIndex = missIndex;
        InitShowProp(missIndex);

        SoundManager.Instance.PlayOpenUISound(true);
    }

    // 上一页
    void OnPrePage()
    {
        --CurrentPage;
        FreshPage();

        SoundManager.Instance.PlayOpenUISound(true);
    }

    // 下一页
    void OnNextPage()
    {
        ++CurrentPage;
        FreshPage();

        SoundManager.Instance.PlayOpenUISound(true);
    }

    /// <summary>
    /// Unlocks the current mission for gems. If gems fall short the shop opens, and the coroutine
    /// waits each frame until it closes and then checks the balance again, so a purchase made in
    /// the shop can still complete the unlock; if still short, nothing happens.
    /// </summary>
    IEnumerator OnUnlockCurrentMission()
    {
        SafeGameData gameData = DataCenter.Instance.GetGameData();
        int unlockGems = MissionManager.Instance.GetCurrentMission().UnlockGems;
        if (gameData.gems.Value < unlockGems)
        {
            UIManager.Instance.commonUI.ShowShop(true);
        }

        while (UIManager.Instance.commonUI.ShopVisible)
        {
            yield return null;
        }

        if (gameData.gems.Value >= unlockGems)
        {
            // Gems are spent before the mission advances. The grid and the open detail panel are
            // then rebuilt so the new state shows at once.
            GameManager.Instance.AddGems(-unlockGems);
            MissionManager.Instance.AdvanceToNextMission();
            PrefabManager.Instance.CreateUIEffect(0, CurrentSelectPropShow.gameObject);
            FreshPage();
            InitShowProp(lastMissIndex);

            SoundManager.Instance.PlayUnlockSound();
        }
    }

    // 关闭道具显示
    void OnCloseShowProp()
    {
        SoundManager.Instance.PlayOpenUISound(false);
        ShowProp.SetActive(false);
    }

    void FreshPage()
    {
        // Mission data is initialised first so the lookups below have data.
        MissionManager.Instance.InitIfNeed();

        PrevButton.SetActive(true);
        NextButton.SetActive(true);
        // Prev hides on the first page. Next hides on the last page or on any page past the one
        // holding the current mission, so the player can look at most one page beyond their
        // progress.
        if (CurrentPage == 0)
        {
            PrevButton.SetActive(false);
        }
        else if (CurrentPage == MaxPage - 1 || CurrentPage > MissionManager.Instance.GetCurrentMissionPage())
        {
            NextButton.SetActive(false);
        }

        StoneData currentStone = DataCenter.Instance.GetCurrentStoneData();
        int currentMissionIndex = currentStone.CurrentMissionIndex;
        int currentMissionUIPage = MissionManager.Instance.GetCurrentMissionPage();

        // Pages beyond the current mission's page show only the lock, with every button hidden.
        if (CurrentPage > currentMissionUIPage)
        {
            LockAll(true);
        }
        else
        {
            LockAll(false);
            foreach (PropShowButton btn in AllPropShows)
            {
                int realMissIndex = btn.Index + CurrentPage * ObjectOnePage;
                if (realMissIndex >= MissionManager.Instance.GetCurrentStoneMissions().Length)
                {
                    btn.Clear();
                    continue;
                }

                Mission mission = MissionManager.Instance.GetMission(realMissIndex);
                int unlockPropIndex = mission.UnlockPropIndex;
                // Missions from the current one onward are locked unless flagged HaveUnlocked;
                // with current index 14, missions 0 to 13 show unlocked and 14 shows locked.
                bool locked = (realMissIndex >= currentMissionIndex && !mission.HaveUnlocked);
                btn.Show(unlockPropIndex, locked, mission.Index);
            }
        }
        // Page index 2 reads "3/6".
        PageLabel.text = (CurrentPage + 1).ToString() + "/" + MaxPage.ToString();
    }

    /// <summary>
    /// Shows either the lock or the buttons, never both.
    /// </summary>
    void LockAll(bool Lock)
    {
        foreach (PropShowButton btn in AllPropShows)
        {
            btn.gameObject.SetActive(!Lock);
        }
        theLock.SetActive(Lock);
    }

    // 初始化道具显示
    void InitShowProp(int missIndex)
    {
        StoneData currentStone = DataCenter.Instance.GetCurrentStoneData();
        int currentMissionIndex = currentStone.CurrentMissionIndex;

        int realMissIndex = missIndex + CurrentPage * ObjectOnePage;
        if (realMissIndex >= MissionManager.Instance.GetCurrentStoneMissions().Length)
        {
            return;
        }

        Mission mission = MissionManager.Instance.GetMission(realMissIndex);
        int unlockPropIndex = mission.UnlockPropIndex;
        // The inverse of the grid's locked test, so the panel and the grid button agree.
        bool unlocked = (realMissIndex < currentMissionIndex || mission.HaveUnlocked);
        CurrentSelectPropShow.Show(unlockPropIndex, !unlocked, realMissIndex);

        CurrentSelectMissionDesc.gameObject.SetActive(true);
        FastUnlockButtonLbl.transform.parent.gameObject.SetActive(false);
        Utility.SetMissionDescAndPropNameAndDesc(CurrentSelectMissionDesc, CurrentMissionPropTitle, CurrentMissionPropDesc, unlocked, mission);
        CurrentMissionPropPoints.transform.parent.gameObject.SetActive(unlocked);
        CurrentSelectMissionProgress.transform.parent.gameObject.SetActive(true);
        // There are three cases. An unlocked mission shows a full bar and its score, and plays the
        // prop's sound. The current mission shows its progress and the fast-unlock cost. A later
        // mission hides its progress and description.
        if (unlocked)
        {
            CurrentSelectMissionProgress.fillAmount = 1;
            // The completion text shows only for missions passed by index; those flagged
            // HaveUnlocked get an empty label.
            CurrentSelectMissionProgressLbl.text = (mission.HaveUnlocked ? string.Empty : Localization.Get("complete"));
            CurrentMissionPropPoints.text = MissionManager.Instance.AllProps[unlockPropIndex].baseScore.ToString() + Localization.Get("points");

            SoundManager.Instance.PlayShortSound(GameManager.Instance.CurrentStone.Position, MissionManager.Instance.AllProps[unlockPropIndex].DeathSoundIndex);
        }
        else if (realMissIndex == currentMissionIndex)
        {
            // Progress 3 of 10 gives fillAmount 0.3 and the label "3/10"; multiplying by 1.0f
            // first keeps the division from truncating to 0.
            CurrentSelectMissionProgress.fillAmount = 1.0f * currentStone.CurrentMissionNumber / mission.Number;
            CurrentSelectMissionProgressLbl.text = currentStone.CurrentMissionNumber.ToString() + "/" + mission.Number.ToString();
            FastUnlockButtonLbl.transform.parent.gameObject.SetActive(true);
            FastUnlockButtonLbl.text = mission.UnlockGems.ToString();
        }
        else
        {
            CurrentSelectMissionProgress.transform.parent.gameObject.SetActive(false);
            CurrentSelectMissionDesc.gameObject.SetActive(false);
        }
    }
}
