// The Game scene as the editor would lay it out: the camera, the board and its clue sets in world
// units, the UI in screen pixels, the panels, popups and prefabs, wired to the scripts.
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

public static class GameScene
{
    /// <summary>
    /// Builds the scene around a cross-linked GameManager and GameUImanager, created first because
    /// nearly every later step stores a reference into one of them. The order is: board and
    /// markers, clue lines, cancel zone, bottom controls, option bar, then panels and tutorials.
    /// Fill then runs on the manager, the canvas and the tutorial prefab.
    /// </summary>
    public static void Build()
    {
        Kept();
        EventSystemObj();
        Camera cam = Add<Camera>("Main Camera");
        cam.tag = "MainCamera";
        // The orthographic size of 5.5 shows 11 world units, y -4.2 to 6.8 around the camera's
        // 1.3. The board, cancel zone and fade below all fall inside that span.
        cam.transform.position = new Vector3(2.1f, 1.3f, -20f);
        cam.orthographicSize = 5.5f;

        GameManager gm = Add<GameManager>("GameManager");
        // The canvas is created inline as the UI object's parent and recovered from
        // ui.transform.parent, so every canvas child below shares it.
        GameUImanager ui = Add<GameUImanager>("GameUI", Obj("Canvas").transform);
        Transform canvas = ui.transform.parent;
        gm.gameUIManager = ui;
        ui.gameManager = gm;
        ui.mainCamera = cam;
        ui.cameraPos = cam.transform;
        ui.magnifyGlassCamera = Add<Camera>("MagnifyCamera", null, 0, 0, false);

        // The board: five world units wide, the picture one unit wide inside the zoomed root.
        Transform view = Obj("BoardView", null, 2.1f, 1f).transform;
        // Scale 5 makes the one-unit picture five world units. With the root at 2.1, 1 the board
        // spans x -0.4 to 4.6 and y -1.5 to 3.5.
        view.localScale = new Vector3(5, 5, 1);
        GameObject board = Obj("GameBoard", view);
        gm.gameBoard = board;
        ui.gameBoardObj = board;
        gm.boardImage = Add<SpriteRenderer>("BoardImage", board.transform);
        gm.boardImage.tag = "Board";
        // The collider matches the one-by-one picture in local units with a thin 0.01 depth, so
        // its hit area is exactly the picture's square.
        gm.boardImage.gameObject.AddComponent<BoxCollider>().size = new Vector3(1, 1, 0.01f);
        // MinPos and MaxPos sit at ±0.499, just inside the collider's ±0.5 edges. Scaled by 5,
        // that is ±2.495 world units from the board centre.
        gm.minPos = Obj("MinPos", board.transform, -0.499f, -0.499f).transform;
        gm.maxPos = Obj("MaxPos", board.transform, 0.499f, 0.499f).transform;
        gm.heightTileSelectViewer = Obj("HeightSelectViewer", board.transform, 0, 0, false);
        gm.widthTileSelectViewer = Obj("WidthSelectViewer", board.transform, 0, 0, false);
        // The limits mix spaces. ViewMin and ViewMaxUp are world objects. ViewMaxRight and
        // ViewMinDown are canvas children at pixels 1030, 960 and 540, 420.
        gm.viewMinObj = Obj("ViewMin", null, -0.6f, 0).transform;
        gm.viewMaxObj_Up = Obj("ViewMaxUp", null, 0, 3.3f).transform;
        gm.viewMaxObj_Right = Obj("ViewMaxRight", canvas, 1030, 960).transform;
        gm.viewMinObj_Down = Obj("ViewMinDown", canvas, 540, 420).transform;
        gm.failImage = Prefab("FailMark");
        gm.failImage.AddComponent<SpriteRenderer>();
        gm.checkImage = Prefab("CheckMark");
        gm.checkImage.AddComponent<SpriteRenderer>();
        gm.dragObj = Prefab("DragMark");
        gm.dragObj.AddComponent<SpriteRenderer>();
        // The array needs maxHp + 1 sprites so every value from 0 to maxHp has one. With maxHp 3,
        // the loop makes sprites named 0, 1, 2 and 3.
        gm.hpNumSet = new Sprite[gm.maxHp + 1];
        for (int i = 0; i <= gm.maxHp; i++)
            gm.hpNumSet[i] = Blank(i.ToString());
        // The HP group hangs off the zoomed view at local 0.45, 0.6, which is 2.25 and 3 world
        // units from the view's origin, so it scales with the board.
        Transform hp = Obj("HpPanel", view, 0.45f, 0.6f).transform;
        gm.hpPanel = hp.gameObject;
        gm.hpImg = Add<SpriteRenderer>("HpHeart", hp);
        gm.xImg = Add<SpriteRenderer>("HpX", hp);
        gm.hpNumImg = Add<SpriteRenderer>("HpNumber", hp);
        SpriteRenderer mask = Add<SpriteRenderer>("ZoomMask", view);
        mask.enabled = false;
        // A single disabled mask renderer makes up the whole maskSpriteSet array.
        SetField(gm, "maskSpriteSet", new[] { mask });

        LineSetting lines = Add<LineSetting>("LineSetting");
        gm.lineSetting = lines;
        lines.gameManager = gm;
        lines.gameBoard = board;
        lines.linePrefab = Prefab("GridLine");
        lines.linePrefab.AddComponent<SpriteRenderer>();
        lines.numberPrefab = Prefab("Number");
        lines.numberPrefab.AddComponent<Text>();
        // Both clue number roots are children of the zoomed view, so the numbers scale and move
        // with the board.
        lines.colNumberSet = Obj("ColNumbers", view).transform;
        lines.rowNumberSet = Obj("RowNumbers", view).transform;

        // The drop zone above the board that cancels a stroke lifted over it.
        GameObject zone = Obj("CancelZone", null, 2.1f, 5.3f);
        zone.tag = "CancelObj";
        // The zone is 3 wide and 0.8 tall at y 5.3. That is above the board's top edge at 3.5 and
        // below the camera's top at 6.8.
        zone.AddComponent<BoxCollider>().size = new Vector3(3, 0.8f, 0.1f);
        ui.cancelObj = zone.AddComponent<CancelObj>();
        // The fade renderer sits at the camera's x and y, so it is centred on the view.
        ui.fadeObjRenderer = Add<SpriteRenderer>("Fade", null, 2.1f, 1.3f);

        // Bottom buttons: fill / check / pad drag, the pad and the pen.
        ui.selectBtnSet = Obj("SelectBtnSet", canvas, 540, 215).transform as RectTransform;
        // Each button passes the same bool to ChangeFillMode and to tileFillImgChange, so the mode
        // and its button picture get one value per click: true for fill, false for check.
        Button select = Btn("SelectBtn", ui.selectBtnSet, gm, "ChangeFillMode", true);
        select.onClick.AddPersistentListener(ui, "tileFillImgChange", true);
        Button check = Btn("CheckBtn", ui.selectBtnSet, gm, "ChangeFillMode", false);
        check.onClick.AddPersistentListener(ui, "tileFillImgChange", false);
        ui.selectBtn = select.transform as RectTransform;
        ui.checkBtn = check.transform as RectTransform;
        ui.selectBtnImg = select.GetComponent<Image>();
        ui.checkBtnImg = check.GetComponent<Image>();
        Button drag = Btn("PadDragBtn", ui.selectBtnSet, gm, "UsePadDrag");
        ui.padDragObj = drag.GetComponent<Image>();
        ui.dragBtn = drag.transform as RectTransform;
        // SelectBtnSet, PadControllerSet and PenControllerSet all start at 540, 215. BtnSetPos is
        // a second point 115 pixels higher.
        ui.btnSetPos = Obj("BtnSetPos", canvas, 540, 330).transform as RectTransform;

        ui.padControllerSet = Obj("PadControllerSet", canvas, 540, 215).transform as RectTransform;
        // The four arrows' Images are kept on the UI manager. The centre key, DIRECTION.NONE, is
        // built the same way, but its Image is dropped.
        ui.padUpBtnImg = Pad("PadUp", ui.padControllerSet, gm, GameManager.DIRECTION.UP);
        ui.padDownBtnImg = Pad("PadDown", ui.padControllerSet, gm, GameManager.DIRECTION.DOWN);
        ui.padLeftBtnImg = Pad("PadLeft", ui.padControllerSet, gm, GameManager.DIRECTION.LEFT);
        ui.padRightBtnImg = Pad("PadRight", ui.padControllerSet, gm, GameManager.DIRECTION.RIGHT);
        Pad("PadClick", ui.padControllerSet, gm, GameManager.DIRECTION.NONE);

        ui.penControllerSet = Obj("PenControllerSet", canvas, 540, 215).transform as RectTransform;
        Btn("PenDragBtn", ui.penControllerSet, gm, "UsePenDrag");
        gm.penObj = Obj("Pen", canvas, 540, 960);
        // PenCursor lives on the pen controller set and is given the game manager through
        // SetField.
        SetField(ui.penControllerSet.gameObject.AddComponent<PenCursor>(), "gameManager", gm);

        // The option bar and its settings.
        OptionOnOffAni optionAni = Add<OptionOnOffAni>("OptionOnOffAni", canvas);
        ui.optionOnOffAni = optionAni;
        // The bar spans the full 1080-pixel width, 300 tall, at y 1650. OptionOnOffAni is given
        // both this bar and the pad set.
        RectTransform bar = Obj("OptionBar", canvas, 540, 1650).transform as RectTransform;
        bar.sizeDelta = new Vector2(1080, 300);
        optionAni.optionBar = bar;
        optionAni.padControllerSet = ui.padControllerSet;
        ui.optionBar = bar.gameObject;
        ui.optionBarBackBoard = Btn("OptionBarBackBoard", canvas, ui, "OptionBarOff").gameObject;
        ui.optionBarBackBoard.SetActive(false);
        ui.optionBtnImg = Btn("OptionBtn", canvas, ui, "OptionBarOn").GetComponent<Image>();
        ui.backBtn = Btn("BackBtn", canvas, gm, "GoList").gameObject;
        // The toggles pass true to their setting methods, and UILeftBtn and UIRightBtn both call
        // UIModeSetting with true. The control buttons pass 1 and 2, and the speed buttons pass
        // their own index 0 to 2, matching padSpeedBtnSet.
        ui.bgmBtnImg = Btn("BgmBtn", bar, ui, "BgmModeSetting", true).GetComponent<Image>();
        ui.soundBtnImg = Btn("SoundBtn", bar, ui, "SoundModeSetting", true).GetComponent<Image>();
        ui.lifeBtnImg = Btn("LifeBtn", bar, ui, "LifeModeSetting", true).GetComponent<Image>();
        ui.autoCheckBtnImg = Btn("AutoCheckBtn", bar, ui, "AutoCheckModeSetting", true).GetComponent<Image>();
        ui.autoFillBtnImg = Btn("AutoFillBtn", bar, ui, "AutoFillModeSetting", true).GetComponent<Image>();
        ui.drawColorBtnImg = Btn("DrawColorBtn", bar, ui, "DrawColorModeSetting", true).GetComponent<Image>();
        ui.uiChangeLeftBtnImg = Btn("UILeftBtn", bar, ui, "UIModeSetting", true).GetComponent<Image>();
        ui.uiChangeRightBtnImg = Btn("UIRightBtn", bar, ui, "UIModeSetting", true).GetComponent<Image>();
        ui.controlPadBtnImg = Btn("ControlPadBtn", bar, ui, "ControlModeChange", 1).GetComponent<Image>();
        ui.penPadBtnImg = Btn("PenPadBtn", bar, ui, "ControlModeChange", 2).GetComponent<Image>();
        ui.padSpeedBtnSet = new Transform[3];
        for (int i = 0; i < 3; i++)
            ui.padSpeedBtnSet[i] = Btn("PadSpeed" + i, bar, ui, "PadSpeedChange", i).transform;
        Btn("RestartBtn", bar, gm, "Restart");
        // XPosBtn and YPosBtn hang on the canvas, not the bar, and call the game manager directly.
        Btn("XPosBtn", canvas, gm, "XposChange");
        Btn("YPosBtn", canvas, gm, "YposChange");

        ui.selectNumViewObj = Obj("SelectNumView", canvas, 0, 0, false);
        ui.selectNumText = Add<Text>("SelectNum", ui.selectNumViewObj.transform);
        ui.noTouchPanel = Obj("NoTouchPanel", canvas, 540, 960, false);
        ui.noTouchPanel.AddComponent<Image>();
        // The skip button is switched off and stored on the game manager as
        // clearEventNoTouchPanelObj.
        GameObject clearSkip = Btn("ClearEventSkip", canvas, gm, "SkipNonColorClearEvent").gameObject;
        clearSkip.SetActive(false);
        SetField(gm, "clearEventNoTouchPanelObj", clearSkip);

        // The panels are added after the controls, so they are later siblings on the canvas. The
        // first tutorial is a prefab; the cancel tutorial is a canvas child.
        ui.failObj = FailPanel(canvas, gm);
        ui.SuccessObj = SuccessPanel(canvas, gm, ui);
        ui.tutorialObj = FirstTutorial();
        gm.tutorialObj = CancelTutorial(canvas);

        Fill(gm.gameObject);
        // ui.transform.parent is the canvas. The tutorial prefab sits under neither root, so it
        // gets its own Fill.
        Fill(ui.transform.parent.gameObject);
        Fill(ui.tutorialObj);
    }

