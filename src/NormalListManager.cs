using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;




/// <summary>
/// Drives the stage-selection screen for the current difficulty: picks that difficulty's chapter
/// and stage sets, shows only its scroll view, counts cleared stages, and replays clear effects
/// after returning from play.
/// </summary>
public class NormalListManager : MonoBehaviour {

    [SerializeField]
    NormalBigmapManager normalBigmapManager;       //노말 스테이지 빅맵 스크립트

    [SerializeField]
    GameObject[] stageScrollViewSet;                //스테이지 별 스크롤 뷰를 관리 세트

    [SerializeField]
    GameObject[] stageScrollBtnSet;                //스테이지 별 스크롤 버튼들의 관리 세트

    [Header("각 스테이지 정보를 담고 있는 stageInfo스크립트 세트")]
    [SerializeField]
    NormalStageButtonSetting[] easyStageButtonSetting;          //쉬움 단계 스테이지 정보 스크립트

    [SerializeField]
    NormalStageButtonSetting[] normalStageButtonSetting;        //보통 단계 스테이지 정보 스크립트

    [SerializeField]
    NormalStageButtonSetting[] hardStageButtonSetting;          //어려움 단계 스테이지 정보 스크립트

    [Header("각 스테이지 배경 오브젝트 배열")]
    [SerializeField]
    GameObject[] chapterBackgroundObjSet;

    NormalStageButtonSetting[] curStageButtonSetting;           //현재 스테이지의 대한 정보를 받는 변수


    [Header("각 스테이지 버튼 스크립트 세트")]
    [SerializeField]
    NormalChaterBtn[] easyChapterBtnSet;                       //쉬운 단계 챕터를 선택하는 버튼들

    [SerializeField]
    NormalChaterBtn[] normalChapterBtnSet;                     //보통 단계 챕터를 선택하는 버튼들

    [SerializeField]
    NormalChaterBtn[] hardChapterBtnSet;                       //어려운 단계 챕터를 선택하는 버튼들

    [SerializeField]
    RectTransform curSelectedChapterImgRect;                   //현재 스테이지를 가리키는 하이라이터

    NormalChaterBtn[] curChapterBtnSetting;           //현재 스테이지의 대한 정보를 받는 변수

    [SerializeField]
    Text clearNumberText;                             //하단에 클리어 갯수 텍스트
    [SerializeField]
    Sprite[] curLevelDiscSprSet;                      //현재 스테이지를 가리킬때 어느 스테이지인지 알려주는 판 이미지
    [SerializeField]
    Image curLevelDiscImg;

    [SerializeField]
    RectTransform bgRect;                           //스테이지를 선택하는 배경의 rectTransform
    [SerializeField]
    Image fadeinImg;                              //페이드인 이미지

    [SerializeField]
    RectTransform backBtn;
    [SerializeField]
    RectTransform noAdBtn;

    public GameObject clearEftObj;                  //맵을 모두 클리어 하였을때 쿵쿵거리는 이펙트

    int curScrollNum = -1;                         //현재 스크롤 넘버

    [SerializeField]
    GameObject tutorialFingerObj;                  //튜토리얼 손가락 오브젝트

    bool endScene;                                //씬이 종료가 되었는지 체크하는 변수
    AsyncOperation gameSceneAsyncFunc;            //게임 씬을 로드하는 코루틴 변수

    public delegate void GoNextSceneFunc();
    static GoNextSceneFunc nextSceneFunc;

