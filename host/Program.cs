// The example host: does Unity's part for the game (loads the scene, runs frames on a simulated
// clock, delivers input) and reads typed commands from the terminal or a piped file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Frames are stepped after loading and after each command, so the game reacts before the next
    /// line is read.
    /// </summary>
    const int FramesBetweenCommands = 3;

    /// <summary>
    /// Options come as flag and value pairs. A flag with no value, an unknown word, or a language
    /// that isn't a StoneLanguange name (matched without case) prints a message and exits with code
    /// 2.
    /// </summary>
    public static int Main(string[] args)
    {
        SceneOptions options = new SceneOptions();
        string dataFile = null;
        int port = 0;
        for (int i = 0; i < args.Length; i++)
        {
            string a = args[i];
            string next = i + 1 < args.Length ? args[i + 1] : null;
            if (a == "--lang" && next != null)
            {
                StoneLanguange lang;
                if (!Enum.TryParse(next, true, out lang))
                {
                    Console.Error.WriteLine("--lang takes EN, ZH_CN_S or ZH_TW");
                    return 2;
                }
                options.Language = lang;
                i++;
            }
            else if (a == "--data" && next != null) { dataFile = next; i++; }
            else if (a == "--port" && next != null) { port = int.Parse(next, CultureInfo.InvariantCulture); i++; }
            else
            {
                Console.Error.WriteLine("usage: host [--lang EN|ZH_CN_S|ZH_TW] [--data FILE] [--port N]");
                return 2;
            }
        }
        // Without --data, the save file is playerprefs.json next to the program. The path is
        // stored in full, so a later change of working directory does not move it.
        PlayerPrefs.FilePath = Path.GetFullPath(dataFile ?? Path.Combine(AppContext.BaseDirectory, "playerprefs.json"));

        // The server starts before the scene is built because the scene takes its address file
        // URL. The using block disposes the server when the session ends, whether the game quit or
        // input ran out.
        using (RankServer server = new RankServer(port))
        {
            server.Start();
            options.ServerFileUrl = server.AddressFileUrl;
            BuiltScene scene = SceneBuilder.Build(options);
            Console.WriteLine("Game loaded (" + options.Language + "; data " + PlayerPrefs.FilePath + "; game server " + server.BaseUrl + ").");
            Console.WriteLine("Commands: click NAME | tap [x y] | touch x y | release | tilt X | key escape | send OBJECT MESSAGE [ARG] | wait SECONDS | show | quit");
            Host host = new Host(scene);
            // These first frames run the story intro before any command is read.
            host.Frames(FramesBetweenCommands);
            string line;
            // The loop ends when the game asks to quit, when input runs out, or when Run returns
            // false for quit or exit.
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with # are skipped without stepping any frames.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (!host.Run(line)) break;
                host.Frames(FramesBetweenCommands);
            }
            if (EngineHost.QuitRequested) Console.WriteLine("The game quit.");
        }
        return 0;
    }
}

// Runs the typed commands against a loaded scene.
public class Host
{
    readonly BuiltScene scene;

    public Host(BuiltScene scene)
    {
        this.scene = scene;
    }

    /// <summary>
    /// Stops early once the game asks to quit, so no frame runs after that.
    /// </summary>
    public void Frames(int count)
    {
        for (int i = 0; i < count && !EngineHost.QuitRequested; i++) EngineHost.Step();
    }

