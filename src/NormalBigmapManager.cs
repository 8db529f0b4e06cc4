using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The normal list's panel for a multi-part stage: one BigMapBtn tile per piece of
/// DataBase.curStage's map, cut from normalMapAtlas, with the cleared count.
/// </summary>
public class NormalBigmapManager : MonoBehaviour {
    [SerializeField]
    private NormalListManager normalListManager;
    public RectTransform bigMapPanel;
    public GameObject partBtnObj;
    public RectTransform partParent;
    public Text clearNumText;
    private DataBase.MapData mapData;
    private List<GameObject> partObjSet = new List<GameObject>();

    /// <summary>
    /// Also runs when NormalListManager reopens the panel on a return from a piece, without
    /// OpenBigMapPanel, so the back key is pointed at the panel here.
    /// </summary>
    private void OnEnable() {
        DataBase.GetInstance.popUpDelegate = normalListManager.BigMapPanelOff;
        string key = DataBase.GetInstance.curStage;
        mapData = DataBase.GetInstance.mapData[key];

        foreach (GameObject obj in partObjSet) {
            Destroy(obj);
        }
        partObjSet.Clear();

        int wid = mapData.width / mapData.size;
        int hei = mapData.height / mapData.size;
        float partSize = Mathf.Min(partParent.sizeDelta.x / wid, partParent.sizeDelta.y / hei);
        int atlasHeight = DataBase.GetInstance.normalMapAtlas.height;
        int clearCounter = 0, playCounter = 0;

        // Pieces are numbered from 1 row by row from the top-left, as GameManager.MapDataLoad reads them.
        for (int y = 0; y < hei; y++) {
            for (int x = 0; x < wid; x++) {
                int n = y * wid + x + 1;
                GameObject obj = Instantiate(partBtnObj, partParent);
                obj.name = key + "_" + n;
                partObjSet.Add(obj);
                if (mapData.completeDivision.Contains(n)) {
                    obj.SetActive(false);
                    continue;
                }

                RectTransform rect = obj.GetComponent<RectTransform>();
                rect.sizeDelta = new Vector2(partSize, partSize);
                rect.anchoredPosition = new Vector2(partSize * (x + 0.5f - wid / 2f), partSize * (hei / 2f - y - 0.5f));
                obj.GetComponent<Button>().onClick.AddListener(() => { OnClick(n); });

                // Texture rects count from the atlas bottom while yPos counts from its top, as in BigmapStageSetting.
                BigMapBtn part = obj.GetComponent<BigMapBtn>();
                part.clearImgSpr = Sprite.Create(DataBase.GetInstance.normalMapAtlas,
                    new Rect(mapData.xPos + mapData.size * x, atlasHeight - mapData.yPos - mapData.size * (y + 1), mapData.size, mapData.size),
                    new Vector2(0.5f, 0.5f), 1);
                playCounter++;
                if (PlayerPrefs.HasKey(key + "_" + n)) {
                    part.ClearSetting(n);
                    clearCounter++;
                }
                else {
                    part.NonClearSetting(PlayerPrefs.HasKey("Save_" + key + "_" + n), n);
                }
            }
        }
        clearNumText.text = clearCounter + " / " + playCounter;
    }

    /// <summary>
    /// The start position is kept in DataBase so that the panel reopened on a return from a game
    /// still shrinks back to the stage button.
    /// </summary>
    public void OpenBigMapPanel(Vector3 startPosition) {
        DataBase.GetInstance.bigMapAnimationStartPos = startPosition;

        bigMapPanel.localScale = Vector3.zero;
        bigMapPanel.position = startPosition;
        Sequence mainSeq = DOTween.Sequence();
        mainSeq.Append(bigMapPanel.DOAnchorPos(Vector2.zero, 0.5f).SetEase(Ease.InQuad));
        mainSeq.Insert(0, bigMapPanel.DOScale(1f, 0.5f).SetEase(Ease.Linear));
    }

    public void CloseBigMapPanel() {
        // The stage panel under this one is still open, so the back key goes back to closing it.
        DataBase.GetInstance.popUpDelegate = normalListManager.CloseStagePanel;
        Sequence mainSeq = DOTween.Sequence();
        mainSeq.Append(bigMapPanel.DOMove(DataBase.GetInstance.bigMapAnimationStartPos, 0.5f).SetEase(Ease.OutQuad));
        mainSeq.Insert(0, bigMapPanel.DOScale(0f, 0.5f).SetEase(Ease.Linear)).OnComplete(() => {
            gameObject.SetActive(false);
        });
    }

    public void OnClick(int num) {
        DataBase.GetInstance.curStageData = mapData;
        DataBase.GetInstance.bigMapZoneNum = num;
        normalListManager.GameSceneOpen();
    }
}
