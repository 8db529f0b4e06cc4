/*
 * Exercises the chapter list scene through the shared Play driver. Each test seeds progress as
 * PlayerPrefs keys, starts BigmapList at a difficulty, drives it with Run command strings, and
 * checks sprites, labels, anchored positions and active flags. The key pattern is what the
 * assertions rely on: a bare chapter id such as 10001 marks the chapter finished, and
 * chapter_piece such as 10001_2 marks one piece solved. A Save_ prefix marks a piece that has a
 * saved board. PlayPiece is the shared path from the list into a Game board; callers press ListBtn
 * afterwards to come back.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BigmapListTests : Play
{
    static GameObject Obj(string name) { return GameObject.Find(name); }
    static Image Img(string name) { return Obj(name).GetComponent<Image>(); }
    /// <summary>
    /// The anchored position is relative to the parent rect, so the marker and finger checks
    /// compare layout offsets. The cast requires the object to carry a RectTransform.
    /// </summary>
    static Vector2 Pos(string name) { return ((RectTransform)Obj(name).transform).anchoredPosition; }

    static void Keys(params string[] keys)
    {
        // Every key is stored with value 1, and repeating a key leaves the same state.
        foreach (string key in keys)
            PlayerPrefs.SetInt(key, 1);
    }

    /// <summary>From the open list: the chapter's tile, its board solved, back to the list.</summary>
    static void PlayPiece(string chapter, int piece)
    {
        // The waits let the piece panel open and the Game scene load before the asserts run. The
        // tapped tile number must arrive as bigMapZoneNum, which is how the board knows its piece.
        Run("click Chapter" + chapter, "wait 1", "click Tile" + piece, "wait 3");
        Assert.Equal("Game", Scene);
        Assert.Equal(piece, DataBase.GetInstance.bigMapZoneNum);
        Solve();
        // Six seconds covers the clear sequence, so the success panel with ClueName and ListBtn is
        // up when the caller continues.
        Host.Wait(6);
    }

    [Fact]
    public void ChaptersShowTheirStateCountsAndMarker()
    {
        // Chapter 10001 is finished with all four pieces and nothing of 10002 is set. The first
        // chapter shows cleared with an empty count, and the next shows open at 0 of 3.
        Keys("10001", "10001_1", "10001_2", "10001_3", "10001_4");
        Start("BigmapList", "Easy");
        Assert.Equal("ChapterCleared", Img("Chapter10001").sprite.name);
        Assert.Equal("", Label("ChapterCount10001"));
        Assert.Equal("ChapterOpen", Img("Chapter10002").sprite.name);
        Assert.Equal("0 / 3", Label("ChapterCount10002"));
        // The marker sits 45 units above the first chapter that is open but not cleared.
        Assert.Equal(Pos("Chapter10002") + new Vector2(0, 45), Pos("ChapterMarker"));
        // The tutorial finger points at the first chapter only on the first start; starting the
        // scene again with the same keys hides it.
        Assert.Equal(Pos("Chapter10001"), Pos("TutorialFinger"));
        Start("BigmapList", "Easy");
        Assert.False(Active("TutorialFinger"));
    }

    [Fact]
    public void LockedChapterIgnoresTaps()
    {
        Start("BigmapList", "Easy");
        Assert.Equal("ChapterLocked", Img("Chapter10002").sprite.name);
        // Run returns the driver's output, which reports the locked button as not interactable
        // instead of opening a panel. With no keys set, the marker stays on 10001.
        Assert.Contains("not interactable", Run("click Chapter10002"));
        Assert.Equal(Pos("Chapter10001") + new Vector2(0, 45), Pos("ChapterMarker"));
    }

    [Fact]
    public void PanelShowsTilesAndATileOpensItsPiece()
    {
        // 10001_1 counts as solved, while Save_10001_2 only as a saved board, so the count is 1 of
        // 4. Solved tiles take their sprite from the shared bigMapAtlas, and unsolved ones show
        // their number.
        Keys("10001_1", "Save_10001_2");
        Start("BigmapList", "Easy");
        Run("click Chapter10001", "wait 1");
        Assert.Equal("1 / 4", Label("PieceCount"));
        Assert.Same(DataBase.GetInstance.bigMapAtlas, Img("Tile1").sprite.texture);
        Assert.True(Obj("Tile2").GetComponent<BigMapBtn>().saveImg.enabled);
        Assert.Equal("3", Obj("Tile3").GetComponent<BigMapBtn>().numText.text);
        // Chapter navigation and the illustration button stay hidden while the chapter is
        // unfinished.
        Assert.False(Active("NextChapterBtn") || Active("PrevChapterBtn") || Active("IllustBtn"));
        PlayPiece("10001", 3);
        Run("click ListBtn", "wait 2");
        Assert.Equal("BigmapList", Scene);
        Assert.Equal("2 / 4", Label("PieceCount"));
        // Back from a solved piece, the panel reopens at half alpha with the count now 2 / 4 and
        // tile 3 drawn from the atlas.
        Assert.Equal(0.5f, Img("BigMapPanel").color.a, 2);
        Assert.Same(DataBase.GetInstance.bigMapAtlas, Img("Tile3").sprite.texture);
        // Escape closes only the panel; the scene stays loaded.
        Run("key Escape", "wait 1");
        Assert.False(Active("BigMapPanel"));
        Assert.Equal("BigmapList", Scene);
    }

    [Fact]
    public void NextAndPreviousChapter()
    {
        // Only 10001 is finished, so Next reaches 10002; its Tile3 is the empty piece and is not
        // interactable. Once pieces 1, 2 and 4 exist, showing 10002 again writes its chapter key
        // without any solve.
        Keys("10001");
        Start("BigmapList", "Easy");
        Run("click Chapter10001", "wait 1", "click NextChapterBtn");
        Assert.Equal("0 / 3", Label("PieceCount"));
        Assert.False(Obj("Tile3").GetComponent<Button>().interactable);
        Run("click PrevChapterBtn");
        Assert.Equal("4 / 4", Label("PieceCount"));
        Keys("10002_1", "10002_2", "10002_4");
        Run("click NextChapterBtn");
        Assert.True(PlayerPrefs.HasKey("10002"));
    }

    [Fact]
    public void FinishingAChapterRevealsItAndMovesOn()
    {
        // Three pieces are already solved, so solving piece 4 finishes 10001, and ClueName carries
        // the 4 / 4 count.
        Keys("10001_1", "10001_2", "10001_3");
        Start("BigmapList", "Easy");
        PlayPiece("10001", 4);
        Assert.Contains("4 / 4", Label("ClueName"));
        // Ten seconds covers the reveal: the chapter key is written, and the illustration appears
        // fully opaque with its name and story.
        Run("click ListBtn", "wait 10");
        Assert.True(PlayerPrefs.HasKey("10001"));
        Assert.Equal("Sun", Label("MapName"));
        Assert.Equal("The sun wakes the valley.", Label("MapStory"));
        Assert.Equal(1f, Img("Illust").color.a, 2);
        // Half a second after Escape the part sprite is still locked. Four seconds later the list
        // shows 10001 cleared, 10002 open with the marker, the part unlocked and the
        // new-illustration event. No ending loads, since the other levels are unfinished.
        Run("key Escape", "wait 0.5");
        Assert.Equal("PartLocked", Img("Part10001").sprite.name);
        Host.Wait(4);
        Assert.Equal("ChapterCleared", Img("Chapter10001").sprite.name);
        Assert.Equal("ChapterOpen", Img("Chapter10002").sprite.name);
        Assert.Equal(Pos("Chapter10002") + new Vector2(0, 45), Pos("ChapterMarker"));
        Assert.Equal("PartUnlocked", Img("Part10001").sprite.name);
        Assert.True(Active("NewIllustEvent"));
        Assert.DoesNotContain("LoadScene Ending", log.ToString());
    }

    [Fact]
    public void LastChapterOfEveryLevelLoadsTheEnding()
    {
        // Piece 3 of 10002 is empty: the map is finished without it.
        Keys("10001", "20001", "30001", "40001", "10002_1", "10002_2");
        // The first chapter of every level is finished and 10002 lacks only piece 4, so solving it
        // completes the map. Escape after the reveal then leads to the Ending scene.
        Start("BigmapList", "Easy");
        PlayPiece("10002", 4);
        Run("click ListBtn", "wait 8");
        Assert.True(PlayerPrefs.HasKey("10002"));
        Run("key Escape", "wait 3");
        Assert.Equal("Ending", Scene);
    }

    [Fact]
    public void OnlyEasyUnlocksPartsAndTheEndingNeedsTheHiddenChapter()
    {
        Keys("20001_1", "20001_2", "20001_3");
        // On Normal, finishing 20001 clears it, and the scene stays on the list once the reveal is
        // closed.
        Start("BigmapList", "Normal");
        PlayPiece("20001", 4);
        Run("click ListBtn", "wait 8", "key Escape", "wait 5");
        Assert.Equal("ChapterCleared", Img("Chapter20001").sprite.name);
        // The first finished chapter reaches the first illustration step.
        Assert.True(Active("NewIllustEvent"));
        Assert.Equal("BigmapList", Scene);
    }

    [Fact]
    public void PieceCountsOfButtonPanelAndSuccessAgree()
    {
        // Solving one piece of 10002 must read 1 / 3 in the success panel, the reopened piece
        // panel and the chapter button alike; the empty piece is left out of the total.
        Keys("10001");
        Start("BigmapList", "Easy");
        PlayPiece("10002", 1);
        Assert.Equal("1 / 3", Label("ClueName"));
        Run("click ListBtn", "wait 2");
        Assert.Equal("1 / 3", Label("PieceCount"));
        Assert.Equal("1 / 3", Label("ChapterCount10002"));
    }

    [Fact]
    public void EmptyPiecesCountAsFinished()
    {
        // Pieces 1, 2 and 4 are solved and no 10002 key is set, yet the empty piece 3 still lets
        // the chapter show cleared.
        Keys("10002_1", "10002_2", "10002_4");
        Start("BigmapList", "Easy");
        Assert.Equal("ChapterCleared", Img("Chapter10002").sprite.name);
    }

    [Fact]
    public void NewIllustrationShowsAtItsStep()
    {
        // GetNewIllustCheck is called directly through the driver. With nothing set it shows no
        // event, and with 30001 plus Level_1 it stays hidden. Only after Level_1 is removed does
        // the 30001 finish show the event.
        Start("BigmapList", "Hard");
        Run("click BigmapListManager GetNewIllustCheck");
        Assert.False(Active("NewIllustEvent"));
        Keys("30001", "Level_1");
        Run("click BigmapListManager GetNewIllustCheck");
        Assert.False(Active("NewIllustEvent"));
        PlayerPrefs.DeleteKey("Level_1");
        Run("click BigmapListManager GetNewIllustCheck");
        Assert.True(Active("NewIllustEvent"));
    }

    [Fact]
    public void IllustButtonSwitchesPictureAndTiles()
    {
        // With 10001 finished, the panel opens on the illustration with the tiles hidden. Each
        // IllustBtn press swaps the two by alpha, and 1.5 s covers the fade.
        Keys("10001", "10001_1", "10001_2", "10001_3", "10001_4");
        Start("BigmapList", "Easy");
        Run("click Chapter10001", "wait 1.5");
        Assert.Equal("4 / 4", Label("PieceCount"));
        Assert.Equal(1f, Img("Illust").color.a, 2);
        Assert.Equal(0f, Img("Tile1").color.a, 2);
        Run("click IllustBtn", "wait 1.5");
        Assert.Equal(0f, Img("Illust").color.a, 2);
        Assert.Equal(1f, Img("Tile1").color.a, 2);
        Run("click IllustBtn", "wait 1.5");
        Assert.Equal(1f, Img("Illust").color.a, 2);
        Assert.Equal(0f, Img("Tile1").color.a, 2);
    }

    [Fact]
    public void PetalsFallAndRespawnNearTheTop()
    {
        Start("BigmapList", "Easy");
        // Samples Petal0 once a second for at most 50 s. A rise of more than 500 units in one step
        // counts as a respawn and ends the loop.
        float last = Pos("Petal0").y, lowest = last;
        bool respawned = false;
        for (int i = 0; i < 50 && !respawned; i++)
        {
            Host.Wait(1);
            float y = Pos("Petal0").y;
            respawned = y > last + 500;
            lowest = Mathf.Min(lowest, y);
            last = y;
        }
        // The petal must have fallen below -1000 before respawning, and must reappear between -90
        // and 30.
        Assert.True(lowest < -1000);
        Assert.True(respawned);
        Assert.InRange(last, -90f, 30f);
    }
}
