/*
 * Shows one big map as a grid of piece buttons cut from a shared atlas, along with its name,
 * description, cleared-piece count and a reveal illustration. MapSetting loads the map's DataBase
 * entry and sizes the panel to the map's aspect ratio. It then calls BtnSetting, which rebuilds
 * the buttons and grid lines and uses PlayerPrefs to pick a state: already cleared, just cleared
 * (plays GetNewBigmapEft and then types the name), or in progress. OpenBigMapPanel and
 * CloseBigMapPanel animate the panel out from, and back to, a stored start position. The next and
 * previous buttons step the numeric map key and run MapSetting again.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BigmapStageSetting : MonoBehaviour {
    [SerializeField]
    private BigmapListManager bigmapListManager;
    public RectTransform bigMapPanel;
    public RectTransform myObjPos;
    private string key;
    /// <summary>
    /// Entry for the current key, refreshed on every MapSetting call and read by the button, line
    /// and text setup that follows.
    /// </summary>
    private DataBase.MapData mapData;
    public RectTransform myRect;
    public Image myImg;
    public RectTransform myBtnBgObjRect;
    public RectTransform myLineObjRect;
    public CanvasGroup textBoxGroup;
    public Image bigMapClearIllustImg;
    public RectTransform bigMapClearIllustRect;
    public Text mapName;
    public Text mapContent;
    public Text clearNumText;
    public GameObject bigMapBtnObj;
    public GameObject nextBtnObj;
    public GameObject beforeBtnObj;
    public GameObject bigMapLineObj_H;
    public GameObject bigMapLineObj_W;
    /// <summary>
    /// Clear effect spawned by BtnSetting; it is destroyed at the next MapSetting if it still
    /// exists.
    /// </summary>
    private GameObject eftObj;
    public GameObject getBigmapEft;
    public GameObject illustChangeBtn;
    private string nameText;
    private string nameContent;
    private bool isClearStage;
    /// <summary>
    /// True while the dot map is shown instead of the illustration; it only toggles for cleared
    /// maps.
    /// </summary>
    private bool onDotmap;
    /// <summary>
    /// Set when the just-cleared effect plays, and consumed once on close to start the list
    /// manager's next-map event.
    /// </summary>
    private bool onClearEvent;
    /// <summary>
    /// Length in UI units of the longer side of the map area.
    /// </summary>
    private float bgPanelSize =400;
    [HideInInspector]
    public List<BigMapBtn> btnObjSet = new List<BigMapBtn>();
    private List<RectTransform> heightLineSet = new List<RectTransform>();
    private List<RectTransform> widthLineSet = new List<RectTransform>();



    private void OnEnable() {
    }

    public void BigMapSettingStart() {
        if (DataBase.GetInstance == null) return;
    }

    public void MapSetting(string mapKey) {
        bigMapPanel.gameObject.SetActive(true);
        // Lets DataBase close this panel through the list manager; CloseBigMapPanel clears it
        // again.
        DataBase.GetInstance.popUpDelegate = bigmapListManager.BigMapPanelOff;
        mapData = DataBase.GetInstance.mapData[mapKey];
        key = mapKey;
        bigMapClearIllustImg.sprite = DataBase.GetInstance.LoadIllustSprite(mapKey);
        bigMapClearIllustImg.DOKill();
        // Starts the illustration fully transparent so the later fades reveal it.
        bigMapClearIllustImg.color = new Color(1f, 1f, 1f, 0f);

        if (eftObj != null) {
            Destroy(eftObj);
        }

        myRect.anchoredPosition = new Vector2(0, 110);
        // Grid size in pieces. The same quotients are stored as ints in LineSetting, so they are
        // whole cell counts, e.g. width 640 and size 64 give 10 columns.
        float wid = mapData.width / mapData.size;
        float hei = mapData.height / mapData.size;
        float maxValue = wid > hei ? wid : hei;
        
        // Keeps the aspect ratio with the longer side at bgPanelSize, plus a 5-unit border on the
        // outer rect. For example, 10x5 cells gives 405 by 205 and an illustration of 400 by 200.
        if (wid < hei) {
            myRect.sizeDelta = new Vector2(wid / hei * bgPanelSize + 5, bgPanelSize + 5);
            bigMapClearIllustRect.sizeDelta = new Vector2(wid / hei * bgPanelSize, bgPanelSize);
        }

        else if (wid > hei) {
            myRect.sizeDelta = new Vector2(bgPanelSize + 5, hei / wid * bgPanelSize + 5);
            bigMapClearIllustRect.sizeDelta = new Vector2(bgPanelSize, hei / wid * bgPanelSize);
        }
        else {
            myRect.sizeDelta = new Vector2(bgPanelSize + 5, bgPanelSize + 5);
            bigMapClearIllustRect.sizeDelta = new Vector2(bgPanelSize, bgPanelSize);
        }

        float unitBtnSize = myBtnBgObjRect.sizeDelta.x > myBtnBgObjRect.sizeDelta.y 
                                                            ? myBtnBgObjRect.sizeDelta.x 
                                                            : myBtnBgObjRect.sizeDelta.y;
        
        // Pixel length of one cell side, so that the longer side holds maxValue cells.
        float btnScale = unitBtnSize / maxValue;
        NextAndBeforeBtnActiveSetting();
        BtnSetting((int)wid, (int)hei, btnScale);
        // Clears the list of freshly cleared pieces after BtnSetting has used it, so their
        // staggered animation plays only once.
        DataBase.GetInstance.isClearBigmapStageSet = null;
    }

    /// <summary>
    /// Rebuilds the piece buttons, then chooses the display from PlayerPrefs: map key present or
    /// test mode means cleared; otherwise each piece is empty, cleared, saved or untouched.
    /// </summary>
    private void BtnSetting(int _width, int _height, float _size) {

        for (int j = 0; j < btnObjSet.Count; j++) {
            if (btnObjSet[j] != null) {

                btnObjSet[j].DestroyObj();
            }
        }
        btnObjSet.Clear();
        DestroyLineObj();
        // Button area is the outer rect minus its 5-unit border.
        myBtnBgObjRect.sizeDelta = new Vector2(myRect.sizeDelta.x - 5, myRect.sizeDelta.y - 5);

        
        int atlasHeight = DataBase.GetInstance.bigMapAtlas.height;

        for (int i = 0; i < _height; i++) {
            for (int j = 0; j < _width; j++) {
                GameObject obj = Instantiate(bigMapBtnObj, myBtnBgObjRect);
                obj.transform.localScale = Vector3.one;
                btnObjSet.Add(obj.GetComponent<BigMapBtn>());

                btnObjSet[btnObjSet.Count - 1].BtnPositionSetting(_size, j, i, this);
                // Texture rects start at the bottom left, so rows counted down from yPos are
                // flipped. With atlas height 1024, yPos 0 and size 64, row 0 starts at y 960.
                Rect pieceRect = new Rect(new Vector2(mapData.xPos + mapData.size * j,
                        atlasHeight - mapData.yPos - (mapData.size * (i + 1))),
                        new Vector2(mapData.size, mapData.size));
                // Pivot at the centre and 1 pixel per unit.
                btnObjSet[btnObjSet.Count - 1].clearImgSpr 
                    = Sprite.Create(DataBase.GetInstance.bigMapAtlas, pieceRect, new Vector2(0.5f, 0.5f), 1);
            }
        }



        onDotmap = false;
        // A cleared map shows the full illustration and enables its toggle. Test mode treats every
        // map as cleared.
        if (PlayerPrefs.HasKey(key) || DataBase.testMode) {
            isClearStage = true;
            illustChangeBtn.SetActive(true);
            // The map was cleared in the stage just played: navigation is hidden and stageClr is
            // reset so the event runs once. The name and description are typed only when the
            // effect calls MapNameSetting.
            if (DataBase.GetInstance.stageClr && DataBase.GetInstance.curStage == key ) {
                nextBtnObj.SetActive(false);
                beforeBtnObj.SetActive(false);
                onClearEvent = true;

                DataBase.GetInstance.stageClr = false;
                mapName.DOKill();
                mapName.alignment = TextAnchor.MiddleLeft;
                mapName.text = string.Empty;
                mapContent.DOKill();
                mapContent.text = string.Empty;
                nameText = mapData.name[DataBase.GetInstance.CurrentLanguage];
                nameContent = mapData.content[DataBase.GetInstance.CurrentLanguage];
                bigMapClearIllustImg.DOKill();
                bigMapClearIllustImg.color = new Color(1f, 1f, 1f, 0f);
                // Waits 1.5 s so the illustration appears during the clear effect.
                bigMapClearIllustImg.DOFade(1f, 0.5f).SetDelay(1.5f);
                for (int i = 0; i < btnObjSet.Count; i++) {
                    btnObjSet[i].ClearInvisableSetting(i + 1);
                }

                eftObj = Instantiate(getBigmapEft, myRect);
                RectTransform tr = eftObj.GetComponent<RectTransform>();
                tr.sizeDelta = myRect.sizeDelta + new Vector2(20, 20);
                tr.anchoredPosition = Vector2.zero;
                // The effect runs this callback just before it destroys itself.
                eftObj.GetComponent<GetNewBigmapEft>().getNewIllustEventOn = MapNameSetting;
            }
            else {

                mapName.DOKill();
                mapName.alignment = TextAnchor.MiddleLeft;
                mapName.text = mapData.name[DataBase.GetInstance.CurrentLanguage];
                mapContent.DOKill();
                mapContent.text = mapData.content[DataBase.GetInstance.CurrentLanguage];
                bigMapClearIllustImg.DOKill();
                bigMapClearIllustImg.DOFade(1f, 1f);
                for (int i = 0; i < btnObjSet.Count; i++) {
                    btnObjSet[i].InvisableSetting(i + 1);
                }
            }
            // Counts the pieces listed in completeDivision. The break counts each piece at most
            // once, even if its number is listed twice.
            int clearNum = 0;
            for (int i = 1; i <= btnObjSet.Count; i++) {
                for (int j = 0; j < mapData.completeDivision.Count; j++) {
                    int emptyNum = mapData.completeDivision[j];
                    if (i == emptyNum) {
                        clearNum++;
                        break;
                    }
                }
            }
            // Shows the non-empty piece count on both sides, e.g. "8 / 8" for 10 pieces with 2
            // empty.
            clearNumText.text = ((btnObjSet.Count - clearNum) + " / " + (btnObjSet.Count - clearNum));
        }

        else {
            isClearStage = false;
            illustChangeBtn.SetActive(false);
            // Grid lines are drawn only for maps that are not yet cleared.
            LineSetting();
            int clearCounter = 0;
            int multiEmptyCounter = 0;
            int clearEventCounter = 0;
            for (int i = 1; i <= btnObjSet.Count; i++) {
                bool isEmpty = false;
                for (int j = 0; j < mapData.completeDivision.Count; j++) {
                    int emptyNum = mapData.completeDivision[j];
                    if (i == emptyNum) {
                        // Empty pieces count toward completion but are subtracted from both sides
                        // of the counter.
                        btnObjSet[i - 1].EmptySetting(i);
                        clearCounter++;
                        multiEmptyCounter++;
                        isEmpty = true;
                        break;
                    }
                }
                if (isEmpty) continue;
                // Each piece has its own PlayerPrefs key, the map key plus "_" and the piece
                // number; a "Save_" prefixed key marks a piece with saved progress.
                string pieceKey = key + "_" + i;
                if (PlayerPrefs.HasKey(pieceKey)) {
                    btnObjSet[i - 1].ClearSetting(i);
                    clearCounter++;
                    if (DataBase.GetInstance.isClearBigmapStageSet != null && i - 1 < DataBase.GetInstance.isClearBigmapStageSet.Length &&
                        DataBase.GetInstance.isClearBigmapStageSet[i - 1]) {
                            // Pieces flagged in isClearBigmapStageSet animate 0.2 s apart in the
                            // order they are found.
                            btnObjSet[i - 1].ClearEventSetting(i, clearEventCounter * 0.2f);
                            clearEventCounter++;
                    }


                    // Once the zone just played shows as cleared, the stageClr flag is used up.
                    if (DataBase.GetInstance.curStage == key && DataBase.GetInstance.bigMapZoneNum == i &&
                        DataBase.GetInstance.stageClr) {
                        DataBase.GetInstance.stageClr = false;
                    }
                }

                else if (PlayerPrefs.HasKey("Save_" + pieceKey)) {
                    btnObjSet[i - 1].NonClearSetting(true, i);
                }
                else {
                    btnObjSet[i - 1].NonClearSetting(false, i);
                }

            }
            // Every piece is cleared or empty, so the map is complete. MapClearEvent writes the
            // map key, and the next MapSetting takes the cleared branch. The next button state was
            // set before that key existed.
            if (clearCounter == btnObjSet.Count) {
                clearNumText.text = ((clearCounter - multiEmptyCounter) + " / " + (btnObjSet.Count - multiEmptyCounter));
                MapClearEvent();
            }
            else {
                mapContent.DOKill();
                mapName.DOKill();
                clearNumText.text = ((clearCounter - multiEmptyCounter) + " / " + (btnObjSet.Count - multiEmptyCounter));
                mapName.alignment = TextAnchor.MiddleCenter;
                // An incomplete map hides its name behind "?".
                mapName.text = "?";
                mapContent.text = " ";
            }
        }
    }

    /// <summary>
    /// Draws the inner grid lines: columns minus 1 vertical lines and rows minus 1 horizontal ones.
    /// With 10 columns and a 400-unit area, they sit at x = 40, 80, … 360.
    /// </summary>
    private void LineSetting() {

        myLineObjRect.sizeDelta = myBtnBgObjRect.sizeDelta;

        int defaultWidth = mapData.width / mapData.size;
        int defaultHeight = mapData.height / mapData.size;
        float maxValue = defaultWidth > defaultHeight ? defaultWidth : defaultHeight;

        float unitBtnSize = myBtnBgObjRect.sizeDelta.x > myBtnBgObjRect.sizeDelta.y 
                                                            ? myBtnBgObjRect.sizeDelta.x 
                                                            : myBtnBgObjRect.sizeDelta.y;
        
        float btnScale = unitBtnSize / maxValue;
        // Line thickness scales against a 1280x1920 reference, so a 640-pixel-wide screen gives
        // 2-unit lines.
        float screenRatio = 1280 / (float)Screen.width;
        for (int i = 1; i < defaultWidth; i++) {
            heightLineSet.Add(Instantiate(bigMapLineObj_H, myLineObjRect.transform).GetComponent<RectTransform>());
            heightLineSet[i - 1].anchoredPosition = new Vector2(btnScale * i, 0);
            heightLineSet[i - 1].sizeDelta = new Vector2(screenRatio, myLineObjRect.sizeDelta.y);
        }
        screenRatio = 1920 / (float)Screen.height;
        for (int i = 1; i < defaultHeight; i++) {
            widthLineSet.Add(Instantiate(bigMapLineObj_W, myLineObjRect.transform).GetComponent<RectTransform>());
            widthLineSet[i - 1].anchoredPosition = new Vector2(0, btnScale * i);
            widthLineSet[i - 1].sizeDelta = new Vector2(myLineObjRect.sizeDelta.x, screenRatio);
        }
    }

    /// <summary>
    /// Removes the lines from the previous map, since LineSetting only adds to these lists.
    /// </summary>
    private void DestroyLineObj() {
        if (heightLineSet != null) {
            foreach (RectTransform rect in heightLineSet) {
                Destroy(rect.gameObject);
            }
            heightLineSet.Clear();
        }
        if (widthLineSet != null) {
            foreach (RectTransform rect in widthLineSet) {
                Destroy(rect.gameObject);
            }
            widthLineSet.Clear();
        }

    }

    /// <summary>
    /// Marks the map cleared in PlayerPrefs, then types the name over 1 s and the description over
    /// 5 s after a 2 s delay.
    /// </summary>
    private void MapClearEvent() {
        mapName.DOKill();
        mapName.alignment = TextAnchor.MiddleLeft;
        mapName.text = string.Empty;
        mapContent.DOKill();
        mapContent.text = string.Empty;
        PlayerPrefs.SetInt(key, 1);
        mapName.DOText(mapData.name[DataBase.GetInstance.CurrentLanguage], 1, true);
        mapContent.DOText(mapData.content[DataBase.GetInstance.CurrentLanguage], 5, true).SetDelay(2f);
        for (int i = 0; i < btnObjSet.Count; i++) {
            btnObjSet[i].ClearEventSetting(i + 1);
        }
    }


    /// <summary>
    /// Records the chosen map and zone in DataBase before the list manager opens the game scene.
    /// </summary>
    public void OnClick(int num) {
        SoundManager.GetInstance.playEFT(SoundManager.GetInstance.eft_BtnClick);
        DataBase.GetInstance.curStage = key;
        DataBase.GetInstance.curStageData = mapData;
        DataBase.GetInstance.bigMapZoneNum = num;
        bigmapListManager.GameSceneOpen();
    }

    /// <summary>
    /// Switches between the illustration and the piece dot map, which is allowed only on cleared
    /// maps.
    /// </summary>
    public void IllustVisibleSetting() {
        if (!isClearStage) return;
        onDotmap = !onDotmap;
        bigMapClearIllustImg.DOKill();
        if (!onDotmap) {
            bigMapClearIllustImg.DOFade(1f, 1f);
        }
        else {
            bigMapClearIllustImg.DOFade(0f, 1f);
        }
        for (int i = 0; i < btnObjSet.Count; i++) {
            btnObjSet[i].VisibleSetting(onDotmap, i);
        }
    }

    public void OpenBigMapPanel(Vector3 startPosition) {
        // Saved so that CloseBigMapPanel can shrink the panel back to this point.
        DataBase.GetInstance.bigMapAnimationStartPos = startPosition;

        myImg.DOKill(false);
        myImg.color = Color.clear;
        myImg.DOFade(0.5f, 0.8f);
        myObjPos.localScale = Vector2.zero;
        myObjPos.position = startPosition;

        textBoxGroup.alpha = 0;
        textBoxGroup.DOKill();
        textBoxGroup.DOFade(1f,0.8f).SetEase(Ease.OutCubic);
        Sequence mainSeq = DOTween.Sequence();
        // Moves to the centre and grows from scale 0 to 1 together over 0.5 s.
        mainSeq.Append(myObjPos.DOAnchorPos(new Vector2(0f, 0f),0.5f).SetEase(Ease.InQuad));
        mainSeq.Insert(0, myObjPos.DOScale(1f, 0.5f).SetEase(Ease.Linear));
    }

    public void CloseBigMapPanel() {
        textBoxGroup.DOKill();
        textBoxGroup.DOFade(0f, 0.4f).SetEase(Ease.InCubic);
        myImg.DOKill(false);
        myImg.DOFade(0f, 0.4f);
        DataBase.GetInstance.popUpDelegate = null;
        Sequence mainSeq = DOTween.Sequence();
        mainSeq.Append(myObjPos.DOMove(DataBase.GetInstance.bigMapAnimationStartPos, 0.5f).SetEase(Ease.OutQuad));
        // The sequence's OnStart fires the next-map event only after a just-cleared effect. The
        // panel is deactivated once the shrink completes.
        mainSeq.Insert(0, myObjPos.DOScale(0f, 0.5f).SetEase(Ease.Linear)).OnStart(() => {
            if (onClearEvent) {
                onClearEvent = false;
                bigmapListManager.NextBigmapOpenEvent(key);
            }
        }).OnComplete(() => {
                this.bigMapPanel.gameObject.SetActive(false);
        });
    }
    /// <summary>
    /// Types the name and description that BtnSetting stored during the just-cleared event.
    /// </summary>
    public void MapNameSetting() {
        mapName.DOKill();
        mapName.alignment = TextAnchor.MiddleLeft;
        mapName.DOText(nameText, 1.5f, true);
        mapContent.DOKill();
        mapContent.DOText(nameContent, 5, true).SetDelay(2f);
    }

    /// <summary>
    /// Steps forward only from a cleared map, so maps unlock in order.
    /// </summary>
    public void NextButtonClickEvent() {
        int mapNum;
        if(int.TryParse(key, out mapNum) && PlayerPrefs.HasKey(key)) {
            key = (mapNum + 1).ToString();
            MapSetting(key);
        }
    }

    public void BeforeButtonClickEvent() {
        int mapNum;
        // The key's last four digits give the map index, which starts at 1; for example 10001 has
        // no previous map, and 10005 goes to 10004.
        if(int.TryParse(key, out mapNum) && mapNum % 10000 > 1) {
            key = (mapNum - 1).ToString();
            MapSetting(key);
        }
    }
    
    /// <summary>
    /// Non-numeric keys leave both buttons as they are.
    /// </summary>
    private void NextAndBeforeBtnActiveSetting() {
        int mapNum;
        if(int.TryParse(key, out mapNum)) {
            if(!PlayerPrefs.HasKey(key)) {
                nextBtnObj.SetActive(false);
            }
            else {
                nextBtnObj.SetActive(true);
            }
            
            if(mapNum % 10000 == 1) {
                beforeBtnObj.SetActive(false);
            }
            else {
                beforeBtnObj.SetActive(true);
            }
        }
    }
}
