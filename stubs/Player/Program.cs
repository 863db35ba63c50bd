// Stand-in for the Unity player. It runs the game's [RuntimeInitializeOnLoadMethod] methods,
// loads the first scene, "Main", runs frames at the fixed step in real time and prints the log,
// and takes one command a line on standard input:
//   frames N | seconds S       run frames
//   click PATH[#N]             click the active object whose name or path ends with PATH, with
//                              #N the Nth such object in the order they were made (as in Unity,
//                              the click goes to its nearest handler up the hierarchy)
//   type PATH TEXT             set that input field's text
//   gui LABEL                  press that immediate-mode button in the next OnGUI pass
//   touch N                    hold N fingers on the screen for one frame
//   key NAME                   let go of a key (Escape: the device's back button) for one frame
//   screen                     print what is on screen
//   quit
// The player's data (PlayerPrefs, saved files) is kept in the folder given by --data (default
// ./player-data). --editor plays as the Unity editor's play mode does (Application.isEditor).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        int data = Array.IndexOf(args, "--data");
        Application.persistentDataPath = Path.GetFullPath(data >= 0 ? args[data + 1] : "player-data");
        Directory.CreateDirectory(Application.persistentDataPath);
        Application.isEditor = args.Contains("--editor");
        Initialize(RuntimeInitializeLoadType.BeforeSceneLoad);
        // The game's log setup (run at its start) forwards Unity's log to its loggers; the player
        // adds a console logger to them, so it prints the whole log once.
        Logger.Init(Logger.Loggers.Append(new ConsoleLogger()).ToArray());
        SceneManager.LoadScene("Main");
        Frames(1);
        Initialize(RuntimeInitializeLoadType.AfterSceneLoad);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            string rest = words.Length > 1 ? words[1] : string.Empty;
            switch (words[0])
            {
                case "frames":
                    Frames(int.Parse(rest));
                    break;
                case "seconds":
                    Frames((int)Math.Ceiling(float.Parse(rest) / Engine.FrameStep));
                    break;
                case "click":
                    Click(rest);
                    break;
                case "type":
                    string[] parts = rest.Split(' ', 2);
                    Type(parts[0], parts.Length > 1 ? parts[1] : string.Empty);
                    break;
                case "gui":
                    GUI.Press(rest);
                    Frames(1);
                    break;
                case "touch":
                    Input.Touches = Enumerable.Range(0, int.Parse(rest)).Select(i => new Touch { fingerId = i, phase = TouchPhase.Began }).ToArray();
                    Frames(1);
                    Input.Touches = new Touch[0];
                    break;
                case "key":
                    Input.KeyReleased = (KeyCode)Enum.Parse(typeof(KeyCode), rest, true);
                    Frames(1);
                    Input.KeyReleased = null;
                    break;
                case "screen":
                    PrintScreen();
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine("commands: frames N, seconds S, click PATH, type PATH TEXT, gui LABEL, touch N, key NAME, screen, quit");
                    break;
            }
            // The game may quit too (Application.Quit), which ends the player as it ends Unity's.
            if (Application.isQuitting)
            {
                Console.WriteLine("application quit");
                return;
            }
        }
    }

    private static void Initialize(RuntimeInitializeLoadType when)
    {
        var game = Assembly.Load("Assembly-CSharp");
        foreach (var method in game.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
        {
            var attribute = method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
            if (attribute != null && attribute.loadType == when)
            {
                method.Invoke(null, null);
            }
        }
    }

    /// <summary>
    /// Runs frames at the fixed step, in real time, so that replies from the network arrive as
    /// they would.
    /// </summary>
    private static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.RunFrame();
            Thread.Sleep((int)(Engine.FrameStep * 1000));
        }
    }

    private static string PathOf(Transform transform)
    {
        return transform.parent == null ? transform.name : PathOf(transform.parent) + "/" + transform.name;
    }

    private static GameObject Find(string path)
    {
        int hash = path.LastIndexOf('#'), index;
        if (hash < 0 || !int.TryParse(path.Substring(hash + 1), out index))
        {
            hash = path.Length;
            index = 1;
        }
        string end = path.Substring(0, hash);
        var found = UnityEngine.Object.FindObjectsOfType<GameObject>()
            .Where(go => go.activeInHierarchy && PathOf(go.transform).EndsWith(end, StringComparison.OrdinalIgnoreCase))
            .Skip(index - 1).FirstOrDefault();
        if (found == null)
        {
            Console.WriteLine("nothing active ends with " + path);
        }
        return found;
    }

    private static void Click(string path)
    {
        var target = Find(path);
        if (target != null)
        {
            // A click is a press and a release over the object, then the click itself, each going
            // to the nearest handler up the hierarchy, as in Unity.
            var data = new PointerEventData(EventSystem.current);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerClickHandler);
            Frames(1);
        }
    }

    private static void Type(string path, string text)
    {
        var target = Find(path);
        var field = target == null ? null : target.GetComponent<InputField>();
        if (field != null)
        {
            field.text = text;
            Frames(1);
        }
    }

    /// <summary>
    /// The active objects under each canvas that show a text or take a click, indented by depth,
    /// and what the last OnGUI pass drew.
    /// </summary>
    private static void PrintScreen()
    {
        foreach (var canvas in UnityEngine.Object.FindObjectsOfType<Canvas>().Where(c => c.isActiveAndEnabled && c.transform.parent == null))
        {
            Print(canvas.transform, 0);
        }
        foreach (var drawn in GUI.Drawn)
        {
            Console.WriteLine("gui: " + drawn);
        }
    }

    private static void Print(Transform transform, int depth)
    {
        if (!transform.gameObject.activeInHierarchy)
        {
            return;
        }
        var text = transform.GetComponent<Text>();
        var tmp = transform.GetComponent<TMP_Text>();
        string shown = text != null ? text.text : tmp != null ? tmp.text : null;
        bool clickable = transform.GetComponent<IPointerClickHandler>() != null;
        if (!string.IsNullOrEmpty(shown) || clickable || depth == 0)
        {
            Console.WriteLine(new string(' ', depth * 2) + transform.name + (clickable ? " [click]" : string.Empty) + (string.IsNullOrEmpty(shown) ? string.Empty : " \"" + shown + "\""));
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            Print(transform.GetChild(i), depth + 1);
        }
    }
}
