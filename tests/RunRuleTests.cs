using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The in-run rules of J4, J5, J8 and J20 that RunTests leaves out: the killers, the continue price
// after the guided one, the gem and kilometre lines, touch steering, the rate prompt and props
// kept off the track until their mission is passed.
public class RunRuleTests
{
	static Stone TheStone { get { return GameManager.Instance.CurrentStone; } }

	// Plays on until the screen shows the text, answering the hints that pause the game.
	static string WaitFor(Game g, string text, float maxSeconds = 30, bool payToContinue = false)
	{
		for (float t = 0; t < maxSeconds; t += 0.1f)
		{
			string s = g.Screen;
			if (s.Contains(text)) return s;
			if (s.Contains("GuideContinueButton")) g.Do("click GuideContinueButton");
			if (payToContinue && s.Contains("ContinuePrice:")) g.Do("click ContinueButton");
			if (GapAhead()) g.Do("tap");
			if (GameManager.Instance.InGame) g.Do(Tilt(-TheStone.Position.x));      // keeps to the middle of the track
			g.Do("wait 0.1");
		}
		Assert.Fail("no \"" + text + "\" within " + maxSeconds + " s:\n" + g.Screen);
		return null;
	}

	// A gap in the track a few meters ahead: a player jumps it.
	static bool GapAhead()
	{
		return GameManager.Instance.InGame && EngineHost.AllObjects.Any(o => o != null && o.activeInHierarchy && o.name == "GapCliff"
			&& o.collider.bounds.min.z - TheStone.Position.z > 0 && o.collider.bounds.min.z - TheStone.Position.z < 5);
	}

	// A player who has played and spun before, at the given mission with the given gems, on the
	// main menu; Play then Start begins a run.
	static Game Player(Game g, int mission, int gems)
	{
		return g.Restart(() =>
		{
			DataCenter.Instance.GetCurrentStoneData().CurrentMissionIndex = mission;
			g.Guide.HavePlayedOneTime = true;
			g.Guide.HaveGuideSpin = 1;
			g.Data.gems.Value = gems;
		});
	}

	static Game Run(Game g)
	{
		g.Do("click PlayButton");
		WaitFor(g, "StartButton");
		return g.Do("click StartButton", "wait 3");
	}

	// A prop from the prop table put on the track the given meters ahead of the stone, in its lane,
	// as Block.CreateOneProp puts one.
	static GameObject placed;

	static void PlaceAhead(int prop, float meters)
	{
		Vector3 at = TheStone.Position + new Vector3(0, 0, meters);
		Block block = EngineHost.AllObjects.Where(o => o != null && o.activeInHierarchy && o.GetComponent<Block>() != null)
			.Select(o => o.GetComponent<Block>()).First(b => b.start.transform.position.z <= at.z && b.end.transform.position.z > at.z);
		GameObject go = placed = PropManager.Instance.GetOrCreateProp(prop);
		go.transform.parent = block.transform;
		go.transform.localPosition = new Vector3(at.x, 0, at.z - block.transform.position.z);
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = PropManager.Instance.GetPropScale(prop);
	}

	// Puts the prop ahead and plays on for the given seconds (or until the stone dies).
	static StoneStatus Meet(Game g, int prop, float meters, float seconds = 4)
	{
		PlaceAhead(prop, meters);
		for (float end = Time.time + seconds; Time.time < end && !TheStone.IsDead(); )
		{
			if (g.Screen.Contains("GuideContinueButton")) g.Do("click GuideContinueButton");
			if (GapAhead()) g.Do("tap");
			g.Host.Run(Tilt(-TheStone.Position.x));
			g.Host.Frames(1);
		}
		// A death comes from a prop of this kind at the stone (the tank's: its shell, short of it).
		if (TheStone.IsDead() && prop == (int)PropDefine.Tank)
			Assert.True(placed.transform.position.z - TheStone.Position.z > 5);
		else if (TheStone.IsDead())
			Assert.Contains(EngineHost.AllObjects, o => o != null && o.activeInHierarchy && o.GetComponent<BaseObject>() != null
				&& o.GetComponent<BaseObject>().prop == prop && (o.transform.position - TheStone.Position).magnitude < 4);
		return TheStone.TheStoneStatus;
	}

