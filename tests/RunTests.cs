using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// J4 play a run, J5 death and continue, J6 fly, J7 pause, J8 end of run, J20's in-run guides, and
// the rules they rest on. Everything the stone scores or collects comes from its own contacts on
// the physics stand-in; the tests only steer, tap, click and wait.
public class RunTests
{
	// A number the screen shows on a line "name: number".
	static int Shown(string screen, string name)
	{
		Match m = Regex.Match(screen, "(?m)^  " + name + ": ([0-9,]+)");
		Assert.True(m.Success, name + " not on screen:\n" + screen);
		return int.Parse(m.Groups[1].Value.Replace(",", ""));
	}

	static int RunMeters(string screen)
	{
		Match m = Regex.Match(screen, "run: ([0-9]+) m");
		Assert.True(m.Success, "not in a run:\n" + screen);
		return int.Parse(m.Groups[1].Value);
	}

	static Stone TheStone { get { return GameManager.Instance.CurrentStone; } }

	// Plays on (half a second at a time) until the screen shows the text, answering the hints that
	// pause the game on the way as a player does (unless the awaited text is a hint's).
	static string WaitFor(Game g, string text, float maxSeconds = 60)
	{
		for (float t = 0; t < maxSeconds; t += 0.5f)
		{
			string s = g.Screen;
			if (s.Contains(text)) return s;
			if (s.Contains("GuideContinueButton")) g.Do("click GuideContinueButton");
			g.Do("wait 0.5");
		}
		Assert.Fail("no \"" + text + "\" within " + maxSeconds + " s:\n" + g.Screen);
		return null;
	}

	// The first run of a new player: Play goes straight into it; it ends when the stone first dies.
	static Game FirstRun(Game g)
	{
		return g.ToMenu().Do("click PlayButton");
	}

	// From the end of a run back to the main menu.
	static Game ToMenuAfterRun(Game g)
	{
		WaitFor(g, "MissionNextButton");
		g.Do("click MissionNextButton");
		WaitFor(g, "StatNextButton");
		return g.Do("click StatNextButton", "wait 1");
	}

	// A player who has played once: Play opens the prepare screen with the spin guide, then Start.
	static Game SecondRun(Game g)
	{
		ToMenuAfterRun(FirstRun(g));
		return g.Do("click PlayButton", "wait 2", "click SpinButton", "wait 5", "click StartButton");
	}

	// A player who has played once and stands at the given mission: Play opens the prepare screen
	// with the spin guide; a free spin, then Start.
	static Game PlayedOnce(Game g, int missionIndex = 6)
	{
		return AtMission(g, missionIndex, true).Do("click PlayButton", "wait 2", "click SpinButton", "wait 5", "click StartButton");
	}

	[Fact]
	public void J4_RunLaysTrackAheadScoresPropsCollectsGoldSteersAndJumps()
	{
		using (Game g = new Game())
		{
			FirstRun(g);
			WaitFor(g, "Tap the screen to jump.");
			g.Do("click GuideContinueButton", "wait 2", "tilt 0.3", "wait 0.3", "tilt 0", "tap", "wait 0.3");
			string s = g.Screen;
			Assert.True(TheStone.Position.x > 1 && TheStone.Position.y > 2, s);   // steered right, in the air
			Assert.True(RunMeters(s) > 100, s);
			Assert.True(Shown(s, "Score") >= 50 && Shown(s, "GoldNumber") >= 6, s);
			Assert.Matches("Multipler: x[23]", s);
			Assert.Equal(Shown(s, "GoldNumber"), g.Data.gold.Value);
			// Five 60 m blocks lie ahead of the stone and those behind it were dropped.
			float z = TheStone.Position.z;
			Block[] blocks = EngineHost.AllObjects.Where(o => o.activeInHierarchy && o.GetComponent<Block>() != null)
				.Select(o => o.GetComponent<Block>()).ToArray();
			Assert.True(blocks.Max(b => b.end.transform.position.z) > z + 240);
			Assert.True(blocks.Min(b => b.start.transform.position.z) > z - 130);
		}
	}

	[Fact]
	public void J5_DeathOffersGuidedContinue_PayingGoesOnProtected_GivingUpEndsTheRun()
	{
		using (Game g = new Game())
		{
			PlayedOnce(g);
			string s = WaitFor(g, "ContinuePrice:");
			Assert.Equal(1, Shown(s, "ContinuePrice"));
			Assert.Contains("[GuideUI]", s);                     // the first continue is guided
			Assert.Equal(StoneStatus.Dead, TheStone.TheStoneStatus);
			g.Do("wait 10");
			Assert.Contains("ContinuePrice:", g.Screen);          // and waits for the player
			g.Do("click ContinueButton");
			Assert.Equal(2, g.Data.gems.Value);
			Assert.True(g.Guide.HaveGuideContinue);
			Assert.False(TheStone.IsDead());
			Assert.NotEqual(StoneStatus.Normal, TheStone.TheStoneStatus);   // protected (or invincible by now)
			s = WaitFor(g, "ContinuePrice:", 120);
			Assert.Equal(2, Shown(s, "ContinuePrice"));
			g.Do("click GiveUpButton", "wait 4");
			s = g.Screen;
			Assert.Contains("[GameEnd]", s);
			Assert.DoesNotContain("[GameUI]", s);
			Assert.Equal(2, g.Data.gems.Value);
		}
	}

