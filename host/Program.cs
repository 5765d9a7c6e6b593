/*
 * Drives the game without a screen, from text commands. Main seeds the random generator, sends the
 * engine log to the console, registers the built scenes, loads the first one and runs it for a few
 * simulated seconds before reading commands. Each command line goes to Execute, which acts through
 * the engine; tap, key, event and focus then step one frame, and wait runs the given time.
 * ScreenWatch then prints the differences it sampled. The loop ends on end of input, a quit
 * command or a quit request from the game, after which Shutdown is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// The start: builds the scenes, runs frames on simulated time and reads the player's input from
/// standard input: tap NAME, key K, wait SECONDS, event NAME [OBJECT], focus on|off, texts, quit.
/// After each line it prints what changed on screen; the game's log is printed as it comes.
/// </summary>
public static class Program
{
    const float Start_Seconds = 3f;

    public static int Main(string[] args)
    {
        int seed;
        // An unset or unparsable GAME_SEED falls back to seed 1, so runs without it still repeat
        // the same random sequence.
        UnityEngine.Random.InitState(int.TryParse(Environment.GetEnvironmentVariable("GAME_SEED"), out seed) ? seed : 1);
        Engine.onLog += (type, message) => Console.WriteLine(type == LogType.Log ? message : "[" + type + "] " + message);
        // Register installs the scene builders and the Resources provider, so it has to come
        // before the first LoadScene.
        new SceneBuilder(typeof(GameManager).Assembly).Register();
        // Created before the first frame, so its frame-end hook counts and samples from the start.
        var screen = new ScreenWatch();
        Engine.LoadScene(SceneBuilder.First_Scene);
        Engine.Run(Start_Seconds);
        screen.PrintChanges();
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped without being echoed.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            // Echoing the command keeps each block of printed changes next to the line that caused
            // it.
            Console.WriteLine("> " + line);
            if (!Execute(line, screen)) break;
            screen.PrintChanges();
        }
        Engine.Shutdown();
        return 0;
    }

    static bool Execute(string line, ScreenWatch screen)
    {
        // The caller skips empty lines, so parts[0] exists. Everything after the command word is
        // rejoined with single spaces as arg, and arg is null when there is none.
        string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        string arg = parts.Length > 1 ? string.Join(" ", parts.Skip(1)) : null;
        switch (parts[0])
        {
            case "tap":
                GameObject target = screen.FindActive(arg);
                if (target == null) Console.WriteLine("(nothing active named " + arg + ")");
                else if (!Engine.Tap(target)) Console.WriteLine("(" + arg + " does not take taps)");
                // The frame is stepped even when nothing was tapped.
                Engine.Step();
                break;
            case "key":
                KeyCode key;
                // Key names match KeyCode members case-insensitively.
                if (!Enum.TryParse(arg, true, out key)) { Console.WriteLine("(unknown key " + arg + ")"); break; }
                Engine.PressKey(key);
                Engine.Step();
                break;
            case "wait":
                float seconds;
                // The invariant culture makes "0.5" parse the same whatever the machine's locale
                // is.
                if (!float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds)) { Console.WriteLine("(wait needs seconds)"); break; }
                Engine.Run(seconds);
                break;
            case "event":
                // With an object name, the message goes to every active object with that name.
                // Without one it goes to the GameManager's active beast, and a missing manager or
                // beast leaves a null that the next line drops.
                List<GameObject> receivers = parts.Length > 2 ? ScreenWatch.FindAllActive(parts[2])
                    : new List<GameObject> { GameManager.instance == null ? null : GameManager.instance.activeBeastObject };
                receivers.RemoveAll(g => g == null);
                if (receivers.Count == 0) Console.WriteLine("(nothing to receive " + parts[1] + ")");
                foreach (GameObject g in receivers) g.SendMessage(parts[1]);
                Engine.Step();
                break;
            case "focus":
                // Any argument other than "on", including none, turns focus off.
                Engine.SetFocus(arg == "on");
                Engine.Step();
                break;
            case "texts":
                foreach (string t in screen.AllTexts()) Console.WriteLine("  " + t);
                break;
            case "quit":
                // Returning false ends the read loop in Main without a final PrintChanges.
                return false;
            default:
                Console.WriteLine("(commands: tap NAME, key K, wait SECONDS, event NAME [OBJECT], focus on|off, texts, quit)");
                break;
        }
        return true;
    }
}