	[Fact]
	public void J5_ThornTankShellAndRushingAnimalKillANormalStone_NotAProtectedOrInvincibleOne()
	{
		using (Game g = new Game())
		{
			Run(Player(g, 23, 7));                               // the bull (8) and the tank unlocked
			WaitFor(g, "stone Invincible", 30, true);             // the power bar full
			Assert.Equal(StoneStatus.Invincible, Meet(g, (int)PropDefine.Spikes, 15, 1));
			Assert.False(placed.GetComponentInChildren<Thorn>().collider.enabled);   // met: its spikes give way
			Assert.Equal(StoneStatus.Invincible, Meet(g, 8, 15, 1));
			Assert.False(placed.rigidbody.isKinematic);                             // met: smashed away
			WaitFor(g, "stone Protected");
			Assert.Equal(StoneStatus.Protected, Meet(g, (int)PropDefine.Spikes, 6, 1));
			Assert.True(placed.transform.position.z < TheStone.Position.z);         // over it
			WaitFor(g, "stone Normal");
			Assert.Equal(StoneStatus.Dead, Meet(g, 8, 30));
			g.Do("click ContinueButton");
			WaitFor(g, "stone Normal");
			Assert.Equal(StoneStatus.Dead, Meet(g, (int)PropDefine.Spikes, 20));
			g.Do("click ContinueButton");
			WaitFor(g, "stone Normal");
			Assert.Equal(StoneStatus.Dead, Meet(g, (int)PropDefine.Tank, 45));
		}
	}

	// Plays on (continuing as offered) until the stone dies; the screen then.
	static string NextDeath(Game g)
	{
		while (TheStone.IsDead()) g.Do("wait 0.1");
		for (int i = 0; i < 600 && !TheStone.IsDead(); i++)
		{
			if (g.Screen.Contains("GuideContinueButton")) g.Do("click GuideContinueButton");
			g.Do("wait 0.1");
		}
		Assert.True(TheStone.IsDead(), g.Screen);
		return g.Screen;
	}

	[Fact]
	public void J5_ContinuePrice_1_2_4_ThenTheNextDeathEndsTheRun()
	{
		using (Game g = new Game())
		{
			Run(Player(g, 6, 7));
			Assert.Contains("ContinuePrice: 1", NextDeath(g));          // the guided first continue
			g.Do("click ContinueButton");
			Assert.Contains("ContinuePrice: 2", NextDeath(g));
			g.Do("click ContinueButton");
			string s = NextDeath(g);
			Assert.Contains("ContinuePrice: 4", s);
			Assert.Contains("LastContinueTip", s);
			g.Do("click ContinueButton");
			Assert.Equal(0, g.Data.gems.Value);
			s = NextDeath(g);
			Assert.Equal(StoneStatus.Dead, TheStone.TheStoneStatus);   // not a cliff's hopeless death
			Assert.DoesNotContain("ContinuePrice", s);
			g.Do("wait 4");
			Assert.Contains("[GameEnd]", g.Screen);
		}
	}

