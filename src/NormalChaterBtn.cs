using UnityEngine;
using UnityEngine.UI;

public class NormalChaterBtn : MonoBehaviour
{
    NormalListManager listManager;

    NormalStageButtonSetting stageInfoScr;

    int chapterNum;

    public Sprite chapterClearSpr;
    public Sprite chapterNonclearUnSelectedSpr;
    public Sprite chapterNonclearSelectedSpr;

    Image buttonImg;        // 버튼 이미지, 상태별 색 교환을 위해 필요
    Text buttonText;

    public NormalListManager ListManager { set { listManager = value; } }
    public NormalStageButtonSetting StageInfoScr { set { stageInfoScr = value; } }
    public int ChapterNum { set { chapterNum = value; } }

    // 버튼 설정
    public void ButtonSetting()
    {
        buttonImg = gameObject.GetComponent<Image>();
        buttonText = transform.GetChild(0).GetComponent<Text>();

        buttonText.text = stageInfoScr.ClearStageNumberCheck().ToString() + " / " + stageInfoScr.MaxStageNumberCheck().ToString();

        // 해당 챕터의 모든 스테이지를 클리어했는가?
        if (ClearCheck())
        {
            buttonImg.sprite = chapterClearSpr;
        }

        // Called once from NormalListManager.Start; AddListener stacks on a second call.
        gameObject.GetComponent<Button>().onClick.AddListener(() => { OnClick(); });
    }

    // 버튼 색 설정
    // isFast is kept for the caller's signature: the sprite swap is instant either way, as in BigmapChapterBtn.
    public void ButtonImageSetting(int curSelected, bool isFast)
    {
        buttonImg = gameObject.GetComponent<Image>();

        if (ClearCheck())
        {
            buttonImg.sprite = chapterClearSpr;
        }
        else if (chapterNum != curSelected)
        {
            buttonImg.sprite = chapterNonclearUnSelectedSpr;
        }
        else
        {
            buttonImg.sprite = chapterNonclearSelectedSpr;
        }
    }

    public void OnClick()
    {
        Singleton<SoundManager>.GetInstance.ButtonClick();

        listManager.ShowStagePanel(chapterNum);
    }

    bool ClearCheck()
    {
        return stageInfoScr.ClearStageNumberCheck() == stageInfoScr.MaxStageNumberCheck();
    }
}
