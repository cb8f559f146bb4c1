/*
 * Checks that player, stone and guide data survive a restart and resist tampering, each test in
 * its own Game started with no data file. A finished guided run is written to the file and read
 * back by Load. Broken entries fall back to new-player values while readable ones stay. DeleteData
 * removes the saved keys. A SafeInt edited without Value makes the game start over with fresh
 * data.
 */
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// J17 save and load, J18 tamper check, and the saved-data rules they rest on.
public class DataTests
{
	/// <summary>
	/// Each saved key is a top-level property of the JSON data file, holding a string that the
	/// tests cast and edit.
	/// </summary>
	static JObject SavedFile()
	{
		return JObject.Parse(File.ReadAllText(Game.DataFile));
	}

	[Fact]
	public void J17_RunResultIsSavedEncryptedAndReloadedAtNextStart()
	{
		using (Game g = new Game())
		{
			g.ToMenu().Do("click PlayButton", "wait 30", "click GuideContinueButton", "wait 15", "tilt 1", "wait 20",
				"click GuideContinueButton", "wait 10", "click MissionNextButton", "wait 4", "click StatNextButton", "wait 1");
			int gold = g.Data.gold.Value, best = g.Data.MaxScore.Value;
			int mission = DataCenter.Instance.GetCurrentStoneData().CurrentMissionIndex;
			Assert.True(gold > 0 && best > 0 && mission > 0);
			JObject file = SavedFile();
			// The field names are absent from the player and stone strings, so those are stored
			// encoded, while the guide string is plain JSON.
			Assert.DoesNotContain("MaxScore", (string)file["GameData"]);
			Assert.DoesNotContain("CurrentMissionIndex", (string)file["StoneData0"]);
			Assert.Contains("\"HavePlayedOneTime\":true", (string)file["GameGuideData"]);
			g.Load();
			g.ToMenu();
			Assert.Contains("Gold: " + Utility.GetFormatNumber(gold), g.Screen);
			Assert.Equal(best, g.Data.MaxScore.Value);
			Assert.Equal(mission, DataCenter.Instance.GetCurrentStoneData().CurrentMissionIndex);
			Assert.True(g.Guide.HavePlayedOneTime);
		}
	}

	[Fact]
	public void SavedData_UnreadablePlayerAndStoneDataFallBackToDefaults()
	{
		using (Game g = new Game())
		{
			g.ToMenu().Do("click LoginButton", "wait 1");
			DataCenter.Instance.GetCurrentStoneData().JumpLevel = 2;
			DataCenter.Instance.SaveAllData();
			JObject file = SavedFile();
			file["GameData"] = "not saved by the game";
			// Dropping the first eight characters leaves a string the game cannot read back, yet
			// still a string.
			file["StoneData0"] = ((string)file["StoneData0"]).Substring(8);
			File.WriteAllText(Game.DataFile, file.ToString());
			g.Load();
			g.ToMenu();
			// The login had raised gems to 6, so 3 gems and 0 gold here are the new player's
			// values.
			Assert.Contains("Gems: 3", g.Screen);
			Assert.Equal(0, g.Data.gold.Value);
			Assert.Equal(0, DataCenter.Instance.GetCurrentStoneData().JumpLevel);
			Assert.Equal(0, DataCenter.Instance.GetCurrentStoneData().StoneIndex);
			// The plain guide flags were readable and stay.
			Assert.True(g.Guide.HaveLoginSocial);
		}
	}

	// Nothing in the game calls DataCenter.DeleteData (no button, message or menu reaches it), so
	// it is called directly here, as the only way the program could.
	[Fact]
	public void DeleteData_ClearsPlayerGuideAndFirstStoneData()
	{
		using (Game g = new Game())
		{
			// Two logins leave 6 gems, only 3 above a new player's; the Load below must bring this
			// back to 3.
			g.ToMenu().Do("click LoginButton", "wait 1", "click CloseInfoButton", "wait 1", "click LoginButton", "wait 1", "click CloseInfoButton", "wait 1");
			Assert.Equal(6, g.Data.gems.Value);
			DataCenter.Instance.DeleteData();
			g.Do("wait 1");
			Assert.Contains("已删除数据", g.Screen);
			Assert.False(PlayerPrefs.HasKey("GameData") || PlayerPrefs.HasKey("GameGuideData") || PlayerPrefs.HasKey("StoneData0"));
			g.Load();
			g.ToMenu();
			Assert.Contains("Gems: 3", g.Screen);
			Assert.False(g.Guide.HaveLoginSocial);
		}
	}

	[Fact]
	public void J18_SafeIntChangedBehindItsBackRelaunchesTheGame()
	{
		using (Game g = new Game())
		{
			g.ToMenu().Do("click PlayButton", "wait 5");
			Assert.Contains("[GameUI]", g.Screen);
			SafeGameData before = g.Data;
			// What a memory editor does: change the stored number, not through Value.
			FieldInfo big = typeof(SafeInt).GetField("integerBig", BindingFlags.Instance | BindingFlags.NonPublic);
			// The private long is raised by 90000 directly, so Value changes without going through
			// the game's own setter.
			big.SetValue(before.gold, (long)big.GetValue(before.gold) + 90000);
			Assert.NotEqual(0, before.gold.Value);
			g.Do("wait 1");
			// One frame later DataCenter holds a new SafeGameData with gold 0, and the run has
			// been left for the main menu.
			Assert.NotSame(before, g.Data);
			Assert.Equal(0, g.Data.gold.Value);
			string screen = g.Screen;
			Assert.Contains("[MainUI]", screen);
			Assert.DoesNotContain("[GameUI]", screen);
			Assert.False(GameManager.Instance.InGame);
		}
	}
}