	// A tilt toward a point dx meters to the side.
	static string Tilt(float dx)
	{
		return "tilt " + Mathf.Clamp(dx * 0.2f, -0.5f, 0.5f).ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	// Steers (tilting) toward the first gem that shows ahead until the stone takes it.
	static void SteerToGem(Game g)
	{
		int gems = g.Data.gems.Value;
		for (int i = 0; i < 600 && g.Data.gems.Value <= gems; i++)
		{
			string s = g.Screen;
			if (s.Contains("ContinuePrice:")) gems = g.Do("click ContinueButton").Data.gems.Value;
			if (s.Contains("GuideContinueButton")) g.Do("click GuideContinueButton");
			GameObject gem = EngineHost.AllObjects.FirstOrDefault(o => o != null && o.activeInHierarchy && o.GetComponent<Gem>() != null
				&& o.transform.position.z > TheStone.Position.z);
			g.Do(Tilt(gem == null ? 0 : gem.transform.position.x - TheStone.Position.x), "wait 0.1");
		}
		g.Do("tilt 0");
	}

	[Fact]
	public void J20_FirstGemHint_AndJ4_TalkLineAtEachKilometre()
	{
		using (Game g = new Game())
		{
			Run(Player(g, 6, 30));
			SteerToGem(g);
			string s = g.Screen;
			Assert.Contains("Gems buy continues", s);
			Assert.Contains(", paused", s);
			Assert.True(g.Guide.HaveGuideGem);
			s = WaitFor(g, "TalkLabel", 90, true);
			Assert.Contains("TalkLabel: 1000 m", s);
			Assert.InRange(GameManager.Instance.GetRunDistance(), 1000, 1010);
		}
	}

	[Fact]
	public void J4_TouchModeFromTheSettingsSteersWithTheBottomCornersAndJumpsAbove()
	{
		using (Game g = new Game())
		{
			g.ToMenu().Do("click SettingButton", "wait 1", "click TouchButton", "click ReturnButton", "wait 2");
			Assert.Equal(1, g.Data.OperatorMode);
			g.Do("click PlayButton");
			WaitFor(g, "Tilt the phone", 10);
			g.Do("click GuideContinueButton", "tilt 1", "wait 0.5");
			float x = TheStone.Position.x;
			Assert.InRange(x, -1, 1);                                // tilting does not steer now
			g.Do("touch 620 100", "wait 0.5", "release");
			Assert.True(TheStone.Position.x > x + 2, g.Screen);      // bottom right: to the right
			x = TheStone.Position.x;
			g.Do("touch 100 100", "wait 1", "release");
			Assert.True(TheStone.Position.x < x - 2, g.Screen);      // bottom left: to the left
			g.Do("touch 360 900", "wait 0.3", "release");
			Assert.True(TheStone.Position.y > 2, g.Screen);          // above: a jump
		}
	}

	// Plays a run that ends off the side of the track, through the end screens back to the menu.
	static string RunOffTheCliff(Game g)
	{
		Run(g).Do("tilt 1", "wait 2", "tilt 0");
		WaitFor(g, "MissionNextButton");
		g.Do("click MissionNextButton");
		WaitFor(g, "StatNextButton");
		return g.Do("click StatNextButton", "wait 1").Screen;
	}

	[Fact]
	public void J8_RatePromptAfterEveryFourthFinishedRun_RatingStopsIt()
	{
		using (Game g = new Game())
		{
			Player(g, 6, 3);
			for (int run = 1; run <= 3; run++) Assert.DoesNotContain("RateNowButton", RunOffTheCliff(g));
			string s = RunOffTheCliff(g);
			Assert.Contains("Enjoying the game? Rate it!", s);
			Assert.Contains("[MainUI]", s);
			g.Do("click RateNowButton");
			Assert.DoesNotContain("RateNowButton", g.Screen);
			Assert.True(g.Guide.HaveRate);
		}
	}

	// Plays on (continuing, jumping gaps, keeping to the middle) for the given seconds and returns
	// the props laid on the track meanwhile.
	static SortedSet<int> PropsOnTheTrack(Game g, float seconds, int stopAt = -1)
	{
		SortedSet<int> seen = new SortedSet<int>();
		for (float t = 0; t < seconds && GameManager.Instance.InGame && !seen.Contains(stopAt); t += 0.3f)
		{
			string s = g.Screen;
			if (s.Contains("ContinuePrice:")) g.Do("click ContinueButton");
			if (s.Contains("GuideContinueButton")) g.Do("click GuideContinueButton");
			if (GapAhead()) g.Do("tap");
			g.Do(Tilt(-TheStone.Position.x), "wait 0.3");
			foreach (GameObject o in EngineHost.AllObjects.Where(o => o != null && o.activeInHierarchy && o.GetComponent<BaseObject>() != null
				&& o.transform.parent != null && o.transform.parent.GetComponent<Block>() != null))
				seen.Add(o.GetComponent<BaseObject>().prop);
		}
		return seen;
	}

	[Fact]
	public void J4_PropsOfMissionsNotYetPassedNeverShow_PassingOneLetsItsPropOn()
	{
		using (Game g = new Game())
		{
			Run(Player(g, 6, 30));
			// Missions 6 on (StoneMission0) unlock these; 7 and 11 came with missions 4 and 5.
			int[] locked = { 12, 13, 14, 15, 16, 8, 17, 18, 19, 20, 21, 22, 23, 24, 4, 25, 26, 27 };
			SortedSet<int> seen = PropsOnTheTrack(g, 150);
			Assert.Empty(seen.Intersect(locked));
			Assert.Subset(seen, new SortedSet<int> { 7, 11, 28, 42 });   // open ones, from the first blocks to the wild one
			Assert.DoesNotContain(BaseObject.YETI, seen);              // chance 0 without its buff
			g.Do("click PauseButton", "click MainMenuButton", "wait 4");
			Player(g, 12, 30);                                         // the bull's mission (11) passed
			Assert.Contains(8, PropsOnTheTrack(Run(g), 150, 8));
		}
	}

	[Fact]
	public void J4_WalkingPropsWalkEveryWay_TheStoneRingTurnsFullCircles()
	{
		using (Game g = new Game())
		{
			Run(Player(g, 6, 3));
			GameObject ring = EngineHost.AllObjects.First(o => o != null && o.activeInHierarchy && o.GetComponent<StoneRingEffect>() != null);
			GameObject[] chickens = new[] { 60f, 90f, 120f }.Select(m => { PlaceAhead(7, m); return placed; }).ToArray();
			Vector3[] last = chickens.Select(c => c.transform.position).ToArray();
			bool walkedPlusXOrZ = false;
			float lowestRingUp = 1;
			for (int i = 0; i < 120; i++)
			{
				g.Host.Frames(1);
				lowestRingUp = Mathf.Min(lowestRingUp, (ring.transform.rotation * Vector3.up).y);
				for (int c = 0; c < chickens.Length; c++)
				{
					Vector3 step = chickens[c].transform.position - last[c];
					walkedPlusXOrZ |= step.x > 0.001f || step.z > 0.001f;
					last[c] = chickens[c].transform.position;
				}
			}
			Assert.True(walkedPlusXOrZ, "the chickens only walked toward -x and -z");
			Assert.True(lowestRingUp < -0.9f, "ring up.y never below " + lowestRingUp);
		}
	}
}
