/*
 * Tests that drive the NormalList scene through the Play base class. Each test seeds PlayerPrefs,
 * starts the scene at a difficulty and then replays scripted input with Run (clicks, keys, waits)
 * and Solve. It then checks labels, active objects, DataBase fields and the page index saved in
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class NormalListTests : Play
{

    /// <summary>
    /// Opens a stage from the current page, solves it, waits out the result screen and returns to
    /// the list, so callers open a chapter first to reach the stage button.
    /// </summary>
    static void ClearStage(string key)
    {
        Run("click Stage" + key, "wait 2");
        Solve();
        Run("wait 6", "click ListBtn", "wait 2");
    }

    [Fact]
    public void BrowseChaptersAndPages()
    {
        PlayerPrefs.SetInt("2", 1);
        // PadRight makes a 100-character save string, and the test expects only stage 3 to show
        // its saved mark.
        PlayerPrefs.SetString("Save_3", "3".PadRight(100, '0'));
        PlayerPrefs.SetInt("8_1", 1);
        Start("NormalList", "Easy");
        Assert.Equal("1 / 4", Label("ChapterCount0"));
        Assert.Equal("1 / 7", Label("ChapterCount1"));
        Assert.Equal("2/11", Label("ClearCount"));
        Assert.Equal("Arrow", Label("StageName2"));
        Assert.True(GameObject.Find("SavedMark3").GetComponent<Image>().enabled);
        Assert.False(GameObject.Find("SavedMark4").GetComponent<Image>().enabled);
        // With only part 8_1 set, the name slot shows part progress instead of a name.
        Assert.Equal("1 / 4", Label("StageName8"));
        Assert.False(GameObject.Find("SavedMark8").GetComponent<Image>().enabled);
        Run("click Chapter0", "wait 1", "click NextPage", "wait 1");
        // The open page is stored under a key built from the scene and the difficulty, so paging
        // is checked through PlayerPrefs.
        Assert.Equal(1, PlayerPrefs.GetInt("NormalList_Easy_ScrollView"));
        Run("click PrevPage", "wait 1");
        Assert.Equal(0, PlayerPrefs.GetInt("NormalList_Easy_ScrollView"));
        Run("key Escape", "wait 1", "click Chapter1", "wait 1");
        Assert.Equal(1, PlayerPrefs.GetInt("NormalList_Easy_ScrollView"));
    }

    [Fact]
    public void ClearedStagePlaysItsEffectAndAFullPageMovesOn()
    {
        PlayerPrefs.SetInt("1", 1);
        PlayerPrefs.SetInt("2", 1);
        PlayerPrefs.SetInt("3", 1);
        Start("NormalList", "Easy");
        Run("click Chapter0", "wait 1", "click Stage4", "wait 2");
        // Clicking a stage records it in DataBase before the game starts.
        Assert.Equal("4", DataBase.GetInstance.curStage);
        Solve();
        Run("wait 6", "click ListBtn", "wait 1");
        Assert.Equal("NormalList", Scene);
        // A first clear spawns the effect when the list returns. The name shows a second later,
        // and after three more seconds the fully cleared page advances to page 1.
        Assert.True(Active("ClearEffect(Clone)"));
        Run("wait 1");
        Assert.Equal("Cross", Label("StageName4"));
        Assert.Equal(0, PlayerPrefs.GetInt("NormalList_Easy_ScrollView"));
        Run("wait 3");
        Assert.Equal(1, PlayerPrefs.GetInt("NormalList_Easy_ScrollView"));
    }

    [Fact]
    public void AReplayedClearDoesNotMoveThePage()
    {
        PlayerPrefs.SetInt("1", 1);
        PlayerPrefs.SetInt("2", 1);
        PlayerPrefs.SetInt("3", 1);
        PlayerPrefs.SetInt("4", 1);
        Start("NormalList", "Easy");
        Run("click Chapter0", "wait 1");
        ClearStage("4");
        // Stage 4 was already cleared, so even after waiting past the point where the page moved
        // above, there is no effect and no page change.
        Run("wait 4");
        Assert.False(Active("ClearEffect(Clone)"));
        Assert.Equal(0, PlayerPrefs.GetInt("NormalList_Easy_ScrollView"));
    }

    [Fact]
    public void MultiPartStagePanel()
    {
        PlayerPrefs.SetInt("8_1", 1);
        // A save for part 8_3 should light only that part's save image.
        PlayerPrefs.SetString("Save_8_3", "0003".PadRight(100, '0'));
        Start("NormalList", "Easy");
        Run("click Chapter1", "wait 1", "click Stage8", "wait 1");
        Assert.Equal("1 / 3", Label("PartCount"));
        Assert.False(Active("8_2"));
        Assert.True(GameObject.Find("8_3").GetComponent<BigMapBtn>().saveImg.enabled);
        Run("key Escape", "wait 1");
        Assert.False(Active("BigmapPanel"));
        // Escape hides the panel but leaves popUpDelegate set.
        Assert.NotNull(DataBase.GetInstance.popUpDelegate);
        Run("click Stage8", "wait 1", "click 8_3", "wait 2");
        Assert.Equal(3, DataBase.GetInstance.bigMapZoneNum);
        Solve();
        Run("wait 6");
        // Solving zone 3 reports 2 / 3, and NextBtn moves on to zone 4, whose clear marks the
        // whole stage as cleared.
        Assert.Equal("2 / 3", Label("ClueName"));
        Run("click NextBtn", "wait 2");
        Assert.Equal(4, DataBase.GetInstance.bigMapZoneNum);
        Solve();
        Run("wait 6");
        Assert.Equal(1, PlayerPrefs.GetInt("8"));
        Run("click ListBtn", "wait 2");
        Assert.Equal("Balloon", Label("StageName8"));
    }

    [Fact]
    public void BackLeavesForTheWorldMap()
    {
        Start("NormalList", "Easy");
        // The first Escape closes the chapter and the second leaves the scene. On Hard, BackBtn
        // does the same.
        Run("click Chapter0", "wait 1", "key Escape", "wait 1");
        Assert.Equal("NormalList", Scene);
        Run("key Escape", "wait 1");
        Assert.Equal("WorldMap", Scene);
        Start("NormalList", "Hard");
        Run("click BackBtn", "wait 1");
        Assert.Equal("WorldMap", Scene);
    }

    [Fact]
    public void RatePopupAfterThirteenClearsOnce()
    {
        PlayerPrefs.SetInt("ClearCount", 13);
        // The language is only German while Start runs, and the popup keeps the German text it was
        // given when it was created.
        Application.systemLanguage = SystemLanguage.German;
        Start("NormalList", "Easy");
        Application.systemLanguage = SystemLanguage.English;
        Assert.Equal("Gefällt dir das Spiel? Bewerte es!", Label("RateText"));
        Run("click RateBtn", "wait 1.5");
        // Rating logs an OpenURL call and closes the popup, which does not return on the next
        // start.
        Assert.Contains("OpenURL", log.ToString());
        Assert.False(Active("RatePopup(Clone)"));
        Start("NormalList", "Easy");
        Assert.False(Active("RatePopup(Clone)"));
    }
}
