using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : Play
{
    static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }
    static GameManager.TILEINFO Note(int x, int y) { return Board.myNote[x, y]; }

    [Fact]
    public void PlayByTouch()
    {
        Start("Game", "1");
        Assert.Equal("8", Text("Row4_1"));
        Run("drag 1 4 8 4");
        Assert.Equal(GameManager.TILEINFO.TRUE, Note(1, 4));
        Color shown = Board.boardImage.sprite.texture.GetPixel(1 * 12 + 6, 4 * 12 + 6);
        Assert.Equal(Board.colorSet[1, 4].r, shown.r, 2);
        // The finished row greys its number and checks its empty cells.
        Assert.NotEqual(GameObject.Find("Row3_1").GetComponent<Text>().color, GameObject.Find("Row4_1").GetComponent<Text>().color);
        Assert.Equal(GameManager.TILEINFO.CHECK, Note(0, 4));
        Run("tap 0 3");
        Assert.Equal(GameManager.TILEINFO.FALSE, Note(0, 3));
        Assert.Contains("lives 8", Run("show"));
        Run("drag 1 4 8 4");
        Assert.Equal(GameManager.TILEINFO.NONE, Note(1, 4));
    }
}
