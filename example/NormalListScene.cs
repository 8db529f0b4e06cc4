// The NormalList scene: per level a scroll view of pages (one page a chapter) of stage buttons, the
// chapter buttons, the stage panel, the multi-part panel, and the back and arrow buttons.
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static class NormalListScene
{
    /// <summary>Stage keys per page, and the size of each button; key 8 is a 2x2 multi-part stage.</summary>
    public static readonly string[][][] Pages = {
        new[] { new[] { "1", "2", "3", "4" }, new[] { "5", "6", "7", "8" } },
        new[] { new[] { "9", "10", "11", "12" } },
        new[] { new[] { "13", "14", "15", "16" } } };

    /// <summary>
    /// Builds the scene around NormalListManager. Each of three levels gets a scroll view with one
    /// page per Pages entry and one chapter button per page; then come the shared multi-part panel
    /// and a final Fill. The per-level arrays are collected in the loop and stored on the manager
    /// only afterwards.
    /// </summary>
    public static void Build()
    {
        Kept();
        EventSystemObj();
        Add<Camera>("Main Camera").tag = "MainCamera";
        Transform canvas = Obj("Canvas").transform;
        NormalListManager list = Add<NormalListManager>("NormalListManager", canvas, 540, 960);
        Transform panel = Obj("StagePanel", canvas, 540, 960).transform;
        SetField(list, "bgRect", panel);
        SetField(list, "fadeinImg", Add<Image>("Fade", canvas, 540, 960, false));
        SetField(list, "backBtn", Btn("BackBtn", canvas, list, "BackButtonClick").transform);
        SetField(list, "clearNumberText", Add<Text>("ClearCount", canvas, 540, 100));
        SetField(list, "curSelectedChapterImgRect", Obj("ChapterHighlighter", canvas).transform);
        list.clearEftObj = Prefab("ClearEffect");
        list.fingerRect = Obj("TutorialFinger", canvas, 0, 0, false).transform as RectTransform;
        // The stage finger is a child of the stage panel, so it moves with the panel. The tutorial
        // finger stays on the canvas.
        list.popupFingerRect = Obj("StageFinger", panel, 0, 0, false).transform as RectTransform;

        // Only three levels: level indexes both these names and Pages, which has three rows.
        string[] levels = { "Easy", "Normal", "Hard" };
        GameObject[] views = new GameObject[3], arrows = new GameObject[3], backgrounds = new GameObject[3];
        NormalStageButtonSetting[][] pages = new NormalStageButtonSetting[3][];
        NormalChaterBtn[][] chapters = new NormalChaterBtn[3][];
        for (int level = 0; level < 3; level++)
        {
            backgrounds[level] = Obj(levels[level] + "Chapters", canvas, 540, 1200, false);
            views[level] = Obj(levels[level] + "ScrollView", panel);
            (views[level].transform as RectTransform).sizeDelta = new Vector2(1080, 1400);
            // Each view's pages go into its Content, and the snap is given that Content through
            // SetField.
            HorizontalScrollSnap snap = views[level].AddComponent<HorizontalScrollSnap>();
            RectTransform content = Obj("Content", views[level].transform).transform as RectTransform;
            SetField(snap, "content", content);
            arrows[level] = Obj(levels[level] + "Arrows", panel);
            // The arrows call NextOrBeforeBtnEvent on that level's own snap: true for next, false
            // for previous.
            Btn("NextPage", arrows[level].transform, snap, "NextOrBeforeBtnEvent", true);
            Btn("PrevPage", arrows[level].transform, snap, "NextOrBeforeBtnEvent", false);

            pages[level] = new NormalStageButtonSetting[Pages[level].Length];
            chapters[level] = new NormalChaterBtn[Pages[level].Length];
            // Page p and chapter p belong together. Easy's two pages give chapter buttons at x
            // -200 and 200; Normal and Hard get one each, at -200.
            for (int p = 0; p < Pages[level].Length; p++)
            {
                pages[level][p] = Page(content, list, Pages[level][p]);
                Button chapter = Btn("Chapter" + p, backgrounds[level].transform, null, null);
                chapter.transform.localPosition = new Vector3(-200 + 400 * p, 0, 0);
                Add<Text>("ChapterCount" + p, chapter.transform);
                chapters[level][p] = chapter.gameObject.AddComponent<NormalChaterBtn>();
            }
        }
        SetField(list, "stageScrollViewSet", views);
        SetField(list, "stageScrollBtnSet", arrows);
        SetField(list, "chapterBackgroundObjSet", backgrounds);
        SetField(list, "easyStageButtonSetting", pages[0]);
        SetField(list, "normalStageButtonSetting", pages[1]);
        SetField(list, "hardStageButtonSetting", pages[2]);
        SetField(list, "easyChapterBtnSet", chapters[0]);
        SetField(list, "normalChapterBtnSet", chapters[1]);
        SetField(list, "hardChapterBtnSet", chapters[2]);

        // One multi-part panel serves every level. Its piece area is 800 by 800, the count sits
        // 450 pixels below centre, and it links back to the list manager.
        NormalBigmapManager parts = Add<NormalBigmapManager>("BigmapPanel", canvas, 540, 960, false);
        SetField(parts, "normalListManager", list);
        parts.bigMapPanel = parts.transform as RectTransform;
        parts.partParent = Obj("Parts", parts.transform).transform as RectTransform;
        parts.partParent.sizeDelta = new Vector2(800, 800);
        parts.clearNumText = Add<Text>("PartCount", parts.transform, 0, -450);
        parts.partBtnObj = PartButton();
        SetField(list, "normalBigmapManager", parts);
        Fill(canvas.gameObject);
    }

    /// <summary>
    /// Builds one page: a CanvasGroup, a Buttons holder and one StageBtn per key. It writes slot 0
    /// of stageDataSet, so that array must already have a slot.
    /// </summary>
    static NormalStageButtonSetting Page(Transform content, NormalListManager list, string[] keys)
    {
        NormalStageButtonSetting page = Add<NormalStageButtonSetting>("Page", content);
        page.stageButtonCanvasGroup = page.gameObject.AddComponent<CanvasGroup>();
        page.btnSetObject = Obj("Buttons", page.transform);
        page.stageDataSet[0] = new NormalStageButtonSetting.StageDataSet { stageNumSet = keys };
        page.stageButtonSet = new StageBtn[keys.Length];
        for (int i = 0; i < keys.Length; i++)
        {
            Button button = Btn("Stage" + keys[i], page.btnSetObject.transform, null, null);
            // Buttons are 200 pixels apart from x -300, so four keys land at -300, -100, 100 and
            // 300.
            button.transform.localPosition = new Vector3(-300 + 200 * i, 0, 0);
            StageBtn stage = button.gameObject.AddComponent<StageBtn>();
            button.onClick.AddPersistentListener(stage, "OnClick");
            SetField(stage, "normalListManager", list);
            // The Dictionary indexer throws for a key mapData lacks. Key 8 has bigMap set, so it
            // is the one 2x2 button.
            stage.mySize = DataBase.GetInstance.mapData[keys[i]].bigMap ? StageBtn.SIZE.Size2x2 : StageBtn.SIZE.Normal;
            stage.btnImg = button.GetComponent<Image>();
            stage.imageName = Add<Text>("StageName" + keys[i], button.transform);
            stage.saveImg = Add<Image>("SavedMark" + keys[i], button.transform);
            // The saved mark exists on every button, but its Image starts disabled.
            stage.saveImg.enabled = false;
            page.stageButtonSet[i] = stage;
        }
        return page;
    }

    /// <summary>The piece button prefab, shared with the BigmapList scene's tiles.</summary>
    public static GameObject PartButton()
    {
        // Builds the PartButton prefab and runs Fill on it before returning it. BigmapListScene's
        // panel takes its tiles from this same call.
        GameObject prefab = Prefab("PartButton");
        BigMapBtn part = prefab.AddComponent<BigMapBtn>();
        part.btnImg = prefab.AddComponent<Image>();
        prefab.AddComponent<Button>();
        part.saveImg = Add<Image>("SavedMark", prefab.transform);
        part.numText = Add<Text>("PartNumber", prefab.transform);
        Fill(prefab);
        return prefab;
    }
}
