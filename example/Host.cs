// The phone's part: the screen, the fingers, the back key and the button presses, each turned into
// engine input for one frame at a time, and the frames themselves.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    static readonly List<Touch> fingers = new List<Touch>();

    public static void Start(string scene, string level)
    {
        EngineHost.Reset();
        Screen.width = 1080;
        Screen.height = 1920;
        UnityEngine.Random.InitState(1);
        EngineHost.RegisterScene("Game", GameScene.Build);
        EngineHost.RegisterScene("NormalList", NormalListScene.Build);
        EngineHost.RegisterScene("BigmapList", BigmapListScene.Build);
        EngineHost.RegisterScene("Intro", IntroScene.Build);
        // The world map that chose the level is not part of this code: the level is set as it sets it.
        DataBase db = DataBase.GetInstance;
        if (level != null)
            db.playLevel = (DataBase.LEVEL)Enum.Parse(typeof(DataBase.LEVEL), level, true);
        SceneManager.LoadScene(scene);
        // The scene's first frames run (its Start, then what Start leaves for the next frame)
        // before the first typed line, as no finger is faster than that.
        Frame();
        Frame();
    }

    /// <summary>One command line; returns what it prints besides the game's own log.</summary>
    public static string Run(string line)
    {
        string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0)
            return "";
        switch (a[0])
        {
            case "wait": Wait(F(a[1])); return "";
            case "tap": Drag(I(a[1]), I(a[2]), I(a[1]), I(a[2])); return "";
            case "drag": Drag(I(a[1]), I(a[2]), I(a[3]), I(a[4])); return "";
            case "touch": Touch(new Vector2(F(a[1]), F(a[2]))); return "";
            case "move": Move(new Vector2(F(a[1]), F(a[2]))); return "";
            case "lift": Lift(); return "";
            case "pinch": Pinch(F(a[1]), a.Length > 3 ? new Vector2(F(a[2]), F(a[3])) : Vector2.zero); return "";
            case "click": return Click(a[1], a.Length > 2 ? a[2] : null, a.Skip(3).ToArray());
            case "key": Input.SetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), a[1])); Frame(); return "";
            case "show": return Show();
            case "prefs": return Prefs();
            default: return "unknown command: " + a[0] + "\n";
        }
    }

    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
    static int I(string s) { return int.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>One frame with the fingers as they are; then each finger's phase moves on.</summary>
    public static void Frame()
    {
        Input.SetTouches(fingers.ToArray());
        EngineHost.Step();
        fingers.RemoveAll(t => t.phase == TouchPhase.Ended);
        for (int i = 0; i < fingers.Count; i++)
        {
            Touch t = fingers[i];
            t.phase = TouchPhase.Stationary;
            t.deltaPosition = Vector2.zero;
            fingers[i] = t;
        }
    }

    public static void Wait(float seconds)
    {
        int frames = Mathf.RoundToInt(seconds / EngineHost.FrameTime);
        for (int i = 0; i < frames; i++)
            Frame();
    }

    static void Touch(params Vector2[] at)
    {
        fingers.Clear();
        for (int i = 0; i < at.Length; i++)
            fingers.Add(new Touch { fingerId = i, position = at[i], phase = TouchPhase.Began });
        Frame();
    }

    static void Move(params Vector2[] to)
    {
        for (int i = 0; i < fingers.Count && i < to.Length; i++)
        {
            Touch t = fingers[i];
            t.deltaPosition = to[i] - t.position;
            t.position = to[i];
            t.phase = TouchPhase.Moved;
            fingers[i] = t;
        }
        Frame();
    }

    static void Lift()
    {
        for (int i = 0; i < fingers.Count; i++)
        {
            Touch t = fingers[i];
            t.phase = TouchPhase.Ended;
            fingers[i] = t;
        }
        Frame();
        Frame();
    }

    /// <summary>The screen point of board cell (x, y), x from the left and y from the bottom.</summary>
    public static Vector2 CellToScreen(int x, int y)
    {
        GameManager gm = UnityEngine.Object.FindObjectOfType<GameManager>();
        // The board sprite is one unit wide: pixelsPerUnit is the texture width.
        float cell = 1f / gm.width;
        Vector3 local = new Vector3(-0.5f + (x + 0.5f) * cell, (y + 0.5f - gm.height * 0.5f) * cell, 0);
        Vector3 world = gm.boardImage.transform.localToWorldMatrix.MultiplyPoint3x4(local);
        return Camera.main.WorldToScreenPoint(world);
    }

    /// <summary>A finger down on one cell, moved cell by cell in a straight line, then lifted.</summary>
    static void Drag(int x1, int y1, int x2, int y2)
    {
        Touch(CellToScreen(x1, y1));
        Frame();
        int steps = Math.Max(Math.Abs(x2 - x1), Math.Abs(y2 - y1));
        for (int i = 1; i <= steps; i++)
        {
            Move(CellToScreen(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps));
            Frame();
        }
        Lift();
    }

    /// <summary>Two fingers about the board view's centre spread by d pixels in 10 px steps and moved by pan.</summary>
    static void Pinch(float d, Vector2 pan)
    {
        GameManager gm = UnityEngine.Object.FindObjectOfType<GameManager>();
        Vector2 centre = Camera.main.WorldToScreenPoint(gm.gameBoard.transform.parent.position);
        // The fingers start 200 px apart, or far enough apart to close by d.
        Vector2 half = new Vector2(Mathf.Max(100, 50 - d * 0.5f), 0);
        Touch(centre - half, centre + half);
        int steps = Mathf.Max(1, Mathf.CeilToInt(Mathf.Max(Mathf.Abs(d), pan.magnitude) / 10f));
        for (int i = 1; i <= steps; i++)
        {
            Vector2 spread = new Vector2(d * 0.5f * i / steps, 0);
            Vector2 moved = pan * i / steps;
            Move(centre - half - spread + moved, centre + half + spread + moved);
        }
        Lift();
    }

    /// <summary>A button press: the button's own onClick, or a public method as a button event calls it.</summary>
    static string Click(string name, string method, string[] args)
    {
        GameObject obj = GameObject.Find(name);
        Component target = null;
        if (obj == null)
        {
            Type type = typeof(GameManager).Assembly.GetType(name);
            target = type == null ? null : UnityEngine.Object.FindObjectOfType(type) as Component;
            if (target == null)
                return "no active object or component " + name + "\n";
            obj = target.gameObject;
        }
        if (method == null)
        {
            Button button = obj.GetComponent<Button>();
            if (button == null)
                return name + " is not a button\n";
            if (!button.enabled || !button.interactable)
                return name + " is not interactable\n";
            // A script's exception is logged and the game goes on, as in Unity.
            try { button.onClick.Invoke(); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
            Frame();
            return "";
        }
        IEnumerable<Component> targets = target != null ? new[] { target } : obj.GetComponents<Component>();
        foreach (Component c in targets)
        {
            MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m == null)
                continue;
            ParameterInfo[] ps = m.GetParameters();
            object[] values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                Type t = ps[i].ParameterType;
                values[i] = t.IsEnum ? Enum.Parse(t, args[i]) : Convert.ChangeType(args[i], t, CultureInfo.InvariantCulture);
            }
            try { m.Invoke(c, values); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
            Frame();
            return "";
        }
        return "no method " + method + " on " + name + "\n";
    }

    /// <summary>The scene, each active text, and where a board is open, its marks and lives.</summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("scene ").Append(SceneManager.GetActiveScene().name).Append('\n');
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
            if (t.text.Length > 0)
                sb.Append(t.gameObject.name).Append(": ").Append(t.text.Replace("\n", " / ")).Append('\n');
        GameManager gm = UnityEngine.Object.FindObjectOfType<GameManager>();
        if (gm != null && gm.myNote != null)
        {
            for (int y = gm.height - 1; y >= 0; y--)
            {
                for (int x = 0; x < gm.width; x++)
                    sb.Append(".#xv"[(int)gm.myNote[x, y]]);
                sb.Append('\n');
            }
            if (gm.hpBar)
                sb.Append("lives ").Append(gm.hpNumImg.sprite.name).Append('\n');
        }
        return sb.ToString();
    }

    static string Prefs()
    {
        return string.Concat(PlayerPrefs.Keys().Select(k => k + " = " + PlayerPrefs.Describe(k) + "\n"));
    }
}