    /// <summary>
    /// Builds one pad key: a PadBtn given its manager and direction, plus an Image that goes back
    /// to the caller.
    /// </summary>
    static Image Pad(string name, Transform parent, GameManager gm, GameManager.DIRECTION dir)
    {
        GameObject obj = Obj(name, parent);
        PadBtn pad = obj.AddComponent<PadBtn>();
        SetField(pad, "gameManager", gm);
        SetField(pad, "direction", dir);
        return obj.AddComponent<Image>();
    }

    /// <summary>
    /// Both buttons call GameManager directly, GoList and Restart. The fail script's myGroup is the
    /// CanvasGroup on the panel root.
    /// </summary>
    static GameObject FailPanel(Transform canvas, GameManager gm)
    {
        GameObject panel = Obj("FailPanel", canvas, 540, 960, false);
        GameFailAnimationManager fail = panel.AddComponent<GameFailAnimationManager>();
        fail.listBtn = Btn("FailListBtn", panel.transform, gm, "GoList").gameObject;
        fail.retryBtn = Btn("RetryBtn", panel.transform, gm, "Restart").gameObject;
        fail.myGroup = panel.AddComponent<CanvasGroup>();
        return panel;
    }

    /// <summary>
    /// The success script gets both managers. Its list and next buttons call GoList and
    /// GoNextStage, and its clue name text sits inside its own background image.
    /// </summary>
    static GameObject SuccessPanel(Transform canvas, GameManager gm, GameUImanager ui)
    {
        GameObject panel = Obj("SuccessPanel", canvas, 540, 960, false);
        GameSuccessAnimationManager success = panel.AddComponent<GameSuccessAnimationManager>();
        success.gameManager = gm;
        success.gameUIManager = ui;
        success.listBtn = Btn("ListBtn", panel.transform, gm, "GoList").gameObject;
        success.nextBtn = Btn("NextBtn", panel.transform, gm, "GoNextStage").gameObject;
        success.bgImg = panel.AddComponent<CanvasGroup>();
        success.clueTextObj = Add<Text>("ClueName", Add<Image>("ClueNameBg", panel.transform).transform);
        return panel;
    }

