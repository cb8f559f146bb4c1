/*
 * Drives the game through the host's click, wait and send commands and checks the shop, rankings,
 * gifts, social logins and ads. Some helpers act as a second phone and call the test server over
 * HTTP with StringSecret-encrypted queries. The shop tests switch BillingService.AnswerPaidForTest
 * on only inside try/finally. Saved state is checked by calling g.Load then g.ToMenu, so a value
 * counts only if it survives a reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Pathfinding.Serialization.JsonFx;
using UnityEngine;
using Xunit;

// J11 shop, J13 ranking, J14 social, J19 ads, and the store and gift rules they rest on.
public class ServiceTests
{
	// What another player's phone sends to the game server (same encrypted protocol as the game).
	static string AskServer(Game g, string path, string plain)
	{
		// The encrypted plain text is the whole query string after "?". The call blocks on
		// .Result, so a failing request fails the test right here.
		using (HttpClient http = new HttpClient())
			return http.GetStringAsync(g.Server.BaseUrl + path + "?" + StringSecret.Encrypt(plain)).Result;
	}

	/// <summary>
	/// Posts a score under another player's id, so the ranking holds rows this player never made.
	/// </summary>
	static void FriendPlays(Game g, long friendId, int score)
	{
		AskServer(g, "stonerank", JsonWriter.Serialize(new RankRequestData { id = friendId, score = score, platform = 2 }));
	}

	/// <summary>
	/// Only this helper decrypts the reply. It deserializes the reply into RankData, which lets a
	/// test read the friend's GiftFromFriends counter.
	/// </summary>
	static RankData AskRankAs(Game g, long id)
	{
		return JsonReader.Deserialize<RankData>(StringSecret.Decrypt(AskServer(g, "stonerank",
			JsonWriter.Serialize(new RankRequestData { id = id, score = 0, platform = 2 }))));
	}

	/// <summary>
	/// The info popup that follows a login is closed, so the caller starts on the menu.
	/// </summary>
	static Game LoggedIn(Game g)
	{
		return g.ToMenu().Do("click LoginButton", "wait 1", "click CloseInfoButton", "wait 1");
	}

	[Fact]
	public void J11_ShopListsConfigAndPaidGemPackCreditsSavesAndReports()
	{
		using (Game g = new Game())
		{
			g.ToMenu().Do("click ShopButton");
			string shop = g.Screen;
			Assert.Contains("Desc: 200 gems", shop);
			Assert.Contains("Price: $14.99", shop);
			Assert.Contains("Desc: Coin Doubler", shop);
			// Reset in finally, so a throwing click cannot leave later tests getting paid answers.
			BillingService.AnswerPaidForTest(true);
			try { g.Do("click BuyGem4Button", "wait 1"); }
			finally { BillingService.AnswerPaidForTest(false); }
			Assert.Contains("Thank you for your purchase!", g.Screen);
			// 203 is the new player's 3 gems plus the 200-gem pack the shop lists.
			Assert.Contains("ShopGems: 203", g.Screen);
			g.Do("wait 1");
			// Read after a further wait, so the purchase report has time to reach the server.
			BuyInfo bought = Assert.Single(g.Server.Purchases);
			Assert.Equal((short)ShopItemType.Gem, bought.Item);
			Assert.Equal((short)BuyPlatform.Android, bought.Platform);
			// Reloading proves the 203 gems were saved, not just held in memory.
			g.Load();
			g.ToMenu();
			Assert.Equal(203, g.Data.gems.Value);
		}
	}

	[Fact]
	public void Store_UnpaidAnswerOrForgedResultCreditsNothing()
	{
		using (Game g = new Game())
		{
			g.ToMenu().Do("click ShopButton");
			// Every item is tried with the default unpaid answer, and each one must show the
			// failure message.
			foreach (string item in new[] { "BuyCoinDoublerButton", "BuyGold1Button", "BuyGold4Button", "BuyGem1Button", "BuyGem4Button" })
			{
				g.Do("click " + item, "wait 1");
				Assert.Contains("The purchase did not go through.", g.Screen);
				g.Do("click CloseInfoButton", "wait 1");
			}
			// The host's send command delivers platform messages only, not a store answer.
			g.Do("send GameManager OnPurchaseResult gem_4:paid", "wait 1");
			// These values are a new player's starting values, so nothing was credited.
			Assert.Equal(3, g.Data.gems.Value);
			Assert.Equal(0, g.Data.gold.Value);
			Assert.False(g.Data.HaveCoinDoubler);
			Assert.Empty(g.Server.Purchases);
		}
	}

	[Fact]
	public void Store_RestoreGivesBackOnlyTheCoinDoubler()
	{
		using (Game g = new Game())
		{
			g.ToMenu().Do("click ShopButton");
			BillingService.AnswerPaidForTest(true);
			// The coin doubler and a gem pack are bought while paid answers are on.
			try { g.Do("click BuyCoinDoublerButton", "wait 1", "click CloseInfoButton", "wait 1", "click BuyGem1Button", "wait 1"); }
			finally { BillingService.AnswerPaidForTest(false); }
			Assert.True(g.Data.HaveCoinDoubler);
			g.Do("click CloseInfoButton", "wait 1", "click BuyCoinDoublerButton", "wait 1");
			Assert.Contains("You already own this.", g.Screen);
		}
		// The same phone after its data was lost.
		using (Game g = new Game())
		{
			// A new Game acts as the wiped phone. Restore must bring back the doubler but leave
			// the gems at 3, so the gem pack is not restored, and no new purchase is reported.
			g.ToMenu().Do("click ShopButton", "click RestorePurchaseButton", "wait 1");
			Assert.Contains("Purchases restored.", g.Screen);
			Assert.True(g.Data.HaveCoinDoubler);
			Assert.Equal(3, g.Data.gems.Value);
			Assert.Empty(g.Server.Purchases);
		}
	}

	[Fact]
	public void J13_RankScreenShowsWorldRanksMarksOwnScoreAndRefreshes()
	{
		using (Game g = new Game())
		{
			// Posted before the rank screen opens, so the first fetch already holds the row.
			FriendPlays(g, 100002, 500);
			g.ToMenu().Do("click RankButton", "wait 2");
			Assert.Contains("Score: 500", g.Screen);
			// This player has never finished a run, so their own row shows 0.
			Assert.Equal("0", Host.FindActive("MyScoreBG").transform.parent.Find("Score").GetComponent<UILabel>().text);
			Assert.True(PlayerPrefs.GetInt("GameID", -1) > 0);
			FriendPlays(g, 100003, 700);
			g.Do("click RefreshButton", "wait 2");
			string screen = g.Screen;
			Assert.Contains("Score: 700", screen);
			// The 700 row is listed above the 500 row, which shows the ranks are sorted by score,
			// highest first.
			Assert.True(screen.IndexOf("Score: 700") < screen.IndexOf("Score: 500"));
		}
	}

	[Fact]
	public void Rank_GiftsFromFriendsBecomeFreeSpinsOnce()
	{
		using (Game g = new Game())
		{
			LoggedIn(g);
			// Two gifts from the same friend must both count.
			AskServer(g, "stonegift", "FriendID=100001&Platform=2");
			AskServer(g, "stonegift", "FriendID=100001&Platform=2");
			g.Do("click RankButton", "wait 2");
			Assert.Contains("Your friends sent you 2 free spins!", g.Screen);
			Assert.Equal(2, g.Data.FreeSpins.Value);
			// A refresh must not credit the same gifts twice.
			g.Do("click CloseInfoButton", "wait 1", "click RefreshButton", "wait 2");
			Assert.Equal(2, g.Data.FreeSpins.Value);
			// After a reload the spins are still 2, so the credit was saved.
			g.Load();
			g.ToMenu();
			Assert.Equal(2, g.Data.FreeSpins.Value);
		}
	}

	[Fact]
	public void J14_FacebookLoginRewardsSharesInvitesAndLogsOut()
	{
		using (Game g = new Game())
		{
			// A baseline count, so only the posts made in this test are checked.
			int posts = FB.Posts.Count;
			LoggedIn(g);
			// 6 is the 3 starting gems plus the login reward.
			Assert.Contains("Gems: 6", g.Screen);
			Assert.Contains("LoginButton: Log out", g.Screen);
			Assert.Equal("I just started rolling my stone!", FB.Posts.Skip(posts).Single());
			g.Do("click RankButton", "wait 2", "click FriendRankTab", "click InviteFriendsButton", "wait 1",
				"click InviteFriend100002/InviteButton", "wait 1");
			Assert.Contains("Invitation sent. You get a free spin!", g.Screen);
			Assert.Equal(1, g.Data.FreeSpins.Value);
			// Only the invited friend's button goes away, and the other friend can still be
			// invited.
			Assert.Null(Host.FindActive("InviteFriend100002/InviteButton"));
			Assert.NotNull(Host.FindActive("InviteFriend100003/InviteButton"));
			g.Do("click CloseInfoButton", "wait 1", "click CloseInviteButton", "click ReturnButton", "wait 1", "click LoginButton", "wait 1");
			Assert.Contains("LoginButton: Log in", g.Screen);
			Assert.False(FB.IsLoggedIn);
		}
	}

	[Fact]
	public void Social_WeiboInChineseRewardsOnlyTheFirstLogin()
	{
		using (Game g = new Game(lang: StoneLanguange.ZH_CN_S))
		{
			int shares = SinaWeiboInvoker.Shares.Count;
			LoggedIn(g);
			Assert.Contains("LoginButton: 登出", g.Screen);
			Assert.Equal(6, g.Data.gems.Value);
			Assert.Equal("我开始玩滚石头啦！", SinaWeiboInvoker.Shares.Skip(shares).Single());
			// Logging out and in again must add no gems and no second share.
			g.Do("click LoginButton", "wait 1", "click CloseInfoButton", "wait 1", "click LoginButton", "wait 1");
			Assert.Contains("LoginButton: 登出", g.Screen);
			Assert.Equal(6, g.Data.gems.Value);
			Assert.Equal(1, SinaWeiboInvoker.Shares.Count - shares);
		}
	}

	[Fact]
	public void Social_GiftToAFriendOncePer12Hours()
	{
		using (Game g = new Game())
		{
			FriendPlays(g, 100002, 500);
			LoggedIn(g).Do("click RankButton", "wait 2");
			Assert.Contains("Name: Ada Rock", g.Screen);
			int spins = g.Data.FreeSpins.Value;
			g.Do("click RankItem1/GiftButton", "wait 1");
			Assert.Contains("Gift sent.", g.Screen);
			// One spin for the sent request and one for the server's "True" (GameDataServer._SendGift).
			Assert.Equal(spins + 2, g.Data.FreeSpins.Value);
			Assert.Equal(1, AskRankAs(g, 100002).GiftFromFriends);
			g.Do("click CloseInfoButton", "wait 1", "click RefreshButton", "wait 2");
			Assert.Contains("Name: Ada Rock", g.Screen);
			Assert.Null(Host.FindActive("RankItem1/GiftButton"));
			g.Load();
			g.ToMenu().Do("click RankButton", "wait 2");
			Assert.Null(Host.FindActive("RankItem1/GiftButton"));
			// Thirteen hours later the friend can get a gift again.
			PlayerPrefs.SetString("HaveSendGiftID", JsonWriter.Serialize(new Dictionary<string, DateTime> { { "100002", DateTime.Now.AddHours(-13) } }));
			g.Load();
			g.ToMenu().Do("click RankButton", "wait 2");
			Assert.NotNull(Host.FindActive("RankItem1/GiftButton"));
		}
	}

	[Fact]
	public void J14_NewRecordIsSharedAfterARun()
	{
		using (Game g = new Game())
		{
			// Plays a full run and passes the mission screen, so the stats screen with the record
			// is showing.
			LoggedIn(g).Do("click PlayButton", "wait 30", "click GuideContinueButton", "wait 15", "tilt 1", "wait 20",
				"click GuideContinueButton", "wait 10", "click MissionNextButton", "wait 4");
			Assert.Contains("NewRecord: New record!", g.Screen);
			g.Do("click ShowOffButton", "wait 1");
			// The shared text is built from the saved best score.
			Assert.Equal("I scored " + g.Data.MaxScore.Value + " rolling my stone! Can you beat it?", FB.Posts.Last());
			Assert.Contains("Shared!", g.Screen);
			Assert.Contains("[MainUI]", g.Screen);
		}
	}

	[Fact]
	public void J19_AdRequestedAtRunStartAndShownAfterIt()
	{
		using (Game g = new Game())
		{
			g.ToMenu();
			// A baseline count, so only the ad events from this run are compared.
			int seen = AdsInvoker.Events.Count;
			g.Do("click PlayButton", "wait 3");
			Assert.Equal(new[] { "request" }, AdsInvoker.Events.Skip(seen));
			g.Do("tilt 1", "wait 30", "click GuideContinueButton", "wait 10", "click MissionNextButton", "wait 4");
			// The end screens show no ad. The ad is shown only on the way back to the main menu.
			Assert.Equal(new[] { "request" }, AdsInvoker.Events.Skip(seen));
			g.Do("click StatNextButton", "wait 1");
			Assert.Contains("[MainUI]", g.Screen);
			Assert.Equal(new[] { "request", "show" }, AdsInvoker.Events.Skip(seen));
		}
	}
}
