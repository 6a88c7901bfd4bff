/*
 * Runs a scene from the command line. Main picks the persistent data path, sends Unity's log to
 * the console, applies an optional screen size, starts a local server and loads the named scene
 * with the server's URL. It then hands each stdin line to Run until input ends. Run turns a verb
 * into UnityHost calls, mostly touch, mouse or key states each followed by frames so the scene can
 * react. Find and Dump read scene objects by name, and the output is one transcript: commands
 * echoed with '> ', log lines, and '! ' for a verb that threw.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using WebServer;

/// <summary>
/// The host: `Example SCENE [--screen WIDTHxHEIGHT]` loads the scene, then runs one stdin verb a
/// line (see README) and prints every log line.
/// </summary>
public static class Program
{
    /// <summary>
    /// Number of moved frames for the drag, swipe2 and mouse verbs; a drag from x 0 to 80 moves 10
    /// pixels a frame.
    /// </summary>
    private const int DragFrames = 8;

    public static int Main(string[] args)
    {
        // With no scene given, Main prints the usage and the scene list and exits with code 2.
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: Example SCENE [--screen WIDTHxHEIGHT]; scenes: " + string.Join(", ", Scenes.Names));
            return 2;
        }

        // PERSISTENT_DATA_PATH, when set and not empty, replaces the default ExampleGame folder
        // under the local application data folder.
        string dataPath = System.Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
        if (string.IsNullOrEmpty(dataPath))
            dataPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "ExampleGame");
        UnityHost.Reset(dataPath);
        Application.logMessageReceived += Print;

        // '--screen 800x600' splits on 'x' into width 800 and height 600; without the flag the
        // screen size is left unchanged.
        int screen = Array.IndexOf(args, "--screen");
        if (screen >= 0)
        {
            string[] size = args[screen + 1].Split('x');
            UnityHost.SetScreen(int.Parse(size[0]), int.Parse(size[1]));
        }

        // The server lasts the whole session and is disposed after UnityHost.Quit, once stdin
        // ends.
        using (StandInServer server = new StandInServer(StandInServer.DefaultDataFolder))
        {
            server.Start();
            Console.WriteLine("# data: " + dataPath + "; servers: " + server.Url);
            // The scene is built after the server starts because its objects are given the server
            // URL.
            Scenes.Load(args[0], server.Url);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with '#' are skipped without an echo.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                // A failing verb prints '! ' and its message, and the loop goes on, so one bad
                // line does not end a scripted run.
                try
                {
                    Run(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + e.Message);
                }
            }
            UnityHost.Quit();
        }
        return 0;
    }

    private static void Print(string message, string stackTrace, LogType type)
    {
        // Plain logs print unchanged; other types get their LogType name as a prefix, and only
        // exceptions add the stack trace.
        string prefix = type == LogType.Log ? string.Empty : type + ": ";
        Console.WriteLine(prefix + message);
        if (type == LogType.Exception && !string.IsNullOrEmpty(stackTrace)) Console.WriteLine(stackTrace);
    }

    /// <summary>Runs one stdin verb line (the tests play lines too).</summary>
    public static void Run(string line)
    {
        // Extra spaces between words are dropped, and numbers parse in the invariant culture, so
        // '1.5' reads the same in every locale; a missing word throws and Main reports it with
        // '!'.
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        Func<int, float> number = i => float.Parse(words[i], CultureInfo.InvariantCulture);
        Vector2 centre = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
        switch (words[0])
        {
            case "wait":
                UnityHost.Run(number(1));
                break;
            case "tap":
                // A tap is a drag of zero frames: down and up at one point with no move between.
                Drag(new Vector2(number(1), number(2)), new Vector2(number(1), number(2)), 0);
                break;
            case "drag":
                Drag(new Vector2(number(1), number(2)), new Vector2(number(3), number(4)), DragFrames);
                break;
            case "swipe2":
                Swipe2(centre, new Vector2(number(1), number(2)));
                break;
            case "mouse2":
                // mouse2 DX DY holds both buttons from the screen centre to the centre plus that
                // offset, e.g. (400, 300) to (450, 300) on an 800x600 screen for 'mouse2 50 0'.
                Mouse(centre, centre + new Vector2(number(1), number(2)), true);
                break;
            case "click":
                Mouse(new Vector2(number(1), number(2)), new Vector2(number(1), number(2)), false);
                break;
            case "key":
                if (words[1] != "escape") throw new ArgumentException("only: key escape");
                UnityHost.PressKey(KeyCode.Escape);
                UnityHost.RunFrame();
                break;
            case "send":
                Send(line.Substring(4).Trim());
                break;
            case "open":
            case "close":
                // Everything after the verb is the object spec with outer quotes removed, so names
                // with spaces need no quotes here.
                Find(line.Substring(words[0].Length).Trim().Trim('"')).SetActive(words[0] == "open");
                break;
            case "pause":
            case "resume":
                UnityHost.Pause(words[0] == "pause");
                break;
            case "offline":
            case "online":
                UnityHost.Online = words[0] == "online";
                break;
            case "screen":
                foreach (GameObject root in UnityHost.SceneObjects.Where(go => go.transform.parent == null))
                    Dump(root, 0);
                break;
            default:
                throw new ArgumentException("unknown verb '" + words[0] + "'");
        }
    }

    /// <summary>One finger down at from, moved to to over the given frames, then up.</summary>
    private static void Drag(Vector2 from, Vector2 to, int frames)
    {
        // last keeps the previous position so each Moved touch carries the step since the frame
        // before as its deltaPosition.
        Vector2 last = from;
        UnityHost.SetTouches(new Touch { position = from, phase = TouchPhase.Began });
        UnityHost.RunFrame();
        for (int i = 1; i <= frames; i++)
        {
            // With 8 frames from (0, 0) to (80, 0) the finger sits at 10, 20 and so on up to 80,
            // with a delta of 10 each frame; with 0 frames this loop does not run.
            Vector2 at = Vector2.Lerp(from, to, (float)i / frames);
            UnityHost.SetTouches(new Touch { position = at, deltaPosition = at - last, phase = TouchPhase.Moved });
            UnityHost.RunFrame();
            last = at;
        }
        UnityHost.SetTouches(new Touch { position = to, phase = TouchPhase.Ended });
        UnityHost.RunFrame();
        // An empty touch set and one more frame, so the next verb starts with no finger down.
        UnityHost.SetTouches();
        UnityHost.RunFrame();
    }

    /// <summary>Two fingers down either side of the centre, both moved by move, then up.</summary>
    private static void Swipe2(Vector2 centre, Vector2 move)
    {
        Vector2 offset = new Vector2(40, 0);
        for (int i = 0; i <= DragFrames + 1; i++)
        {
            // Frames 0 to 9 give Began, eight Moved frames, then Ended; Min keeps the Ended step
            // at the full move. With move (80, 0), finger 0 goes from centre-40 to centre+40, and
            // no deltaPosition is set.
            TouchPhase phase = i == 0 ? TouchPhase.Began : i > DragFrames ? TouchPhase.Ended : TouchPhase.Moved;
            Vector2 step = move * ((float)Math.Min(i, DragFrames) / DragFrames);
            UnityHost.SetTouches(
                new Touch { fingerId = 0, position = centre - offset + step, phase = phase },
                new Touch { fingerId = 1, position = centre + offset + step, phase = phase });
            UnityHost.RunFrame();
        }
        UnityHost.SetTouches();
        UnityHost.RunFrame();
    }

    /// <summary>The left (and with both, the right) mouse button down at from, moved to to, then up.</summary>
    private static void Mouse(Vector2 from, Vector2 to, bool both)
    {
        // Nine pressed frames from the start point to the end point in eighths, then one released
        // frame at the end point with both buttons up.
        for (int i = 0; i <= DragFrames; i++)
        {
            UnityHost.SetMouse(Vector2.Lerp(from, to, (float)i / DragFrames), true, both);
            UnityHost.RunFrame();
        }
        UnityHost.SetMouse(to, false, false);
        UnityHost.RunFrame();
    }

    /// <summary>SendMessage as a native plugin does: OBJECT (quoted when it has spaces) METHOD [ARG].</summary>
    private static void Send(string rest)
    {
        // OBJECT is a quoted run with no quotes inside or a single word, then METHOD, then the
        // rest as ARG: 'send "Main Camera" Jump 3' gives Main Camera, Jump and '3'.
        Match m = Regex.Match(rest, "^(\"[^\"]*\"|\\S+)\\s+(\\S+)\\s?(.*)$");
        if (!m.Success) throw new ArgumentException("usage: send OBJECT METHOD [ARG]");
        GameObject target = Find(m.Groups[1].Value.Trim('"'));
        string method = m.Groups[2].Value;
        string arg = m.Groups[3].Value;
        object value = null;
        if (arg.Length > 0)
        {
            // The argument type comes from the first one-parameter instance method of that name,
            // public or not, on the target's MonoBehaviours in component order; with none found
            // the argument is sent as a string.
            Type type = target.GetComponents<MonoBehaviour>()
                .SelectMany(c => c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(mi => mi.Name == method && mi.GetParameters().Length == 1)
                .Select(mi => mi.GetParameters()[0].ParameterType).FirstOrDefault() ?? typeof(string);
            // Enums parse by member name and other types go through Convert.ChangeType; with no
            // ARG, value stays null.
            value = type.IsEnum ? Enum.Parse(type, arg) : Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
        }
        target.SendMessage(method, value);
    }

    /// <summary>The scene object of that name, active or not; NAME[N] is the Nth (from 0) of that name.</summary>
    private static GameObject Find(string spec)
    {
        // 'Button[2]' is the third object named Button in SceneObjects order. A name that itself
        // ends in [N] must be written 'Name[N][0]', because the greedy group takes everything
        // before the last index.
        Match m = Regex.Match(spec, "^(.*)\\[(\\d+)\\]$");
        string name = m.Success ? m.Groups[1].Value : spec;
        int index = m.Success ? int.Parse(m.Groups[2].Value) : 0;
        GameObject found = UnityHost.SceneObjects.Where(go => go.name == name).Skip(index).FirstOrDefault();
        if (found == null) throw new ArgumentException("no object '" + spec + "'");
        return found;
    }

    private static void Dump(GameObject go, int depth)
    {
        // An object that is inactive itself is left out together with all its children, even
        // active ones.
        if (!go.activeSelf) return;
        string line = new string(' ', depth * 2) + go.name;
        RectTransform rect = go.transform as RectTransform;
        Vector3 p = go.transform.position;
        // UI objects show position and world size (sizeDelta times lossyScale) to one decimal;
        // other objects print their position Vector3.
        line += rect != null
            ? string.Format(CultureInfo.InvariantCulture, " @({0:0.#}, {1:0.#}) size ({2:0.#}, {3:0.#})", p.x, p.y, rect.sizeDelta.x * rect.lossyScale.x, rect.sizeDelta.y * rect.lossyScale.y)
            : " @" + p;
        Text text = go.GetComponent<Text>();
        // Line breaks become a literal \n so each object stays on one output line.
        if (text != null) line += " text \"" + text.text.Replace("\r", "").Replace("\n", "\\n") + "\"";
        RawImage raw = go.GetComponent<RawImage>();
        if (raw != null && raw.texture != null) line += " texture " + raw.texture.name;
        Graphic graphic = go.GetComponent<Graphic>();
        if (graphic != null && graphic.material != null && graphic.material.mainTexture != null) line += " material " + (graphic.material.mainTexture.name == "" ? "(unnamed)" : graphic.material.mainTexture.name);
        Image image = go.GetComponent<Image>();
        if (image != null && image.sprite != null) line += " sprite " + image.sprite.name;
        Console.WriteLine(line);
        foreach (Transform child in go.transform) Dump(child.gameObject, depth + 1);
    }
}
