// The Intro scene: two chapter pages of cutscene panels over a full-screen canvas, the shared
// second-chapter background between them, the skip button and the manager that plays the panels.
using System;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static class IntroScene
{
    /// <summary>The panels in play order: five a chapter.</summary>
    public static readonly Type[] Panels = {
        typeof(IntroScene1_1), typeof(IntroScene1_2), typeof(IntroScene1_3), typeof(IntroScene1_4), typeof(IntroScene1_5),
        typeof(IntroScene2_1), typeof(IntroScene2_2), typeof(IntroScene2_3), typeof(IntroScene2_4), typeof(IntroScene2_5) };

    /// <summary>
    /// Each panel's images and rects (its field names) at their designed positions, in pixels from the
    /// screen's centre, where the panels' off-screen starts (x -580 / 580, y -860) put them too.
    /// </summary>
    public static readonly (string field, float x, float y)[][] Parts = {
        new[] { ("image_1", -300f, 700f), ("image_2", 0f, 700f), ("image_3", 300f, 700f) },
        new[] { ("animationRect", -250f, 350f) },
        new[] { ("animationRect", 250f, 20f) },
        new[] { ("animationRect", -120f, -330f) },
        new[] { ("animationImg", 160f, -700f) },
        new[] { ("animationRect", -260f, 620f) },
        new[] { ("animationRect", 260f, 600f) },
        new[] { ("animationRect", -40f, 180f), ("animationImg", 40f, 120f) },
        new[] { ("animationImg", 0f, -260f) },
        new[] { ("rect_1", 0f, -640f), ("image_1", -300f, -560f), ("image_2", 0f, -720f), ("image_3", 300f, -800f) } };

    public static void Build()
    {
        Kept();
        EventSystemObj();
        Add<Camera>("Main Camera").tag = "MainCamera";
        Transform canvas = Obj("Canvas").transform;
        Transform page1 = Obj("Chapter1", canvas, 540, 960).transform;
        // Chapter 2 is drawn over chapter 1 once its background has faded in.
        Image bg = Add<Image>("Chapter2Bg", canvas, 540, 960);
        bg.color = new Color(1, 1, 1, 0);
        Transform page2 = Obj("Chapter2", canvas, 540, 960).transform;

        IIntroAnimation[] panels = new IIntroAnimation[Panels.Length];
        for (int i = 0; i < panels.Length; i++)
        {
            panels[i] = (IIntroAnimation)Obj(Panels[i].Name, i < 5 ? page1 : page2).AddComponent(Panels[i]);
            SetField(panels[i], "chapter2BgImg", bg);
            foreach ((string field, float x, float y) in Parts[i])
            {
                GameObject part = Obj(Panels[i].Name + "_" + field, panels[i].transform, x, y);
                SetField(panels[i], field, field.Contains("Rect") || field.StartsWith("rect") ? (object)part.transform : part.AddComponent<Image>());
            }
            if (i > 0)
                panels[i - 1].NextAnimation = panels[i];
        }

        IntroManager manager = Add<IntroManager>("IntroManager");
        SetField(manager, "introAnimationSet", panels);
        SetField(panels[panels.Length - 1], "introManager", manager);
        Btn("SkipBtn", canvas, manager, "SkipBtn").transform.localPosition = new Vector3(980, 1840, 0);
    }
}
