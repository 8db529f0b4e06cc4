/*
 * Drives one chapter button on the big map. It counts which of the chapter's grid pieces are saved
 * as cleared in PlayerPrefs, then picks one of three sprites and a progress text. Setting
 * ChapterNum triggers the whole setup. ListManager must be set before a click reaches OnClick. The
 * event methods replay clear and unlock transitions as DOTween fades on the same Image.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BigmapChapterBtn : MonoBehaviour
{
    BigmapListManager listManager;

    string chapterNum;

    /// <summary>
    /// The three visual states are fully cleared, locked or not selected, and open or selected.
    /// </summary>
    public Sprite chapterClearSpr;
    public Sprite chapterNonclearUnSelectedSpr;
    public Sprite chapterNonclearSelectedSpr;

    DataBase.MapData mapData;

    Image buttonImg;        // 버튼 이미지, 상태별 색 교환을 위해 필요
    Text buttonText;

    public BigmapListManager ListManager { set { listManager = value; } }
    /// <summary>
    /// mapData is fetched before ButtonSetting because the clear count reads its width, height and
    /// size.
    /// </summary>
    public string ChapterNum { set { chapterNum = value; mapData = Singleton<DataBase>.GetInstance.mapData[value]; ButtonSetting();} }

    void Awake()
    {
    }

    // 버튼 설정
    public void ButtonSetting()
    {
        buttonImg = gameObject.GetComponent<Image>();

        // 해당 레벨의 모든 버튼을 클리어했는가?
        if (ClearStageNumberSetting())
        {
            buttonImg.sprite = chapterClearSpr;
        }
        else
        {
            // The chapter string must parse as an integer. For example, chapter 20003 opens when a
            // PlayerPrefs key named 20002 exists.
            int chapterNumber = int.Parse(chapterNum);
            // 필수 선행그림 먼저 클리어했는가?
            if (PlayerPrefs.HasKey((chapterNumber - 1).ToString()) == true)
            {
                buttonImg.sprite = chapterNonclearSelectedSpr;
            }
            else if (chapterNumber % 10000 == 1)
            {
                // A number whose remainder mod 10000 is 1, such as 10001, is always open without
                // any earlier key.
                buttonImg.sprite = chapterNonclearSelectedSpr;
            }
            else
            {
                buttonImg.sprite = chapterNonclearUnSelectedSpr;
                // Locked chapters also get their Button component disabled, so clicks never reach
                // OnClick.
                gameObject.GetComponent<Button>().enabled = false;
            }
        }

        gameObject.GetComponent<Button>().onClick.AddListener(() => { OnClick(); });
    }

    // 버튼 색 설정
    public void ButtonImageSetting(string curSelectedLevel, bool isFast)
    {
        buttonImg = gameObject.GetComponent<Image>();

        // 해당 레벨의 모든 버튼을 클리어했는가?
        if (ClearStageNumberSetting())
        {
            buttonImg.color = Color.white;
            buttonImg.sprite = chapterClearSpr;
        }
        else
        {
            // Stops any running fade from ClearEvent or NextStageSettingEvent before the sprite is
            // swapped.
            buttonImg.DOKill();

            // 패스트모드가 아닐 경우
            if (isFast == false)
            {
                // Only the chapter whose string equals curSelectedLevel shows the selected sprite.
                if (chapterNum != curSelectedLevel)
                {
                    buttonImg.sprite = chapterNonclearUnSelectedSpr;
                }
                else
                {
                    buttonImg.sprite = chapterNonclearSelectedSpr;
                }
            }
            else
            {
                if (chapterNum != curSelectedLevel)
                {
                    buttonImg.sprite = chapterNonclearUnSelectedSpr;
                }
                else
                {
                    buttonImg.sprite = chapterNonclearSelectedSpr;
                }
            }
        }
    }

    #region Button Methods
    public void OnClick()
    {
        Singleton<SoundManager>.GetInstance.ButtonClick();

        listManager.BigMapPanelOn(this.gameObject.GetComponent<RectTransform>(), chapterNum);
    }

    public void ClearEvent()
    {
        // Starts from the uncleared look and waits 1 s. It fades out over 1 s, then swaps to the
        // clear sprite and fades back in over 1 s, about 3 s in all.
        buttonImg.sprite = chapterNonclearSelectedSpr;

        buttonImg.DOFade(0, 1).SetDelay(1).OnComplete(() => { buttonImg.sprite = chapterClearSpr; buttonImg.DOFade(1, 1); });
    }

    public void NextStageSettingEvent()
    {
        buttonImg.sprite = chapterNonclearUnSelectedSpr;

        // The 3 s delay means that if both events start together, this fade-out begins as
        // ClearEvent finishes.
        buttonImg.DOFade(0, 1).SetDelay(3).OnComplete(() => { buttonImg.sprite = chapterNonclearSelectedSpr; buttonImg.DOFade(1, 1); });
    }
    #endregion

    #region auto method
    bool ClearStageNumberSetting()
    {
        buttonText = transform.GetChild(0).GetComponent<Text>();
        // The progress label is hidden here, but its text is still written below.
        buttonText.enabled = false;

        // 명시된 너비 / 1칸의 크기
        int partWidth = mapData.width / mapData.size;
        // 명시된 높이 / 1칸의 크기
        int partHeight = mapData.height / mapData.size;
        // 총 버튼 개수
        int totalButtonCount = partWidth * partHeight;
        
        // 클리어한 버튼 개수
        int clearButtonCounter = 0;
        int excludedCounter = 0;

        // Pieces are numbered from 1 to totalButtonCount using integer division. For example,
        // width 500, height 300 and size 100 give 5 x 3 = 15 pieces.
        for (int i = 1; i <= totalButtonCount; i++)
        {
            bool isExcluded = false;

            // 완성 제외 버튼들이면
            for (int x = 0; x < mapData.completeDivision.Count; x++)
            {
                int complete = mapData.completeDivision[x];
                // A piece listed in completeDivision counts as both cleared and excluded without a
                // PlayerPrefs check. The break keeps a duplicate entry from counting it twice.
                if (i == complete)
                {
                    clearButtonCounter++;
                    excludedCounter++;
                    isExcluded = true;
                    break;
                }
            }

            if (isExcluded) continue;

            // Any other piece is cleared when a key such as "3_7" (chapter 3, piece 7) exists.
            var buttonName = chapterNum + "_" + (i).ToString();

            if (PlayerPrefs.HasKey(buttonName))
            {
                clearButtonCounter++;
            }
        }

        // With zero pieces the loop never runs, and 0 == 0 reports the chapter as cleared.
        if (clearButtonCounter == totalButtonCount)
        {
            buttonText.text = string.Empty;

            return true;
        }
        else
        {
            // Excluded pieces drop out of both sides. For example, 15 pieces with 2 excluded and
            // 10 saved give 12 cleared and the text "10 / 13".
            buttonText.text = (clearButtonCounter - excludedCounter).ToString() + " / " + (totalButtonCount - excludedCounter).ToString();

            return false;
        }
    }
    #endregion
}
