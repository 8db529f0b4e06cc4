// The BigmapList scene: per level a row of chapter buttons on the sliding background, the chapter
// marker, the part icons and falling petals, and the chapter panel with its tiles, illustration and
// text box, wired to BigmapListManager and BigmapStageSetting.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static class BigmapListScene
{
    /// <summary>
    /// Builds the scene in dependency order: camera and canvas, then the manager, then everything
    /// that SetField hands to it, with the chapter panel last. The panel needs the manager as its
    /// owner. Fill runs only once the canvas tree is complete.
    /// </summary>
    public static void Build()
    {
        Kept();
        EventSystemObj();
        Add<Camera>("Main Camera").tag = "MainCamera";
        Transform canvas = Obj("Canvas").transform;
        // The manager sits at 540, 960, the same centre point the full-screen Fade and the chapter
        // panel use.
        BigmapListManager list = Add<BigmapListManager>("BigmapListManager", canvas, 540, 960);
        // The background slides up to its anchored position 0: its children are laid out in screen pixels.
        Transform bg = Obj("Background", canvas).transform;
        SetField(list, "bgRect", bg);
        SetField(list, "fadeinImg", Add<Image>("Fade", canvas, 540, 960, false));
        SetField(list, "levelTextImg", Add<Image>("LevelTitle", bg, 540, 1700));
        SetField(list, "backBtn", Btn("BackBtn", canvas, list, "BackBtnClick").transform);
        SetField(list, "noAdBtn", Add<Image>("NoAdBtn", canvas, 980, 1850).transform);

        // One sprite of each kind is made once, and every chapter button of every level points at
        // the same three.
        Sprite clear = Blank("ChapterCleared"), open = Blank("ChapterOpen"), locked = Blank("ChapterLocked");
        DataBase db = DataBase.GetInstance;
        // The four names index db.bigMapData in step, so it must hold at least four rows. That
        // field is only filled in DataBase.Awake. The names are lower case because they also form
        // the manager's field names, such as easyChapterBtnSet and hiddenChapterBtnSet.
        string[] levels = { "easy", "normal", "hard", "hidden" };
        GameObject[] stages = new GameObject[levels.Length];
        for (int level = 0; level < levels.Length; level++)
        {
            stages[level] = Obj(levels[level] + "Chapters", bg, 0, 0, false);
            string[] keys = db.bigMapData[level].mapKey;
            BigmapChapterBtn[] set = new BigmapChapterBtn[keys.Length];
            for (int i = 0; i < keys.Length; i++)
            {
                Button button = Btn("Chapter" + keys[i], stages[level].transform, null, null);
                // Chapters are 480 pixels apart from x 300 at height 1200. Easy's two keys land at
                // 300 and 780, and each other level's single chapter at 300.
                button.transform.localPosition = new Vector3(300 + 480 * i, 1200, 0);
                Add<Text>("ChapterCount" + keys[i], button.transform);
                set[i] = button.gameObject.AddComponent<BigmapChapterBtn>();
                set[i].chapterClearSpr = clear;
                set[i].chapterNonclearSelectedSpr = open;
                set[i].chapterNonclearUnSelectedSpr = locked;
            }
            // There is one button per mapKey, in mapKey order, so index i of the set matches
            // bigMapData[level].mapKey[i].
            SetField(list, levels[level] + "ChapterBtnSet", set);
        }
        SetField(list, "bigmapStageObjectSet", stages);
        BigmapSelectedStageImg marker = Add<BigmapSelectedStageImg>("ChapterMarker", bg);
        marker.gameObject.AddComponent<Image>();
        SetField(list, "bigmapSelectedStageImg", marker);
        SetField(list, "tutorialFingerObj", Obj("TutorialFinger", bg, 0, 0, false));

        // One part icon a chapter; on Easy the cleared chapter's icon plays its unlock.
        Sprite partLocked = Blank("PartLocked"), partUnlocked = Blank("PartUnlocked");
        // It is parented to the canvas, not the background, so the background's slide does not
        // move it.
        GameObject newIllust = Obj("NewIllustEvent", canvas, 540, 500, false);
        newIllust.AddComponent<Image>();
        SetField(list, "getNewIllustEventObj", newIllust);
        List<GetPartEvent> parts = new List<GetPartEvent>();
        foreach (DataBase.BigMapData levelData in db.bigMapData)
        {
            foreach (string key in levelData.mapKey)
            {
                // Icons are numbered across all levels, not per level. parts.Count runs 0 to 4
                // over the five keys, giving x 140, 340, 540, 740, 940 at y 300 and delays 0, 0.1,
                // 0.2, 0.3 and 0.4.
                GetPartEvent part = Add<GetPartEvent>("Part" + key, bg, 140 + 200 * parts.Count, 300);
                part.gameObject.AddComponent<Image>();
                SetField(part, "lockSpr", partLocked);
                SetField(part, "unlockSpr", partUnlocked);
                SetField(part, "getPartStageNum", key);
                SetField(part, "delayTime", 0.1f * parts.Count);
                parts.Add(part);
            }
        }
        SetField(list, "getPartEventSet", parts.ToArray());

        // Petals fall from the top edge of the background.
        Transform petals = Obj("Petals", bg, 540, 1920).transform;
        // The three petals sit at x -300, 0 and 300 around the Petals root, each with its own
        // FlowerFallAnimation.
        for (int i = 0; i < 3; i++)
        {
            Add<Image>("Petal" + i, petals, -300 + 300 * i, 0).gameObject.AddComponent<FlowerFallAnimation>();
        }

        // Panel also sets popupBackGroundImg, nextBtn, beforeBtn and popupTutorialFingerRect on
        // the manager, so those fields are wired though Build never names them.
        SetField(list, "bigMapStageMaker", Panel(canvas, list));
        Fill(canvas.gameObject);
    }

    /// <summary>The chapter panel: dim, body with the framed tiles over the illustration, the text box and buttons.</summary>
    static BigmapStageSetting Panel(Transform canvas, BigmapListManager list)
    {
        BigmapStageSetting stage = Add<BigmapStageSetting>("BigMapPanel", canvas, 540, 960, false);
        SetField(stage, "bigmapListManager", list);
        stage.bigMapPanel = stage.transform as RectTransform;
        stage.myImg = stage.gameObject.AddComponent<Image>();
        // Everything but the root Image hangs under PanelBody, so moving myObjPos moves the whole
        // body and leaves the root in place.
        stage.myObjPos = Obj("PanelBody", stage.transform).transform as RectTransform;
        Transform body = stage.myObjPos;
        SetField(list, "popupBackGroundImg", Add<Image>("PanelBackground", body));
        // The frame is raised 110 pixels. The illustration, the 400 by 400 tile area and the grid
        // lines are its children, so all three share its centre.
        stage.myRect = Obj("Frame", body, 0, 110).transform as RectTransform;
        stage.bigMapClearIllustImg = Add<Image>("Illust", stage.myRect);
        stage.bigMapClearIllustRect = stage.bigMapClearIllustImg.rectTransform;
        stage.myBtnBgObjRect = Obj("Tiles", stage.myRect).transform as RectTransform;
        stage.myBtnBgObjRect.sizeDelta = new Vector2(400, 400);
        stage.myLineObjRect = Obj("Lines", stage.myRect).transform as RectTransform;
        // The text box is 250 pixels below the body centre, with the name 40 above its story. The
        // piece count at -120 sits between the frame and the text box.
        stage.textBoxGroup = Add<CanvasGroup>("TextBox", body, 0, -250);
        stage.mapName = Add<Text>("MapName", stage.textBoxGroup.transform, 0, 40);
        stage.mapContent = Add<Text>("MapStory", stage.textBoxGroup.transform);
        stage.clearNumText = Add<Text>("PieceCount", body, 0, -120);
        stage.nextBtnObj = Btn("NextChapterBtn", body, stage, "NextButtonClickEvent").gameObject;
        stage.beforeBtnObj = Btn("PrevChapterBtn", body, stage, "BeforeButtonClickEvent").gameObject;
        stage.illustChangeBtn = Btn("IllustBtn", body, stage, "IllustVisibleSetting").gameObject;
        SetField(list, "nextBtn", stage.nextBtnObj.transform);
        SetField(list, "beforeBtn", stage.beforeBtnObj.transform);
        SetField(list, "popupTutorialFingerRect", Obj("PanelFinger", body, 0, 0, false).transform);

        // The tile button comes from the same builder NormalListScene uses for its parts panel, so
        // both share one BigMapBtn layout.
        stage.bigMapBtnObj = NormalListScene.PartButton();
        stage.bigMapLineObj_H = Prefab("GridLineH");
        stage.bigMapLineObj_H.AddComponent<Image>();
        stage.bigMapLineObj_W = Prefab("GridLineW");
        stage.bigMapLineObj_W.AddComponent<Image>();
        GameObject eft = Prefab("GetNewBigmapEft");
        GetNewBigmapEft flash = eft.AddComponent<GetNewBigmapEft>();
        flash.myImg = eft.AddComponent<Image>();
        flash.myRect = eft.transform as RectTransform;
        stage.getBigmapEft = eft;
        return stage;
    }
}
