/*
 * Checks the intro sequence of ten animated panels, each exposing animationEnd through
 * IIntroAnimation and owning parts whose designed positions IntroScene.Parts lists. Panel and Part
 * find scene objects by the panel type's name, with the part field name appended for parts. AtEnd
 * treats a panel as finished when every part is within 0.01 of its position, at scale 1 and, if it
 * has an image, fully opaque. The tests drive skips, stray callbacks and the back key, and expect
 * WorldMap to load last.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class IntroTests : Play
{
    static IIntroAnimation Panel(int i)
    {
        // Panels holds types, so the object is found by the type's name and the component is
        // fetched by that type.
        return (IIntroAnimation)GameObject.Find(IntroScene.Panels[i].Name).GetComponent(IntroScene.Panels[i]);
    }

    static RectTransform Part(int i, int p)
    {
        return (RectTransform)GameObject.Find(IntroScene.Panels[i].Name + "_" + IntroScene.Parts[i][p].field).transform;
    }

    /// <summary>Every image and rect of panel i opaque, full size and at its designed position.</summary>
    static bool AtEnd(int i)
    {
        for (int p = 0; p < IntroScene.Parts[i].Length; p++)
        {
            RectTransform part = Part(i, p);
            Image image = part.GetComponent<Image>();
            if ((part.anchoredPosition - new Vector2(IntroScene.Parts[i][p].x, IntroScene.Parts[i][p].y)).magnitude > 0.01f
                || Mathf.Abs(part.localScale.x - 1) > 0.001f || image != null && image.color.a < 0.999f)
                return false;
        }
        return true;
    }

    static float Chapter2Bg { get { return GameObject.Find("Chapter2Bg").GetComponent<Image>().color.a; } }

    [Fact]
    public void PanelsPlayInOrderThenThePreviousSceneLoads()
    {
        Start("Intro", null, 0);
        int ended = 0;
        // Steps one frame at a time for at most 3600 frames. Each panel must end in turn at its
        // end state while the next is not yet there, and Chapter2Bg must be opaque from panel 5
        // on.
        for (int frame = 0; ended < 10 && frame < 60 * 60; frame++)
        {
            Host.Frame();
            for (int i = ended; i < 10; i++)
            {
                if (!Panel(i).animationEnd)
                    continue;
                // Comparing ended++ with i fails on any panel that ends out of turn.
                Assert.Equal(ended++, i);
                Assert.True(AtEnd(i));
                Assert.Equal(i < 5 ? 0 : 1, Chapter2Bg, 3);
                if (i < 9)
                    Assert.False(AtEnd(i + 1));
            }
        }
        Assert.Equal(10, ended);
        Assert.Equal("Intro", Scene);
        // Intro stays loaded until 2 more seconds pass.
        Host.Wait(2);
        Assert.Equal("WorldMap", Scene);
        Assert.Contains("LoadScene WorldMap", log.ToString());
    }

    [Fact]
    public void ASkipEndsThePanelAtItsEndStateAndStartsTheNext()
    {
        Start("Intro", null, 0.5f);
        // One skip ends panel 0 at once and starts panel 1. Panel 1 is skipped after 3 s, and 4.1
        // s later panel 2 has ended by itself.
        Run("click SkipBtn");
        Assert.True(Panel(0).animationEnd && AtEnd(0));
        Assert.False(Panel(1).animationEnd);
        Run("wait 3", "click SkipBtn");
        Assert.True(Panel(1).animationEnd && AtEnd(1));
        Run("wait 4.1");
        Assert.True(Panel(2).animationEnd && AtEnd(2));
        Assert.False(Panel(3).animationEnd);
    }

    [Fact]
    public void ASkipDuringTheWobbleLeavesTheRectUpright()
    {
        Start("Intro", null, 0.1f);
        // Five skips reach panel 5, whose part is rotated 2.9 s in. A skip then leaves it at
        // identity.
        for (int i = 0; i < 5; i++)
            Run("click SkipBtn");
        Run("wait 2.9");
        Assert.NotEqual(Quaternion.identity, Part(5, 0).localRotation);
        Run("click SkipBtn", "wait 1");
        Assert.Equal(Quaternion.identity, Part(5, 0).localRotation);
        Assert.True(AtEnd(5));
    }

    [Fact]
    public void AnEndedPanelDoesNotStartTheNextTwice()
    {
        Start("Intro", null, 0);
        // After 6 s panel 0 has ended and panel 1's first part is sliding between -579 and -251.
        Run("wait 6");
        Assert.True(Panel(0).animationEnd);
        float x = Part(1, 0).anchoredPosition.x;
        Assert.InRange(x, -579, -251);
        // A late skip or tween callback on the ended panel must not restart the sliding one.
        Run("click IntroScene1_1 AnimationSkip", "click IntroScene1_1 AnimationEnd");
        // The part keeps moving right instead of jumping back.
        Assert.True(Part(1, 0).anchoredPosition.x > x);
        Run("wait 1.1");
        Assert.True(Panel(1).animationEnd && AtEnd(1));
    }

    [Fact]
    public void SkippingTheLastPanelLeavesTheIntro()
    {
        Start("Intro", null, 0.1f);
        // Nine skips end panels 0 to 8, and the tenth leaves for WorldMap.
        for (int i = 0; i < 9; i++)
            Run("click SkipBtn");
        for (int i = 0; i < 9; i++)
            Assert.True(Panel(i).animationEnd && AtEnd(i));
        Assert.Equal("Intro", Scene);
        Run("click SkipBtn", "wait 0.1");
        Assert.Equal("WorldMap", Scene);
    }

    [Fact]
    public void TheBackKeyClosesAPopupBeforeLeaving()
    {
        Start("Intro", null, 1);
        int closed = 0;
        // doublePopUpDelegate clears itself, so the first Escape is consumed by it and the second
        // counts one popUpDelegate close. Only with both null does Escape leave the intro.
        DataBase.GetInstance.popUpDelegate = () => closed++;
        DataBase.GetInstance.doublePopUpDelegate = () => DataBase.GetInstance.doublePopUpDelegate = null;
        Run("key Escape", "wait 0.1");
        Assert.Equal(0, closed);
        Run("key Escape", "wait 0.1");
        Assert.Equal(1, closed);
        Assert.Equal("Intro", Scene);
        DataBase.GetInstance.popUpDelegate = null;
        Run("key Escape", "wait 0.1");
        Assert.Equal("WorldMap", Scene);
    }
}
