// The start of the program, doing the host's part of Unity's player: it composes the scenes the
// code loads, loads Main, then runs the commands typed on standard input, one a line, until `quit`
// or the end of input. Each command that acts on the game (tap, type, click, key, send) is
// followed by one frame; drag and wait run their own frames.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host: scene composition and the typed commands.
/// </summary>
public static class Program
{
    /// <summary>
    /// Boots, then runs the commands of standard input.
    /// </summary>
    public static void Main(string[] args)
    {
        Boot();
        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            if (!Execute(line, Console.Out))
            {
                return;
            }
        }
        EngineHost.Quit();
    }

    /// <summary>
    /// Resets the engine, registers every scene and loads Main.
    /// </summary>
    public static void Boot()
    {
        EngineHost.Reset();
        EngineHost.RegisterScene("Main", ComposeMain);
        EngineHost.RegisterScene("Barbecue", ComposeBarbecue);
        for (int i = 1; i <= 5; i++)
        {
            EngineHost.RegisterScene(i.ToString(), ComposeStage);
        }
        // The first scene's objects; they keep themselves across loads (GarvotroCross in its
        // Start, so the first scene runs one frame before Main).
        new GameObject("MarReceive").AddComponent<MarReceive>();
        new GameObject("GarvotroCross").AddComponent<GarvotroCross>();
        EngineHost.Step();
        EngineHost.LoadSceneNow("Main");
    }

    /// <summary>
    /// The Main scene: the stage roots Scene1..Scene5 (MainPanel's Awake finds them), the camera,
    /// the event system and the Canvas with the UIManager and MainPanel.
    /// </summary>
    public static void ComposeMain()
    {
        for (int i = 1; i <= 5; i++)
        {
            new GameObject("Scene" + i);
        }
        GameObject camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.localPosition = new Vector3(0f, 1.14f, 8f);
        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        canvas.AddComponent<UIManager>();
        Place("Prefabs/UI/MainPanel", canvas.transform);
    }

    /// <summary>
    /// The Barbecue scene: the cameras, grills and players from their layouts, the event system,
    /// the Canvas (BarbecueManager adds the UIManager) and, last, the BarbecueManager, whose Awake
    /// finds the players.
    /// </summary>
    public static void ComposeBarbecue()
    {
        foreach (string name in new[] { "Main Camera", "UICamera", "Barbecue1", "Barbecue2", "Barbecue3",
            "Barbecue4", "Player1", "Player2", "Player3", "Player4", "Player5", "Player6" })
        {
            Place("Prefabs/Scenes/Barbecue/" + name, null);
        }
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("Canvas", typeof(RectTransform));
        new GameObject("BarbecueManager").AddComponent<BarbecueManager>();
    }

    /// <summary>
    /// A stage scene ("1".."5"): the camera named Camera, the Canvas with the joystick, the
    /// canvas for names, the event system and the GameManager, which builds the rest.
    /// </summary>
    public static void ComposeStage()
    {
        GameObject camera = new GameObject("Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        GameObject joystick = new GameObject("Joystick", typeof(RectTransform));
        joystick.transform.SetParent(canvas.transform);
        joystick.AddComponent<zFrame.UI.Joystick>();
        new GameObject("NameCanvas", typeof(RectTransform));
        new GameObject("EventSystem").AddComponent<EventSystem>();
        new GameObject("GameManager").AddComponent<GameManager>();
    }

    /// <summary>
    /// Instantiates the layout at path under parent, named as the layout.
    /// </summary>
    private static void Place(string path, Transform parent)
    {
        GameObject go = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(path));
        go.name = path.Substring(path.LastIndexOf('/') + 1);
        go.transform.SetParent(parent);
    }

    /// <summary>
    /// Runs one typed command, writing its output; false after `quit`.
    /// </summary>
    public static bool Execute(string line, TextWriter output)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return true;
        }
        string rest = words.Length > 1 ? words[1].Trim() : "";
        try
        {
            switch (words[0])
            {
                case "tap":
                    PointerHost.Tap(FindActive(rest));
                    EngineHost.Step();
                    break;
                case "type":
                    string[] typed = rest.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                    PointerHost.Type(FindActive(typed[0]), typed.Length > 1 ? typed[1] : "");
                    EngineHost.Step();
                    break;
                case "drag":
                    string[] drag = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    int n = drag.Length;
                    GameObject dragged = FindActive(string.Join(" ", drag, 0, n - 3));
                    PointerHost.Drag(dragged, new Vector2(Number(drag[n - 3]), Number(drag[n - 2])), Number(drag[n - 1]));
                    break;
                case "click":
                    string[] point = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Input.SetMouseButtonDown(0, new Vector3(Number(point[0]), Number(point[1]), 0f));
                    EngineHost.Step();
                    break;
                case "key":
                    Input.SetKeyDown(Enum.Parse<KeyCode>(rest, true));
                    EngineHost.Step();
                    break;
                case "send":
                    string[] sent = rest.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                    if (!EngineHost.SendMessage(FindActive(sent[0]), sent[1], sent.Length > 2 ? sent[2] : ""))
                    {
                        output.WriteLine("error: no receiver for " + sent[1] + " on " + sent[0]);
                    }
                    EngineHost.Step();
                    break;
                case "wait":
                    EngineHost.Run(Number(rest));
                    break;
                case "screen":
                    Screen(output);
                    break;
                case "quit":
                    EngineHost.Quit();
                    return false;
                default:
                    output.WriteLine("error: unknown command " + words[0]);
                    break;
            }
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
        {
            output.WriteLine("error: " + e.Message);
        }
        return true;
    }

    /// <summary>
    /// Writes `path: text` for each active, enabled Text under a root whose name ends in Canvas.
    /// </summary>
    private static void Screen(TextWriter output)
    {
        foreach (GameObject root in EngineHost.Roots)
        {
            if (!root.name.EndsWith("Canvas"))
            {
                continue;
            }
            foreach (Text text in root.GetComponentsInChildren<Text>())
            {
                if (text.enabled)
                {
                    output.WriteLine(PathOf(text.transform) + ": " + (text.text ?? "").Replace("\n", "\\n"));
                }
            }
        }
    }

    private static string PathOf(Transform t)
    {
        StringBuilder path = new StringBuilder(t.name);
        for (Transform p = t.parent; p != null; p = p.parent)
        {
            path.Insert(0, p.name + "/");
        }
        return path.ToString();
    }

    private static GameObject FindActive(string path)
    {
        return GameObject.Find(path) ?? throw new ArgumentException("no active object at " + path);
    }

    private static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }
}