	[Fact]
	public void J5_CliffIsAHopelessDeathStraightToTheEnd()
	{
		using (Game g = new Game())
		{
			SecondRun(g).Do("wait 6", "tilt 1", "wait 1.5", "tilt 0", "wait 0.5");
			Assert.Equal(StoneStatus.HopelessDead, TheStone.TheStoneStatus);
			Assert.DoesNotContain("ContinuePrice:", g.Screen);      // no continue offer
			g.Do("wait 4");
			Assert.Contains("[GameEnd]", g.Screen);
			Assert.Equal(3, g.Data.gems.Value);
		}
	}

	[Fact]
	public void J6_FlyLiftsTheStoneScoresTwoAMeterPaysGoldAndEndsWhenGoldRunsOut()
	{
		using (Game g = new Game())
		{
			// Some gold from a first run left for the menu, then the next run.
			FirstRun(g).Do("wait 7", "click GuideContinueButton", "wait 6.5", "click GuideContinueButton",
				"click PauseButton", "click MainMenuButton", "wait 4", "click PlayButton", "wait 3");
			int gold = g.Data.gold.Value;
			Assert.True(gold > 0 && gold < 20, g.Screen);
			g.Do("click FlyButton", "wait 0.5");
			string s = g.Screen;
			Assert.True(TheStone.Position.y > 4, s);
			Assert.Equal(2 * RunMeters(s), Shown(s, "Score"));
			Assert.Equal(gold - RunMeters(s) / 5, g.Data.gold.Value);
			s = WaitFor(g, "GoldNumber: 0", 10);
			g.Do("wait 1");
			Assert.False(GameManager.Instance.IsFlying());
			Assert.DoesNotContain("FlyButton", g.Screen);
			Assert.True(RunMeters(s) >= gold * 5, s);
		}
	}

	[Fact]
	public void J7_PauseResumeBackKeyAppPauseAndLeaveForTheMainMenu()
	{
		using (Game g = new Game())
		{
			FirstRun(g).Do("wait 5", "click PauseButton", "wait 2");
			string s = g.Screen;
			Assert.Contains("ResumeButton", s);
			int meters = RunMeters(s);
			g.Do("wait 2");
			Assert.Equal(meters, RunMeters(g.Screen));
			g.Do("click ResumeButton", "wait 0.5");
			Assert.DoesNotContain("ResumeButton", g.Screen);
			Assert.True(RunMeters(g.Screen) > meters);
			g.Do("key escape");
			Assert.Contains("ResumeButton", g.Screen);
			g.Do("key escape");
			Assert.DoesNotContain(", paused", g.Screen);
			g.Do("send UIRoot OnApplicationPause true");
			Assert.Contains("ResumeButton", g.Screen);
			g.Do("click MainMenuButton", "wait 4");
			s = g.Screen;
			Assert.Contains("[MainUI]", s);
			Assert.DoesNotContain("[GameUI]", s);
			Assert.Equal(1f, Time.timeScale);
		}
	}

	[Fact]
	public void J8_EndOfRunCompletesTheMissionThenShowsScoreRecordAndCreditsSqrtGold()
	{
		using (Game g = new Game())
		{
			FirstRun(g);
			string s = WaitFor(g, "MissionNextButton");
			Assert.Contains("Goal complete!", s);
			Assert.Contains("Next goal", s);
			Assert.Contains("chicken", s);                       // the unlocked prop is named
			Assert.True(MissionManager.Instance.IsPropUnlocked(7));
			int gold = g.Data.gold.Value;
			g.Do("click MissionNextButton");
			s = WaitFor(g, "StatNextButton");
			int score = Shown(s, "Score");
			Assert.Contains("High score: " + score, s);
			Assert.Contains("New record!", s);
			Assert.Contains("[RankUI]", s);
			Assert.Equal(gold + (int)Math.Sqrt(score), g.Data.gold.Value);
			Assert.Equal(score, g.Data.MaxScore.Value);
			g.Do("click StatNextButton", "wait 1");
			Assert.Contains("[MainUI]", g.Screen);
		}
	}

