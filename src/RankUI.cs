/*
 * Shows world and friend leaderboards built from the game server's last rank data. Refresh clears
 * the rows and asks the server for data. Update then waits until no request is running and
 * rebuilds both lists once. The player's world row is found by score. Friend rows add the player
 * to the friends' scores and sort them highest first. The first build picks the friend tab when
 * there are at least two entries, and login state controls the social buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// 显示两个排行榜
public class RankUI : MonoBehaviour
{
    public UIGrid WorldRankParent;                                  // 世界排行布局
    public UIGrid FriendRankParent;                                 // 社交排行布局
    public GameObject RankItemPrefab;                               // 排行项预设
    public GameObject WorldRankItemPrefab;                          // 世界排行的预设            
    public GameObject InviteButton;                                 // 邀请按钮
    public GameObject LoginButton;                                  // 登录按钮
    public GameObject RefreshButton;                                // 刷新按钮
    public GameObject LogoutButton;                                 // 登出按钮
    public GameObject All;                                          // UI根节点
    public GameObject[] WorldRankButtonBG;                          // 世界排行的背景
    public GameObject[] FriendRankButtonBG;                         // 社交排行的背景

    List<GameObject> WorldRankItems = new List<GameObject>();       // 世界排行结点
    List<GameObject> FriendRankItems = new List<GameObject>();      // 社交排行节点
    /// <summary>
    /// Set by Refresh and cleared after one rebuild attempt.
    /// </summary>
    bool needRefresh = true;                                        // 是否需要刷新
    /// <summary>
    /// Only the first rebuild chooses the tab; later rebuilds keep the tab already shown.
    /// </summary>
    bool firstRefreshRank = true;                                   // 是否第一次刷新则显示

    // Use this for initialization
    void Start()
    {
        ShowWorldRank();
        Refresh(false);
    }

    // Update is called once per frame
    void Update()
    {
        UpdateRefreshUI();
    }
    
    void OnEnable()
    {
        SoundManager.Instance.PlayOpenUISound(true);
    }
    
    void OnDisable()
    {
        SoundManager.Instance.PlayOpenUISound(false);
    }

    // 添加一个社交排行
    void AddFriendRank(long id, int rank, string name, int score, string iconUrl)
    {
        GameObject obj = Instantiate(RankItemPrefab) as GameObject;
        obj.transform.parent = FriendRankParent.transform;
        RankItem item = obj.GetComponent<RankItem>();
        item.Show(id, rank, name, score, iconUrl);
        // Makes the grid lay out its children again on its next update.
        FriendRankParent.repositionNow = true;
        FriendRankItems.Add(obj);
    }

    // 添加一个世界排行
    void AddWorldRank(int rank, int score, bool yourself)
    {
        GameObject obj = Instantiate(WorldRankItemPrefab) as GameObject;
        obj.transform.parent = WorldRankParent.transform;
        WorldRankItem item = obj.GetComponent<WorldRankItem>();
        item.Show(rank, score, yourself);
        WorldRankParent.repositionNow = true;
        WorldRankItems.Add(obj);
    }

    // 邀请好友
    void Invite()
    {
    }

    // 登录社交平台
    void OnLoginSocialPlatform()
    {
       SocialPlatformManager.Instance.Login();
    }

    // 刷新， 是否刷新个人信息
    void Refresh(bool refreshUserInfo)
    {
        // Old rows are destroyed at once. New ones appear when UpdateRefreshUI finds the request
        // done.
        needRefresh = true;
        ClearRank();
        GameDataServer.Instance.GetAllServerData(true);
    }

    // 刷新
    void OnRefresh()
    {
        Refresh(true);
    }

    // 刷新社交按钮
    public void RefreshSocialButtons()
    {
        // The social buttons show only while the friend tab is visible: login when logged out,
        // invite and logout when logged in.
        bool isShow = FriendRankParent.gameObject.activeSelf;
        bool HaveLogin = SocialPlatformManager.Instance.HaveLogined();
        LoginButton.SetActive(!HaveLogin && isShow);
        InviteButton.SetActive(HaveLogin && isShow);
        LogoutButton.SetActive(HaveLogin && isShow);
    }

    // 更新刷新UI
    void UpdateRefreshUI()
    {
        if (needRefresh && !GameDataServer.Instance.IsRequestingData)
        {
            needRefresh = false;
            RankData rankData = GameDataServer.Instance.GetLastRankData();
            // With no rank data the flag is still cleared, so the lists stay empty until the next
            // Refresh.
            if (rankData != null)
            {
                RefreshRank(rankData);
            }
        }
    }

    // 清除所有排行
    void ClearRank()
    {
        foreach (GameObject go in WorldRankItems)
        {
            Destroy(go);
        }
        foreach (GameObject go in FriendRankItems)
        {
            Destroy(go);
        }

        WorldRankItems.Clear();
        FriendRankItems.Clear();
    }

    // 刷新所有排行
    void RefreshRank(RankData rankData)
    {
        ClearRank();

        int Score = DataCenter.Instance.GetGameData().MaxScore.Value;
        bool haveFound = false;
        // The first world entry whose score equals the player's best score is marked as the
        // player; later equal scores are not.
        for (int i = 0; i < rankData.WorldRank.Count; ++i)
        {
            bool isSelf = false;
            if (rankData.WorldRankScore[i] == Score && !haveFound)
            {
                isSelf = true;
                haveFound = true;
            }
            AddWorldRank(rankData.WorldRank[i], rankData.WorldRankScore[i], isSelf);
        }

        // Logged-out players get only the world list.
        if (!SocialPlatformManager.Instance.HaveLogined())
        {
            ShowWorldRank();
            return;
        }

        List<FriendScore> scores = GetSortedFriendScore(rankData);
        Dictionary<long, SocialUser> allSocialUsers = SocialPlatformManager.Instance.GetFriendsInfo();
        SocialUser meInfo = SocialPlatformManager.Instance.GetMyInfo();
        for (int i = 0; i < scores.Count; ++i)
        {
            SocialUser user;
            // Ids missing from the friend list are drawn with the player's own info, which covers
            // the entry GetSortedFriendScore adds for the player.
            if (allSocialUsers.ContainsKey(scores[i].id))
            {
                user = allSocialUsers[scores[i].id];
            }
            else
            {
                user = meInfo;
            }
            AddFriendRank(user.id, i + 1, user.name, scores[i].score, user.iconURL);
        }

        if (firstRefreshRank)
        {
            // Two entries means the player plus at least one friend.
            if (scores.Count >= 2)
            {
                ShowFriendRank();
            }
            else
            {
                ShowWorldRank();
            }
            firstRefreshRank = false;
        }
    }

    /// <summary>
    /// Friend ids and scores are paired by position and the player's best score is added. The list
    /// is sorted ascending by CompareTo, then reversed: friend scores 50 and 80 with the player at
    /// 70 give 80, 70, 50, ranked 1 to 3.
    /// </summary>
    public static List<FriendScore> GetSortedFriendScore(RankData rankData)
    {
        // 排序好友积分
        List<FriendScore> scores = new List<FriendScore>();
        for (int i = 0, count = rankData.FriendID.Count; i < count; ++i)
        {
            FriendScore score = new FriendScore();
            score.id = rankData.FriendID[i];
            score.score = rankData.FriendRankScore[i];
            scores.Add(score);
        }

        FriendScore meFriendScore = new FriendScore();
        meFriendScore.id = SocialPlatformManager.Instance.GetUserID();
        meFriendScore.score = DataCenter.Instance.GetGameData().MaxScore.Value;
        scores.Add(meFriendScore);
        scores.Sort();
        scores.Reverse();

        return scores;
    }

    // 显示世界排行
    void ShowWorldRank()
    {
        ActiveWorldOrFriendButton(true);
        WorldRankParent.gameObject.SetActive(true);
        FriendRankParent.gameObject.SetActive(false);
        RefreshSocialButtons();
    }

    // 显示社交排行
    void ShowFriendRank()
    {
        ActiveWorldOrFriendButton(false);
        WorldRankParent.gameObject.SetActive(false);
        FriendRankParent.gameObject.SetActive(true);
        RefreshSocialButtons();
    }

    // 激活世界或好友按钮的背景
    void ActiveWorldOrFriendButton(bool isWorld)
    {
        if (isWorld)
        {
            WorldRankButtonBG[0].SetActive(true);
            WorldRankButtonBG[1].SetActive(false);
            FriendRankButtonBG[0].SetActive(false);
            FriendRankButtonBG[1].SetActive(true);
        }
        else
        {
            WorldRankButtonBG[0].SetActive(false);
            WorldRankButtonBG[1].SetActive(true);
            FriendRankButtonBG[0].SetActive(true);
            FriendRankButtonBG[1].SetActive(false);
        }
    }

    // 登出社交平台
    void LogoutSocial()
    {
        SocialPlatformManager.Instance.Logout();
    }

    // 在结算界面显示结果
    public void ShowInGameEndStat(bool show, bool refreshRank)
    {
        gameObject.SetActive(show);
        // In the end screen the whole panel sits 100 units lower.
        All.transform.localPosition = new Vector3(0, show ? -100 : 0, 0);
        if (show && refreshRank)
        {
            Refresh(true);
        }
    }
}

// 好友分数
public class FriendScore : System.IComparable
{
    public int score;   // 分数
    public long id;     // ID
    /// <summary>
    /// Orders by score only; equal scores compare as 0 whatever the id.
    /// </summary>
    public int CompareTo(object obj)
    {
        FriendScore other = obj as FriendScore;
        if (score > other.score)
        {
            return 1;
        }
        else if (score == other.score)
        {
            return 0;
        }
        else
        {
            return -1;
        }
    }
} 
