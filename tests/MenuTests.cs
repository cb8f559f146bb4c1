/*
 * Drives the main menu and its screens with Game's typed commands and checks the outcome both in
 * the screen text and in the game's data and UI singletons. Helpers mark the first run and its
 * guides as done on the live guide data, seed the free-spin time in PlayerPrefs, and scan every
 * engine object for the playing menu music. The tests cover the first launch, the prepare screen
 * and its buff spins with their prices, skill and mission purchases, settings, switching stones,
 * the back key, the menu guides and the Chinese texts with their Weibo login.
 */
using System;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void J1_LaunchShowsStoryThenMenuWithNewPlayersGems()
	{
		using (Game g = new Game())
		{
			// A fresh Game shows the story screen until ToMenu's tap skips it.
			Assert.Contains("[StoryUI]", g.Screen);
			g.ToMenu();
			string screen = g.Screen;
			Assert.Contains("[MainUI]", screen);
			Assert.DoesNotContain("[StoryUI]", screen);
			Assert.Contains("Gems: 3", screen);
			Assert.Equal(3, g.Data.gems.Value);
			Assert.NotNull(GameManager.Instance.CurrentStone);
		}
	}

	// A player past the first run and its guides (saved flags set through the game's own data).
	static Game PastFirstRun(Game g)
	{
		// The flags go on the guide data after ToMenu, so they land on the DataCenter that Load
		// created and that the rest of the test uses; HaveGuideSpin is a count, and 1 marks the
		// spin guide as shown.
		g.ToMenu();
		GameGuideData guide = g.Guide;
		guide.HavePlayedOneTime = true;
		guide.HaveGuideSpin = 1;
		guide.HaveGuideSkill = true;
		guide.HaveGuideMission = true;
		return g;
	}

	// The buff spin timer as a fresh start reads it: the last free spin minutesAgo minutes back
	// (none saved when null). BuffManager is created once per process, as at a start of the game.
	static void FreeSpinTimer(double? minutesAgo)
	{
		// The time is written with DateTime.ToString in the current culture; for example, 9 gives
		// a time 9 minutes before now.
		if (minutesAgo == null) PlayerPrefs.DeleteKey("FreeSpinTimeKey");
		else PlayerPrefs.SetString("FreeSpinTimeKey", DateTime.Now.AddMinutes(-minutesAgo.Value).ToString());
		// Passing true lets Activator use a non-public constructor; the new instance reads the key
		// just set.
		BuffManager.Instance = (BuffManager)Activator.CreateInstance(typeof(BuffManager), true);
	}

	static bool MenuMusicPlaying()
	{
		foreach (GameObject go in EngineHost.AllObjects)
		{
			AudioSource s = go.GetComponent<AudioSource>();
			// A source counts only if its clip is entry 82 of the prefab clips and it is playing,
			// so a stopped music source gives false.
			if (s != null && s.clip == PrefabManager.Instance.AllAudioClips[82] && s.isPlaying) return true;
		}
		return false;
	}

	[Fact]
	public void J2_FirstPlayGoesStraightIntoTheRun()
	{
		using (Game g = new Game())
		{
			// A new player has not played once, so Play skips the prepare screen and starts the
			// run at once.
			g.ToMenu().Do("click PlayButton", "wait 2");
			string screen = g.Screen;
			Assert.Contains("[GameUI]", screen);
			Assert.DoesNotContain("[PrepareUI]", screen);
			Assert.True(GameManager.Instance.InGame);
		}
	}

	[Fact]
	public void J2_PlayMovesCameraToPrepareScreenAndStartBeginsTheRun()
	{
		using (Game g = new Game())
		{
			// Half a second in, the camera is still moving and the prepare screen is not up; one
			// second later it is, and the run starts only with StartButton.
			PastFirstRun(g).Do("click PlayButton", "wait 0.5");
			Assert.DoesNotContain("[PrepareUI]", g.Screen);
			g.Do("wait 1");
			string screen = g.Screen;
			Assert.Contains("[PrepareUI]", screen);
			Assert.DoesNotContain("[MainUI]", screen);
			Assert.False(GameManager.Instance.InGame);
			g.Do("wait 2", "click StartButton", "wait 1");
			Assert.Contains("[GameUI]", g.Screen);
			Assert.True(GameManager.Instance.InGame);
		}
	}

	[Fact]
	public void J3_FreeSpinRollsThreeBuffs_RespinCostsOne_MaxCostsTwo()
	{
		using (Game g = new Game())
		{
			// With no free-spin time saved, the first spin is free: gems stay at 3.
			FreeSpinTimer(null);
			PastFirstRun(g).Do("click PlayButton", "wait 1.5", "click SpinButton", "wait 4");
			UILabel[] descs = UIManager.Instance.prepareUI.BuffDescs;
			Assert.Equal(3, g.Data.gems.Value);
			Assert.All(descs, d => Assert.Contains(d.text, g.Screen));
			// Three distinct description texts mean the spin rolled three different buffs.
			Assert.Equal(3, new System.Collections.Generic.HashSet<string>(Array.ConvertAll(descs, d => d.text)).Count);
			Assert.Contains("SpinName: Respin", g.Screen);
			g.Do("click SpinButton", "wait 4");
			// The respin costs one gem, 3 to 2; maxing buff 0 then costs two, 2 to 0.
			Assert.Equal(2, g.Data.gems.Value);
			g.Do("click MaxBuffButton0", "wait 1");
			Assert.Equal(0, g.Data.gems.Value);
			Assert.Contains("BuffMaxDesc0: Maxed", g.Screen);
		}
	}

	[Fact]
	public void SpinPrice_StoredFreeSpinFirst_ThenGems_ShopWhenShort()
	{
		using (Game g = new Game())
		{
			// The last free spin was 5 minutes ago, so the spin is not free by time.
			FreeSpinTimer(5);
			PastFirstRun(g);
			g.Data.FreeSpins.Value = 1;
			g.Data.gems.Value = 1;
			g.Do("click PlayButton", "wait 1.5", "click SpinButton", "wait 4");
			// A stored free spin is used before gems: FreeSpins goes 1 to 0 while gems stay at 1;
			// the next spin takes the gem.
			Assert.Equal(0, g.Data.FreeSpins.Value);
			Assert.Equal(1, g.Data.gems.Value);
			g.Do("click SpinButton", "wait 4");
			Assert.Equal(0, g.Data.gems.Value);
			string before = UIManager.Instance.prepareUI.BuffDescs[0].text;
			// With no gems left the spin opens the shop instead, and after it closes the buffs are
			// unchanged.
			g.Do("click SpinButton", "wait 1");
			Assert.True(UIManager.Instance.commonUI.ShopVisible);
			g.Do("click CloseShopButton", "wait 4");
			Assert.Equal(0, g.Data.gems.Value);
			Assert.Equal(before, UIManager.Instance.prepareUI.BuffDescs[0].text);
		}
	}

	[Fact]
	public void SpinPrice_FreeOnlyTenMinutesAfterTheLastFreeSpin()
	{
		using (Game g = new Game())
		{
			// Nine minutes after the last free spin the price is 2 gems, and spinning takes gems
			// from 3 to 1.
			FreeSpinTimer(9);
			PastFirstRun(g).Do("click PlayButton", "wait 1.5");
			Assert.Contains("SpinGems: 2", g.Screen);
			g.Do("click SpinButton", "wait 4");
			Assert.Equal(1, g.Data.gems.Value);
			// Eleven minutes back the spin is free again; gems of 1 came through the Load, so the
			// paid spin had been saved.
			FreeSpinTimer(11);
			g.Load();
			PastFirstRun(g).Do("click PlayButton", "wait 1.5");
			Assert.Contains("NextFreeSpinTime: Now!", g.Screen);
			g.Do("click SpinButton", "wait 4");
			Assert.Equal(1, g.Data.gems.Value);
			Assert.DoesNotContain("Now!", g.Screen);
		}
	}

	[Fact]
	public void J9_SkillRowsShowLevelEffectPrice_BuyingChargesGoldAndSaves()
	{
		using (Game g = new Game())
		{
			// Skill 0 costs 100 gold, 400 to 300, raising Jump from 0% to 10% and filling its
			// first star; after Load the stone's JumpLevel of 1 and the 300 gold remain.
			PastFirstRun(g).Data.gold.Value = 400;
			g.Do("click SkillButton", "wait 1");
			Assert.Equal(10, UIManager.Instance.skillUI.AllSkillItems.Length);
			Assert.Contains("Detail: Jump 0% higher / Next: 10%", g.Screen);
			Assert.Null(Host.FindActive("SkillItem0/Star0/Fg"));
			g.Do("click SkillItem0/BuyButton", "wait 1");
			Assert.Equal(300, g.Data.gold.Value);
			Assert.Contains("Detail: Jump 10% higher / Next: 20%", g.Screen);
			Assert.NotNull(Host.FindActive("SkillItem0/Star0/Fg"));
			g.Load();
			g.ToMenu();
			Assert.Equal(1, DataCenter.Instance.GetCurrentStoneData().JumpLevel);
			Assert.Equal(300, g.Data.gold.Value);
		}
	}

	[Fact]
	public void SkillPurchase_RefusedWhenShort_BuffRowsClosedUntilTheBuffGuide()
	{
		using (Game g = new Game())
		{
			// 99 gold is one short of the 100 price, so the shop opens and nothing is charged.
			PastFirstRun(g).Data.gold.Value = 99;
			g.Do("click SkillButton", "wait 1", "click SkillItem0/BuyButton", "wait 1");
			Assert.True(UIManager.Instance.commonUI.ShopVisible);
			g.Do("click CloseShopButton", "wait 1");
			Assert.Equal(99, g.Data.gold.Value);
			Assert.Equal(0, DataCenter.Instance.GetCurrentStoneData().JumpLevel);
			g.Data.gold.Value = 400;
			// Row 3 is a buff row still closed before the buff guide, so 400 gold buys nothing
			// there and RapidPowerBarLevel stays 0.
			g.Do("click SkillItem3/BuyButton", "wait 1");
			Assert.Equal(400, g.Data.gold.Value);
			Assert.Equal(0, g.Data.RapidPowerBarLevel);
		}
	}

	[Fact]
	public void J10_MissionPageMarksLockedUnlockedCurrent_CurrentUnlocksForGems()
	{
		using (Game g = new Game())
		{
			// A new player is at mission index 4: button 4 is current, lower ones are unlocked,
			// higher ones locked.
			PastFirstRun(g).Do("click MissionButton", "wait 1");
			Assert.NotNull(Host.FindActive("PropShowButton0/Unlocked"));
			Assert.NotNull(Host.FindActive("PropShowButton4/Current"));
			Assert.NotNull(Host.FindActive("PropShowButton5/Locked"));
			g.Do("click PropShowButton4", "wait 1");
			string screen = g.Screen;
			Assert.Contains("MissionDesc: Play 1 run(s)", screen);
			Assert.Contains("ProgressLabel: 0/1", screen);
			Assert.Contains("UnlockMissionButton: Unlock now", screen);
			// Unlocking the current mission takes one gem, 3 to 2, moves the index to 5 and
			// reveals its prop, and the marks move up by one.
			g.Do("click UnlockMissionButton", "wait 1");
			Assert.Equal(2, g.Data.gems.Value);
			Assert.Equal(5, DataCenter.Instance.GetCurrentStoneData().CurrentMissionIndex);
			Assert.Contains("PropName: chicken", g.Screen);
			Assert.NotNull(Host.FindActive("PropShowButton4/Unlocked"));
			Assert.NotNull(Host.FindActive("PropShowButton5/Current"));
		}
	}

	[Fact]
	public void MissionDetail_LockedPropHidden_UnlockRefusedWhenGemsShort()
	{
		using (Game g = new Game())
		{
			// With 0 gems, locked mission 7 hides its prop name and offers no unlock; unlocking
			// current mission 4 opens the shop and leaves the index and gems unchanged.
			PastFirstRun(g).Data.gems.Value = 0;
			g.Do("click MissionButton", "wait 1", "click PropShowButton7", "wait 1");
			string screen = g.Screen;
			Assert.Contains("PropName: ???", screen);
			Assert.DoesNotContain("UnlockMissionButton", screen);
			g.Do("click CloseShowPropButton", "click PropShowButton4", "click UnlockMissionButton", "wait 1");
			Assert.True(UIManager.Instance.commonUI.ShopVisible);
			g.Do("click CloseShopButton", "wait 1");
			Assert.Equal(4, DataCenter.Instance.GetCurrentStoneData().CurrentMissionIndex);
			Assert.Equal(0, g.Data.gems.Value);
		}
	}

	[Fact]
	public void J12_SettingsSwitchSoundMusicControlAndTabs_Saved()
	{
		using (Game g = new Game())
		{
			PastFirstRun(g).Do("click SettingButton", "wait 1");
			Assert.True(MenuMusicPlaying());
			// Sound, music and control are each toggled once; OperatorMode 1 is the touch control,
			// and the menu music stops at once.
			g.Do("click SoundButton", "click MusicButton", "click TouchButton", "wait 1");
			Assert.False(MenuMusicPlaying());
			Assert.False(g.Data.EnableSound);
			Assert.Equal(1, g.Data.OperatorMode);
			// The team tab replaces the switches with the credits.
			g.Do("click TeamTab");
			Assert.Contains("Credits:", g.Screen);
			Assert.DoesNotContain("SoundButton", g.Screen);
			// After Load the music is still off and labelled so; turning it back on plays the menu
			// music again.
			g.Load();
			g.ToMenu().Do("click SettingButton", "wait 1");
			Assert.False(g.Data.EnableMusic);
			Assert.Equal(1, g.Data.OperatorMode);
			Assert.Contains("Off: Off", g.Screen);
			g.Do("click MusicButton", "wait 1");
			Assert.True(MenuMusicPlaying());
		}
	}

	[Fact]
	public void J15_NextStoneHasItsOwnSkillLevelsAndMissions()
	{
		using (Game g = new Game())
		{
			// Skill 0 is bought on stone 0 before moving to stone 1, whose own JumpLevel is 0 and
			// whose mission 4 is still open to unlock, with prop 28.
			PastFirstRun(g).Data.gold.Value = 400;
			g.Do("click SkillButton", "click SkillItem0/BuyButton", "click ReturnButton", "click NextStoneButton", "wait 1");
			Assert.Equal(1, GameManager.Instance.CurrentStone.Index);
			Assert.Equal(1, g.Data.StoneIndex);
			Assert.Equal(0, DataCenter.Instance.GetCurrentStoneData().JumpLevel);
			g.Do("click MissionButton", "wait 1", "click PropShowButton4", "wait 1");
			Assert.Contains("UnlockMissionButton", g.Screen);
			Assert.Equal(28, MissionManager.Instance.GetCurrentMission().UnlockPropIndex);
			// Moving on again wraps back to stone 0, whose bought level of 1 was kept.
			g.Do("click ReturnButton", "click NextStoneButton", "wait 1");
			Assert.Equal(0, GameManager.Instance.CurrentStone.Index);
			Assert.Equal(1, DataCenter.Instance.GetCurrentStoneData().JumpLevel);
		}
	}

	[Fact]
	public void J16_BackKeyClosesInCheckEscapeOrder_ExitDialogQuits()
	{
		using (Game g = new Game())
		{
			// Each escape closes the topmost screen in turn: the shop, the prop detail, the
			// mission page, the settings and the prepare screen; on the bare menu it opens the
			// exit dialog, and escape again closes it.
			PastFirstRun(g).Do("click ShopButton", "key escape");
			Assert.False(UIManager.Instance.commonUI.ShopVisible);
			Assert.Contains("[MainUI]", g.Screen);
			g.Do("click MissionButton", "click PropShowButton4", "key escape");
			Assert.Contains("[MissionUI]", g.Screen);
			Assert.DoesNotContain("CloseShowPropButton", g.Screen);
			g.Do("key escape", "click SettingButton", "key escape", "click PlayButton", "wait 1.5", "key escape", "wait 2");
			Assert.Contains("[MainUI]", g.Screen);
			Assert.DoesNotContain("[PrepareUI]", g.Screen);
			g.Do("key escape");
			Assert.Contains("ExitGameButton", g.Screen);
			g.Do("key escape");
			Assert.DoesNotContain("ExitGameButton", g.Screen);
			g.Do("key escape", "click ExitGameButton");
			Assert.True(EngineHost.QuitRequested);
		}
	}

	[Fact]
	public void BackKey_DuringTheSkillGuideLeavesTheMenuUsable()
	{
		using (Game g = new Game())
		{
			// A new player's Skill button brings up the skill guide; after escape the time scale
			// is back at 1 and other menu buttons still respond.
			g.ToMenu().Do("click SkillButton", "wait 1");
			Assert.Contains("[GuideUI]", g.Screen);
			g.Do("key escape", "wait 1");
			Assert.DoesNotContain("[GuideUI]", g.Screen);
			Assert.Equal(1f, Time.timeScale);
			g.Do("click SettingButton", "wait 1");
			Assert.Contains("[SettingUI]", g.Screen);
		}
	}

	[Fact]
	public void J20_MenuGuides_SpinAfterFirstRun_Skill_BuffOnceAffordable()
	{
		using (Game g = new Game())
		{
			// With a first run marked played and no free-spin time saved, reaching the prepare
			// screen brings up the spin guide.
			FreeSpinTimer(null);
			g.ToMenu();
			g.Guide.HavePlayedOneTime = true;
			g.Data.gold.Value = 400;
			g.Do("click SettingButton", "click ReturnButton", "click PlayButton", "wait 1.5");
			Assert.Contains("[GuideUI]", g.Screen);
			Assert.Equal(1, g.Guide.HaveGuideSpin);
			// After the spin the buff guide is not yet shown, and the menu carries the "!" mark.
			g.Do("click SpinButton", "wait 4", "click ReturnButton", "wait 2");
			Assert.Equal(0, g.Guide.HaveGuideBuff);
			Assert.Contains("Text: !", g.Screen);
			// Pressing buff row 3 runs the buff guide instead of a purchase: both guide flags set
			// and the 400 gold untouched.
			g.Do("click SkillButton", "wait 1", "click SkillItem3/BuyButton");
			Assert.True(g.Guide.HaveGuideSkill);
			Assert.Equal(1, g.Guide.HaveGuideBuff);
			Assert.Equal(400, g.Data.gold.Value);
			// Row 8 then costs 150 gold, 400 to 250, and no guide remains.
			g.Do("click SkillItem8/BuyButton", "wait 1");
			Assert.Equal(250, g.Data.gold.Value);
			Assert.DoesNotContain("[GuideUI]", g.Screen);
		}
	}

	[Fact]
	public void J21_ChineseTextsAndLogo_WeiboForLogin()
	{
		foreach (StoneLanguange lang in new[] { StoneLanguange.ZH_CN_S, StoneLanguange.ZH_TW })
		{
			using (Game g = new Game(lang: lang))
			{
				// Shares is a static list kept across Games, so it is cleared before each
				// language.
				SinaWeiboInvoker.Shares.Clear();
				string screen = g.ToMenu().Screen;
				// Simplified and traditional Chinese differ in the Play label but share the title,
				// and no English title shows.
				Assert.Contains(lang == StoneLanguange.ZH_TW ? "PlayButton: 開始" : "PlayButton: 开始", screen);
				Assert.Contains("Title: 石头", screen);
				Assert.DoesNotContain("STONE", screen);
				// Login goes through Weibo, recording one share, and adds 3 gems, 3 to 6.
				g.Do("click LoginButton", "wait 2");
				Assert.Single(SinaWeiboInvoker.Shares);
				Assert.Equal(6, g.Data.gems.Value);
			}
		}
	}
}
