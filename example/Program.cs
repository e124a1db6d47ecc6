// The start: builds the scenes, runs the frames at a fixed simulated step and takes the player's taps as lines on standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Seconds of simulated time per frame; every command that advances the game uses it, so 50
    /// frames make one simulated second.
    /// </summary>
    public const float Step = 0.02f;

    public static int Main(string[] args)
    {
        // The save folder comes from SCV_DATA_DIR, else a relative save folder, which is made
        // absolute against the current directory before the game starts.
        string data = Environment.GetEnvironmentVariable("SCV_DATA_DIR") ?? "save";
        Scenes.BalanceUrl = Environment.GetEnvironmentVariable("SCV_BALANCE_URL");
        // Options that take a value read the next argument with ++i, so the loop skips over it;
        // options given here override the environment values read above.
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--data": data = args[++i]; break;
                case "--balance-url": Scenes.BalanceUrl = args[++i]; break;
                case "--rewarded": Scenes.RewardedVersion = true; break;
                case "--interstitial": Scenes.InterstitialVersion = true; break;
                // Exit code 2 for an unknown option, before any scene is built.
                default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
            }
        }
        Start(Path.GetFullPath(data));
        string line;
        // Reads commands until standard input ends or Command returns false on quit; the loop body
        // is empty because Command does all the work.
        while ((line = Console.ReadLine()) != null && Command(line))
        {
        }
        // Host.Quit runs both at the end of input and after quit.
        Host.Quit();
        return 0;
    }

    /// <summary>Launches the game as the player does: scene 0 reads the balance, then the game scene opens.</summary>
    public static void Start(string dataFolder)
    {
        // Order: data path, scene builders, launch of scene 0, then one simulated second of
        // frames, the same call that wait 1 makes.
        Host.DataPath = dataFolder;
        Scenes.Register();
        Host.Launch(0);
        Host.Run(1, Step);
    }

    /// <summary>One typed line; false when the game is closed.</summary>
    public static bool Command(string line)
    {
        // Splits at most once: "wait 10" gives wait and 10, while "press" keeps the whole rest of
        // the line, spaces included, as one argument.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        // Blank lines and lines starting with # are skipped without advancing time, so a command
        // script can hold comments.
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return true;
        }
        string arg = words.Length > 1 ? words[1].Trim() : null;
        switch (words[0])
        {
            case "quit": return false;
            case "wait":
                // Invariant culture, so "wait 0.5" parses the same under any locale; a bad number
                // prints a hint and advances nothing.
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                {
                    Console.WriteLine("wait needs seconds, e.g. wait 10");
                    break;
                }
                // "wait 10" runs ten simulated seconds at Step per frame.
                Host.Run(seconds, Step);
                break;
            case "key":
                // Case-insensitive, so "key escape" finds KeyCode.Escape; each of key, pause and
                // resume then advances one frame.
                if (!Enum.TryParse(arg, true, out KeyCode key))
                {
                    Console.WriteLine("unknown key: " + arg);
                    break;
                }
                Host.PressKey(key);
                Host.Frame(Step);
                break;
            case "pause": Host.Pause(); Host.Frame(Step); break;
            case "resume": Host.Resume(); Host.Frame(Step); break;
            // Writes every visible text without advancing time.
            case "screen": Console.Write(Screen()); break;
            case "press": Console.WriteLine(Press(arg)); break;
            // Any other word is read as Type.Method or Type[i].Method, e.g. GameUI.PrestigeOn.
            default: Console.WriteLine(Tap(words[0], arg)); break;
        }
        return true;
    }

    /// <summary>Every active Text with its object's path.</summary>
    public static string Screen()
    {
        // Only texts whose object is active in the hierarchy and whose component is enabled; the
        // order is that of Host.SceneObjects.
        return string.Concat(Host.SceneObjects.Where(o => o.activeInHierarchy)
            .SelectMany(o => o.GetComponents<Text>())
            .Where(t => t.enabled)
            .Select(t => Host.PathOf(t.gameObject) + ": " + t.text + "\n"));
    }

    /// <summary>Presses the active button at that path (as `screen` shows paths), e.g. a chip's Use in the inventory.</summary>
    public static string Press(string path)
    {
        // The path must match exactly and the first such button is taken; a disabled or
        // non-interactable one is refused like a missing one, as a player could not tap it.
        Button button = Host.FindAll<Button>().FirstOrDefault(b => Host.PathOf(b.gameObject) == path);
        if (button == null || !button.enabled || !button.interactable)
        {
            return "no button to press at " + path;
        }
        // Invokes the button's onClick listeners through the shared Press, so it behaves as a tap
        // and advances one frame.
        Press(button.gameObject, button.onClick.Invoke);
        return "> press " + path;
    }

    /// <summary>Presses the button that calls Type.Method (or Type[i].Method) with an optional argument.</summary>
    public static string Tap(string target, string arg)
    {
        // The last dot splits type from method: "GameUI[2].Foo" gives the type part GameUI[2] and
        // the method Foo.
        int dot = target.LastIndexOf('.');
        if (dot < 0)
        {
            return "unknown command: " + target;
        }
        string typeName = target.Substring(0, dot);
        string method = target.Substring(dot + 1);
        int index = 0;
        int bracket = typeName.IndexOf('[');
        if (bracket >= 0)
        {
            // Reads between the bracket and the last character, taking the type part to end in a
            // bracket: for GameUI[2] the bracket is at 6 and the length 9, so one character, 2, is
            // read; NumberStyles.None rejects signs and spaces.
            if (!int.TryParse(typeName.Substring(bracket + 1, typeName.Length - bracket - 2), NumberStyles.None, CultureInfo.InvariantCulture, out index))
            {
                return "not an index: " + typeName.Substring(bracket);
            }
            typeName = typeName.Substring(0, bracket);
        }
        // Only types of the scripts' assembly, looked up by full name.
        Type type = typeof(GameUI).Assembly.GetType(typeName);
        if (type == null)
        {
            return "unknown type: " + typeName;
        }
        // The index picks among the instances Host.FindAll returns; without brackets it is 0.
        var instances = Host.FindAll(type);
        if (index >= instances.Count)
        {
            return "no active " + typeName + "[" + index + "]";
        }
        // The overload is chosen by parameter count only, none without an argument and one with;
        // the first public method of that name and count wins.
        MethodInfo m = type.GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
        if (m == null)
        {
            return "no public method " + typeName + "." + method + (arg == null ? "()" : "(arg)");
        }
        object[] values;
        try
        {
            // The text is converted to the parameter's type under invariant culture, so "3"
            // becomes an int for an int parameter; a conversion error is reported and nothing is
            // tapped.
            values = arg == null ? null : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
        }
        catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
        {
            return "cannot pass " + arg + " to " + typeName + "." + method + ": " + e.Message;
        }
        // values stays null for a method without parameters.
        Press(instances[index].gameObject, () => m.Invoke(instances[index], values));
        return "> " + target + (arg == null ? "" : " " + arg);
    }

    // A tap on a UI element: what it calls runs, then one frame; an exception is logged as Unity's console does.
    static void Press(GameObject selected, Action action)
    {
        // Host.Tap gets the object before its handler runs.
        Host.Tap(selected);
        try
        {
            action();
        }
        catch (Exception e)
        {
            // MethodInfo.Invoke wraps the script's exception in a TargetInvocationException; the
            // inner one is logged so the trace starts in the script.
            Exception thrown = e is TargetInvocationException ? e.InnerException : e;
            // Kept in Host.Errors and written to standard error; the tap is not undone and the
            // frame still runs.
            Host.Errors.Add(thrown.ToString());
            Console.Error.WriteLine(thrown);
        }
        Host.Frame(Step);
    }
}
