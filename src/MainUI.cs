using UnityEngine;

/// <summary>
/// Main menu: play, the skill, mission, rank and setting panels, next stone and login. Showing it
/// refreshes the skill rows and the upgrade badge and arms the spin and buff guides.
/// </summary>
public class MainUI : MonoBehaviour
{
    public GameObject gameHider;        // 由Java端显示或隐藏的遮挡
    public UILabel LoginLabel;          // 登录按钮的文字
    public GameObject SkillBadge;       // 可以升级的提示
    public GameObject EnglishLogo;
    public GameObject ChineseLogo;

    public void Show(bool show)
    {
        Show(show, true);
    }

    /// <summary>
    /// showStone drops the stone in with its logo; coming back from the prepare screen the stone is
    /// already in place, so it is false there.
    /// </summary>
    public void Show(bool show, bool showStone)
    {
        gameObject.SetActive(show);
        if (!show)
        {
            return;
        }

        UIManager.Instance.commonUI.ShowGemsAndGold(true, true);
        bool english = GameManager.Instance.CurrentLanuage == StoneLanguange.EN;
        EnglishLogo.SetActive(english);
        ChineseLogo.SetActive(!english);

        RefreshSkills();

        if (showStone)
        {
            GameManager.Instance.ShowStone();
        }
    }

    /// <summary>
    /// Refreshes the skill rows and the badge. After the first run the spin guide is armed; once the
    /// first buff can be bought the buff rows open and the buff guide is armed.
    /// </summary>
    void RefreshSkills()
    {
        SkillUI skillUI = UIManager.Instance.skillUI;
        GameGuideData guideData = DataCenter.Instance.GetGameGuideData();
        bool canUpgrade = skillUI.Refresh();

        if (guideData.HaveGuideSpin == -1 && guideData.HavePlayedOneTime)
        {
            guideData.HaveGuideSpin = 0;
            DataCenter.Instance.SaveGameGuideData();
        }

        // Before the buffs open only the first skill counts for the badge.
        if (guideData.HaveGuideBuff == -1)
        {
            if (guideData.HaveGuideSpin == 1 && skillUI.IsFirstBuffCanUpgrade())
            {
                guideData.HaveGuideBuff = 0;
                DataCenter.Instance.SaveGameGuideData();
            }
            else
            {
                canUpgrade = skillUI.IsFirstSkillCanUpgrade();
            }
        }
        SkillBadge.SetActive(canUpgrade);
    }

    public void SetLoginTitle(bool haveLogin)
    {
        LoginLabel.text = Localization.Get(haveLogin ? "logout" : "login");
    }

    // 技能
    void OnSkill()
    {
        Show(false);
        UIManager.Instance.skillUI.gameObject.SetActive(true);
        UIManager.Instance.skillUI.Refresh();
        UIManager.Instance.commonUI.ShowReturnToMainButton("ReturnFromSkillToMain");
    }

    // 任务
    void OnMission()
    {
        Show(false);
        UIManager.Instance.missionUI.gameObject.SetActive(true);
        UIManager.Instance.commonUI.ShowReturnToMainButton("ReturnFromMissionToMain");

        GameGuideData guideData = DataCenter.Instance.GetGameGuideData();
        if (!guideData.HaveGuideMission)
        {
            CommonGuide.Instance.ShowGuide(Localization.Get("gameTutorial"), "任务", Localization.Get("missionTutorial"), string.Empty);
            guideData.HaveGuideMission = true;
            DataCenter.Instance.SaveGameGuideData();
        }
    }

    // 排行
    void OnRank()
    {
        Show(false);
        UIManager.Instance.rankUI.gameObject.SetActive(true);
        UIManager.Instance.commonUI.ShowReturnToMainButton("ReturnFromRankToMain");
    }

    // 设置
    void OnSetting()
    {
        Show(false);
        UIManager.Instance.settingUI.gameObject.SetActive(true);
        UIManager.Instance.commonUI.ShowReturnToMainButton("ReturnFromSettingToMain");
    }

    // 下一个石头
    void OnNextStone()
    {
        GameManager.Instance.ChangeToNextStone();
        RefreshSkills();
    }

    // 登录或登出
    void OnLogin()
    {
        if (SocialPlatformManager.Instance.HaveLogined())
        {
            SocialPlatformManager.Instance.Logout();
        }
        else
        {
            SocialPlatformManager.Instance.Login();
        }
    }
}
