using DG.Tweening;
using UnityEngine;

/// <summary>
/// One chapter page: its stage buttons, the saved keys that mark them cleared, and the clear
/// animation.
/// </summary>
public class NormalStageButtonSetting : MonoBehaviour {
    [Space(10)]
    [Header("키값을 할당할 스테이지 스크립트(키값의 배열수와 일치해야함)")]
    public StageBtn[] stageButtonSet;

    [Space(10)]
    [Header("버튼들의 켄버스 그룹")]
    [Tooltip("빅맵 팝업이 뜰 때, 버튼들을 FadeOut 시키기 위해 사용함.")]
    public CanvasGroup stageButtonCanvasGroup;

    [Space(10)]
    [Header("버튼 오브젝트들의 부모 오브젝트")]
    [Tooltip("최적화를 위해 버튼을 활성화, 비활성화 시킬 때 사용")]
    public GameObject btnSetObject;

    /// <summary>
    /// Only the first entry is ever used. stageNumSet[i] must line up with stageButtonSet[i].
    /// </summary>
    [Header("스테이지 정보를 담고 있는 Key 세트")]
    public StageDataSet[] stageDataSet = new StageDataSet[1];
    StageDataSet curStageDataSet;                       //현재 스테이지의 키값들을 가져오기 위한 변수

    bool isClearEventPlay;                              //클리어 이벤트를 실행했는지 체크하는 변수.

    public StageDataSet CurStageDataSet {
        get { return curStageDataSet; }
    }
    
    void Awake() {
        curStageDataSet = stageDataSet[0];
    }
    
    void Start() {
        StageBtnSetting();
    }

    //버튼들의 크기를 정해준다.
    public void StageBtnSetting() {
        for (int i = 0; i < stageButtonSet.Length; i++)
        {
            stageButtonSet[i].BtnSetting(CurStageDataSet.stageNumSet[i]);
        }
    }

    //스테이지 전체가 클리어를 하였는지 체크하는 함수
    public bool ClearNumberCheck() {
        bool isAllStageClear = true;
        for (int i = 0; i < curStageDataSet.stageNumSet.Length; i++)
        {
            if(PlayerPrefs.HasKey(curStageDataSet.stageNumSet[i]) == false)
            {
                isAllStageClear = false;
            }
        }

        // True only when every key on the page is saved and at least one stage was flagged as
        // cleared in the last run. A page that was already complete before does not trigger the
        // move to the next page again.
        if (isAllStageClear)
        {
            for (int i = 0; i < DataBase.GetInstance.isClearNormalStageSet.Length; i++)
            {
                if (DataBase.GetInstance.isClearNormalStageSet[i])
                {
                    return true;
                }
            }
        }

        return false;
    }

    //삐용 빼맹 삑 빡콩 효과음을 재생하면서 버튼들을 kill 시킨다.
    //이펙트가 등장한 유무에 따라 float 값을 반환
    // -1 : 이펙트 등장 X - 딜레이 없음, 그 외 값 : 이펙트 등장 - 딜레이 
    public float StartStageClearEvent() {
        // The effect plays at most once per instance. Later calls return -1, so the caller does
        // not wait or advance again.
        if (isClearEventPlay)
        {
            return -1f;
        }

        isClearEventPlay = true;
        // Clears the recorded page, so the next GameSceneOpen captures a fresh one.
        DataBase.GetInstance.curNormalPageNum = -1;

        int recentSfxNum = 0;
        float sfxTerm = 0.2f;

        if (DataBase.GetInstance.isClearNormalStageSet == null)
        {
            return -1;
        }

        for (int i = 0; i < DataBase.GetInstance.isClearNormalStageSet.Length; i++)
        {
            if (DataBase.GetInstance.isClearNormalStageSet[i])
            {
                // Each newly cleared button starts 0.2 s after the previous one. With 3 flags set
                // the delays are 0, 0.2 and 0.4, and the method returns 0.6.
                stageButtonSet[i].ClearEvent(recentSfxNum * sfxTerm);
                recentSfxNum++;
            }
        }

        if(recentSfxNum != 0) { 
            return recentSfxNum * sfxTerm;
        }
        else
        {
            return -1;
        }
    }

    //최대 클리어 갯수 체크 함수
    public int MaxStageNumberCheck() {
        int maxStageNum = 0;
        // Each button counts its size enum as a number of stages. For example, sizes 1, 4 and 1
        // give a maximum of 6.
        for (int i = 0; i < stageDataSet[0].stageNumSet.Length; i++)
        {
            maxStageNum += (int)stageButtonSet[i].mySize;
        }
        return maxStageNum;
    }



    //해당 맵에 해당하는 스테이지 갯수 체크 함수
    public int ClearStageNumberCheck() {
        int clearStageNum = 0;

        for (int i = 0; i < stageDataSet[0].stageNumSet.Length; i++)
        {
            clearStageNum += ClearStageCheck(stageButtonSet[i].mySize, stageDataSet[0].stageNumSet[i]);
        }

        return clearStageNum;
    }

    //현재 스테이지의 데이터를 가져옴.
    public string[] GetCurrentStageData() {
        if(curStageDataSet == null)
        {
            return null;
        }
        return curStageDataSet.stageNumSet;
    }

    //스테이지별 클리어 체크 함수
    int ClearStageCheck(StageBtn.SIZE btnSize, string mapKey) {
        int sizeNum = (int)btnSize;

        //하나짜리 맵을 클리어 하였다면, SIZE만큼 리턴
        if (PlayerPrefs.HasKey(mapKey))
        {
            return sizeNum;
        }
        else
        {
            //여러개짜리 맵을 클리어 하였다면, SIZE만큼 체크 후 해당 갯수 리턴, 하나도 클리어 못하였다면 0 리턴
            if (1 < sizeNum)
            {
                int clearNum = 0;
                for (int i = 1; i < 1 + sizeNum; i++)
                {
                    if (PlayerPrefs.HasKey(mapKey + "_" + i.ToString()))
                    {
                        clearNum++;
                    }
                }

                return clearNum;
            }
        }

        return 0;
    }

    [System.Serializable]
    public class StageDataSet {

        public string[] stageNumSet;
    }
}