    // One command; false for quit.
    public bool Run(string line)
    {
        // A null separator splits on any whitespace. Main never passes a blank line, so words[0]
        // exists.
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        string cmd = words[0].ToLowerInvariant();
        try
        {
            switch (cmd)
            {
                case "quit":
                case "exit":
                    return false;
                case "click":
                    // The name is the rest of the line, so it may contain spaces.
                    Click(line.Substring(words[0].Length).Trim());
                    break;
                case "tap":
                    {
                        // Without both coordinates, the tap lands at the centre of the simulated
                        // screen: 360, 640 for 720 by 1280.
                        Vector2 pos = words.Length >= 3 ? new Vector2(F(words[1]), F(words[2])) : Centre();
                        EngineHost.Touch(pos);
                        // One frame with the finger down lets the game see the press before the
                        // release.
                        EngineHost.Step();
                        EngineHost.Release();
                        break;
                    }
                case "touch":
                    // The finger stays down until a release command, across any frames in between.
                    EngineHost.Touch(new Vector2(F(words[1]), F(words[2])));
                    break;
                case "release":
                    EngineHost.Release();
                    break;
                case "tilt":
                    // Only x comes from the command; y stays 0 and z stays -1.
                    EngineHost.SetAcceleration(new Vector3(F(words[1]), 0, -1));
                    break;
                case "key":
                    if (words.Length < 2 || !words[1].Equals("escape", StringComparison.OrdinalIgnoreCase))
                    {
                        Console.WriteLine("only: key escape");
                        break;
                    }
                    EngineHost.PressKey(KeyCode.Escape);
                    break;
                case "send":
                    Send(words);
                    break;
                case "wait":
                    // Advances the simulated clock by the given seconds, not by a count of frames.
                    EngineHost.Run(F(words[1]));
                    break;
                case "show":
                    Console.Write(Show());
                    break;
                default:
                    Console.WriteLine("unknown command: " + cmd);
                    break;
            }
        }
        catch (IndexOutOfRangeException)
        {
            // An argument read past the end of words lands here and a bad number in the next
            // handler; both keep the session going.
            Console.WriteLine("missing argument: " + line);
        }
        catch (FormatException)
        {
            Console.WriteLine("not a number: " + line);
        }
        return true;
    }

    static float F(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    Vector2 Centre()
    {
        return new Vector2(scene.ScreenWidth / 2f, scene.ScreenHeight / 2f);
    }

    // An active object with that name, or with that ending of its path ("SkillItem3/BuyButton").
    public static GameObject FindActive(string name)
    {
        // The first match in EngineHost.AllObjects order wins. Destroyed and inactive objects are
        // skipped.
        foreach (GameObject go in EngineHost.AllObjects)
        {
            if (go == null || !go.activeInHierarchy) continue;
            // A name with a slash matches the end of the full path, so "SkillItem3/BuyButton"
            // matches "/UIRoot/SkillUI/ScrollView/SkillItem3/BuyButton". The added slash keeps
            // "Item3/BuyButton" from matching it.
            if (go.name == name || (name.Contains("/") && PathOf(go).EndsWith("/" + name))) return go;
        }
        return null;
    }

    static string PathOf(GameObject go)
    {
        string path = go.name;
        // Walks up to the top object, giving "/UIRoot/MainUI/PlayButton" for the play button.
        for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.gameObject.name + "/" + path;
        return "/" + path;
    }

    void Click(string name)
    {
        GameObject go = FindActive(name);
        if (go == null)
        {
            Console.WriteLine("no active object named " + name);
            return;
        }
        // As NGUI picks the topmost widget: under the guide's dark background only the guided
        // (raised) widgets take a click.
        GameObject blocker = FindActive(SceneBuilder.GuideBlockerName);
        // The overlay blocks clicks only while it is active, and the overlay itself can always be
        // clicked.
        if (blocker != null && blocker != go)
        {
            UIWidget widget = go.GetComponent<UIWidget>();
            // A widget passes only if its depth is above the overlay's. Pop-ups are raised by 40
            // over the overlay's 20, so they pass. An object with no UIWidget never passes.
            if (widget == null || widget.depth <= blocker.GetComponent<UIWidget>().depth)
            {
                Console.WriteLine(name + " is under the guide overlay; click the highlighted object");
                return;
            }
        }
        // The message goes to every script on the object; nothing happens if none of them handles
        // OnClick.
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    // send OBJECT MESSAGE [ARG]: the argument is read as the receiving method's parameter type.
    void Send(string[] words)
    {
        // GameObject.Find only finds active objects, and it accepts a name or a path.
        GameObject go = GameObject.Find(words[1]);
        if (go == null)
        {
            Console.WriteLine("no object named " + words[1]);
            return;
        }
        string message = words[2];
        // Only what the platform itself sends (OnApplicationPause, ...): the game's own methods and the
        // services' answers (a purchase result) are not the user's to send.
        if (!message.StartsWith("OnApplication", StringComparison.Ordinal))
        {
            Console.WriteLine("only platform messages: OnApplicationPause, OnApplicationFocus, OnApplicationQuit");
            return;
        }
        // Without an argument, the message is sent with no parameter.
        if (words.Length < 4)
        {
            go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
            return;
        }
        // The words after the message are joined back with single spaces.
        string arg = string.Join(" ", words.Skip(3));
        object value = arg;
        // The first script with a one-parameter method of that name sets the type, so "true"
        // becomes a bool for OnApplicationPause(bool). With no such method, the text is sent as a
        // string.
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            MethodInfo m = FindMethod(mb.GetType(), message);
            if (m != null)
            {
                Type type = m.GetParameters()[0].ParameterType;
                // Text that doesn't fit the type throws FormatException, which Run reports.
                value = type == typeof(string) ? arg : Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
                break;
            }
        }
        go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
    }

    static MethodInfo FindMethod(Type type, string name)
    {
        // Searching each class with DeclaredOnly while walking up the base types also finds
        // private methods declared in base classes.
        for (; type != null; type = type.BaseType)
        {
            MethodInfo m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 1);
            if (m != null) return m;
        }
        return null;
    }