    public RectTransform fingerRect;               //튜토리얼 손가락 렉트
    public RectTransform popupFingerRect;
    void Start() {
        GetCurrentStageButtonSet();

        

        //배경음 재생
        SoundManager.GetInstance.playBGM(SoundManager.GetInstance.bgm_Main);

        //현재 씬을 정해준다.
        DataBase.GetInstance.CurrentSceneSetting(DataBase.SCENE.NormalList);

        DataBase.GetInstance.backButtonClickDelegate = ReturnMainScene;


        DataBase.GetInstance.AchievementCheck((int)DataBase.GetInstance.playLevel, DataBase.MAP.Normal);

        if (DataBase.GetInstance.prevScene == DataBase.SCENE.WorldMap)       //맵 선택 버튼에서 넘어왔을 때
        {
            DataBase.GetInstance.curNormalPageNum = -1;

            //화면을 정해준 후 페이드인 효과
            StartFadeInOut(true);
            // FirstStart values of 3 or less show the chapter finger hint once. Setting it to 4
            // stops this hint from showing again, while the stage hint in ShowStagePanel (shown
            // below 5) stays enabled.
            if (PlayerPrefs.GetInt("FirstStart") <= 3)
            {
                PlayerPrefs.SetInt("FirstStart", 4);
                fingerRect.gameObject.SetActive(true);
                fingerRect.anchoredPosition = curChapterBtnSetting[0].gameObject.GetComponent<RectTransform>().anchoredPosition;
            }
        }
        else if (DataBase.GetInstance.prevScene == DataBase.SCENE.Game)      //화면을 다시 클릭했을 때
        {
            //화면을 정해준다.
            ShowStagePanelFast();

            // A nonzero big-map zone means play started from the big map. The panel stays open
            // unless this page is now fully cleared.
            if (DataBase.GetInstance.bigMapZoneNum != 0)
            {
                StartCoroutine(StartBigMapPanelSettingRoutine());

            }
            else
            {
                StartCoroutine(StartStageClearEventRoutine());

            }

        }

        //핑계산 할 때 펑펑 터져 버림
        EventSystem.current.pixelDragThreshold = (int)(0.5f * Screen.dpi / 4.54f);

        //클리어 카운트가 13이상이고 평가하기 빅업이 끈 적이 없으면 평가하기 팝업을 부른다.
        int curClearCount = PlayerPrefs.GetInt("ClearCount");
        // The rate popup opens once 13 stages have been cleared, for as long as RatePopupOn is
        // still 0.
        if (curClearCount >= 13 && PlayerPrefs.GetInt("RatePopupOn") == 0)
        {
            PopupManager.GetInstance.PopupOn(PopupManager.POPUPLIST.Rate, gameObject.transform);
        }

        //스테이지 설정
        StageSetting();

        ClearNumberSetting();

        //게임 씬 미리 로딩
        gameSceneAsyncFunc = SceneManager.LoadSceneAsync(DataBase.SCENE.Game.ToString());
        gameSceneAsyncFunc.allowSceneActivation = false;    //바로 넘어가기 않도록 설정
    }

    IEnumerator StartBigMapPanelSettingRoutine() {
        // Hides the page's buttons straight away so they don't flash before the clear check runs
        // next frame.
        curStageButtonSetting[GetCurrentScrollNumber()].stageButtonCanvasGroup.DOKill();
        curStageButtonSetting[GetCurrentScrollNumber()].stageButtonCanvasGroup.alpha = 0;

        //해당 스테이지 버튼들의 클리어 체크가 되도록 잠시 기다린다.
        yield return new WaitForEndOfFrame();
        
        //클리어한 스테이지 버튼을 다시 보여 주도록 한다.
        if (curStageButtonSetting[GetCurrentScrollNumber()].ClearNumberCheck())
        {
            curStageButtonSetting[GetCurrentScrollNumber()].stageButtonCanvasGroup.DOKill();
            curStageButtonSetting[GetCurrentScrollNumber()].stageButtonCanvasGroup.alpha = 1;

            normalBigmapManager.gameObject.SetActive(false);

            StageClearEventStart();
        }
        else
        {
            curStageButtonSetting[GetCurrentScrollNumber()].stageButtonCanvasGroup.DOKill();
            curStageButtonSetting[GetCurrentScrollNumber()].stageButtonCanvasGroup.alpha = 0;

            normalBigmapManager.gameObject.SetActive(true);
        }
    }


