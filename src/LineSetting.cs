using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The board's grid lines and number clues, and the answer grid.
/// Cells are indexed as GameManager does: x from the left, y from the bottom. In gameBoard's local
/// space the board is 1 wide and centred, so cell (x, y) spans
/// (x - width/2) / width .. (x + 1 - width/2) / width, and the same with y and height.
/// The number sets are laid out in the space of gameBoard's parent (the view): colNumberSet and
/// rowNumberSet sit there with no offset, scale or rotation of their own. At zoom 1 the board fills
/// the view, -0.5..0.5 on x, and MapPosCheck keeps the view covered when zoomed.
/// </summary>
public class LineSetting : MonoBehaviour
{
    #region 인스펙터 변수
    public GameManager gameManager;
    public GameObject gameBoard; // the board root that GameManager zooms and pans
    public GameObject linePrefab; // one grid line: a 1x1 square stretched by its scale
    public GameObject numberPrefab; // one clue number: an object with a Text
    public Transform colNumberSet; // parent of the column numbers
    public Transform rowNumberSet; // parent of the row numbers
    [SerializeField] private float lineSize = 0.004f; // line thickness at zoom 1, the board being 1 wide
    [SerializeField] private Color completeColor = new Color(0.7f, 0.7f, 0.7f, 1f); // finished numbers
    [SerializeField] private Color selectColor = new Color(1f, 0.45f, 0.1f, 1f); // numbers of the selected lines
    #endregion

    public bool[,] answer; // [x, y]: the cell is to be filled

    private int width;
    private int height;
    private Color normalColor;
    private List<Transform> colLines = new List<Transform>();
    private List<Transform> rowLines = new List<Transform>();
    private Text[][] colTexts; // [x][k], read from the top
    private Text[][] rowTexts; // [y][k], read from the left
    private bool[][] colDone;
    private bool[][] rowDone;
    private int selX = -1;
    private int selY = -1;
    private bool colFlip; // column numbers moved to the bottom edge
    private bool rowFlip; // row numbers moved to the right edge

    #region Start
    IEnumerator Start()
    {
        // GameManager makes colorSet in its Start and gives this two frames before it reads answer.
        while (gameManager.colorSet == null)
        {
            yield return null;
        }
        width = gameManager.width;
        height = gameManager.height;
        answer = new bool[width, height];
        for (int a = 0; a < width; a++)
        {
            for (int b = 0; b < height; b++)
            {
                answer[a, b] = gameManager.colorSet[a, b].a != 0;
            }
        }

        float cell = 1f / width;
        // z -1 puts the lines over the board picture and under the X and check marks at -2.
        for (int a = 0; a <= width; a++)
        {
            Transform line = Instantiate(linePrefab, gameBoard.transform).transform;
            line.name = "LineX" + a;
            line.localPosition = new Vector3(cell * (a - width * 0.5f), 0, -1f);
            colLines.Add(line);
        }
        for (int b = 0; b <= height; b++)
        {
            Transform line = Instantiate(linePrefab, gameBoard.transform).transform;
            line.name = "LineY" + b;
            line.localPosition = new Vector3(0, cell * (b - height * 0.5f), -1f);
            rowLines.Add(line);
        }

        normalColor = numberPrefab.GetComponent<Text>().color;
        colTexts = new Text[width][];
        colDone = new bool[width][];
        for (int a = 0; a < width; a++)
        {
            colTexts[a] = NumberSetting(Runs(LineCells(true, a, false)), colNumberSet, "Col" + a + "_");
            colDone[a] = new bool[colTexts[a].Length];
        }
        rowTexts = new Text[height][];
        rowDone = new bool[height][];
        for (int b = 0; b < height; b++)
        {
            rowTexts[b] = NumberSetting(Runs(LineCells(false, b, false)), rowNumberSet, "Row" + b + "_");
            rowDone[b] = new bool[rowTexts[b].Length];
        }
        LineSizeSetting();
        TextPosChange();
    }

    /// <summary>
    /// One Text per run length, named prefix + 1-based place in reading order. An empty line gets "0".
    /// </summary>
    private Text[] NumberSetting(List<(int, int)> runs, Transform parent, string prefix)
    {
        Text[] texts = new Text[Mathf.Max(1, runs.Count)];
        for (int k = 0; k < texts.Length; k++)
        {
            GameObject obj = Instantiate(numberPrefab, parent);
            obj.name = prefix + (k + 1);
            texts[k] = obj.GetComponent<Text>();
            texts[k].text = runs.Count == 0 ? "0" : runs[k].Item2.ToString();
        }
        return texts;
    }
    #endregion

    #region 줄 검사
    /// <summary>
    /// The cells of column n from the top, or of row n from the left, the order the numbers are
    /// read in: the answer, or the player's filled (TRUE) cells.
    /// </summary>
    private bool[] LineCells(bool column, int n, bool marks)
    {
        int length = column ? height : width;
        bool[] cells = new bool[length];
        for (int i = 0; i < length; i++)
        {
            int x = column ? n : i;
            int y = column ? height - 1 - i : n;
            cells[i] = marks ? gameManager.myNote[x, y] == GameManager.TILEINFO.TRUE : answer[x, y];
        }
        return cells;
    }

    /// <summary>
    /// (start, length) of each run of true cells.
    /// </summary>
    private static List<(int, int)> Runs(bool[] cells)
    {
        List<(int, int)> runs = new List<(int, int)>();
        for (int i = 0; i < cells.Length; i++)
        {
            if (!cells[i])
                continue;
            int start = i;
            while (i < cells.Length && cells[i])
            {
                i++;
            }
            runs.Add((start, i - start));
        }
        return runs;
    }

