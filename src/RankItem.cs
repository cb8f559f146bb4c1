/*
 * Fills one leaderboard row with rank, name, formatted score and avatar. It hides the gift button
 * for the player or for users who cannot receive a gift, and OnGift sends a gift to the stored id.
 */
using UnityEngine;

// 排行榜项
public class RankItem : MonoBehaviour
{
    public UILabel ranklbl;     // 排名
    public UILabel nameLbl;     // 名字
    public UILabel scorelbl;    // 积分
    public UITexture icon;      // 头像
    public GameObject GiftButton;   // 送礼物按钮

    private long id;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    // 送礼物
    void OnGift()
    {
        // Sends the platform request and records the gift on the game server, then hides the
        // button so the row cannot send twice.
        SocialPlatformManager.Instance.InviteOrSendGift(false, id, Localization.Get("sendGiftTalk"), null);
        GameDataServer.Instance.SendGift(id, SocialPlatformManager.Instance.GetSocialPlatformID());
        GiftButton.SetActive(false);
    }

	// 添加排行
	public void Show(long id, int rank, string name, int score, string iconUrl)
    {
        this.id = id;

        gameObject.SetActive(true);
        // Scale and position are reset because the row has just been placed under a grid.
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;

        gameObject.name = "RankItem" + rank.ToString();
        ranklbl.text = rank.ToString();
        nameLbl.text = name;
        scorelbl.text = Utility.GetFormatNumber(score);
        if(iconUrl != null)
        {
            GameDataServer.Instance.DownloadOrGetImage(iconUrl, icon);
        }

        // 如果是自己或不可以发送礼物， 则禁止送礼
        if (SocialPlatformManager.Instance.GetUserID() == id || !SocialPlatformManager.Instance.CanSendGift(id))
        {
            GiftButton.SetActive(false);
        }
    }
}
