using UnityEngine;
using System.Collections;

/// <summary>
/// In-run HUD: score, multiplier and energy bar, gems and gold, talk and mission lines, score
/// popups, the pause menu, the fly button and the continue offer after a death.
/// </summary>
public class GameUI : MonoBehaviour
{
    const float EnergyAnimSpeed = 8f;   // 能量条动画速度
    const float TalkTime = 2f;          // 说话显示时间

    public UILabel ScoreLabel;
    public UILabel FPSAndDistanceLbl;
    public UILabel GemNumberIngame;
    public UILabel GoldNumberIngame;
    public UILabel MultiplerLabel;
    public UILabel MaxScoreLabel;
    public UILabel TalkLabel;
    public UILabel MissionTargetLabel;
    public UILabel ContinuePriceLabel;
    public UILabel ContinueTimeLabel;
    public UISprite EnergyBar;

    public GameObject FlyButton;
    public GameObject PauseUI;
    public GameObject continueGameUI;
    public GameObject TalkObject;
    public GameObject MissionTarget;
    public GameObject ScoreUIPrefab;
    public GameObject LastContinueTip;  // 最后一次续命的提示，可不设

    public static GameUI Instance;

    float targetEnergy = 0;
    int continuePrice;
    bool isGuideContinue = false;   // 第一次续命的引导
    bool isBuyingContinue = false;

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        // Animated energy changes ease toward the target.
        if (EnergyBar.fillAmount != targetEnergy)
        {
            float fill = Mathf.Lerp(EnergyBar.fillAmount, targetEnergy, Time.deltaTime * EnergyAnimSpeed);
            if (Mathf.Abs(fill - targetEnergy) < 0.005f)
            {
                fill = targetEnergy;
            }
            EnergyBar.fillAmount = fill;
        }
    }

    // 每局开始时重置
    public void Clear()
    {
        StopAllCoroutines();
        PauseUI.SetActive(false);
        continueGameUI.SetActive(false);
        TalkObject.SetActive(false);
        MissionTarget.SetActive(false);
        FPSAndDistanceLbl.text = string.Empty;
        isBuyingContinue = false;
        SetEnergy(0, false);
        UpdateMaxScoreLabel();
        UIManager.Instance.commonUI.UpdateGemsAndGoldLabel();
        // Flying costs gold (one for every OneGoldFlyMeters meters), so the button is offered only
        // when the first meters can be paid.
        FlyButton.SetActive(DataCenter.Instance.GetGameData().gold.Value >= 1);
        ShowMissionTarget(true, 3f);
    }

    public void SetEnergy(float energy, bool anim)
    {
        StopCoroutine("DrainEnergy");
        targetEnergy = energy;
        if (!anim)
        {
            EnergyBar.fillAmount = energy;
        }
    }

    public void UpdateMultipler(int multipler, bool anim)
    {
        MultiplerLabel.text = "x" + multipler.ToString();
        if (anim)
        {
            MultiplerLabel.transform.localScale = Vector3.one * 1.5f;
            TweenScale.Begin(MultiplerLabel.gameObject, 0.3f, Vector3.one);
        }
    }

    // 变身：能量条满，然后在无敌时间内耗尽
    public void ChangeToInvincible()
    {
        StopCoroutine("DrainEnergy");
        StartCoroutine("DrainEnergy");
    }

    IEnumerator DrainEnergy()
    {
        float duration = DataCenter.Instance.GetInvinciDuration();
        float time = 0;
        while (time < duration)
        {
            targetEnergy = 1 - time / duration;
            EnergyBar.fillAmount = targetEnergy;
            yield return null;
            time += Time.deltaTime;
        }
        targetEnergy = 0;
        EnergyBar.fillAmount = 0;
    }

    public void UpdateMaxScoreLabel()
    {
        MaxScoreLabel.text = Utility.GetFormatNumber(DataCenter.Instance.GetGameData().MaxScore.Value);
    }

    public void ShowScore(Vector3 position, int score, int propScore)
    {
        // No popups while the HUD is hidden (after the run has ended).
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        GameObject scoreUI = Instantiate(ScoreUIPrefab) as GameObject;
        scoreUI.GetComponent<ScoreUI>().Show(position, score, propScore);
    }

    public void Talk(string words)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        TalkLabel.text = words;
        TalkObject.SetActive(true);
        StopCoroutine("HideTalk");
        StartCoroutine("HideTalk");
    }

    IEnumerator HideTalk()
    {
        yield return new WaitForSeconds(TalkTime);
        TalkObject.SetActive(false);
    }

    /// <summary>
    /// Shows the current mission with its progress, or hides it. A time above 0 hides it after that
    /// many seconds; 0 shows it until hidden, or hides it at once.
    /// </summary>
    public void ShowMissionTarget(bool show, float time)
    {
        if (!gameObject.activeInHierarchy)
        {
            MissionTarget.SetActive(false);
            return;
        }
        StopCoroutine("HideMissionTarget");
        if (show)
        {
            Mission mission = MissionManager.Instance.GetCurrentMission();
            if (mission == null)
            {
                MissionTarget.SetActive(false);
                return;
            }
            int number = DataCenter.Instance.GetCurrentStoneData().CurrentMissionNumber;
            string progress = number >= mission.Number ? Localization.Get("complete") : number.ToString() + "/" + mission.Number.ToString();
            MissionTargetLabel.text = MissionManager.GetMissionDesc(mission) + "\n" + progress;
            MissionTarget.SetActive(true);
        }
        if (time > 0)
        {
            StartCoroutine("HideMissionTarget", time);
        }
        else if (!show)
        {
            MissionTarget.SetActive(false);
        }
    }

    IEnumerator HideMissionTarget(float time)
    {
        yield return new WaitForSeconds(time);
        MissionTarget.SetActive(false);
    }

    #region 续命
    /// <summary>
    /// Offers to continue after a death for price gems. The countdown runs on game time, so it
    /// waits while the game is paused (the first, guided offer and the shop pause it).
    /// </summary>
    public void ShowContinue(int price, bool usedMax)
    {
        isGuideContinue = !DataCenter.Instance.GetGameGuideData().HaveGuideContinue;
        isBuyingContinue = false;
        continuePrice = price;
        ContinuePriceLabel.text = price.ToString();
        if (LastContinueTip != null)
        {
            LastContinueTip.SetActive(usedMax);
        }
        continueGameUI.SetActive(true);

        SceneCamera.Instance.Shake();
        GameManager.Instance.CurrentStone.StartCoroutine("ShowDeadColorAnim");
        StopCoroutine("ContinueCountDown");
        StartCoroutine("ContinueCountDown");
    }

    IEnumerator ContinueCountDown()
    {
        float leftTime = GameManager.Instance.ContinueGameTime;
        while (leftTime > 0)
        {
            ContinueTimeLabel.text = Mathf.CeilToInt(leftTime).ToString();
            yield return null;
            leftTime -= Time.deltaTime;
        }
        ContinueTimeLabel.text = "0";
        OnGiveUpContinue();
    }

    /// <summary>
    /// Pays the gems and continues. When gems are short the shop opens, and the price is checked
    /// again once it closes.
    /// </summary>
    IEnumerator OnBuyContinue()
    {
        if (isBuyingContinue)
        {
            yield break;
        }
        isBuyingContinue = true;

        SafeGameData gameData = DataCenter.Instance.GetGameData();
        if (gameData.gems.Value < continuePrice)
        {
            UIManager.Instance.commonUI.ShowShop(true);
        }

        while (UIManager.Instance.commonUI.ShopVisible)
        {
            yield return null;
        }

        isBuyingContinue = false;
        if (gameData.gems.Value >= continuePrice && continueGameUI.activeSelf)
        {
            GameManager.Instance.AddGems(-continuePrice);
            if (isGuideContinue)
            {
                DataCenter.Instance.GetGameGuideData().HaveGuideContinue = true;
                DataCenter.Instance.SaveGameGuideData();
            }
            EndContinue();
            UIManager.Instance.commonUI.HaveBuyContinue = true;
            GameManager.Instance.ContinueGame();
        }
    }

    void OnGiveUpContinue()
    {
        if (!continueGameUI.activeSelf)
        {
            return;
        }
        EndContinue();
        GameManager.Instance.DeadEndGame();
    }

    // 掉下悬崖：续命不再可能
    public void EndDying()
    {
        if (continueGameUI.activeSelf)
        {
            EndContinue();
        }
    }

    void EndContinue()
    {
        StopCoroutine("ContinueCountDown");
        isBuyingContinue = false;
        continueGameUI.SetActive(false);
        SceneCamera.Instance.StopShake();
        if (isGuideContinue)
        {
            UIManager.Instance.guideUI.HideAllGuide();
        }
    }
    #endregion

    #region 暂停
    public void OnPause()
    {
        PauseUI.SetActive(true);
    }

    public void OnContinuePlay()
    {
        GameManager.Instance.Pause(false);
        PauseUI.SetActive(false);
    }
    #endregion

    void OnFly()
    {
        GameManager gameManager = GameManager.Instance;
        Stone stone = gameManager.CurrentStone;
        // One flight per offer; not while dead, invincible or paused.
        if (!gameManager.InGame || gameManager.IsFlying() || gameManager.IsPause() || stone.IsDead() || stone.TheStoneStatus == StoneStatus.Invincible)
        {
            return;
        }
        gameManager.ChangeToFly(true);
        ShowMissionTarget(true, 0);
    }
}