    public void AxisXCheck(int x)
    {
        LineCheck(true, x);
    }

    public void AxisYCheck(int y)
    {
        LineCheck(false, y);
    }

    private void LineCheck(bool column, int n)
    {
        List<(int, int)> marked = Runs(LineCells(column, n, true));
        List<(int, int)> want = Runs(LineCells(column, n, false));
        bool[] done = column ? colDone[n] : rowDone[n];
        // Complete means the filled cells are exactly the answer's, so an empty line with no fill
        // is complete too.
        bool complete = marked.SequenceEqual(want);
        for (int k = 0; k < done.Length; k++)
        {
            done[k] = complete;
        }

        if (complete && gameManager.autoFillCloss)
        {
            int length = column ? height : width;
            // CheckImageDraw marks only the cells that are still NONE.
            for (int i = 0; i < length; i++)
            {
                gameManager.CheckImageDraw(column ? n : i, column ? height - 1 - i : n);
            }
        }
        else if (!complete && gameManager.partNumMark)
        {
            // A run counts only while every run before it, from that end of the line, matches the
            // answer in place and length, so a stray fill stops the matching there.
            for (int k = 0; k < marked.Count && k < want.Count && marked[k] == want[k]; k++)
            {
                done[k] = true;
            }
            for (int k = 1; k <= marked.Count && k <= want.Count && marked[marked.Count - k] == want[want.Count - k]; k++)
            {
                done[want.Count - k] = true;
            }
        }
        TextColorSetting(column, n);
    }
    #endregion

    #region 숫자 색
    private void TextColorSetting(bool column, int n)
    {
        Text[] texts = column ? colTexts[n] : rowTexts[n];
        bool[] done = column ? colDone[n] : rowDone[n];
        bool select = n == (column ? selX : selY);
        for (int k = 0; k < texts.Length; k++)
        {
            texts[k].color = done[k] ? completeColor : (select ? selectColor : normalColor);
        }
    }

    /// <summary>
    /// Highlights (on) or restores (off) the numbers of column x and row y. Finished numbers stay grey.
    /// </summary>
    public void SelectTextColorChange(int x, int y, bool on)
    {
        selX = on ? x : -1;
        selY = on ? y : -1;
        TextColorSetting(true, x);
        TextColorSetting(false, y);
    }
    #endregion

    #region 확대 축소
    public void SetMapSize(float size)
    {
        gameBoard.transform.localScale = new Vector3(size, size, 1);
        gameManager.MapPosCheck();
        TextPosChange();
    }

    /// <summary>
    /// The outer lines and every fifth are twice as thick. Thickness is divided by the zoom, so the
    /// lines keep their on-screen width.
    /// </summary>
    public void LineSizeSetting()
    {
        float scale = gameBoard.transform.localScale.x;
        for (int a = 0; a < colLines.Count; a++)
        {
            float size = (a % 5 == 0 || a == width) ? lineSize * 2f : lineSize;
            colLines[a].localScale = new Vector3(size / scale, (float)height / width, 1);
        }
        for (int b = 0; b < rowLines.Count; b++)
        {
            float size = (b % 5 == 0 || b == height) ? lineSize * 2f : lineSize;
            rowLines[b].localScale = new Vector3(1, size / scale, 1);
        }
    }

    /// <summary>
    /// Column numbers follow their column and row numbers their row. At zoom 1 they stand outside
    /// the board's top and left edges. Zoomed, those edges are out of view, so the numbers are drawn
    /// just inside the view's top and left edges, over the cells; numbers of lines panned out of
    /// view are hidden. The X and Y buttons move each set to the opposite edge and back. Numbers are
    /// one unzoomed cell apart.
    /// </summary>
    public void TextPosChange()
    {
        if (colTexts == null)
            return;

        float scale = gameBoard.transform.localScale.x;
        Vector3 boardPos = gameBoard.transform.localPosition;
        float cell = 1f / width;
        float halfHeight = height * cell * 0.5f;
        bool inside = scale > 1f;

        float edgeY = colFlip ? -halfHeight : halfHeight;
        bool up = colFlip == inside; // the numbers stack upward from the edge
        for (int a = 0; a < width; a++)
        {
            float posX = boardPos.x + scale * cell * (a + 0.5f - width * 0.5f);
            float top = up ? edgeY + colTexts[a].Length * cell : edgeY;
            for (int k = 0; k < colTexts[a].Length; k++)
            {
                TextPos(colTexts[a][k], posX, top - (k + 0.5f) * cell, Mathf.Abs(posX) <= 0.5f + 0.0001f);
            }
        }

        float edgeX = rowFlip ? 0.5f : -0.5f;
        bool right = rowFlip != inside; // the numbers stack rightward from the edge
        for (int b = 0; b < height; b++)
        {
            float posY = boardPos.y + scale * cell * (b + 0.5f - height * 0.5f);
            float left = right ? edgeX : edgeX - rowTexts[b].Length * cell;
            for (int k = 0; k < rowTexts[b].Length; k++)
            {
                TextPos(rowTexts[b][k], left + (k + 0.5f) * cell, posY, Mathf.Abs(posY) <= halfHeight + 0.0001f);
            }
        }
    }

    private void TextPos(Text text, float x, float y, bool show)
    {
        text.transform.localPosition = new Vector3(x, y, text.transform.localPosition.z);
        if (text.gameObject.activeSelf != show)
        {
            text.gameObject.SetActive(show);
        }
    }

    public void XTextSetPosChangeStart()
    {
        colFlip = !colFlip;
        TextPosChange();
    }

    public void YTextSetPosChangeStart()
    {
        rowFlip = !rowFlip;
        TextPosChange();
    }
    #endregion
}
