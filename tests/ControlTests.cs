/*
 * Checks the option toggles and the other input modes of the Game scene: the pad cursor, the pen,
 * pinch zoom, the stroke cancel zone and the two tutorials. Option opens the options menu, presses
 * the given buttons in order and closes it, so settings always change on a stage that is already
 * open. Cells are addressed as column x and row y with y 0 at the bottom, and Note reads the mark
 * a cell holds.
 */
using UnityEngine;
using Xunit;

public class ControlTests : Play
{
    static void Option(params string[] buttons)
    {
        // The one-second waits let the menu open and close before the next click lands.
        Run("click OptionBtn", "wait 1");
        foreach (string button in buttons)
            Run("click " + button);
        Run("click OptionBtn", "wait 1");
    }

    [Fact]
    public void OptionsAreSavedAndChangePlay()
    {
        OpenStage("Easy", "1");
        // Turning off BGM, sound, lives and auto-fill, moving the UI left and choosing pad speed 2
        // must be persisted, so BgmVolume reads 0 and UIMode reads 2.
        Option("BgmBtn", "SoundBtn", "LifeBtn", "AutoFillBtn", "UILeftBtn", "PadSpeed2");
        Assert.Equal(0, PlayerPrefs.GetInt("BgmVolume"));
        Assert.Equal(2, PlayerPrefs.GetInt("UIMode"));
        // Clearing the log leaves only what reopening the stage plays, which shows that the
        // settings are read back on load.
        log.GetStringBuilder().Clear();
        OpenStage("Easy", "1");
        Assert.Contains("Play bgm_Game volume 0", log.ToString());
        Assert.Contains("PlayOneShot eft_BtnClick volume 0", log.ToString());
        // PadSpeed2 gives a pad move speed of 0.1.
        Assert.Equal(0.1f, Board.padMoveSpeed);
        // Without lives a wrong cell is filled like any other; without auto-fill a finished row
        // leaves its empty cells alone.
        Run("tap 0 3", "drag 1 4 8 4");
        Assert.Equal(GameManager.TILEINFO.TRUE, Note(0, 3));
        Assert.Equal(GameManager.TILEINFO.NONE, Note(0, 4));
        // With lives off, the show output has no lives entry.
        Assert.DoesNotContain("lives", Run("show"));
    }

    [Fact]
    public void PadCursorMovesWrapsAndClicks()
    {
        OpenStage("Easy", "1");
        Option("ControlPadBtn");
        Assert.Equal(GameManager.CONTROLLERTYPE.PAD, Board.controllerType);
        // The cursor starts top left; left wraps it to the right edge, down moves one row.
        Run("click PadLeft PointerDown", "click PadLeft PointerUp", "click PadDown PointerDown", "click PadDown PointerUp");
        // From the right edge, a second left moves to column 8, so the click fills 8,8. Check mode
        // then marks 8,7 one row lower.
        Run("click PadLeft PointerDown", "click PadLeft PointerUp", "click PadClick PointerDown", "click PadClick PointerUp");
        Assert.Equal(GameManager.TILEINFO.TRUE, Note(8, 8));
        Run("click CheckBtn", "click PadDown PointerDown", "click PadDown PointerUp", "click PadClick PointerDown", "click PadClick PointerUp");
        Assert.Equal(GameManager.TILEINFO.CHECK, Note(8, 7));
    }

    [Fact]
    public void PadDragStopsAtTheEdge()
    {
        OpenStage("Easy", "1");
        Option("ControlPadBtn");
        Run("click PadDown PointerDown", "click PadDown PointerUp", "click PadDown PointerDown", "click PadDown PointerUp");
        // In drag mode, a held left at column 0 does not wrap to column 9 the way a single press
        // does, so only 0,7 is filled.
        Run("click PadDragBtn", "click PadLeft PointerDown", "wait 1", "click PadLeft PointerUp");
        Run("click PadClick PointerDown", "click PadClick PointerUp");
        Assert.Equal(GameManager.TILEINFO.TRUE, Note(0, 7));
        Assert.Equal(GameManager.TILEINFO.NONE, Note(9, 7));
    }

    [Fact]
    public void ChoosingTheActiveModeAgainFallsBackToTouch()
    {
        OpenStage("Easy", "1");
        // Pressing the active pad mode again deselects it, which returns to touch and stores
        // ControlMode 0.
        Option("ControlPadBtn", "ControlPadBtn");
        Assert.Equal(GameManager.CONTROLLERTYPE.TOUCH, Board.controllerType);
        Assert.Equal(0, PlayerPrefs.GetInt("ControlMode"));
    }

