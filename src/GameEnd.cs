/*
 * Runs the end-of-round screen in two phases: a mission page, then a statistics page. Show stores
 * the score and the reward before activating the object, so OnEnable and the routines it starts
 * see those values. OnEnable resets the mission page and plays MissionRoutine, or goes straight to
 * statistics once every mission is done. A completed mission, or one bought with gems, plays the
 * unlock sequence and advances MissionManager to the next mission. OnMissionNext moves the reward
 * gold toward the gold counter and credits it. OnStatNext returns to the main UI, saves, and may
 * prompt for a rating.
 */
using UnityEngine;
using System.Collections;

public class GameEnd : MonoBehaviour {

    public GameObject Mission;
    public GameObject MissionCurrentGo;
    public GameObject MissionNextGo;
    public UISprite CurrentMissionProgress;
    public UILabel MissionProgressLbl;
    public UILabel FastUnlockLbl;

    public UILabel CurrentMissionDescLbl;
    public UILabel CurrentMissionPropLbl;
    public UILabel CurrentMissionPropDescLbl;
    public UILabel CurrentMissionTitleLbl;

    public UILabel NextMissionDescLbl;
    public UILabel NextMissionPropLbl;

    public PropShow CurrentMissionProp;
    public PropShow NextMissionProp;

    public GameObject Statistics;
    public GameObject MissionNext;
    public GameObject StatisticsNext;
    public UILabel score;
    public UILabel HighScore;
    public GameObject reward;
    public GameObject rewardLabelTitle;
    public UILabel rewardGoldLabel;

    public GameObject newRecordGo;

    public GameObject ShowOffAndNextButton;
    public GameObject coinDoubler;

    private Vector3 rewardOrigPosition;

    /// <summary>
    /// Records the starting positions because the unlock tween and the reward tween move these
    /// objects; later passes restore them from these values.
    /// </summary>
    void Awake()
    {
        Mission.SetActive(false);
        Statistics.SetActive(false);
        rewardOrigPosition = reward.transform.position;
        currentMissionGoOrigPosition = MissionCurrentGo.transform.localPosition;
    }

	// Use this for initialization
	void Start () {
	
	}

    

    void OnEnable()
    {
        Mission.SetActive(true);
        MissionNext.SetActive(false);
        MissionNextGo.SetActive(false);
        Statistics.SetActive(false);
        coinDoubler.SetActive(false);
        // Undoes the 170-unit rise left by a previous unlock sequence.
        MissionCurrentGo.transform.localPosition = currentMissionGoOrigPosition;

        if (MissionManager.Instance.AllMissionCompleted())
        {
            OnMissionNext();
            return;
        }

        StartCoroutine(MissionRoutine());     
    }

    IEnumerator MissionRoutine()
    {
        Mission curMis = MissionManager.Instance.GetCurrentMission();
        StoneData sd = DataCenter.Instance.GetCurrentStoneData();
        // For example, 3 of 5 gives a fill of 0.6, and the label reads "3/5".
        CurrentMissionProgress.fillAmount = (float)sd.CurrentMissionNumber / (float)curMis.Number;
        MissionProgressLbl.text = sd.CurrentMissionNumber.ToString() + "/" + curMis.Number.ToString();
        bool completeMission = sd.CurrentMissionNumber >= curMis.Number;
        // The fast-unlock button (the label's parent) is shown only while the mission is still
        // incomplete.
        FastUnlockLbl.transform.parent.gameObject.SetActive(!completeMission);
        FastUnlockLbl.text = curMis.UnlockGems.ToString();
        CurrentMissionProp.Show(curMis.UnlockPropIndex, true, curMis.Index);
        Utility.SetMissionDescAndPropNameAndDesc(CurrentMissionDescLbl, CurrentMissionPropLbl, CurrentMissionPropDescLbl, false, curMis);
        CurrentMissionTitleLbl.text = Localization.Get("currentGoal");

        if (completeMission)
        {
            yield return StartCoroutine(UnlockCurrentMissionRoutine());            
        }
        else
        {
            yield return StartCoroutine(DelayShowGameObject(MissionNext, 1.0f));
        }
    }

