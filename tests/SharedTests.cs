/*
 * Checks behaviour shared across scenes: music and effect playback, logged with their volumes, and
 * the order in which Escape closes layers.
 */
using UnityEngine;
using Xunit;

public class SharedTests : Play
{
    [Fact]
    public void MusicAndSoundsFollowScreensAndOptions()
    {
        OpenStage("Easy", "1");
        Assert.Contains("Play bgm_Main volume 1", log.ToString());
        Assert.Contains("Play bgm_Game volume 1", log.ToString());
        Run("tap 0 3", "wait 1");
        Assert.Contains("PlayOneShot eft_Game_TileTouch1 volume 1", log.ToString());
        // Turning off BGM and sound carries into the next scene, so music and click sounds then
        // log volume 0.
        Run("click OptionBtn", "wait 1", "click BgmBtn", "click SoundBtn");
        Start("NormalList", "Easy");
        Assert.Contains("Play bgm_Main volume 0", log.ToString());
        Run("click Chapter0");
        Assert.Contains("PlayOneShot eft_BtnClick volume 0", log.ToString());
    }

    [Fact]
    public void BackKeyClosesTheTopPopupFirst()
    {
        PlayerPrefs.SetInt("ClearCount", 13);
        Start("NormalList", "Easy");
        Run("click Chapter0", "wait 1");
        // With ClearCount at 13 the rate popup sits above the chapter. Each Escape closes one
        // layer: the popup, then the chapter, then the scene.
        Run("key Escape", "wait 1.5");
        Assert.Null(GameObject.Find("RatePopup(Clone)"));
        Assert.NotNull(DataBase.GetInstance.popUpDelegate);
        Run("key Escape", "wait 1");
        Assert.Null(DataBase.GetInstance.popUpDelegate);
        Assert.Equal("NormalList", Scene);
        Run("key Escape", "wait 1");
        Assert.Equal("WorldMap", Scene);
    }

    [Fact]
    public void BackKeyInTheGameTogglesTheOptionBar()
    {
        OpenStage("Easy", "1");
        // In the game, Escape toggles the option bar open and then closed.
        Run("key Escape", "wait 1");
        Assert.NotNull(GameObject.Find("BgmBtn"));
        Run("key Escape", "wait 1");
        Assert.Null(GameObject.Find("BgmBtn"));
    }
}
