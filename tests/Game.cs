// Test helper: loads the game through the host's scene building with its own data file and game
// server, and drives it with the host's typed commands.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
	public static readonly string DataFile = Path.Combine(Path.GetTempPath(), "stone-tests-" + Environment.ProcessId + ".json");
	public readonly RankServer Server;
	public BuiltScene Scene;
	public Host Host;

	// fresh: start with no saved data, as a new player.
	public Game(bool fresh = true, StoneLanguange lang = StoneLanguange.EN)
	{
		if (fresh && File.Exists(DataFile)) File.Delete(DataFile);
		PlayerPrefs.FilePath = DataFile;
		Server = new RankServer(0);
		Server.Start();
		Load(lang);
	}

	public void Load(StoneLanguange lang = StoneLanguange.EN)
	{
		Scene = SceneBuilder.Build(new SceneOptions { Language = lang, ServerFileUrl = Server.AddressFileUrl });
		// A start is a new process in the program: the game's plain singletons begin anew too.
		foreach (Type t in new[] { typeof(DataCenter), typeof(MissionManager), typeof(BuffManager), typeof(PropManager), typeof(ControllerManager) })
			t.GetField("Instance").SetValue(null, Activator.CreateInstance(t, true));
		Host = new Host(Scene);
		Host.Frames(3);
	}

	// Runs typed commands, a few frames after each, as the program does.
	public Game Do(params string[] commands)
	{
		foreach (string c in commands)
		{
			Host.Run(c);
			Host.Frames(3);
		}
		return this;
	}

	public string Screen { get { return Host.Show(); } }
	public SafeGameData Data { get { return DataCenter.Instance.GetGameData(); } }
	public GameGuideData Guide { get { return DataCenter.Instance.GetGameGuideData(); } }

	// Changes the saved data through the game's own DataCenter, then starts again on it: the main menu.
	public Game Restart(Action change)
	{
		ToMenu();
		change();
		DataCenter.Instance.SaveAllData();
		Load();
		return ToMenu();
	}

	// Skips the intro to the main menu.
	public Game ToMenu() { return Do("tap", "wait 1"); }

	public void Dispose() { Server.Dispose(); }
}