    IEnumerator StartStageClearEventRoutine() {
        yield return new WaitForEndOfFrame();
        StageClearEventStart();
    }

    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            DataBase.GetInstance.BackButtonClickEvent();
        }
    }

    void GetCurrentStageButtonSet() {
        curStageButtonSetting = null;

        switch (DataBase.GetInstance.playLevel)
        {
            case DataBase.LEVEL.Easy:
                curStageButtonSetting = easyStageButtonSetting;
                curChapterBtnSetting = easyChapterBtnSet;
                break;
            case DataBase.LEVEL.Normal:
                curStageButtonSetting = normalStageButtonSetting;
                curChapterBtnSetting = normalChapterBtnSet;
                break;
            case DataBase.LEVEL.Hard:
                curStageButtonSetting = hardStageButtonSetting;
                curChapterBtnSetting = hardChapterBtnSet;
                break;
        }

        //현재 단계 배경 오브젝트 활성화
        chapterBackgroundObjSet[(int)DataBase.GetInstance.playLevel].SetActive(true);

        //현재 단계 챕터 버튼에 해당 스테이지 스크립트를 할당한다.
        for (int i = 0; i < curChapterBtnSetting.Length; i++)
        {
            curChapterBtnSetting[i].ListManager = this;
            curChapterBtnSetting[i].StageInfoScr = curStageButtonSetting[i];
            curChapterBtnSetting[i].ChapterNum = i;
        }
    }

    void StageSetting() {
        //해당하는 스테이지만 켜 준다. ==> 최적화 (게임 무거움 방지)
        for (int i = 0; i < stageScrollViewSet.Length; i++)
        {
            stageScrollViewSet[i].SetActive(i == (int)DataBase.GetInstance.playLevel);
            stageScrollBtnSet[i].SetActive(i == (int)DataBase.GetInstance.playLevel);
            //켜 주는 스크롤 스크립트에 ChangePos(int nextStage)함수를 달아준다.
            if (i == (int)DataBase.GetInstance.playLevel)
            {
                stageScrollViewSet[i].GetComponent<HorizontalScrollSnap>().changePosDelegate = StageOnOff;
            }
        }

        //현재 스테이지 판을 설정해준다.
        curLevelDiscImg.sprite = curLevelDiscSprSet[(int)DataBase.GetInstance.playLevel];

        //챕터 버튼 점수 셋팅
        for (int i = 0; i < curChapterBtnSetting.Length; i++)
        {
            curChapterBtnSetting[i].ButtonSetting();
        }

        //해당 스테이지 선택 화살표를 이동 시킨다.
        string _key = DataBase.SCENE.NormalList.ToString() + "_" + DataBase.GetInstance.playLevel.ToString() + "_ScrollView";
        MoveSelectedChapterImg(PlayerPrefs.GetInt(_key), false);
    }

    void ClearNumberSetting() {
        //해당 스테이지 총 클리어 갯수 설정
        int clearCount = 0, maxCount = 0;
        for (int i = 0; i < curStageButtonSetting.Length; i++)
        {
            clearCount += curStageButtonSetting[i].ClearStageNumberCheck();
            maxCount += curStageButtonSetting[i].MaxStageNumberCheck();
        }

        clearNumberText.text = clearCount.ToString() + "/" + maxCount.ToString();

        //해당 챕터 클리어 체크
        if (clearCount == maxCount)
        {
        }
    }


    
    void StartFadeInOut(bool isFadeIn, GoNextSceneFunc goNextSceneFunc = null) {
        // Once the fade-out has started, later fade calls are ignored, so the scene change
        // callback runs only once.
        if (endScene) {
            return;
        }

        //뒤로가기 버튼 애니메이션
        backBtn.DOKill();
        noAdBtn.DOKill();

        if (isFadeIn) {
            backBtn.localScale = Vector2.zero;
            noAdBtn.localScale = Vector2.zero;

            backBtn.DOScale(1, 0.4f).SetEase(Ease.OutBack).SetDelay(0.2f);
            noAdBtn.DOScale(1, 0.4f).SetEase(Ease.OutBack).SetDelay(0.4f);


            fadeinImg.gameObject.SetActive(true);
            fadeinImg.color = new Color(1, 1, 1, 1);

            fadeinImg.DOKill();
            fadeinImg.DOFade(0, 0.5f).OnComplete(() => {
                fadeinImg.gameObject.SetActive(false);
            });
        }
        else {
            endScene = true;

            backBtn.DOScale(0, 0.4f).SetEase(Ease.InBack);
            noAdBtn.DOScale(0, 0.4f).SetEase(Ease.InBack).SetDelay(0.1f);


            bgRect.DOAnchorPosY(-1050, 0.5f);

            fadeinImg.gameObject.SetActive(true);
            fadeinImg.color = new Color(1, 1, 1, 0);

            fadeinImg.DOKill();
            // The fade lasts 0.51 s, slightly longer than the 0.5 s background slide, so the scene
            // change happens after the slide ends.
            fadeinImg.DOFade(1, 0.51f).OnComplete(() =>
            {
                if (goNextSceneFunc != null)
                {
                    goNextSceneFunc();
                }
            });
        }
    }


    //호리 존슨 스크롤 스냅 스크립트에서 스크롤 하면 호출되는 함수
    public void StageOnOff(int nextStage) {
        curScrollNum = nextStage;

        //최대값 - 1, 최대값, 최대값 + 1 이 아닌 스테이지 버튼들은 모두 Active를 꺼준다.
        for (int i = 0; i < curStageButtonSetting.Length; i++)
        {
            if (i <= nextStage + 1 && i >= nextStage - 1)
            {
                curStageButtonSetting[i].btnSetObject.SetActive(true);
            }
            else
            {
                curStageButtonSetting[i].btnSetObject.SetActive(false);
            }
        }

        MoveSelectedChapterImg(nextStage, true);
    }

    void MoveSelectedChapterImg(int nextNum, bool isFast) {
        curSelectedChapterImgRect.DOKill();
        curSelectedChapterImgRect.localScale = Vector2.zero;
        curSelectedChapterImgRect.DOScale(1, 0.5f).SetEase(Ease.OutBack);

        //0.5초에 걸려 해당 챕터 버튼으로 이동시킨다.
        if (isFast)
        {
            // The highlighter sits 40 units above the chapter button in both the instant and the
            // animated path.
            curSelectedChapterImgRect.anchoredPosition = curChapterBtnSetting[nextNum].gameObject.GetComponent<RectTransform>().anchoredPosition + new Vector2(0, 40);
        }
        else
        {
            curSelectedChapterImgRect.DOAnchorPos(curChapterBtnSetting[nextNum].gameObject.GetComponent<RectTransform>().anchoredPosition + new Vector2(0, 40), 0.5f);
        }

        for (int i = 0; i < curChapterBtnSetting.Length; i++)
        {
            curChapterBtnSetting[i].ButtonImageSetting(nextNum, true);
        }
    }




    //레벨 버튼 클릭시 이벤트 함수
    public void GameSceneOpen()
    {
        // The page and its stage keys are captured only when none is recorded yet (-1). Coming
        // back from the world map resets it to -1, and the clear event resets it again. Replaying
        // from this screen therefore keeps the page chosen first.
        if (DataBase.GetInstance.curNormalPageNum == -1)
        {
            DataBase.GetInstance.curNormalPageNum = GetCurrentScrollNumber();
            DataBase.GetInstance.curNormalStageSet = curStageButtonSetting[GetCurrentScrollNumber()].GetCurrentStageData();

            // One flag per stage key on the page, all false to start. StartStageClearEvent later
            // plays an effect for each entry that has been set to true.
            DataBase.GetInstance.isClearNormalStageSet = new bool[DataBase.GetInstance.curNormalStageSet.Length];
        }

        SoundManager.GetInstance.ButtonClick();

        //씬 로드를 허락한다.
        gameSceneAsyncFunc.allowSceneActivation = true;
    }

    //메인으로 돌아가는 버튼 클릭시 이벤트 함수
    public void ReturnMainScene() {
        StartFadeInOut(false, () => {
            //스테이지 정보 초기화
            DataBase.GetInstance.curNormalStageSet = null;
            DataBase.GetInstance.isClearNormalStageSet = null;
            DataBase.GetInstance.curNormalPageNum = -1;

            //씬 이동
            SceneManager.LoadScene(DataBase.SCENE.WorldMap.ToString());
        });
    }

    public void BackButtonClick()
    {
        DataBase.GetInstance.BackButtonClickEvent();
    }

    //스테이지 패널을 애니메이션 없이 바로 켜준다.
    void ShowStagePanelFast() {
        bgRect.DOKill();
        bgRect.anchoredPosition = Vector2.zero;
        DataBase.GetInstance.popUpDelegate = CloseStagePanel;

        fingerRect.gameObject.SetActive(false);
    }


    public void ShowStagePanel(int stageNum) {

        //챕터 클릭시 해당 스테이지 스크롤 뷰를 이동 강제 이동.
        for (int i = 0; i < stageScrollViewSet.Length; i++)
        {
            if (i == (int)DataBase.GetInstance.playLevel)
            {
                stageScrollViewSet[i].GetComponent<HorizontalScrollSnap>().GoToScreenFast(stageNum);
            }
        }

        //최초 시작 튜토리얼
        if (PlayerPrefs.GetInt("FirstStart") < 5)
        {
            popupFingerRect.gameObject.SetActive(true);
            // Moves the finger under the first stage button's parent, so its anchored position
            // uses the same space as that button.
            popupFingerRect.parent = curStageButtonSetting[stageNum].stageButtonSet[0].gameObject.transform.parent;          
            popupFingerRect.anchoredPosition = curStageButtonSetting[stageNum].stageButtonSet[0].gameObject.GetComponent<RectTransform>().anchoredPosition;
        }

        bgRect.DOKill();
        // Slides the panel up from 1050 units below, the same offset that CloseStagePanel and the
        // fade-out move it back to.
        bgRect.anchoredPosition = new Vector2(0, -1050);
        bgRect.DOAnchorPosY(0, 0.5f).SetEase(Ease.OutQuad);

        fingerRect.gameObject.SetActive(false);
        DataBase.GetInstance.popUpDelegate = CloseStagePanel;
    }

    public void CloseStagePanel() {
        bgRect.DOKill();
        bgRect.DOAnchorPosY(-1050, 0.51f).SetEase(Ease.InQuad);

        DataBase.GetInstance.popUpDelegate = null;
    }


    //빅맵 패널 On
    public void BigMapPanelOn(RectTransform startPos) {
        ButtonClickSound();

        curStageButtonSetting[GetCurrentScrollNumber()].stageButtonCanvasGroup.DOKill();
        curStageButtonSetting[GetCurrentScrollNumber()].stageButtonCanvasGroup.DOFade(0, 0.5f);

        normalBigmapManager.gameObject.SetActive(true);
        normalBigmapManager.OpenBigMapPanel(startPos.position);
    }

    public void BigMapPanelOff() {
        curStageButtonSetting[GetCurrentScrollNumber()].stageButtonCanvasGroup.DOKill();
        curStageButtonSetting[GetCurrentScrollNumber()].stageButtonCanvasGroup.DOFade(1, 0.5f);

        //클리어 이벤트 등장
        StageClearEventStart();

        normalBigmapManager.CloseBigMapPanel();
    }

    void StageClearEventStart() {
        //안 깬 버튼들을 깨는 애니메이션 실행
        float delayTime = curStageButtonSetting[GetCurrentScrollNumber()].StartStageClearEvent();

        //해당 스테이지 클리어 갯수가 최대값일 경우, 다음 맵으로 바로 넘어가도록 한다.
        if (curStageButtonSetting[GetCurrentScrollNumber()].ClearNumberCheck())
        {
            // Captures the page now so the delayed routine can tell whether the player scrolled
            // while it was waiting.
            int curScroll = curScrollNum;
            // A return of -1 means no clear effect played, either because it already ran or
            // because nothing was newly cleared. In that case the page does not auto-advance.
            if (delayTime != -1)
            {
                StartCoroutine(ChangeStageScrollViewRoutine(curScroll, delayTime));
            }
        }
    }
    
    IEnumerator ChangeStageScrollViewRoutine(int curScroll, float delayTime) {
        // The extra 2.5 seconds lets the clear effects finish before the page moves on. The page
        // advances only if the player has not scrolled away in the meantime, which is why
        // curScrollNum is compared with the page captured when the wait started.
        yield return new WaitForSeconds(delayTime + 2.5f);

        if (curScrollNum == curScroll)
        {
            for (int i = 0; i < stageScrollViewSet.Length; i++)
            {
                if (i == (int)DataBase.GetInstance.playLevel)
                {
                    stageScrollViewSet[i].GetComponent<HorizontalScrollSnap>().NextOrBeforeBtnEvent(true);
                }
            }
        }
    }
    
    public void ButtonClickSound() {
        SoundManager.GetInstance.ButtonClick();
    }

    int GetCurrentScrollNumber() {
        // -1 means no page has been chosen during this visit, so the page saved for this
        // difficulty is used.
        if (curScrollNum == -1)
        {
            curScrollNum = PlayerPrefs.GetInt(DataBase.SCENE.NormalList.ToString() + "_" + DataBase.GetInstance.playLevel.ToString() + "_ScrollView");
        }

        return curScrollNum;
    }
}
