/*
 * Drives the chapter list screen for the current difficulty level. Start picks that level's button
 * set and map data, links each button back to this manager, marks the first uncleared chapter,
 * plays the entry animation and preloads the game scene with activation held back. Chapter buttons
 * open the stage panel through BigMapPanelOn, and GameSceneOpen releases the preloaded scene.
 * Clear events come in through NextBigmapOpenEvent, which moves the marker, may start the ending
 * and rechecks illustration rewards. LevelSetting must run before anything reads curChapterBtnSet
 * or curChapterBigMapData.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class BigmapListManager : MonoBehaviour
{
	[SerializeField]
	private BigmapStageSetting bigMapStageMaker;

	[SerializeField]
	private Image fadeinImg;

	[SerializeField]
	private Image levelTextImg;
	[SerializeField]
	private Sprite[] levelTextSprSet;

	[SerializeField]
	private Image popupBackGroundImg;
	[SerializeField]
	private Sprite[] popupBgSprSet;

	[SerializeField]
	private GameObject[] bigmapStageObjectSet;

	/// <summary>
	/// Step thresholds for GetNewIllustCheck; each entry is subtracted in turn from the total
	/// number of cleared chapters.
	/// </summary>
	private static int[] levelUpExp = new int[] {0,1,6,7,4,999};

	[Header("각 난이도별로 사용하는 버튼 모음셋입니다.")]
	[SerializeField]
	private BigmapChapterBtn[] easyChapterBtnSet;
	[SerializeField]
	private BigmapChapterBtn[] normalChapterBtnSet;
	[SerializeField]
	private BigmapChapterBtn[] hardChapterBtnSet;
	[SerializeField]
	private BigmapChapterBtn[] hiddenChapterBtnSet;

	[SerializeField]
	GameObject getNewIllustEventObj;

	[SerializeField]
	private Transform nextBtn;

	[SerializeField]
	private Transform beforeBtn;

	[SerializeField]
	private BigmapSelectedStageImg bigmapSelectedStageImg;

	/// <summary>
	/// Both are set by LevelSetting from playLevel; later methods index curChapterBtnSet by the
	/// same positions as curChapterBigMapData.mapKey.
	/// </summary>
	private DataBase.BigMapData curChapterBigMapData;
	private BigmapChapterBtn[] curChapterBtnSet;

	Coroutine bigMapMakerSettingCoroutine = null;
	private bool isSceneStart = true;

	[SerializeField]
	private RectTransform bgRect;
	[SerializeField]
	private RectTransform backBtn;
	[SerializeField]
	private RectTransform noAdBtn;
	[SerializeField]
	private GetPartEvent[] getPartEventSet;
	[SerializeField]
	private GameObject tutorialFingerObj;

	[SerializeField]
	private RectTransform popupTutorialFingerRect;

	/// <summary>
	/// Set once a fade-out begins; after that StartFadeInOut ignores every call, so a second exit
	/// request cannot start another transition.
	/// </summary>
	private bool endScene = false;

	public delegate void GoNextSceneFunc();

	private AsyncOperation gameSceneAsyncFunc;

	void Start ()
	{
		if (Singleton<DataBase>.GetInstance == null)
		{
			// Without the DataBase singleton nothing on this screen can be set up, so the whole
			// setup is skipped.
			return;
		}

		LevelSetting();

		Singleton<SoundManager>.GetInstance.playBGM(Singleton<SoundManager>.GetInstance.bgm_Main);
		Singleton<DataBase>.GetInstance.CurrentSceneSetting(DataBase.SCENE.BigmapList);
		Singleton<DataBase>.GetInstance.backButtonClickDelegate = ReturnMainScene;

		Singleton<DataBase>.GetInstance.AchievementCheck((int)Singleton<DataBase>.GetInstance.playLevel, DataBase.MAP.Big);

		if(Singleton<DataBase>.GetInstance.prevScene == DataBase.SCENE.WorldMap)
		{
			StartFadeInOut(true);
			// The tutorial finger appears at most once, because the key is raised to 5, above the
			// limit of 3, as soon as it is shown.
			if (PlayerPrefs.GetInt("FirstStart") <= 3)
			{
				PlayerPrefs.SetInt("FirstStart", 5);
				tutorialFingerObj.SetActive(true);
				tutorialFingerObj.GetComponent<RectTransform>().anchoredPosition = curChapterBtnSet[0].gameObject.GetComponent<RectTransform>().anchoredPosition;
				popupTutorialFingerRect.gameObject.SetActive(true);
			}
			
		}

		// Easy is never written to BigmapPlayLevel, so the stored value keeps the last non-Easy
		// level.
		if(Singleton<DataBase>.GetInstance.playLevel != DataBase.LEVEL.Easy)
		{
			PlayerPrefs.SetInt("BigmapPlayLevel", (int)Singleton<DataBase>.GetInstance.playLevel);
		}

		// Screen.dpi / 2.54 gives pixels per centimetre, so the threshold is half a centimetre: at
		// 320 dpi, 0.5 * 320 / 2.54 ≈ 62.99, truncated to 62.
		EventSystem.current.pixelDragThreshold = (int)( 0.5f * Screen.dpi / 2.54f );

		int totalClearCnt = PlayerPrefs.GetInt("ClearCount");
		if(totalClearCnt >= 13 && PlayerPrefs.GetInt("RatePopupOn") == 0)
		{
			Singleton<PopupManager>.GetInstance.PopupOn(PopupManager.POPUPLIST.Rate, transform);
		}

		// The game scene loads in the background from the start but stays inactive until
		// GameSceneOpen sets allowSceneActivation.
		gameSceneAsyncFunc = SceneManager.LoadSceneAsync("Game");
		gameSceneAsyncFunc.allowSceneActivation = false;

		// Returning from a game reopens the stage panel of the chapter that was just played.
		if(Singleton<DataBase>.GetInstance.prevScene == DataBase.SCENE.Game)
		{
			BigMapOpen();
		}
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Singleton<DataBase>.GetInstance.BackButtonClickEvent();
		}
	}

	private void LevelSetting()
	{
		if(Singleton<DataBase>.GetInstance.playLevel == DataBase.LEVEL.Hidden)
		{
			curChapterBigMapData = Singleton<DataBase>.GetInstance.bigMapData[(int)DataBase.LEVEL.Hidden];
			curChapterBtnSet = hiddenChapterBtnSet;
		}
		else if(Singleton<DataBase>.GetInstance.playLevel == DataBase.LEVEL.Easy)
		{
			curChapterBigMapData = Singleton<DataBase>.GetInstance.bigMapData[(int)DataBase.LEVEL.Easy];
			curChapterBtnSet = easyChapterBtnSet;
		}
		else if(Singleton<DataBase>.GetInstance.playLevel == DataBase.LEVEL.Normal)
		{
			curChapterBigMapData = Singleton<DataBase>.GetInstance.bigMapData[(int)DataBase.LEVEL.Normal];
			curChapterBtnSet = normalChapterBtnSet;
		}
		else if(Singleton<DataBase>.GetInstance.playLevel == DataBase.LEVEL.Hard)
		{
			curChapterBigMapData = Singleton<DataBase>.GetInstance.bigMapData[(int)DataBase.LEVEL.Hard];
			curChapterBtnSet = hardChapterBtnSet;
		}

		// Buttons and mapKey entries pair by index, so mapKey needs at least as many entries as
		// the button set.
		for(int i = 0; i < curChapterBtnSet.Length; ++i)
		{
			curChapterBtnSet[i].ListManager = this;
			curChapterBtnSet[i].ChapterNum = Singleton<DataBase>.GetInstance.bigMapData[(int)Singleton<DataBase>.GetInstance.playLevel].mapKey[i];
		}

		// The marker ends on the first chapter with no saved key; when every chapter has one, the
		// loop's last assignment leaves it on the last button.
		for(int i = 0; i < curChapterBtnSet.Length; ++i)
		{
			if(!PlayerPrefs.HasKey(Singleton<DataBase>.GetInstance.bigMapData[(int)Singleton<DataBase>.GetInstance.playLevel].mapKey[i]))
			{
				bigmapSelectedStageImg.BlinkCurrentChaterPosition(curChapterBtnSet[i].gameObject.GetComponent<RectTransform>().anchoredPosition);
				break;
			}
			bigmapSelectedStageImg.BlinkCurrentChaterPosition(curChapterBtnSet[curChapterBtnSet.Length-1].gameObject.GetComponent<RectTransform>().anchoredPosition);
		}

		LevelImageSetting();
	}

	private void LevelImageSetting()
	{
		// For Prologue only the title sprite is set, to the first entry; the popup background and
		// stage objects keep their previous state.
		if(Singleton<DataBase>.GetInstance.playLevel != DataBase.LEVEL.Prologue)
		{
			levelTextImg.sprite = levelTextSprSet[(int)Singleton<DataBase>.GetInstance.playLevel];
			popupBackGroundImg.sprite = popupBgSprSet[(int)Singleton<DataBase>.GetInstance.playLevel];

			for(int i = 0; i < bigmapStageObjectSet.Length; ++i)
			{
				bigmapStageObjectSet[i].SetActive(i == (int)Singleton<DataBase>.GetInstance.playLevel);
			}
		}
		else
		{
			levelTextImg.sprite = levelTextSprSet[0];
		}
	}

	public void GetNewIllustCheck()
	{
		int clearChapterCnt = 0;
			
		foreach(var levelData in Singleton<DataBase>.GetInstance.bigMapData)
		{
			for(int i = 0; i < levelData.mapKey.Length; ++i)
			{
				if(PlayerPrefs.HasKey(levelData.mapKey[i]))
				{
					clearChapterCnt++;
				}
			}
		}

		// Thresholds are subtracted one after another until the count goes negative. With 8
		// cleared chapters the count runs 8, 7, 1, then 1 - 7 = -6 at i = 3, so "Level_2" is
		// checked and the event object appears if that key is not saved. Breaking at i 0 or 1
		// never shows it.
		for(int i = 0; i < levelUpExp.Length; ++i)
		{
			clearChapterCnt -= levelUpExp[i];
			if(clearChapterCnt < 0)
			{
				if(i > 1)
				{
					if(!PlayerPrefs.HasKey("Level_"+(i-1)))
					{
						getNewIllustEventObj.SetActive(true);
					}
				}
				break;
			}
		}
	}

	private void StartFadeInOut(bool isFadeIn, GoNextSceneFunc goNextSceneFunc = null)
	{
		if(endScene)
		{
			return;
		}

		bgRect.DOKill();
		backBtn.DOKill();
		noAdBtn.DOKill();
		
		if(isFadeIn)
		{
			// Fade-in starts with the panel 1050 units below and both buttons at zero scale, then
			// slides and pops them in with staggered delays while the white overlay fades out over
			// 0.5 s.
			bgRect.anchoredPosition = new Vector2(0, -1050);
			backBtn.localScale = Vector2.zero;
			noAdBtn.localScale = Vector2.zero;

			bgRect.DOAnchorPosY(0, 0.5f).SetEase(Ease.OutQuad);
			backBtn.DOScale(1f, 0.4f).SetEase(Ease.OutBack).SetDelay(0.2f);
			noAdBtn.DOScale(1f, 0.4f).SetEase(Ease.OutBack).SetDelay(0.4f);

			fadeinImg.gameObject.SetActive(true);
			fadeinImg.color = Color.white;
			
			fadeinImg.DOKill();
			fadeinImg.DOFade(0.0f, 0.5f).OnComplete(() => {
				fadeinImg.gameObject.SetActive(false);
			});
		}
		else
		{
			// Fade-out reverses the entry animation; the overlay's 0.51 s fade ends just after the
			// 0.5 s panel slide, and only then is goNextSceneFunc called.
			endScene = true;
			backBtn.DOScale(0f, 0.4f).SetEase(Ease.InBack).SetDelay(0.1f);
			noAdBtn.DOScale(0f, 0.4f).SetEase(Ease.InBack);
			bgRect.DOAnchorPosY(-1050, 0.5f).SetEase(Ease.InQuad);

			fadeinImg.gameObject.SetActive(true);
			fadeinImg.color = new Color(1, 1, 1, 0.0f);
			
			fadeinImg.DOKill();
			
			fadeinImg.DOFade(1, 0.51f).OnComplete(() => {
				if(goNextSceneFunc != null)
						goNextSceneFunc();
			});
		}
	}

	private void BigMapOpen()
	{
		// If curStage is not among this level's keys, the first chapter's panel opens.
		int index = 0;
		for(int i = 0; i < curChapterBigMapData.mapKey.Length; ++i)
		{
			if(curChapterBigMapData.mapKey[i] == Singleton<DataBase>.GetInstance.curStage)
			{
				index = i;
				break;
			}
		}
		tutorialFingerObj.SetActive(false);
		BigMapPanelOn(curChapterBtnSet[index].GetComponent<RectTransform>(), Singleton<DataBase>.GetInstance.curStage);
	}

	/// <summary>
	/// The game counts as fully cleared once the last chapter of the Hidden level has a saved key.
	/// </summary>
	private bool AllClearCheck()
	{
		var clearCheckKey = Singleton<DataBase>.GetInstance.bigMapData[(int)DataBase.LEVEL.Hidden].mapKey[Singleton<DataBase>.GetInstance.bigMapData[(int)DataBase.LEVEL.Hidden].mapKey.Length-1];
		if(!PlayerPrefs.HasKey(clearCheckKey)) return false;
		else return true;
	}

	public void BigMapPanelOn(RectTransform targetRect, string mapKey)
	{
		bigMapStageMaker.MapSetting(mapKey);
		bigMapStageMaker.OpenBigMapPanel(targetRect.position);
	}

	public void NextBigmapOpenEvent(string eventKey)
	{
		int chapterNum = 0;
		if(int.TryParse(eventKey, out chapterNum))
		{
			// The last four digits of the event key give the 1-based chapter number; chapterNum-1 is
			// the cleared button, chapterNum the next one.
			chapterNum = chapterNum % 10000;
			// For key "10003": 10003 % 10000 = 3, so button 2 plays its clear event and button 3
			// is prepared as the next stage.
			curChapterBtnSet[chapterNum-1].ClearEvent();

		if(chapterNum < curChapterBtnSet.Length)
		{
			curChapterBtnSet[chapterNum].NextStageSettingEvent();
			bigmapSelectedStageImg.MoveNextChapterPosition(curChapterBtnSet[chapterNum-1].GetComponent<RectTransform>().anchoredPosition, curChapterBtnSet[chapterNum].GetComponent<RectTransform>().anchoredPosition);
		}
		else if(chapterNum == curChapterBtnSet.Length)
		{
			if(AllClearCheck())
			{
				StartFadeInOut(false, delegate { 
					SceneManager.LoadScene(DataBase.SCENE.Ending.ToString()); 
				});
			}
		}

			// Part events run only on Easy; each one receives the event key and the illustration
			// event object.
			if(Singleton<DataBase>.GetInstance.playLevel == DataBase.LEVEL.Easy)
			{
				for(int i = 0; i < getPartEventSet.Length; ++i)
				{
					getPartEventSet[i].PlayGetItemEvent(eventKey, getNewIllustEventObj);
				}
			}
			// A finished chapter may reach the next illustration step.
			GetNewIllustCheck();
		}
	}

	public void BigMapPanelOff()
	{
		bigMapStageMaker.CloseBigMapPanel();
		ButtonClickSound();
	}

	public void ReturnMainScene()
	{
		ButtonClickSound();
		StartFadeInOut(false, delegate { 
			SceneManager.LoadScene(DataBase.SCENE.WorldMap.ToString()); 
		});
	}
	public void BackBtnClick()
	{
		Singleton<DataBase>.GetInstance.BackButtonClickEvent();
	}

	public void GameSceneOpen()
	{
		ButtonClickSound();
		// The stage is split into size-by-size cells with integer division, so a 600-high,
		// 400-wide map with size 100 gives 6 * 4 = 24 entries in the new clear-flag array.
		int totalCnt = Singleton<DataBase>.GetInstance.curStageData.height/Singleton<DataBase>.GetInstance.curStageData.size * (Singleton<DataBase>.GetInstance.curStageData.width/Singleton<DataBase>.GetInstance.curStageData.size);
		Singleton<DataBase>.GetInstance.isClearBigmapStageSet = new bool[totalCnt];

		// Releasing activation switches to the game scene preloaded in Start.
		gameSceneAsyncFunc.allowSceneActivation = true;
	}

	public void ButtonClickSound()
	{
		Singleton<SoundManager>.GetInstance.ButtonClick();
	}
}
