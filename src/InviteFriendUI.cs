/*
 * Fills one row of the invite list for a friend id: resets the row's position and scale, names it
 * by the id, fills the name and icon from the social platform's friend info, and shows the invite
 * button only while that friend can be invited. OnInvite checks the same rule again before
 * sending.
 */
using UnityEngine;
using System.Collections.Generic;

// 邀请好友列表中的一项
public class InviteFriendUI : MonoBehaviour
{
    public UILabel NameLabel;       // 名字
    public UITexture Icon;          // 头像
    public GameObject InviteButton; // 邀请按钮

    private long id;

    public void Show(long id)
    {
        this.id = id;

        gameObject.SetActive(true);
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;
        gameObject.name = "InviteFriend" + id.ToString();

        Dictionary<long, SocialUser> friendsInfo = SocialPlatformManager.Instance.GetFriendsInfo();
        SocialUser user;
        if (friendsInfo.TryGetValue(id, out user))
        {
            NameLabel.text = user.name;
            if (user.iconURL != null)
            {
                GameDataServer.Instance.DownloadOrGetImage(user.iconURL, Icon);
            }
        }

        // 12小时内已邀请过的好友不能再邀请
        InviteButton.SetActive(SocialPlatformManager.Instance.CanInvite(id));
    }

    // 邀请
    void OnInvite()
    {
        if (!SocialPlatformManager.Instance.CanInvite(id))
        {
            return;
        }
        SocialPlatformManager.Instance.InviteOrSendGift(true, id, Localization.Get("inviteFriendTalk"), null);
        // Hiding the button stops a second invite from this row.
        InviteButton.SetActive(false);
    }
}
