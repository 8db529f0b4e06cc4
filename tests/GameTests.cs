/*
 * Checks the core play of the Game scene, mostly on Easy stage 1. It covers marking by touch and
 * in check mode, life loss and failure, the save string, number greying, the clear sequence with
 * its records, and when an interstitial is logged. LoseEveryLife scans from the bottom row and
 * taps empty cells outside the answer until FailPanel shows, so it works whatever lives remain.
 * Rendered colours are read from the board texture, where a cell spans 12 pixels and its centre
 * lies 6 pixels in.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : Play
{
    static Text Number(string name) { return GameObject.Find(name).GetComponent<Text>(); }

    // Stage 1 is a heart; rows from y 0 (bottom): empty, 2, 4, 6, 8, 10, 10, "4 4", "2 2", empty.
    /// <summary>Taps wrong empty cells until the fail panel shows.</summary>
    static void LoseEveryLife()
    {
        // The FailPanel check in both loop conditions stops the scan at the last life. Skipping
        // cells already marked makes every tap a new error.
        for (int y = 0; y < Board.height && !Active("FailPanel"); y++)
            for (int x = 0; x < Board.width && !Active("FailPanel"); x++)
                if (!Board.lineSetting.answer[x, y] && Note(x, y) == GameManager.TILEINFO.NONE)
                    Run("tap " + x + " " + y, "wait 1");
    }

    [Fact]
    public void PlayByTouch()
    {
        OpenStage("Easy", "1");
        // Row4_1 is the 8 of row 4, which is the run from column 1 to 8.
        Assert.Equal("8", Number("Row4_1").text);
        Run("drag 1 4 8 4");
        Assert.Equal(GameManager.TILEINFO.TRUE, Note(1, 4));
        // Cell 1,4 has its centre at pixel 1*12+6, 4*12+6, which is 18,54, and its red must match
        // the cell's colour.
        Color shown = Board.boardImage.sprite.texture.GetPixel(1 * 12 + 6, 4 * 12 + 6);
        Assert.Equal(Board.colorSet[1, 4].r, shown.r, 2);
        // The finished row greys its number and checks its empty cells.
        Assert.NotEqual(Number("Row3_1").color, Number("Row4_1").color);
        // Completing the run checks the row's empty cell 0,4.
        Assert.Equal(GameManager.TILEINFO.CHECK, Note(0, 4));
        // A wrong tap leaves FALSE and takes lives from 9 to 8.
        Run("tap 0 3");
        Assert.Equal(GameManager.TILEINFO.FALSE, Note(0, 3));
        Assert.Contains("lives 8", Run("show"));
        // Dragging the same run again erases it and restores the number's colour.
        Run("drag 1 4 8 4");
        Assert.Equal(GameManager.TILEINFO.NONE, Note(1, 4));
        Assert.Equal(Number("Row3_1").color, Number("Row4_1").color);
    }

    [Fact]
    public void CheckModeMarksAndUnmarks()
    {
        OpenStage("Easy", "1");
        // Check mode marks 0,3 to 3,3 at no cost in lives, and a second drag clears the marks.
        Run("click CheckBtn", "drag 0 3 3 3");
        Assert.Equal(GameManager.TILEINFO.CHECK, Note(3, 3));
        Assert.Contains("lives 9", Run("show"));
        Run("drag 0 3 3 3");
        Assert.Equal(GameManager.TILEINFO.NONE, Note(0, 3));
    }

    [Fact]
    public void MarksSurviveARestartUntilRestart()
    {
        OpenStage("Easy", "1");
        // Reopening the stage restores the marks exactly, so the show output matches. RestartBtn
        // clears them and deletes Save_1.
        Run("drag 1 4 8 4", "tap 0 3");
        string board = Run("show");
        OpenStage("Easy", "1");
        Assert.Equal(board, Run("show"));
        Run("click OptionBtn", "wait 1", "click RestartBtn", "wait 2");
        Assert.Equal(GameManager.TILEINFO.NONE, Note(1, 4));
        Assert.False(PlayerPrefs.HasKey("Save_1"));
    }

    [Fact]
    public void ClearShowsThePictureAndRecordsTheStage()
    {
        OpenStage("Easy", "1");
        // Solve and 5 s bring the success panel and store key 1 and ClearCount 1. The save is
        // deleted, and the achievement and cloud save are logged but no interstitial.
        Solve();
        Host.Wait(5);
        Assert.True(Active("SuccessPanel"));
        Assert.Equal("Heart", Label("ClueName"));
        Assert.Equal(1, PlayerPrefs.GetInt("1"));
        Assert.Equal(1, PlayerPrefs.GetInt("ClearCount"));
        Assert.False(PlayerPrefs.HasKey("Save_1"));
        Assert.Contains("achievement ACHIEVEMENT_ID_NORMAL_EASY", log.ToString());
        Assert.Contains("save progress to the cloud", log.ToString());
        Assert.DoesNotContain("interstitial", log.ToString());
        // Started alone, the game clears its own test board, and the panel's buttons still work.
        Start("Game");
        Solve();
        Host.Wait(5);
        Assert.Equal("Test", Label("ClueName"));
        Run("click NextBtn", "click ListBtn", "wait 1");
        Assert.Equal("NormalList", Scene);
    }

    [Fact]
    public void SingleColourClearSweepsAndCanBeSkipped()
    {
        OpenStage("Easy", "1");
        // DrawColorBtn switches to single-colour drawing. Pixel 6,78 is the centre of cell 0,6,
        // which stays off its colour until the clear sweep that ClearEventSkip cuts short.
        Run("click OptionBtn", "wait 1", "click DrawColorBtn", "click OptionBtn", "wait 1");
        Run("drag 0 6 9 6");
        Assert.NotEqual(Board.colorSet[0, 6].r, Board.boardImage.sprite.texture.GetPixel(6, 6 * 12 + 6).r, 2);
        Solve();
        Assert.True(Active("ClearEventSkip"));
        Assert.False(Active("SuccessPanel"));
        Run("click ClearEventSkip", "wait 1.5");
        Assert.True(Active("SuccessPanel"));
        Assert.Equal(Board.colorSet[0, 6].r, Board.boardImage.sprite.texture.GetPixel(6, 6 * 12 + 6).r, 2);
    }

    [Fact]
    public void NoLifeLeftFails()
    {
        OpenStage("Easy", "1");
        // The first mark writes Save_1, and failing the stage deletes it again.
        Run("tap 3 8");
        Assert.True(PlayerPrefs.HasKey("Save_1"));
        LoseEveryLife();
        Assert.True(Active("FailPanel"));
        Assert.False(PlayerPrefs.HasKey("Save_1"));
    }

    [Fact]
    public void AfterThePanelNextListAndRetry()
    {
        // The next stage is the page's next one not yet cleared.
        PlayerPrefs.SetInt("2", 1);
        OpenStage("Easy", "1");
        Solve();
        Host.Wait(6);
        Run("click NextBtn", "wait 2");
        Assert.Equal("3", DataBase.GetInstance.curStage);
        Assert.Equal("Game", Scene);
        LoseEveryLife();
        Assert.True(Active("FailPanel"));
        // Retry reloads Game without the fail panel, and Back goes to NormalList.
        Run("click RetryBtn", "wait 2");
        Assert.Equal("Game", Scene);
        Assert.False(Active("FailPanel"));
        Run("click BackBtn", "wait 2");
        Assert.Equal("NormalList", Scene);
    }

    [Fact]
    public void AStrokeCostsAtMostOneLife()
    {
        OpenStage("Easy", "1");
        // Row 8 is 2 2, and 3,8 is wrong. The stroke marks it FALSE and stops, so 4,8 stays empty
        // and only one life goes.
        Run("drag 3 8 6 8");
        Assert.Equal(GameManager.TILEINFO.FALSE, Note(3, 8));
        Assert.Equal(GameManager.TILEINFO.NONE, Note(4, 8));
        Assert.Contains("lives 8", Run("show"));
    }

    [Fact]
    public void AStrokeErasesOnlyWhenEveryCellIsMarked()
    {
        OpenStage("Easy", "1");
        // The second stroke spans 0 to 6 where only 0 to 4 are filled, so it fills 5 and 6 instead
        // of erasing.
        Run("drag 0 6 4 6", "drag 0 6 6 6");
        Assert.Equal(GameManager.TILEINFO.TRUE, Note(6, 6));
        Assert.Equal(GameManager.TILEINFO.TRUE, Note(0, 6));
    }

    [Fact]
    public void NumberMarksGreyARunFinishedFromTheLineStart()
    {
        OpenStage("Easy", "1");
        Assert.Equal("4", Number("Row7_2").text);
        // Columns 0 to 3 finish the first 4 of row 7 from the line start, which sets Row7_2 apart
        // from Row7_1. Toggling AutoCheckBtn removes that difference.
        Run("drag 0 7 3 7");
        Assert.NotEqual(Number("Row7_2").color, Number("Row7_1").color);
        Run("click OptionBtn", "wait 1", "click AutoCheckBtn");
        Assert.Equal(Number("Row7_2").color, Number("Row7_1").color);
    }

    [Fact]
    public void TheSaveStringIsColumnByColumn()
    {
        OpenStage("Easy", "1");
        // The index is x*10+y with 10 rows per column, so cell 2,3 sits at 23 and cell 0,3 at 3.
        // Filled 2,3 reads 1, wrong 0,3 reads 2, and 0,0 on the empty bottom row reads 3.
        Run("tap 2 3", "tap 0 3");
        string save = PlayerPrefs.GetString("Save_1");
        Assert.Equal('1', save[2 * 10 + 3]);
        Assert.Equal('2', save[0 * 10 + 3]);
        Assert.Equal('3', save[0 * 10 + 0]);
    }

    [Fact]
    public void AnInterstitialFollowsTheFourthClearAfterAMinute()
    {
        OpenStage("Easy", "1");
        // Three clears at 40 s give no ad on the fourth. At 60 s the next clear logs one.
        DataBase.GetInstance.adClearCount = 3;
        DataBase.GetInstance.adTimeCount = 40;
        Solve();
        Host.Wait(6);
        Assert.DoesNotContain("interstitial", log.ToString());
        Run("click ListBtn", "wait 1", "click Stage2", "wait 2");
        DataBase.GetInstance.adTimeCount = 60;
        Solve();
        Host.Wait(6);
        Assert.Contains("interstitial", log.ToString());
        // The ad starts the counters again: a clear straight after it shows none.
        Run("click ListBtn", "wait 1", "click Stage1", "wait 2");
        Solve();
        Host.Wait(6);
        // Exactly one interstitial appears in the whole log.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(log.ToString(), "interstitial"));
    }
}