    private Vector3 currentMissionGoOrigPosition;

    /// <summary>
    /// The steps run in order: hide fast unlock, wait 1 s, show the unlocked state and effect, wait
    /// 2 s, slide the current mission up 170 units in 0.15 s, and only then advance the mission.
    /// After that, it previews the next mission if one is left and shows the next button after 1 s.
    /// </summary>
    IEnumerator UnlockCurrentMissionRoutine()
    {
        FastUnlockLbl.transform.parent.gameObject.SetActive(false);
        yield return new WaitForSeconds(1.0f);
        CurrentMissionProp.Show(MissionManager.Instance.GetCurrentMission().UnlockPropIndex, false, MissionManager.Instance.GetCurrentMission().Index);
        Utility.SetMissionDescAndPropNameAndDesc(CurrentMissionDescLbl, CurrentMissionPropLbl, CurrentMissionPropDescLbl, true, MissionManager.Instance.GetCurrentMission());
        CurrentMissionTitleLbl.text = Localization.Get("goalHaveUnlocked");
        CurrentMissionProgress.fillAmount = 1.0f;
        MissionProgressLbl.text = Localization.Get("complete");
        SoundManager.Instance.PlayUnlockSound();

        PrefabManager.Instance.CreateUIEffect(0, CurrentMissionProp.gameObject);
        yield return new WaitForSeconds(2.0f);
        Vector3 upPos = currentMissionGoOrigPosition;
        upPos.y += 170.0f; 
        TweenPosition.Begin(MissionCurrentGo, 0.15f, upPos);
        yield return new WaitForSeconds(0.15f);
        // After this call, GetCurrentMission returns the following mission, which the preview
        // below reads.
        MissionManager.Instance.AdvanceToNextMission();
        if (!MissionManager.Instance.AllMissionCompleted())
        {
            MissionNextGo.SetActive(true);
            Mission curMis = MissionManager.Instance.GetCurrentMission();
            NextMissionDescLbl.text = MissionManager.GetMissionDesc(curMis);
            NextMissionProp.Show(curMis.UnlockPropIndex, true, curMis.Index);
        }
        yield return StartCoroutine(DelayShowGameObject(MissionNext, 1.0f)); 
    }

    IEnumerator DelayShowGameObject(GameObject go, float time)
    {
        go.SetActive(false);
        yield return new WaitForSeconds(time);
        go.SetActive(true);
    }
    

	// Update is called once per frame
	void Update () {
	
	}

    private int theScore;
    private int rewardGold;
    /// <summary>
    /// The reward is fixed here and credited later in DelayShowReward. With the coin doubler, a
    /// base reward of 150 becomes 300. SetActive comes last so that OnEnable runs after these
    /// fields are set.
    /// </summary>
    public void Show(bool show, int score, bool newRecord)
    {
        UIManager.Instance.commonUI.ShowGemsAndGold(show, true);
        if (show)
        {
            this.score.text = Utility.GetFormatNumber(score);
            HighScore.text = Localization.Localize("highScore") + ": " + Utility.GetFormatNumber(DataCenter.Instance.GetGameData().MaxScore.Value);
            theScore = score;
            rewardGold = Utility.CalRewardGold(score);

            if (DataCenter.Instance.GetGameData().HaveCoinDoubler)
            {
                rewardGold *= 2;
            }
            rewardGoldLabel.text = rewardGold.ToString();
            newRecordGo.SetActive(newRecord);
        }
        gameObject.SetActive(show);
    }

    void FastCompleteCurrentMission()
    {
        StartCoroutine(_FastCompleteCurrentMission());
    }