    [Fact]
    public void PenTapMovesThePenAndItsDragDraws()
    {
        OpenStage("Easy", "1");
        Option("PenPadBtn");
        // In pen mode a tap only moves the pen to the cell's x and leaves the cell unmarked.
        Run("tap 0 6");
        Vector2 pen = Board.penObj.transform.position;
        Assert.Equal(Host.CellToScreen(0, 6).x, pen.x, 0);
        Assert.Equal(GameManager.TILEINFO.NONE, Note(0, 6));
        // A finger held on the pen's drag button moves the pen two cells right, then lifts.
        float cell = Host.CellToScreen(1, 6).x - pen.x;
        // The drag starts from a fixed screen point and moves by whole cell widths, so the pen
        // travels two columns and fills up to 2,6 but not 3,6.
        Run("touch 540 215", "click PenDragBtn", "move " + (540 + cell) + " 215", "move " + (540 + 2 * cell) + " 215", "lift");
        Assert.Equal(GameManager.TILEINFO.TRUE, Note(2, 6));
        Assert.Equal(GameManager.TILEINFO.NONE, Note(3, 6));
    }

    [Fact]
    public void PinchZoomsBetweenOneAndThreeAndPans()
    {
        OpenStage("Easy", "1");
        // The zoom mask shows only while the board is scaled above 1.
        SpriteRenderer mask = GameObject.Find("ZoomMask").GetComponent<SpriteRenderer>();
        Assert.False(mask.enabled);
        Run("pinch 700");
        Assert.True(mask.enabled);
        // A 700 pinch gives a scale of about 2, and the following pinch must move the board right
        // with the column numbers tracking it.
        Assert.Equal(2f, Board.gameBoard.transform.localScale.x, 1);
        float x = Board.gameBoard.transform.localPosition.x;
        Run("pinch 0 150 0");
        Assert.True(Board.gameBoard.transform.localPosition.x > x);
        // The column numbers follow their columns.
        Assert.Equal(Host.CellToScreen(5, 0).x, Camera.main.WorldToScreenPoint(GameObject.Find("Col5_1").transform.position).x, 0);
        // A large pinch stops at scale 3 and leaves x within one unit of zero.
        Run("pinch 3000");
        Assert.Equal(3f, Board.gameBoard.transform.localScale.x);
        Assert.True(Mathf.Abs(Board.gameBoard.transform.localPosition.x) <= 1f);
        // Two -900 pinches return the scale to 1, reset the position to zero and hide the mask
        // again.
        Run("pinch -900", "pinch -900");
        Assert.Equal(1f, Board.gameBoard.transform.localScale.x);
        Assert.Equal(Vector3.zero, Board.gameBoard.transform.localPosition);
        Assert.False(mask.enabled);
    }

    [Fact]
    public void LiftingOverTheCancelZoneDropsTheStroke()
    {
        OpenStage("Easy", "1");
        Vector2 start = Host.CellToScreen(0, 6);
        // Lifting at 540 1658 after a short pause drops the whole stroke, so 0,6 stays empty. The
        // same stroke lifted on the board fills through 3,6.
        Run("touch " + start.x + " " + start.y, "move " + Host.CellToScreen(3, 6).x + " " + start.y, "wait 0.5", "move 540 1658", "lift");
        Assert.Equal(GameManager.TILEINFO.NONE, Note(0, 6));
        Run("touch " + start.x + " " + start.y, "move " + Host.CellToScreen(3, 6).x + " " + start.y, "lift");
        Assert.Equal(GameManager.TILEINFO.TRUE, Note(3, 6));
    }

    [Fact]
    public void FirstPlayTutorialStepsAndCloses()
    {
        OpenStage("Easy", "1");
        Assert.True(Active("TutorialStep0"));
        // A second tap unmarks a wrong tile.
        Run("click TutorialTile3", "click TutorialTile3", "click TutorialTile0", "click TutorialTile1", "click TutorialTile2", "wait 0.1");
        Assert.True(Active("TutorialStep1"));
        Run("click TutorialPrev");
        Assert.True(Active("TutorialStep0"));
        // The demo pointer slides and is restarted by GameObjReset after its delay.
        Host.Wait(2.2f);
        // The demo pointer is at x 200 after 2.2 s, and one second later it is back below 150.
        Assert.Equal(200f, GameObject.Find("TutorialPointer").transform.localPosition.x);
        Host.Wait(1f);
        Assert.True(GameObject.Find("TutorialPointer").transform.localPosition.x < 150f);
        // Four Nexts pass the last step and close the tutorial, and reopening the stage does not
        // show it again.
        Run("click TutorialNext", "click TutorialNext", "click TutorialNext", "click TutorialNext", "wait 0.1");
        Assert.False(Active("FirstTutorial(Clone)"));
        OpenStage("Easy", "1");
        Assert.False(Active("FirstTutorial(Clone)"));
    }

    [Fact]
    public void CancelTutorialOnTheFirstWideBoard()
    {
        // Normal stage 9 shows the cancel tutorial after a delay. Escape closes it without leaving
        // Game, and it does not return on the next open.
        OpenStage("Normal", "9");
        Host.Wait(3);
        Assert.True(Active("CancelTutorial"));
        Run("key Escape", "wait 1");
        Assert.False(Active("CancelTutorial"));
        Assert.Equal("Game", Scene);
        OpenStage("Normal", "9");
        Host.Wait(3);
        Assert.False(Active("CancelTutorial"));
    }
}
