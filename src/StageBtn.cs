/*
 * Sets up one stage button in the stage list. BtnSetting looks up the map data for a key and shows
 * it as cleared when a PlayerPrefs entry under that key exists or DataBase.testMode is on. A
 * cleared button shows the stage name and a sprite cut from the shared map atlas. An uncleared
 * normal button shows a save mark, and a larger button shows how many of its parts are cleared.
 * ClearEvent plays a timed switch from the uncleared look to the cleared one. OnClick stores the
 * stage in DataBase and then opens either the game scene or the big map panel.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StageBtn : MonoBehaviour{
    /// <summary>
    /// The numeric values are not read here; mySize only chooses the label position and the kind of
    /// uncleared view.
    /// </summary>
    public enum SIZE {Normal = 1, Size1x2 = 2, Size3x1 = 3, Size2x2 = 4}

    [SerializeField] NormalListManager normalListManager;

    public SIZE mySize = SIZE.Normal;

    public Text imageName;

    public Image btnImg;
    public Image saveImg;
    public Image clrImg;
    public DataBase.MapData mapData = null;

    public Sprite nonClearSpr;
    public Sprite clearSpr;

    /// <summary>
    /// Holds the key last given to BtnSetting and is null until then; ClearEventRoutine and OnClick
    /// both reuse it.
    /// </summary>
    string mapKey;

    StringBuilder stringBuilder = new StringBuilder();

    public void BtnSetting(string key) {
        // Calling again with the same key leaves the button unchanged, so a new clear for that key
        // is shown through ClearEvent.
        if (mapKey == key) return;

        mapData = DataBase.GetInstance.mapData[key];

        mapKey = key;

        if (PlayerPrefs.HasKey(key) || DataBase.testMode) ClearButtonSetting(key);
        else NonClearButtonSetting(key);
    }

    void ClearButtonSetting(string key) {
        imageName.text = mapData.name[DataBase.GetInstance.CurrentLanguage];
        imageName.color = new Color32(223, 163, 72, 255);
        if (mySize == SIZE.Normal) {
            saveImg.enabled = false;
            imageName.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -35.5f);
        } else if (mySize == SIZE.Size1x2) {
            imageName.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -90f);
        }
        else if(mySize == SIZE.Size3x1) {
            imageName.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -42f);
        }
        else if (mySize == SIZE.Size2x2) {
            imageName.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -87.5f);
        }

        btnImg.sprite = clearSpr;
        clrImg.enabled = true;
        int height = DataBase.GetInstance.normalMapAtlas.height;
        // Sprite.Create counts y from the bottom of the atlas, so yPos is flipped: in a 512-high
        // atlas, yPos 100 and height 50 give y = 362.
        Rect rec = new Rect(new Vector2(mapData.xPos, height - mapData.yPos - mapData.height), new Vector2(mapData.width, mapData.height));
        // Each call creates a new sprite, with a centred pivot and 1 pixel per unit.
        clrImg.sprite = Sprite.Create(DataBase.GetInstance.normalMapAtlas, rec, new Vector2(0.5f, 0.5f), 1f);
        DataBase.GetInstance.stageClr = false;
    }

    void NonClearButtonSetting(string key) {
        if (mySize == SIZE.Normal) {
            stringBuilder.Remove(0, stringBuilder.Length);
            imageName.text = string.Empty;
            // The save mark appears when a key made of Save_ and the stage key exists.
            stringBuilder.Append("Save_" + key);
            if(PlayerPrefs.HasKey(stringBuilder.ToString())) saveImg.enabled = true;
            else saveImg.enabled = false;
            stringBuilder.Remove(0, stringBuilder.Length);
        } else {
            if(mapData.size == 0) Debug.Log(mapKey + " 의 값이 잘못되었습니다. 이 키는 빅맵이 아닙니다.");
				// The part count is the rows times the columns of square parts: a 30x20 map
				// with size 10 gives 6 parts. A size of 0 is only logged here, and the division
				// that follows still runs.
				int mapNum = (mapData.height / mapData.size) * (mapData.width / mapData.size);
				int clrMapCount = 0;
				// Part keys count from 1 and join the stage key, an underscore and the number, so
				// stage 7 with 4 parts checks 7_1 through 7_4.
				for(int i = 1; i <= mapNum; i++) {
					stringBuilder.Remove(0, stringBuilder.Length);
					stringBuilder.Append(key + "_" + i.ToString());
					if(PlayerPrefs.HasKey(stringBuilder.ToString())) clrMapCount++;
				}
				stringBuilder.Remove(0, stringBuilder.Length);
				// For example, 2 cleared parts out of 6 show as 2 / 6.
				imageName.text = clrMapCount.ToString() + " / " + mapNum.ToString();
        }

        btnImg.sprite = nonClearSpr;
        clrImg.enabled = false;
    }

    public void ClearEvent(float startTime) {
        StartCoroutine(ClearEventRoutine(startTime));
    }

    IEnumerator ClearEventRoutine(float startTime) {
        // The uncleared look is drawn first so the effect starts from it, even when the clear is
        // already saved.
        NonClearButtonSetting(mapKey);

        // A larger button's count label turns gold here, while a normal button's label is empty at
        // this point.
        if(mySize != SIZE.Normal) imageName.color = new Color32(223, 163, 72, 255);

        //평필 지우고 이팩트 출력
        yield return new WaitForSeconds(startTime);

        GameObject clearEftObj = Instantiate(normalListManager.clearEftObj, transform);

        RectTransform clearEftObjRect = clearEftObj.GetComponent<RectTransform>();
        // The effect is 15 units wider and taller than the button and is centred on it.
        clearEftObjRect.sizeDelta = gameObject.GetComponent<RectTransform>().sizeDelta + new Vector2(15f, 15f);
        clearEftObjRect.anchoredPosition = Vector2.zero;

        // 이팩트 나타나고
        // 뚜두둑
        yield return new WaitForSeconds(0.5f);

        // 클리어 이미지를 업으로 타이틀을 텍스트 이벤트(?)를
        ClearButtonSetting(mapKey);
        // ClearButtonSetting has just written the stage name, which is kept, cleared, and then
        // typed back over 0.5 seconds.
        string clueStr = imageName.text;
        imageName.text = string.Empty;

        imageName.color = new Color32(223, 163, 72, 255);

        imageName.DOText(clueStr, 0.5f);

        // The cleared image grows from zero to full size, and OutBack makes it overshoot slightly
        // before settling.
        clrImg.gameObject.transform.localScale = Vector3.zero;
        clrImg.gameObject.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
    }

    public void OnClick() {
        // TryParse writes straight into curStageNum, so that field becomes 0 when the key is not a
        // number, before the early return.
        if(!int.TryParse(mapKey, out DataBase.GetInstance.curStageNum)) {
            Debug.Log("잘못된 스테이지 넘버입니다. mapKey : " + mapKey);
            return;
        }
        DataBase.GetInstance.curStage = mapKey;
		    if(mySize == SIZE.Normal){
            DataBase.GetInstance.curStageData = mapData;
			      // A normal stage uses zone 0, while a larger button passes its RectTransform to
			      // the big map panel instead.
			      DataBase.GetInstance.bigMapZoneNum = 0;
		      normalListManager.GameSceneOpen();
        }else{
            normalListManager.BigMapPanelOn(gameObject.GetComponent<RectTransform>());
		    }
    }
}
