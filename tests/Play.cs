// Test helpers: a fresh program start on a clean PlayerPrefs file, the log, and solving a board.
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    static readonly string prefsDir = Path.Combine(Path.GetTempPath(), "nonogram-tests-" + Environment.ProcessId);
    protected readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected Play()
    {
        Directory.CreateDirectory(prefsDir);
        Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", prefsDir);
        PlayerPrefs.DeleteAll();
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }

    /// <summary>Starts the program on a scene, as the example does, and lets it settle.</summary>
    protected static void Start(string scene, string arg = null, float wait = 2f)
    {
        Host.Start(scene, arg);
        Host.Wait(wait);
    }

    /// <summary>The way a player reaches a board: the level's list, its chapter, the stage button.</summary>
    protected static void OpenStage(string level, string key)
    {
        Start("NormalList", level);
        string[][] pages = NormalListScene.Pages[(int)System.Enum.Parse<DataBase.LEVEL>(level)];
        int page = System.Array.FindIndex(pages, p => System.Array.IndexOf(p, key) >= 0);
        Run("click Chapter" + page, "wait 1", "click Stage" + key, "wait 2");
    }

    protected static string Run(params string[] lines)
    {
        StringBuilder sb = new StringBuilder();
        foreach (string line in lines)
            sb.Append(Host.Run(line));
        return sb.ToString();
    }

    protected static GameManager Board { get { return UnityEngine.Object.FindObjectOfType<GameManager>(); } }

    /// <summary>Fills every answer run row by row, leaving out the cells in skip.</summary>
    protected static void Solve(int skipX = -1, int skipY = -1)
    {
        bool[,] answer = Board.lineSetting.answer;
        for (int y = 0; y < Board.height; y++)
        {
            for (int x = 0; x < Board.width; x++)
            {
                if (!answer[x, y] || Board.myNote[x, y] == GameManager.TILEINFO.TRUE || (x == skipX && y == skipY))
                    continue;
                int end = x;
                while (end + 1 < Board.width && answer[end + 1, y] && !(end + 1 == skipX && y == skipY))
                    end++;
                Run("drag " + x + " " + y + " " + end + " " + y);
                x = end;
            }
        }
    }

    protected static bool Active(string name) { return GameObject.Find(name) != null; }

    protected static string Label(string name) { return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text; }

    protected static GameManager.TILEINFO Note(int x, int y) { return Board.myNote[x, y]; }

    protected static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }
}