    /// <summary>The first-play popup prefab: five tiles of one line, four steps, previous / next.</summary>
    static GameObject FirstTutorial()
    {
        GameObject root = Prefab("FirstTutorial");
        FirstTutorialPopup popup = root.AddComponent<FirstTutorialPopup>();
        popup.tileSet = new FirstTutorialTile[5];
        for (int i = 0; i < 5; i++)
        {
            // Each tile calls CheckTile on its own FirstTutorialTile. The five tiles match the
            // five cells of each answer row.
            Button tile = Btn("TutorialTile" + i, root.transform, null, null);
            popup.tileSet[i] = tile.gameObject.AddComponent<FirstTutorialTile>();
            tile.onClick.AddPersistentListener(popup.tileSet[i], "CheckTile");
        }
        popup.prevBtn = Btn("TutorialPrev", root.transform, popup, "PrevStage").transform;
        popup.nextBtn = Btn("TutorialNext", root.transform, popup, "NextStage").transform;
        // The cells each step asks for: a run of 3, a run of 5, runs 1 1 1, then the last page.
        bool[][] answers = {
            new[] { true, true, true, false, false },
            new[] { true, true, true, true, true },
            new[] { true, false, true, false, true },
            new bool[0] };
        popup.stepSet = new GameObject[answers.Length];
        // Step i gets answers[i] and number i, and only step 0 passes true as its last argument.
        for (int i = 0; i < answers.Length; i++)
        {
            Step1Scr step = Add<Step1Scr>("TutorialStep" + i, root.transform, 0, 0, i == 0);
            step.firstTutorialPopup = popup;
            step.myStepNum = i;
            step.isSuccess = answers[i];
            step.checkImg = new Image[0];
            popup.stepSet[i] = step.gameObject;
        }
        // The pointer hangs on step 0 only and moves 200 pixels in x, twice. GameObjReset on the
        // root holds it with a 5 second delay.
        PointerImgObj pointer = Add<PointerImgObj>("TutorialPointer", popup.stepSet[0].transform);
        pointer.myMovePos = new Vector2(200, 0);
        pointer.loopNum = 2;
        GameObjReset reset = root.AddComponent<GameObjReset>();
        reset.gameObj = new[] { pointer.gameObject };
        reset.delayTime = 5f;
        return root;
    }

    static GameObject CancelTutorial(Transform canvas)
    {
        // The close button calls ExitPanel on the tutorial itself, and the object is returned for
        // GameManager.tutorialObj.
        CancelTutorialObj tutorial = Add<CancelTutorialObj>("CancelTutorial", canvas, 540, 960, false);
        Btn("CancelTutorialClose", tutorial.transform, tutorial, "ExitPanel");
        return tutorial.gameObject;
    }
}