    // What the screen shows: the active panels and their visible texts, then gems and gold.
    public string Show()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // Only the direct children of UIRoot count as panels; the UI camera among them is skipped
        // below.
        foreach (Transform panel in scene.UIRoot.transform)
        {
            GameObject go = panel.gameObject;
            if (!go.activeInHierarchy || go.GetComponent<Camera>() != null) continue;
            List<string> texts = new List<string>();
            // false leaves out labels on inactive objects; disabled and empty labels are skipped
            // next.
            foreach (UILabel label in go.GetComponentsInChildren<UILabel>(false))
            {
                if (!label.enabled || string.IsNullOrEmpty(label.text)) continue;
                // A button's caption is shown under the button's name.
                string name = label.gameObject.name == "Caption" ? label.transform.parent.gameObject.name : label.gameObject.name;
                // Line breaks become " / ", so each text stays on one output line.
                texts.Add(name + ": " + label.text.Replace("\n", " / "));
            }
            // A panel with no texts and no active buttons is left out. One with buttons but no
            // texts prints its name alone.
            if (texts.Count == 0 && go.GetComponentsInChildren<UIButtonMessage>(false).Length == 0) continue;
            sb.Append("[").Append(go.name).Append("]\n");
            foreach (string t in texts) sb.Append("  ").Append(t).Append('\n');
        }
        // With no game data yet, the gems and gold line is left out.
        SafeGameData data = DataCenter.Instance.GetGameData();
        if (data != null)
        {
            sb.Append("gems ").Append(data.gems.Value).Append(", gold ").Append(data.gold.Value).Append('\n');
        }
        GameManager game = scene.GameManager;
        // The run line is printed only while a game runs and has a stone.
        if (game != null && game.InGame && game.CurrentStone != null)
        {
            Vector3 v = game.CurrentStone.rigidbody.velocity;
            Vector3 p = game.CurrentStone.Position;
            // Distance and speed are cut to whole numbers. x and y print with one decimal in the
            // invariant culture, so 12.345 prints as 12.3.
            sb.Append("run: ").Append((int)game.GetRunDistance()).Append(" m, ").Append((int)v.magnitude).Append(" m/s, at x ")
                .Append(p.x.ToString("0.0", CultureInfo.InvariantCulture)).Append(" y ").Append(p.y.ToString("0.0", CultureInfo.InvariantCulture))
                .Append(", stone ").Append(game.CurrentStone.TheStoneStatus)
                .Append(game.IsPause() ? ", paused" : "").Append('\n');
        }
        return sb.ToString();
    }
}