	[Fact]
	public void J20_FirstRunSteerAndJumpHints_OnlyOnTheFirstRun()
	{
		using (Game g = new Game())
		{
			FirstRun(g);
			Assert.Contains(", paused", WaitFor(g, "Tilt the phone", 10));
			g.Do("click GuideContinueButton");
			Assert.Contains(", paused", WaitFor(g, "Tap the screen to jump.", 10));
			ToMenuAfterRun(g);
			Assert.True(g.Guide.HavePlayedOneTime);
			g.Do("click PlayButton", "wait 2", "click SpinButton", "wait 5", "click StartButton", "wait 14");
			string s = g.Screen;
			Assert.DoesNotContain("Tilt the phone", s);
			Assert.DoesNotContain("Tap the screen", s);
		}
	}

	[Fact]
	public void Continue_ShopOpensWhenGemsAreShort_AndNothingIsCharged()
	{
		using (Game g = new Game())
		{
			PlayedOnce(g).Do("click PauseButton", "click MainMenuButton", "wait 4");
			// All three gems go on a spin and a respin (the free spin was used) before the next run.
			g.Do("click PlayButton", "wait 2", "click SpinButton", "wait 5", "click SpinButton", "wait 5", "click StartButton");
			Assert.Equal(0, g.Data.gems.Value);
			Assert.Equal(1, Shown(WaitFor(g, "ContinuePrice:"), "ContinuePrice"));
			g.Do("click ContinueButton");
			string s = g.Screen;
			Assert.Contains("CloseShopButton", s);                 // gems short: the shop opens
			Assert.Contains("ContinuePrice:", s);                  // and the offer waits, unpaid
			Assert.True(TheStone.IsDead());
			Assert.Equal(0, g.Data.gems.Value);
			Assert.False(UIManager.Instance.commonUI.HaveBuyContinue);
		}
	}

	[Fact]
	public void Invincible_ThenProtected_ThenNormal_AndBreaksStableProps()
	{
		using (Game g = new Game())
		{
			FirstRun(g);
			WaitFor(g, "Multipler: x4");
			Assert.Equal(StoneStatus.Invincible, TheStone.TheStoneStatus);
			g.Do("wait 1");
			Assert.True(TheStone.transform.localScale.x > 1.1f);  // the bigger stone
			Assert.Contains("you are huge and smash everything", WaitFor(g, "GuideContinueButton", 5));
			Assert.True(g.Guide.HaveGuideInvincible);
			WaitFor(g, "stone Protected", 15);
			Assert.Equal(1f, TheStone.transform.localScale.x, 2);
			WaitFor(g, "stone Normal", 3);
		}
	}

	// A player whose current mission is the given one (the ones before it passed).
	static Game AtMission(Game g, int missionIndex, bool playedOnce)
	{
		return g.Restart(() => { DataCenter.Instance.GetCurrentStoneData().CurrentMissionIndex = missionIndex; g.Guide.HavePlayedOneTime = playedOnce; });
	}

	[Fact]
	public void Mission_RunAddsProgress_UnfinishedOneCompletedAtOnceForGems()
	{
		using (Game g = new Game())
		{
			AtMission(g, 6, false).Do("click PlayButton");     // "Collect 20 gold", 2 gems to skip
			string s = WaitFor(g, "MissionNextButton");
			Assert.Contains("MissionProgressLabel: " + g.Data.gold.Value + "/20", s);
			Assert.Contains("FastUnlockButton", s);
			Assert.False(MissionManager.Instance.IsPropUnlocked(12));
			g.Do("click FastUnlockButton", "wait 4");
			s = g.Screen;
			Assert.Contains("Goal complete!", s);
			Assert.Equal(3 - 2, g.Data.gems.Value);
			Assert.True(MissionManager.Instance.IsPropUnlocked(12));
			Assert.Equal(7, DataCenter.Instance.GetCurrentStoneData().CurrentMissionIndex);
		}
	}

	[Fact]
	public void BrokenCrate_ThrowsBigGoldThatTheStoneCollects()
	{
		using (Game g = new Game())
		{
			PlayedOnce(g);                                        // past the mission that unlocks the crate
			int thrown = 0, gold = 0;
			for (int i = 0; i < 2000 && thrown == 0; i++)
			{
				string s = g.Screen;
				if (s.Contains("GuideContinueButton")) g.Do("click GuideContinueButton");
				if (s.Contains("ContinuePrice:")) g.Do("click ContinueButton");
				gold = g.Data.gold.Value;
				g.Host.Frames(1);
				thrown = EngineHost.AllObjects.Count(o => o.GetComponent<BigGold>() != null);
			}
			Assert.Equal(3, thrown);                             // the crate's GenerateGoldNumber
			g.Do("wait 1");
			Assert.Equal(0, EngineHost.AllObjects.Count(o => o.GetComponent<BigGold>() != null));
			Assert.True(g.Data.gold.Value >= gold + 3 * 3, g.Screen);
		}
	}
}