    /// <summary>
    /// When gems fall short, this opens the shop and waits one frame at a time until the shop
    /// closes, then checks the balance again. If it is still too low, nothing happens.
    /// </summary>
    IEnumerator _FastCompleteCurrentMission()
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
            // A negative amount deducts the unlock cost.
            GameManager.Instance.AddGems(-unlockGems);
            // Stops the delayed show of the next button still pending from MissionRoutine; the
            // unlock routine shows it when it ends.
            StopAllCoroutines();
            MissionNext.SetActive(false);
            yield return StartCoroutine(UnlockCurrentMissionRoutine());
        }
    }

    private GameObject newRecordEffect;
    void OnMissionNext()
    {
        Mission.SetActive(false);
        Statistics.SetActive(true);
        // The new-record flag is carried by the badge's active state, which Show set.
        bool haveNewRecord = newRecordGo.activeSelf;
        if (haveNewRecord)
        {
            // The effect is parented to Statistics and then raised 1000 local units.
            newRecordEffect = PrefabManager.Instance.CreateUIEffect(6, Statistics, 3000);
            Vector3 vec = newRecordEffect.transform.localPosition;
            vec.y += 1000;
            newRecordEffect.transform.localPosition = vec;
        }

        StartCoroutine(DelayShowReward(haveNewRecord));
    }

    /// <summary>
    /// The timeline: reset and hide the reward, show it after 1 s, hide its title after another 1 s
    /// and slide it toward the gold counter for 0.5 s, then hide it and credit the gold.
    /// </summary>
    IEnumerator DelayShowReward(bool isNewRecord)
    {
        reward.transform.position = rewardOrigPosition;
        rewardLabelTitle.gameObject.SetActive(true);
        StatisticsNext.SetActive(false);
        ShowOffAndNextButton.SetActive(false);
        reward.SetActive(false);
        yield return new WaitForSeconds(1f);
        reward.SetActive(true);
        yield return new WaitForSeconds(1f);
        rewardLabelTitle.gameObject.SetActive(false);
        // The counter's world position is converted into this object's local space to give the
        // tween a target.
        TweenPosition.Begin(reward, 0.5f, transform.InverseTransformPoint(UIManager.Instance.commonUI.GoldLabel.transform.position));
        yield return new WaitForSeconds(0.5f);
        reward.SetActive(false);
        
        GameManager.Instance.AddGold(rewardGold);
        if (!DataCenter.Instance.GetGameData().HaveCoinDoubler)
        {
            coinDoubler.SetActive(true);
        }
        UIManager.Instance.rankUI.ShowInGameEndStat(true, isNewRecord);
        // The share button replaces the next button only for a new record while logged in.
        if (isNewRecord && SocialPlatformManager.Instance.HaveLogined())
        {
            ShowOffAndNextButton.SetActive(true);
        }
        else
        {
            StatisticsNext.SetActive(true);
        }
    }

    IEnumerator DelayShow(GameObject go, float time)
    {
        go.SetActive(false);
        yield return new WaitForSeconds(time);
        go.SetActive(true);
    }

    /// <summary>
    /// Tears down the end screen and returns to the main UI. Until the player has rated, every
    /// fourth call resets playCount to 0 and shows the rating prompt. The counter lives only in
    /// this component and is not saved.
    /// </summary>
    void OnStatNext()
    {
        Show(false, 0, false);
        UIManager.Instance.SwithUIGameToMain();
        UIManager.Instance.rankUI.ShowInGameEndStat(false, false);
        DataCenter.Instance.SaveAllData(); 
        if (newRecordEffect != null)
        {
            Destroy(newRecordEffect);
        }
        SoundManager.Instance.PlayGameEndMusic(false);
        SoundManager.Instance.PlayMainUIMusic();
        if (!DataCenter.Instance.GetGameGuideData().HaveRate)
        {
            ++playCount;
            if (playCount >= 4)
            {
                playCount = 0;
                DialogUI.Instance.ShowRate();
            }
        }
        AdManager.Instance.ShowAD();
    }

    private int playCount = 0;
    void ShowOff()
    {
        // Fills the localized template with the stored best score rather than this round's score.
        SocialPlatformManager.Instance.Share(string.Format(Localization.Get("highScoreShowOff"), DataCenter.Instance.GetGameData().MaxScore.Value));
    }
}
