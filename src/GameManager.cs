/*
 * Runs one grid-puzzle session. Each cell either belongs to the answer in lineSetting.answer or
 * does not. Start loads the map, copies a width×height block of colors from the source atlas into
 * colorSet, builds a blank texture with pixelPerUnit texels per cell, restores saved marks and
 * preloads the list scene. The touch, pad and pen controllers build posList, a straight run of
 * cells shown by the arrow objects in dragList. TouchEnd writes that run into myNote, paints the
 * texture or places X and check marks, saves, and calls HpSetting. HpSetting recounts lives and
 * decides between game over and clear. The rest of the class handles zoom, panning, HP animations,
 * the clear sequence and picking the next stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System.Text;
using UnityEngine.EventSystems;

/// <summary>
/// Start reads the DataBase and SoundManager singletons, so both must exist by the frame after
/// Start begins.
/// </summary>
public class GameManager : MonoBehaviour
{
	#region 이넘형 변수
	/// <summary>
	/// Holds the locked direction of the current run in dir and the held pad direction in
	/// padMoveDir. DragDrawTile turns it into a sprite rotation: RIGHT/NONE 0, UP 90, LEFT 180,
	/// DOWN -90.
	/// </summary>
	public enum DIRECTION { NONE, LEFT, RIGHT, UP, DOWN }
    public DIRECTION dir = DIRECTION.NONE;

    /// <summary>
    /// These are the states stored in myNote. DataSave writes each cell as the enum's integer digit
    /// (NONE 0, TRUE 1, FALSE 2, CHECK 3) and DataLoad reads the same digits back, so reordering
    /// the members breaks existing saves.
    /// </summary>
    public enum TILEINFO { NONE, TRUE, FALSE, CHECK}

    /// <summary>
    /// SelectControllerType casts 0, 1 and 2 straight to this enum, so the member order must stay
    /// TOUCH, PAD, PEN.
    /// </summary>
    public enum CONTROLLERTYPE { TOUCH, PAD, PEN}
    #endregion
    #region 인스펙터 변수
    /// <summary>
    /// Used as both width and height of the test map that MapDataLoad builds when no stage data has
    /// been chosen.
    /// </summary>
    public int textMapSize = 10; // 세로의 숫자가 최대길이가 될 수 있는 숫자
    public GameUImanager gameUIManager;
    /// <summary>
    /// MapDataLoad sets this to the normal or the big-map atlas, and Start samples colorSet from
    /// it.
    /// </summary>
    private Texture2D source; // 원도
    /// <summary>
    /// Indexed [x, y], with y = 0 at the bottom row of the region cut from the atlas.
    /// </summary>
    public Color[,] colorSet; // 컬러셋

    public GameObject failImage; // 틀릴 시 마킹할 곳
    public GameObject checkImage; // 체크마킹
    public GameObject gameBoard; // 게임판

    public int key;
    public string imageName;
    public int xPos; // 이미지 x시작값
    public int yPos; // 이미지 y시작값
    public int width; // 이미지 넓이
    public int height; // 이미지 높이

    private Texture2D image; // 만들어질 이미지
    public SpriteRenderer boardImage; // 이미지 출력될 스프라이트 렌더러
    [SerializeField] private Color baseColor = Color.white; // 기본색상
    [SerializeField] private Color mainDrawColor = Color.black; // 단일 그리기 모드일 때 색상 값
    
	/// <summary>
	/// Each cell is a 12×12 block of texels in image. GetPixelPos divides texel coordinates by this
	/// value to get a cell index, and DrawTileFunc derives its 1-texel highlight width from it (12
	/// / 10 = 1).
	/// </summary>
	private int pixelPerUnit = 12; // 하나의 타일 당 픽셀 수 (한 번에 그릴 수 있는 양)

    /// <summary>
    /// The cell at the moving end of the current run. PosChange extends or shrinks the run from
    /// here, and UsePadDrag anchors it at the pad cursor.
    /// </summary>
    private int changePosX; // x좌표 수정용
    private int changePosY; // y좌표 수정용

    /// <summary>
    /// The player's mark for each cell, width×height. It is the only state that DataSave persists
    /// and that HpSetting judges.
    /// </summary>
    public TILEINFO[,] myNote;
    /// <summary>
    /// Cells of the current stroke in order; index 0 is the start cell. PosChange only appends or
    /// removes at the end, so every entry shares the start cell's row or column.
    /// </summary>
    public List<PosSet> posList = new List<PosSet>(); // 현재 상자로 그려지는 포지션
    public LineSetting lineSetting;
    /// <summary>
    /// Keeps the spawned check objects so that TouchEnd can destroy the right one when a check is
    /// removed.
    /// </summary>
    public GameObject[,] checkImageSet;

    #endregion
    #region 포지션 변경 관련 var
    /// <summary>
    /// The running DragOn coroutine. Null means no pan or zoom is active, and DragStart uses that
    /// to avoid starting a second loop.
    /// </summary>
    private Coroutine DragFunc;
	private Vector3 offset;
    /// <summary>
    /// Change in pinch distance, in screen pixels, that must be exceeded before zooming starts.
    /// </summary>
    private float zoomSensitivity = 200f;
    /// <summary>
    /// Reference finger distance. DragStart sets it, and DragOn moves it along while zooming.
    /// </summary>
    private float distance;
    /// <summary>
    /// Board scale captured at DragStart. DragOn uses it to scale the pointer offset.
    /// </summary>
    private float oldScale;
    private bool zoomOn;
    /// <summary>
    /// Together with lineSizeChangeMaxTime, this throttles lineSetting.LineSizeSetting to about
    /// once per 0.1 s of dragging.
    /// </summary>
    private float lineSizeChangeTime;
    private float lineSizeChangeMaxTime = 0.1f;
    #endregion
    #region 터치상태 관련 var
    private bool touchOn;
    private bool dragOn;
    /// <summary>
    /// Set once two fingers have touched. While it is set, a single finger cannot start a new
    /// stroke until every finger has lifted.
    /// </summary>
    private bool multiTouch;
    #endregion
    #region 가짜 컬러 관련 var
    /// <summary>
    /// A copy of colorSet in which every fully transparent cell gets a random color from
    /// fakeColorArr. It is used when lives are off, so any filled cell still shows a color.
    /// </summary>
    private Color[,] fakeColorSet;
    /// <summary>
    /// FakeColorSetting fills all five slots with colors sampled from opaque, non-white cells of
    /// the map.
    /// </summary>
    public Color[] fakeColorArr = new Color[5];
    #endregion
    #region 게임 모드 관련 var
    /// <summary>
    /// True fills cells; false places check marks instead (see TouchEnd).
    /// </summary>
    public bool tileFill = true;
    public bool partNumMark = true;
    public bool hpBar = true;
    public bool autoFillCloss = true;
    public bool drawColor = true;
    #endregion
    #region 체력 관련 var
    /// <summary>
    /// StartHpSetting indexes hpNumSet with curHp, so hpNumSet needs at least maxHp + 1 sprites (10
    /// here).
    /// </summary>
    public int maxHp = 9;
    private int curHp = 9;
    public SpriteRenderer hpImg;
    public SpriteRenderer xImg;
    public SpriteRenderer hpNumImg;
    public Sprite[] hpNumSet;
    
    public GameObject hpPanel;
    public GameObject hpImage;
    public GameObject[] hpImageList;
    public Sprite myHpSpr;
    public Sprite lostHpSpr;
    public Sprite lostHpSpr2;
    #endregion
    #region 드래그 UI 관련 var
    public GameObject dragObj;
    public List<GameObject> dragList = new List<GameObject>();
    public Sprite dragLeftSpr;
    public Sprite dragRightSpr;
    public Sprite dragCenterSpr;
    public Sprite dragOneSpr;
    public GameObject heightTileSelectViewer;
    public GameObject widthTileSelectViewer;
    #endregion

    #region 터치타입 관련 var
    public CONTROLLERTYPE controllerType;
    private Coroutine controllerFunc;
    #endregion
    #region 패드 타입 관련 var
    public GameObject padSetObj;
    public GameObject selectObjSet;
    private Coroutine padMoveFunc;
    private int padCurPosX;
    private int padCurPosY;
    /// <summary>
    /// The direction currently driving PadControl. StartPadMove ignores a repeat of the same
    /// direction until StopPadMove resets this to NONE.
    /// </summary>
    public DIRECTION padMoveDir = DIRECTION.NONE;
    public bool padDragOn;
    /// <summary>
    /// Seconds between repeated cursor steps while a pad direction is held.
    /// </summary>
    public float padMoveSpeed = 0.3f;
    private Coroutine padTouchFunc;
    public bool padClickOn;
    #endregion
    #region 펜 타입 관련 var
    public GameObject penObj;
    /// <summary>
    /// Last cell whose clue text is highlighted, for both pen and crosshair updates; -1 means none.
    /// TouchStart in pen mode rebuilds the run only when the pen cell differs from this.
    /// </summary>
    private int beforeXpos = -1;
    private int beforeYpos = -1;
    public bool penDragOn;
    #endregion

    #region 미니맵 관련 var
    public SpriteRenderer miniMapBgSpr;
    public Transform miniMapViewObj;
    #endregion

    #region OBJECT
    /// <summary>
    /// World-space corners of the board. GetPixelPos clamps the touch point between their screen
    /// positions, so a finger past the edge selects the edge cell.
    /// </summary>
    public Transform minPos;
    public Transform maxPos;
    #endregion
    #region 카메라 포지션 이동 관련 var
    /// <summary>
    /// Scroll triggers for GameBoardPosChange. TouchStart copies their positions into the Vector2
    /// fields below at the start of each stroke.
    /// </summary>
    public Transform viewMinObj;
    public Transform viewMaxObj_Up;
    public Transform viewMaxObj_Right;
    public Transform viewMinObj_Down;
    private Vector2 viewMinPos;
    private Vector2 viewMaxPos_Up;
    private Vector2 viewMaxPos_Right;
    private Vector2 viewMinPos_Down;
    #endregion

    #region 광고 관련 var
    public GameObject adBgImg;
    #endregion

    #region 씬로딩 관련 var
    /// <summary>
    /// The list scene, loaded in the background with activation held back. GoList and the
    /// GoNextStage branches release it and then set this to null.
    /// </summary>
    AsyncOperation listSceneAsyncFunc;
    #endregion

    public GameObject tutorialObj;

    private DataBase.MapData mapData;
	
    #region StringBuilder
    StringBuilder stringBuilder = new StringBuilder();
    #endregion

    #region Start
    /// <summary>
    /// Setup runs in a fixed order. MapDataLoad fixes width, height, source and key. The grids and
    /// texture are then sized from those values. FakeColorSetting needs colorSet filled first.
    /// StartHpSetting resets curHp before DataLoad restores marks, and HpSetting then recounts
    /// lives from the restored X marks.
    /// </summary>
    IEnumerator Start ()
    {
        // Waits a single frame only; it does not keep waiting until the instance exists.
        if (DataBase.GetInstance == null)
        {
            yield return null;
        }
        // 테스트
        PlayerPrefs.SetInt("FirstStart", 5);

        // prevScene is overwritten only when arriving from another scene. Reloading Game from
        // itself (Restart, next zone) therefore keeps the list scene to return to.
        if (DataBase.GetInstance.curScene != DataBase.SCENE.Game)
        {
            DataBase.GetInstance.prevScene = DataBase.GetInstance.curScene;
            DataBase.GetInstance.curScene = DataBase.SCENE.Game;
        }
        // Clears any popup callback left over from the previous scene; GameOver and GameClear set
        // it again.
        DataBase.GetInstance.popUpDelegate = null;

        // 광고 제거를 했다면 비활성화
        if (PlayerPrefs.HasKey("AdOff"))
        {
            adBgImg.SetActive(false);
        }

        // 맵데이터 로드
        MapDataLoad();
        SoundManager.GetInstance.playBGM(SoundManager.GetInstance.bgm_Game);
        // 컬러셋 인식
        this.colorSet = new Color[width, height];
        this.fakeColorSet = new Color[width, height];
        this.myNote = new TILEINFO[width, height];
        this.checkImageSet = new GameObject[width, height];

        // 이미지 사이즈 width * 10만큼 size
        int imageSizeWidth = width * pixelPerUnit;
        int imageSizeHeight = height * pixelPerUnit;

        this.image = new Texture2D(imageSizeWidth, imageSizeHeight);
        this.image.wrapMode = TextureWrapMode.Clamp;
        this.image.filterMode = FilterMode.Point;
        Rect rect = new Rect(0, 0, this.image.width, this.image.height);
        // Setting pixelsPerUnit to the texture width makes the sprite one world unit wide. The
        // marker placement code relies on this: local x runs from -0.5 to 0.5 across the board.
        this.boardImage.sprite = Sprite.Create(this.image, rect, new Vector2(0.5f, 0.5f), this.image.width);
        // The minimap shares the same sprite and texture, so every SetPixel/Apply on image updates
        // both.
        this.miniMapBgSpr.sprite = this.boardImage.sprite;

		// Clears the whole texture to baseColor; the single Apply afterwards uploads it to the
		// GPU.
		for (int j = 0; j < this.image.width; j++)
		{
			for (int l = 0; l < this.image.height; l++)
			{
                this.image.SetPixel(j, l, baseColor);
			}
		}
        image.Apply();

        // 최대 높이
        int mapSizeHeight = source.height;

        // x and y start for loop 
        for (int a = 0; a < width; a++)
        {
            for (int b = 0; b < height; b++)
            {
                this.colorSet[a, b] = source.GetPixel(xPos + a, mapSizeHeight - yPos - height + b);
            }
        }

        // The pad cursor starts on the top-left cell.
        padCurPosX = 0;
        padCurPosY = height - 1;

        // PlayerPrefs.GetInt returns 0 for a missing key, so this condition holds exactly when no
        // LifeMode key is stored; any stored value turns lives off.
        if (!PlayerPrefs.HasKey("LifeMode")&&PlayerPrefs.GetInt("LifeMode")==0)
            hpBar = true;
        else
            hpBar = false;

        // FakeColorSetting must run after colorSet is filled, because it samples and copies it.
        FakeColorSetting();
        StartHpSetting();
        yield return null;
        yield return null;
        // DataLoad paints restored cells and X/check marks. The HpSetting that follows derives
        // curHp from the restored X count and can trigger game over.
        DataLoad();
        yield return null;
        HpSetting();
        yield return null;

        // A second Start in the same instance would not reload the list scene; the preload is
        // created once and activated later by GoList or GoNextStage.
        if (listSceneAsyncFunc == null)
        {
            if (DataBase.GetInstance.prevScene == DataBase.SCENE.BigmapList)
            {
                this.listSceneAsyncFunc = SceneManager.LoadSceneAsync("BigmapList");
                listSceneAsyncFunc.allowSceneActivation = false;
            }
            else
            {
                listSceneAsyncFunc = SceneManager.LoadSceneAsync("NormalList");
                listSceneAsyncFunc.allowSceneActivation = false;
            }
        }

        // The tutorial appears once, for touch mode on maps at least 15 cells wide. Storing the
        // key first prevents it from appearing again.
        if (width >= 15 && !PlayerPrefs.HasKey("Tutorial"))
        {
            if (controllerType == CONTROLLERTYPE.TOUCH)
            {
                PlayerPrefs.SetInt("Tutorial", 1);
                Invoke("TutorialObjOn", 3.0f);
            }
        }
        // HpSetting above can reach GameClear when a fully solved save is loaded. Because
        // gameStart is still false, that call returns, so a clear only comes from later input or
        // from the skip mode here.
        gameStart = true;
        if (DataBase.gameSkipMode)
        {
            GameClear();
        }
    }
    #endregion

    #region 터치 그리기
    /// <summary>
    /// Per-frame touch-mode input. One finger starts a stroke with TouchStart, extends it with
    /// PosChange while held, and commits it with TouchEnd on release. Releasing over an object
    /// tagged CancelObj discards the stroke instead. A second finger cancels the stroke and hands
    /// control to DragStart/DragOn for pan and zoom.
    /// </summary>
    IEnumerator TouchController()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.GetMouseButton(0) && Input.touchCount < 2)
            {
                if (Input.GetMouseButtonDown(0) && !touchOn)
                {
                    // Clearing posList and then calling DragDrawTile(0, 0) is the reset idiom used
                    // throughout: with an empty posList, DragDrawTile destroys every arrow object.
                    posList.Clear();
                    DragDrawTile(0, 0);
                    TouchStart();
                }
                else if (Input.GetMouseButton(0) && posList.Count > 0 && touchOn)
                {
                    PosChange();
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    if (touchOn)
                    {
                        touchOn = false;
                        RaycastHit hit;
                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                        if (Physics.Raycast(ray, out hit))
                        {
                            if (hit.transform.tag.Equals("CancelObj"))
                            {
                                TouchCancel();
                            }
                            else
                            {
                                TouchEnd();
                            }
                        }
                        else
                        {
                            TouchEnd();
                        }
                    }
                }
                else if (Input.touchCount > 0 && touchOn)
                {
                    TouchCancel();
                    touchOn = false;
                }
            }
            else if (Input.touchCount == 0)
            {
                multiTouch = false;
                if (touchOn)
                {
                    touchOn = false;
                    RaycastHit hit;
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    if (Physics.Raycast(ray, out hit))
                    {
                        if (hit.transform.tag.Equals("CancelObj"))
                        {
                            TouchCancel();
                        }
                        else
                        {
                            TouchEnd();
                        }
                    }
                    else
                    {
                        TouchEnd();
                    }
                }
                else if (dragOn)
                {
                    dragOn = false;
                    DragEnd();
                }
            }
            else
            {
                // Reached with two or more fingers down, or when touches exist without the
                // simulated mouse button.
                if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began && !touchOn)
                {
                    if (dragOn)
                    {
                        dragOn = false;
                        DragEnd();
                    }
                    if (!multiTouch)
                    {
                        posList.Clear();
                        DragDrawTile(0, 0);
                        TouchStart();
                    }
                }
                else if (Input.touchCount == 1 && touchOn && !multiTouch)
                {
                    PosChange();
                }
                else if (Input.touchCount == 2)
                {
                    if (touchOn)
                    {
                        TouchCancel();
                        touchOn = false;
                    }
                    if (!dragOn)
                    {
                        DragStart();
                    }
                    multiTouch = true;
                }
            }
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (Input.GetMouseButtonDown(0))
            {
                posList.Clear();
                DragDrawTile(0, 0);
                TouchStart();
            }
            else if (Input.GetMouseButton(0) && posList.Count > 0)
            {
                PosChange();
            }
            else if (Input.GetMouseButtonUp(0))
            {
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.transform.tag.Equals("CancelObj"))
                    {
                        TouchCancel();
                    }
                    else
                    {
                        TouchEnd();
                    }
                }
                else
                {
                    TouchEnd();
                }
                // Every left-button release resets all three flags, because the editor has no
                // per-finger tracking.
                multiTouch = false;
                if (touchOn)
                {
                    touchOn = false;
                }
                if (dragOn)
                {
                    dragOn = false;
                }
            }
            else if (Input.GetMouseButtonDown(1))
            {
                DragStart();
            }
            else if (Input.GetMouseButtonUp(1))
            {
                DragEnd();
                multiTouch = false;
                if (touchOn)
                {
                    touchOn = false;
                }
                if (dragOn)
                {
                    dragOn = false;
                }
            }
        }
        yield return null;
        // Each controller restarts itself every frame, and controllerFunc always holds the current
        // instance so that SelectControllerType and GameClear can stop it.
        controllerFunc = StartCoroutine(TouchController());
    }
    #endregion
    #region 패드 타입 그리기
    /// <summary>
    /// Pad-mode input. Cursor moves and commits come from StartPadMove/PadControl and UsePadDrag.
    /// On devices this loop only resets the flags when fingers lift and passes a fresh single tap
    /// to TouchStart, which moves the run and the pad cursor to the tapped cell.
    /// </summary>
    IEnumerator PadController()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount == 0)
            {
                multiTouch = false;
                if (touchOn)
                {
                    touchOn = false;
                }
                if (dragOn)
                {
                    dragOn = false;
                    DragEnd();
                }
            }
            else if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began && !touchOn && !multiTouch)
                {
                    TouchStart();
                }
            }
        }

        yield return null;
        controllerFunc = StartCoroutine(PadController());
    }
    #endregion
    #region 펜 타입 그리기
    /// <summary>
    /// Pen-mode input. A new single touch that is not over UI and lands on the board starts a
    /// one-cell run there and moves penObj onto that cell. While penDragOn is false, TouchStart
    /// keeps retargeting the cell under penObj. Once UsePenDrag sets penDragOn, moved touches
    /// extend the run and lifting the finger commits it.
    /// </summary>
    IEnumerator PenController()
    {
        if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began)
        {
            bool pointCheck = true;
            // The pointer id is -1 for the mouse in the editor and 0 for the first touch on
            // devices. On any other platform pointCheck stays true, so no pen stroke starts.
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                pointCheck = EventSystem.current.IsPointerOverGameObject(-1);
            }
            else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                pointCheck = EventSystem.current.IsPointerOverGameObject(0);
            }

            if (!pointCheck)
            {
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit))
                {                     
                    if (hit.transform.tag.Equals("Board"))
                    {
                        // controllerType is switched to TOUCH for a moment so GetPixelPos reads
                        // the finger position instead of penObj. It is switched back to PEN before
                        // DragDrawTile, so the first arrow stays hidden instead of being revealed
                        // by firstViewSetting.
                        controllerType = CONTROLLERTYPE.TOUCH;
                        PosSet pos = GetPixelPos(boardImage);
                        if (pos != null)
                        {
                            posList.Clear();
                            DragDrawTile(0, 0);
                            posList.Add(pos);

                            changePosX = pos.xPos;
                            changePosY = pos.yPos;
                            padCurPosX = changePosX;
                            padCurPosY = changePosY;
                            controllerType = CONTROLLERTYPE.PEN;
                            DragDrawTile(changePosX, changePosY);
                            touchOn = true;
                        }
                        controllerType = CONTROLLERTYPE.PEN;
                        // penObj's position is used as a screen point here and in GetPixelPos. The
                        // marker is placed on the screen position of the newest arrow, which is
                        // the start cell.
                        Vector2 endPoint = dragList[dragList.Count - 1].transform.position;
                        Vector2 screenPos = Camera.main.WorldToScreenPoint(endPoint);
                        penObj.transform.position = screenPos;
                    }
                }
            }
        }
        else if (penObj != null && !penDragOn)
        {
            TouchStart();
        }
        else
        {
            if (penDragOn && Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    PosChange();
                }
            }
            if (penDragOn && Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    TouchEnd();
                    penDragOn = false;
                    posList.Clear();
                    DragDrawTile(0, 0);
                }
            }
            // A second finger restarts the run at the pen's current cell and leaves drag mode.
            if (Input.touchCount > 1)
            {
                TouchCancel();
                TouchStart();
                penDragOn = false;
            }
            else if (Input.touchCount == 0)
            {
                penDragOn = false;
            }
        }

        yield return null;
        controllerFunc = StartCoroutine(PenController());
    }
    #endregion

    #region 게임판 줌인 줌아웃
    /// <summary>
    /// Per-frame pan and zoom. Zoom starts only after the finger distance has changed by more than
    /// zoomSensitivity from the reference, and the first step discounts that dead zone. Example:
    /// reference 300 px, fingers now 750 px apart: the difference of 450 becomes 250, addDistance =
    /// 0.5, and the scale goes from 1 to 1.5. After that, each frame adds (new - reference)/500,
    /// and the scale is clamped to 1..3.
    /// </summary>
    IEnumerator DragOn()
    {
        float addDistance = 0.0f;
        float newScale = 0;
        float plusScale = 0.0f;
        // Depth 10 is passed to ScreenToWorldPoint so the pointer maps onto a plane in front of
        // the camera.
        Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10);
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount != 2)
            {
                DragFunc = null;
                yield break;
            }

            Vector2 touch1 = Input.GetTouch(0).position;
            Vector2 touch2 = Input.GetTouch(1).position;
            float newDistance = Vector2.Distance(touch1, touch2);

            float subDistance = newDistance - distance;
            if (!zoomOn)
            {
                if (subDistance <= zoomSensitivity && subDistance >= -zoomSensitivity)
                {
                    addDistance = 0;
                }
                else if (subDistance < -zoomSensitivity)
                {
                    subDistance += zoomSensitivity;
                    addDistance = subDistance / 500;
                    zoomOn = true;
                }
                else
                {
                    subDistance -= zoomSensitivity;
                    addDistance = subDistance / 500;
                    zoomOn = true;
                }
            }
            else
            {
                // Once zooming has started, the reference distance follows the fingers, so each
                // frame applies only that frame's change.
                addDistance = (newDistance - distance) / 500;
            }
            
            float curScale = gameBoard.transform.localScale.x;

            newScale = (curScale + addDistance < 1) ? 1 : curScale + addDistance;
            newScale = (newScale > 3) ? 3 : newScale;
            gameBoard.transform.localScale = new Vector3(newScale, newScale, 1);
            if (newScale == 1)
            {
                // IsZoom switches the mask sprites, so they show exactly when the board is above
                // scale 1.
                IsZoom = false;
            }
            else
            {
                IsZoom = true;
            }                
            lineSetting.TextPosChange();
        
            // The relative growth since DragStart. Example: oldScale 1, newScale 1.5 gives 0.5,
            // and the pointer offset is enlarged by half, so the board keeps its position relative
            // to the fingers in proportion to the zoom.
            plusScale = (newScale - oldScale) / oldScale;
            // At the lower clamp of 1 the reference distance is frozen, so fingers must spread
            // past it again before the board grows.
            if (newScale != 1 && zoomOn)
            {
                distance = newDistance;
            }
        }
        // In the editor plusScale stays 0, so the board just follows the pointer with the offset
        // captured in DragStart.
        Vector3 newOffset = new Vector3(offset.x * plusScale, offset.y * plusScale, 0);
        Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint) + offset + newOffset;
        gameBoard.transform.position = curPosition;
        // Clamps the moved board before the button fade reads its new bottom edge.
        MapPosCheck();
        gameUIManager.BtnSetFadeFunc(minPos.position.y);

        if (lineSizeChangeTime < lineSizeChangeMaxTime)
        {
            lineSizeChangeTime += Time.deltaTime;
        }
        else
        {
            lineSetting.LineSizeSetting();
            lineSizeChangeTime = 0.0f;
        }
        // The coroutine restarts itself each frame; DragEnd stops the latest instance through
        // DragFunc.
        yield return null;
        DragFunc = null;
        DragFunc = StartCoroutine(DragOn());
    }

    /// <summary>
    /// Limits panning so a zoomed board cannot leave its frame. At scale s the local position may
    /// range over ±(s - 1)/2 on each axis. For example, scale 3 allows -1..1, and scale 1 pins the
    /// board at the centre.
    /// </summary>
    public void MapPosCheck()
    {
        float curScale = gameBoard.transform.localScale.x;
        float scalePos = (curScale - 1) / 2;

        if(gameBoard.transform.localPosition.x> scalePos)
            gameBoard.transform.localPosition = new Vector3(scalePos, gameBoard.transform.localPosition.y, 0);
        if (gameBoard.transform.localPosition.x < -scalePos)
            gameBoard.transform.localPosition = new Vector3(-scalePos, gameBoard.transform.localPosition.y, 0);
        if (gameBoard.transform.localPosition.y > scalePos)
            gameBoard.transform.localPosition = new Vector3(gameBoard.transform.localPosition.x, scalePos,0);
        if (gameBoard.transform.localPosition.y < -scalePos)
            gameBoard.transform.localPosition = new Vector3(gameBoard.transform.localPosition.x, -scalePos,0);
    }

	/// <summary>
	/// Starts pan/zoom unless the no-touch panel is up. On devices it assumes two touches and
	/// records their distance and the current scale for DragOn. It stores the offset from the
	/// pointer's world point to the board, and starts the DragOn loop only if none is running.
	/// </summary>
	void DragStart()
	{
        if (gameUIManager.noTouchPanel.activeSelf)
            return;

        PosSet pos = GetPixelPos(boardImage);
        // GetPixelPos clamps the pointer to the board, so this rejects mainly points outside the
        // viewport or off the board plane.
        if (pos != null)
		{	
			Vector3 mousePosition = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 0.0f);
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (!dragOn)
                {
                    dragOn = true;
                }

                Vector2 touch1 = Input.GetTouch(0).position;
                Vector2 touch2 = Input.GetTouch(1).position;
                distance = Vector2.Distance(touch1, touch2);
                oldScale = gameBoard.transform.localScale.x;
            }
            Vector3 objPos = new Vector3(this.gameBoard.transform.position.x, this.gameBoard.transform.position.y, -10f);
            offset = objPos - Camera.main.ScreenToWorldPoint(mousePosition);
            if (DragFunc == null)
            {
                DragFunc = StartCoroutine(DragOn());
            }
		}	
	}

	/// <summary>
	/// Resetting zoomOn makes the next pinch pass the dead zone again. LineSizeSetting runs once
	/// more so the final scale is applied even if the throttle skipped the last frame.
	/// </summary>
	void DragEnd()
    {
        zoomOn = false;
        lineSetting.LineSizeSetting();
        lineSizeChangeTime = 0.0f;

        if (DragFunc != null)
		{
			StopCoroutine(DragFunc);
			DragFunc = null;
		}
    }
    #endregion

    #region 그리기 관련
    /// <summary>
    /// 터치 시작 시 작동 함수
    /// </summary>
    void TouchStart()
    {
        
        // Touch and pad modes ignore presses over UI (pointer 0 on devices, 0 and -1 in the
        // editor) and raycast up to 100 units. A hit on an object tagged Board starts a one-cell
        // run at the touched cell and moves the pad cursor there.
        RaycastHit hit;
        if (controllerType != CONTROLLERTYPE.PEN)
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                if (EventSystem.current.IsPointerOverGameObject(0))
                {
                    return;
                }
            }
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                if (EventSystem.current.IsPointerOverGameObject(0))
                {
                    return;
                }
                if (EventSystem.current.IsPointerOverGameObject(-1))
                {
                    return;
                }
            }
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, 100.0f))
            {
                if (hit.transform.tag.Equals("Board"))
                {
                    PosSet pos = GetPixelPos(boardImage);
                    if (pos != null)
                    {
                        posList.Clear();
                        DragDrawTile(0, 0);
                        posList.Add(pos);

                        changePosX = pos.xPos;
                        changePosY = pos.yPos;
                        padCurPosX = changePosX;
                        padCurPosY = changePosY;
                        DragDrawTile(changePosX, changePosY);
                        touchOn = true;
                    }
                }
            }
            // The scroll edges are captured whether or not a run started. The right and bottom
            // objects are passed through ScreenToWorldPoint, so their positions are treated as
            // screen coordinates; the other two are used as world positions directly.
            viewMinPos = viewMinObj.position;
            viewMaxPos_Up = viewMaxObj_Up.position;
            viewMaxPos_Right = Camera.main.ScreenToWorldPoint(viewMaxObj_Right.position);
            viewMinPos_Down = Camera.main.ScreenToWorldPoint(viewMinObj_Down.position);
        }
        else
        {
            // Pen mode casts from penObj's screen position. The beforeXpos/beforeYpos check stops
            // a pen held still from rebuilding the run every frame.
            if (!penObj.activeSelf)
                return;

            Ray ray = Camera.main.ScreenPointToRay(penObj.transform.position);
            if (Physics.Raycast(ray, out hit, 100.0f))
            {
                if (hit.transform.tag.Equals("Board"))
                {
                    PosSet pos = GetPixelPos(boardImage);
                    if (pos != null)
                    {
                        if (pos.xPos != beforeXpos ||pos.yPos != beforeYpos)
                        {
                            posList.Clear();
                            DragDrawTile(0, 0);
                            posList.Add(pos);

                            changePosX = pos.xPos;
                            changePosY = pos.yPos;
                            padCurPosX = changePosX;
                            padCurPosY = changePosY;
                            DragDrawTile(changePosX, changePosY);
                            SelectViewerPosChange();
                            touchOn = true;
                        }                     
                    }
                }
            }
        }
    }
   
    /// <summary>
    /// 터치 시작 후 체인지(캔슬)시키기
    /// </summary>
    public void TouchCancel()
    {
        // Drops the run without touching myNote or the texture. touchOn is left as it is, so
        // callers reset it themselves.
        posList.Clear();
        DragDrawTile(0, 0);
    }

    /// <summary>
    /// 터치를 떼었을 때 작동 함수
    /// </summary>
    public void TouchEnd()
    {
        // No input is committed while the success or fail panel is showing.
        if (gameUIManager.SuccessObj.activeSelf)
            return;

        if (gameUIManager.failObj.activeSelf)
            return;

        // Three commit rules. Fill with lives: correct blank cells are painted in stroke order
        // until the first wrong blank cell, which gets an X and ends the commit. Fill without
        // lives: every blank or filled cell gets its fakeColorSet color. Check mode: blank cells
        // get checks. In all three modes, a stroke with no blank cell erases instead.
        if (tileFill)
        {
            if (hpBar)
            {
                // The stroke costs at most one life: leftHp drops by one at the first wrong
                // untouched cell and the loop stops. Losing a life here does not change curHp
                // itself. HpSetting works out lives again from the X count after the stroke.
                int leftHp = curHp;
                for (int a = 0; a < posList.Count; a++)
                {
                    int myXpos = posList[a].xPos;
                    int myYpos = posList[a].yPos;

                    if (!lineSetting.answer[myXpos, myYpos] && myNote[myXpos, myYpos] == TILEINFO.NONE)
                    {
                        leftHp--;
                        break;
                    }
                }

                int noneCount = 0;
                for (int a = 0; a < posList.Count; a++)
                {
                    int myXpos = posList[a].xPos;
                    int myYpos = posList[a].yPos;
                    if (myNote[myXpos, myYpos] == TILEINFO.NONE)
                    {
                        noneCount++;
                    }
                }
                // noneCount decides between adding and erasing. One blank cell anywhere in the
                // stroke makes the whole stroke an add.
                if (noneCount != 0)
                {
                    for (int a = 0; a < posList.Count; a++)
                    {
                        int myXpos = posList[a].xPos;
                        int myYpos = posList[a].yPos;
                        // Example: a stroke over A (correct, blank), B (wrong, blank), C (correct,
                        // blank) paints A, marks B with an X and leaves C blank.
                        if (lineSetting.answer[myXpos, myYpos] && myNote[myXpos, myYpos] == TILEINFO.NONE)
                        {
                            DrawTile(myXpos, myYpos, colorSet[myXpos, myYpos]);
                            myNote[myXpos, myYpos] = TILEINFO.TRUE;
                            lineSetting.AxisXCheck(myXpos);
                            lineSetting.AxisYCheck(myYpos);
                        }
                        else if (!lineSetting.answer[myXpos, myYpos] && myNote[myXpos, myYpos] == TILEINFO.NONE)
                        {
                            FailImageDraw(myXpos, myYpos);
                            lineSetting.AxisXCheck(myXpos);
                            lineSetting.AxisYCheck(myYpos);
                            break;
                        }
                    }

                    // leftHp started at curHp, so it goes below zero only when a wrong cell was
                    // hit with zero lives left.
                    if (leftHp < 0)
                    {
                        // Game over returns before DataSave. GameOver deletes the save key itself,
                        // so nothing from this stroke survives.
                        DamageAniPlay(curHp, 0);
                        GameOver();
                        return;
                    }
                }
                else
                {
                    // The erase path reverts only filled cells; X marks stay and keep costing a
                    // life.
                    for (int a = 0; a < posList.Count; a++)
                    {
                        int myXpos = posList[a].xPos;
                        int myYpos = posList[a].yPos;
                        if (myNote[myXpos, myYpos] == TILEINFO.TRUE)
                        {
                            myNote[myXpos, myYpos] = TILEINFO.NONE;
                            DrawTile(myXpos, myYpos, baseColor);
                        }

                    }
                    for (int a = 0; a < posList.Count; a++)
                    {
                        lineSetting.AxisXCheck(posList[a].xPos);
                        lineSetting.AxisYCheck(posList[a].yPos);
                    }
                }
            }
            else
            {
                int noneCount = 0;
                for (int a = 0; a < posList.Count; a++)
                {
                    int myXpos = posList[a].xPos;
                    int myYpos = posList[a].yPos;
                    if (myNote[myXpos, myYpos] == TILEINFO.NONE)
                    {
                        noneCount++;
                    }
                }
                if (noneCount != 0)
                {
                    for (int a = 0; a < posList.Count; a++)
                    {
                        int myXpos = posList[a].xPos;
                        int myYpos = posList[a].yPos; 
                        Color fakeCol = fakeColorSet[myXpos, myYpos];


                        // Filled cells are repainted with the same fake color. X and check cells
                        // are skipped.
                        if (myNote[myXpos, myYpos] == TILEINFO.TRUE || myNote[myXpos, myYpos] == TILEINFO.NONE)
                        {
                            DrawTile(myXpos, myYpos, fakeCol);
                            myNote[myXpos, myYpos] = TILEINFO.TRUE;
                        }
                    }
                    for (int a = 0; a < posList.Count; a++)
                    {
                        lineSetting.AxisXCheck(posList[a].xPos);
                        lineSetting.AxisYCheck(posList[a].yPos);
                    }
                }
                else
                {
                    for (int a = 0; a < posList.Count; a++)
                    {
                        int myXpos = posList[a].xPos;
                        int myYpos = posList[a].yPos;
                        if (myNote[myXpos, myYpos] == TILEINFO.TRUE)
                        {
                            myNote[myXpos, myYpos] = TILEINFO.NONE;
                            DrawTile(myXpos, myYpos, baseColor);
                        }

                    }
                    for (int a = 0; a < posList.Count; a++)
                    {
                        lineSetting.AxisXCheck(posList[a].xPos);
                        lineSetting.AxisYCheck(posList[a].yPos);
                    }
                }
            }
        }
        else
        {
            int noneCount = 0;
            for (int a = 0; a < posList.Count; a++)
            {
                int myXpos = posList[a].xPos;
                int myYpos = posList[a].yPos;
                if (myNote[myXpos, myYpos] == TILEINFO.NONE)
                {
                    noneCount++;
                }
            }
            if (noneCount != 0)
            {
                for (int a = 0; a < posList.Count; a++)
                {
                    int myXpos = posList[a].xPos;
                    int myYpos = posList[a].yPos;
                    // CheckImageDraw changes only blank cells, so cells that are filled, crossed
                    // or already checked keep their state.
                    CheckImageDraw(myXpos, myYpos);
                }
            }
            else
            {
                for (int a = 0; a < posList.Count; a++)
                {
                    int myXpos = posList[a].xPos;
                    int myYpos = posList[a].yPos;
                    // Removing a check also repaints the cell with baseColor and destroys the
                    // stored check object.
                    if (myNote[myXpos, myYpos] == TILEINFO.CHECK)
                    {
                        myNote[myXpos, myYpos] = TILEINFO.NONE;
                        DrawTile(myXpos, myYpos, baseColor);
                        Destroy(checkImageSet[myXpos, myYpos]);
                    }

                }
            }
        }
        // Only touch mode clears the run after committing. Pad and pen keep it, so the cursor cell
        // stays selected.
        if (controllerType == CONTROLLERTYPE.TOUCH)
        {
            // A single hidden arrow means the finger lifted before firstViewSetting revealed it,
            // so the tap sound is played here instead.
            if (dragList.Count == 1 && dragList[0].activeSelf == false)
            {
                TileTouchSoundPlay();
            }
            posList.Clear();
            DragDrawTile(0, 0);
        }
        
        // Apply uploads the painted texels, DataSave stores myNote, and HpSetting recounts lives
        // and checks for a clear, which may end the game.
        SelectViewerPosChange();
        image.Apply();
        DataSave();
        HpSetting();
    }
    #endregion

    #region 사운드
    void TileTouchSoundPlay()
    {
        SoundManager.GetInstance.playEFT(SoundManager.GetInstance.eft_Game_TileTouch1);
    }
    #endregion
    #region 포지션 체인지
    /// <summary>
    /// Gets the target cell (the pointer cell in touch/pen mode, the pad cursor in pad mode) and
    /// reshapes the run toward it. With one cell, the direction locks on the first differing axis,
    /// x before y, and one cell is added. After that only the locked axis counts: the run grows one
    /// cell at a time up to the target, or shrinks toward it but never below one cell.
    /// </summary>
    public void PosChange()
    {
        PosSet pos;
        if (controllerType == CONTROLLERTYPE.TOUCH || controllerType == CONTROLLERTYPE.PEN)
        {
            pos = GetPixelPos(boardImage);
        }
        else
        {
            pos = new PosSet(padCurPosX, padCurPosY);
        }

        // posCheck returns true when the target differs from the current end cell.
        if (pos != null && posList.Count == 1 && pos.posCheck(this.changePosX, this.changePosY))
        {
            dir = DIRECTION.NONE;
            if (pos.xPos > changePosX)
            {
                dir = DIRECTION.RIGHT;
                // Only one cell is added per call here. If the pointer jumps from (2,5) to (6,5)
                // in one frame, this call adds (3,5) and the next call's loop adds (4,5) to (6,5).
                PosSet myPos = new PosSet(changePosX += 1, changePosY);
                posList.Add(myPos);
            }
            else if (pos.xPos < changePosX)
            {
                dir = DIRECTION.LEFT;
                PosSet myPos = new PosSet(changePosX -= 1, changePosY);
                posList.Add(myPos);
            }
            else if (pos.yPos > changePosY)
            {
                dir = DIRECTION.UP;
                PosSet myPos = new PosSet(changePosX, changePosY += 1);
                posList.Add(myPos);
            }
            else if (pos.yPos < changePosY)
            {
                dir = DIRECTION.DOWN;
                PosSet myPos = new PosSet(changePosX, changePosY -= 1);
                posList.Add(myPos);
            }
            DragDrawTile(changePosX, changePosY);
        }
        else if (pos != null && pos.posCheck(this.changePosX, this.changePosY))
        {
            if (dir == DIRECTION.RIGHT)
            {
                if (pos.xPos > changePosX)
                {
                    while (pos.xPos > changePosX)
                    {
                        PosSet myPos = new PosSet(changePosX += 1, changePosY);
                        posList.Add(myPos);
                        DragDrawTile(changePosX, changePosY);
                    }
                }
                else if (pos.xPos < changePosX)
                {
                    // Shrinking stops at one cell. Example: run (2,5)…(6,5) to the RIGHT with the
                    // pointer at (1,5): it shrinks back to (2,5). The next call then takes the
                    // single-cell branch and sets LEFT, adding (1,5).
                    while (pos.xPos < changePosX)
                    {
                        if (posList.Count == 1)
                        {
                            break;
                        }
                        posList.RemoveAt(posList.Count - 1);
                        changePosX -= 1;
                        DragDrawTile(changePosX, changePosY);
                    }
                }
            }
            else if (dir == DIRECTION.LEFT)
            {
                if (pos.xPos < changePosX)
                {
                    while (pos.xPos < changePosX)
                    {
                        PosSet myPos = new PosSet(changePosX -= 1, changePosY);
                        posList.Add(myPos);
                        DragDrawTile(changePosX, changePosY);
                    }
                }
                else if (pos.xPos > changePosX)
                {
                    while (pos.xPos > changePosX)
                    {
                        if (posList.Count == 1)
                        {
                            break;
                        }
                        posList.RemoveAt(posList.Count - 1);
                        changePosX += 1;
                        DragDrawTile(changePosX, changePosY);
                    }
                }
            }
            else if (dir == DIRECTION.UP)
            {
                if (pos.yPos > changePosY)
                {
                    while (pos.yPos > changePosY)
                    {
                        PosSet myPos = new PosSet(changePosX, changePosY += 1);
                        posList.Add(myPos);
                        DragDrawTile(changePosX, changePosY);
                    }
                }
                else if (pos.yPos < changePosY)
                {
                    while (pos.yPos < changePosY)
                    {
                        if (posList.Count == 1)
                        {
                            break;
                        }
                        posList.RemoveAt(posList.Count - 1);
                        changePosY -= 1;
                        DragDrawTile(changePosX, changePosY);
                    }
                }
            }
            else if (dir == DIRECTION.DOWN)
            {
                if (pos.yPos < changePosY)
                {
                    while (pos.yPos < changePosY)
                    {
                        PosSet myPos = new PosSet(changePosX, changePosY -= 1);
                        posList.Add(myPos);
                        DragDrawTile(changePosX, changePosY);
                    }
                }
                else if (pos.yPos > changePosY)
                {
                    while (pos.yPos > changePosY)
                    {
                        if (posList.Count == 1)
                        {
                            break;
                        }
                        posList.RemoveAt(posList.Count - 1);
                        changePosY += 1;
                        DragDrawTile(changePosX, changePosY);
                    }
                }
            }
        }

        // Keeps the pad cursor on the pointer cell, so switching to pad mode continues from there.
        if (controllerType == CONTROLLERTYPE.TOUCH || controllerType == CONTROLLERTYPE.PEN)
        {
            if (pos != null)
            {
                padCurPosX = pos.xPos;
                padCurPosY = pos.yPos;
            }
        }

        SelectViewerPosChange();
        // Scrolls a zoomed board when the pointer nears the view edges during a touch stroke.
        GameBoardPosChange();     
    }


    /// <summary>
    /// 터치하고 있는 곳의 포지션을 반환하는 함수
    /// </summary>
    /// <param name="spriteRenderer"></param>
    /// <returns></returns>
    public PosSet GetPixelPos(SpriteRenderer spriteRenderer)
    {
        // Maps a screen point to a cell. Touch and pad use the mouse/touch position clamped to the
        // board's screen rectangle; pen uses penObj's position unclamped. The ray is intersected
        // with a plane through this object's transform and converted into the sprite's local
        // space. That position is scaled to texels, offset by half the texture size, and divided
        // by pixelPerUnit. Returns null when the point is outside the viewport, misses the plane
        // or falls outside the texture rect.
        Camera cam = Camera.main;
        Vector2 screenPosition = Vector2.zero;
        if (controllerType == CONTROLLERTYPE.PEN)
        {
            screenPosition = penObj.transform.position;
        }
        else
        {
            screenPosition = Input.mousePosition;
            Vector3 curMinPos = Camera.main.WorldToScreenPoint(minPos.position);
            Vector3 curMaxPos = Camera.main.WorldToScreenPoint(maxPos.position);
            // The x and y clamps are independent, so a point beyond a corner maps to the corner
            // cell.
            if (screenPosition.x <= curMinPos.x)
            {
                screenPosition = new Vector2(curMinPos.x, screenPosition.y);
            }
            else if (screenPosition.x >= curMaxPos.x)
            {
                screenPosition = new Vector2(curMaxPos.x, screenPosition.y);
            }
            if (screenPosition.y <= curMinPos.y)
            {
                screenPosition = new Vector2(screenPosition.x, curMinPos.y);
            }
            else if (screenPosition.y >= curMaxPos.y)
            {
                screenPosition = new Vector2(screenPosition.x, curMaxPos.y);
            }
        }


        Vector2 viewportPosition = cam.ScreenToViewportPoint(screenPosition);
        if (viewportPosition.x < 0 || viewportPosition.x > 1 || viewportPosition.y < 0 || viewportPosition.y > 1)
            return null;

        Ray ray = cam.ViewportPointToRay(viewportPosition);
        if (spriteRenderer == null)
            return null;

        Sprite s = spriteRenderer.sprite;
        if (s == null)
            return null;

        Texture2D t = s.texture;
        if (t == null)
            return null;

        if (s.packed && s.packingMode == SpritePackingMode.Tight)
        {
            Debug.LogError("SpritePackingMode.Tight atlas packing is not supported!");
            return null;
        }

        // The plane is built from this component's own transform, not the board's, so both must
        // keep facing the same way.
        Plane p = new Plane(transform.forward, transform.position);

        float distance;
        // 항상 게임판을 향해 있어야 합니다.
        if (!p.Raycast(ray, out distance))
            return null;

        // 스프라이트 로컬공간의 위치를 가져옴
        Vector3 v = spriteRenderer.worldToLocalMatrix.MultiplyPoint3x4(ray.origin + ray.direction * distance);

        Rect rect = s.textureRect;
        float pixelsPerUnit = s.pixelsPerUnit;
        float xDif = t.width * 0.5f;
        float yDif = t.height * 0.5f;

        // Example on a 10-wide board (120-texel texture, 120 pixels per unit): local x 0.1 gives
        // 0.1×120 + 60 = 72 texels, and 72 / 12 is cell 6.
        int x = (int)(v.x * pixelsPerUnit + xDif);
        int y = (int)(v.y * pixelsPerUnit + yDif);

        if (x < 0 || x < rect.x || x >= Mathf.FloorToInt(rect.xMax))
        {
            return null;
        }

        if (y < 0 || y < rect.y || y >= Mathf.FloorToInt(rect.yMax))
        {
            return null;
        }

        PosSet pos = new PosSet(x / pixelPerUnit, y / pixelPerUnit);
        return pos;
    }
    #endregion

    #region 틀린 거 X마킹 박아버리는 함수 / 틀린 거 체크마킹 박아버리는 함수
    /// <summary>
    /// A cell coordinate in board cells, with y = 0 at the bottom row.
    /// </summary>
    public class PosSet
    {
        public int xPos;
        public int yPos;

        public PosSet(int x, int y)
        {
            xPos = x;
            yPos = y;
        }

        /// <summary>
        /// Returns true when the given coordinates differ from this cell, false when they are
        /// equal.
        /// </summary>
        public bool posCheck(int x, int y)
        {
            if (x != xPos || y != yPos)
                return true;
            return false;
        }
    }

    /// <summary>
    /// xy 좌표에 X 낙서 찍어내기
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    void FailImageDraw(int x, int y)
	{
        // Clears the cell's texels to baseColor and uploads them. An X object is added only if the
        // cell is neither crossed nor checked, so crossing twice never stacks marks; a checked
        // cell loses its paint but keeps its check and CHECK state.
        int _x = x * pixelPerUnit;
        int _y = y * pixelPerUnit;

        for (int a = 0; a < pixelPerUnit; a++)
		{
			for (int b = 0; b < pixelPerUnit; b++)
			{
                this.image.SetPixel(_x + a, _y + b, this.baseColor);
			}
		}
		image.Apply();
        if (myNote[x, y] != TILEINFO.FALSE && myNote[x, y] != TILEINFO.CHECK)
        {
            float gameBoardSize = 1f / width;
            GameObject failObj = Instantiate(failImage);
            failObj.transform.SetParent(gameBoard.transform);
            // Positioned at the cell's lower-left corner in board-local units, with no half-cell
            // offset. The scale shrinks with width; for example width 20 gives 0.2 and width 10
            // gives 0.4.
            failObj.transform.localPosition = new Vector3(-0.5f + (gameBoardSize * x), -0.5f + (gameBoardSize * y),-2);
            failObj.transform.localScale = new Vector3(0.2f*(20f/width),0.2f* (20f / width), 0);
            myNote[x, y] = TILEINFO.FALSE;
        }
    }

    public void CheckImageDraw(int x,int y)
    {
        // Only blank cells take a check; the object is stored so TouchEnd can remove it later.
        if (myNote[x, y] == TILEINFO.NONE)
        {
            float gameBoardSize = 1f / width;
            checkImageSet[x,y] = Instantiate(checkImage);
            checkImageSet[x, y].transform.SetParent(gameBoard.transform);
            checkImageSet[x, y].transform.localPosition =
                new Vector3(-0.5f + (gameBoardSize * x), -0.5f + (gameBoardSize * y), -2);
            checkImageSet[x, y].transform.localScale =
                new Vector3(0.2f * (20f / width), 0.2f * (20f / width), 0);
            myNote[x, y] = TILEINFO.CHECK;
        }
    }
    #endregion

    #region 드래그 그리기
    /// <summary>
    /// Keeps the arrow objects in dragList one-to-one with posList. An empty posList destroys them
    /// all. A dragList one shorter means a cell was added: the existing arrows are restyled and a
    /// new end arrow is created at (x, y). A dragList one longer means a cell was removed: the last
    /// arrow is restyled and destroyed. Any other count difference only refreshes the crosshair.
    /// </summary>
    private void DragDrawTile(int x, int y)
    {
        float scale = 2f / width;
        float gameBoardSize = 1f / width;
        float plusSize = gameBoardSize * 0.5f;

        float rotDir = 0;
        if(dir == DIRECTION.NONE)
        {
            rotDir = 0;
        }
        else if (dir == DIRECTION.DOWN)
        {
            rotDir = -90;
        }
        else if (dir == DIRECTION.UP)
        {
            rotDir = 90;
        }
        else if (dir == DIRECTION.LEFT)
        {
            rotDir = 180;
        }
        else if (dir == DIRECTION.RIGHT)
        {
            rotDir = 0;
        }

        if (posList.Count == 0)
        {
            for(int a=0;a< dragList.Count; a++)
            {
                Destroy(dragList[a]);
            }
            dragList.Clear();
        }
        else if (posList.Count > 0 && dragList.Count == posList.Count - 1)
        {
            for (int a = 0; a < dragList.Count; a++)
            {
                if (a == 0)
                {
                    if (!dragList[a].activeSelf)
                    {
                        dragList[a].SetActive(true);
                    }
                    dragList[a].GetComponent<SpriteRenderer>().sprite = dragLeftSpr;
                    dragList[a].transform.localRotation = Quaternion.Euler(0, 0, rotDir);
                }
                else
                {
                    dragList[a].GetComponent<SpriteRenderer>().sprite = dragCenterSpr;
                    dragList[a].transform.localRotation = Quaternion.Euler(0, 0, rotDir);
                }
            }

            GameObject obj = Instantiate(dragObj);

            // The first arrow is the one-cell sprite. In touch mode it stays hidden until
            // firstViewSetting shows it 0.08 s later; pen keeps it hidden; pad shows it at once.
            if (dragList.Count == 0)
            {
                obj.GetComponent<SpriteRenderer>().sprite = dragOneSpr;
                if (controllerType == CONTROLLERTYPE.TOUCH)
                {
                    obj.SetActive(false);
                    StartCoroutine(firstViewSetting());
                }
                else if(controllerType == CONTROLLERTYPE.PEN)
                {
                    obj.SetActive(false);
                }
                    
            }
            else
            {
                // Each cell added after the first plays the tile sound.
                TileTouchSoundPlay();
                obj.GetComponent<SpriteRenderer>().sprite = dragRightSpr;
            }
            obj.transform.SetParent(gameBoard.transform);
            obj.transform.localScale = new Vector3(scale, scale, 1);
            // Cell centre in board-local units. For width 10, cell 0 sits at 0.1 × (0 − 5) + 0.05
            // = −0.45 and cell 9 at 0.45.
            obj.transform.localPosition = new Vector3(gameBoardSize * (x - width * 0.5f) + plusSize,
                gameBoardSize * (y - height * 0.5f) + plusSize, -2.1f);
            obj.transform.localRotation = Quaternion.Euler(0, 0, rotDir);
            dragList.Add(obj);
        }
        else if (posList.Count > 0 && dragList.Count == posList.Count + 1)
        {
            for (int a = 0; a < dragList.Count - 1; a++)
            {
                // Going from two arrows to one turns the survivor back into the one-cell sprite.
                if (dragList.Count == 2)
                {
                    dragList[0].GetComponent<SpriteRenderer>().sprite = dragOneSpr;
                    dragList[0].transform.localRotation = Quaternion.Euler(0, 0, rotDir);
                    Destroy(dragList[1]);
                    dragList.RemoveAt(1);
                    break;
                }
                if (a == 0)
                {
                    dragList[a].GetComponent<SpriteRenderer>().sprite = dragLeftSpr;
                    dragList[a].transform.localRotation = Quaternion.Euler(0, 0, rotDir);
                }
                else if (a == dragList.Count - 2)
                {
                    dragList[a].GetComponent<SpriteRenderer>().sprite = dragRightSpr;
                    dragList[a].transform.localRotation = Quaternion.Euler(0, 0, rotDir);
                    Destroy(dragList[a+1]);
                    dragList.RemoveAt(a + 1);
                }
                else
                {
                    dragList[a].GetComponent<SpriteRenderer>().sprite = dragCenterSpr;
                    dragList[a].transform.localRotation = Quaternion.Euler(0, 0, rotDir);
                }
            }
        }
        SelectViewerPosChange();
    }

    /// <summary>
    /// Shows the hidden first arrow after 0.08 s, but only if the run is still a single cell. If
    /// the finger moved on or lifted first, nothing happens.
    /// </summary>
    IEnumerator firstViewSetting()
    {
        yield return new WaitForSeconds(0.08f);
        if (dragList.Count == 1)
        {
            TileTouchSoundPlay();
            if (!dragList[0].activeSelf)
            {
                dragList[0].SetActive(true);
            }
        }
    }

    /// <summary>
    /// The delayed counterpart of SelectViewerPosChange for the first cell of a touch stroke. After
    /// 0.08 s it places the row and column bars on padCurPosX/padCurPosY (which TouchStart set) and
    /// swaps the clue highlight, but only if the run is still one cell.
    /// </summary>
    IEnumerator firstSelectViewerPosChange()
    {
        yield return new WaitForSeconds(0.08f);
        if (posList.Count == 1)
        {
            if (padCurPosX != beforeXpos || padCurPosY != beforeYpos)
            {
                float scale = 2f / width;
                float gameBoardSize = 1f / width;
                float plusSize = gameBoardSize * 0.5f;
                heightTileSelectViewer.SetActive(true);
                widthTileSelectViewer.SetActive(true);

                heightTileSelectViewer.transform.localScale = new Vector3(scale
                    , heightTileSelectViewer.transform.localScale.y,
                    heightTileSelectViewer.transform.localScale.z);
                heightTileSelectViewer.transform.localPosition = new Vector3(gameBoardSize * (padCurPosX - width * 0.5f) + plusSize
                    , heightTileSelectViewer.transform.localPosition.y,
                    heightTileSelectViewer.transform.localPosition.z);

                widthTileSelectViewer.transform.localScale = new Vector3(scale
                    , widthTileSelectViewer.transform.localScale.y,
                    widthTileSelectViewer.transform.localScale.z);
                widthTileSelectViewer.transform.localPosition = new Vector3(widthTileSelectViewer.transform.localPosition.x
                    , gameBoardSize * (padCurPosY - height * 0.5f) + plusSize,
                    widthTileSelectViewer.transform.localPosition.z);

                if (beforeXpos != -1 && beforeYpos != -1)
                {
                    lineSetting.SelectTextColorChange(beforeXpos, beforeYpos, false);
                }
                lineSetting.SelectTextColorChange(padCurPosX, padCurPosY, true);
                beforeXpos = padCurPosX;
                beforeYpos = padCurPosY;

            }

            // With a single cell, endPoint stays at the world origin.
            Vector2 endPoint = Vector2.zero;
            if (posList.Count > 1)
            {
                endPoint = dragList[dragList.Count - 1].transform.position;
            }

            Vector2 screenPos = Camera.main.WorldToScreenPoint(endPoint);
            gameUIManager.SelectNumViewOn(posList.Count, screenPos);
        }
    }

    /// <summary>
    /// Moves the row and column highlight bars and the clue-text highlight to the last cell of the
    /// run, and reports the run length to the UI. An empty run hides the bars and clears the
    /// highlight. A one-cell touch run is handed to firstSelectViewerPosChange to delay it. Work is
    /// skipped when the cursor cell equals the last highlighted cell.
    /// </summary>
    void SelectViewerPosChange()
    {
        if (posList.Count == 0)
        {
            heightTileSelectViewer.SetActive(false);
            widthTileSelectViewer.SetActive(false);
            if (beforeXpos != -1 && beforeYpos != -1)
            {
                lineSetting.SelectTextColorChange(beforeXpos, beforeYpos, false);
            }
            beforeXpos = -1;
            beforeYpos = -1;
        }
        else
        {
            if (padCurPosX != beforeXpos || padCurPosY != beforeYpos)
            {
                if (posList.Count == 1 && controllerType == CONTROLLERTYPE.TOUCH)
                {
                    StartCoroutine(firstSelectViewerPosChange());
                    return;
                }

                float scale = 2f / width;
                float gameBoardSize = 1f / width;
                float plusSize = gameBoardSize * 0.5f;
                heightTileSelectViewer.SetActive(true);
                widthTileSelectViewer.SetActive(true);

                heightTileSelectViewer.transform.localScale = new Vector3(scale
                    , heightTileSelectViewer.transform.localScale.y,
                    heightTileSelectViewer.transform.localScale.z);
                heightTileSelectViewer.transform.localPosition = new Vector3(
                    gameBoardSize * (posList[posList.Count - 1].xPos - width * 0.5f) + plusSize
                    , heightTileSelectViewer.transform.localPosition.y,
                    heightTileSelectViewer.transform.localPosition.z);

                widthTileSelectViewer.transform.localScale = new Vector3(scale
                    , widthTileSelectViewer.transform.localScale.y,
                    widthTileSelectViewer.transform.localScale.z);
                widthTileSelectViewer.transform.localPosition = new Vector3(widthTileSelectViewer.transform.localPosition.x
                    , gameBoardSize * (posList[posList.Count - 1].yPos - height * 0.5f) + plusSize,
                    widthTileSelectViewer.transform.localPosition.z);

                if (beforeXpos != -1 && beforeYpos != -1)
                {
                    lineSetting.SelectTextColorChange(beforeXpos, beforeYpos, false);
                }
                lineSetting.SelectTextColorChange(posList[posList.Count - 1].xPos, posList[posList.Count - 1].yPos, true);
                beforeXpos = posList[posList.Count - 1].xPos;
                beforeYpos = posList[posList.Count - 1].yPos;

            }
        }

        Vector2 endPoint = Vector2.zero;
        if (posList.Count > 1)
        {
            endPoint = dragList[dragList.Count - 1].transform.position;
        }
        Vector2 screenPos = Camera.main.WorldToScreenPoint(endPoint);
        gameUIManager.SelectNumViewOn(posList.Count, screenPos);
    }
    #endregion

    #region 그리기 모드
    /// <summary>
    /// In single-color mode every painted color becomes mainDrawColor; baseColor passes through, so
    /// erasing still works.
    /// </summary>
    private void DrawTile(int x, int y, Color col)
    {
        if (drawColor == false && col != baseColor)
        {
            col = mainDrawColor;
        }
        DrawTileFunc(x,y,col);
    }
    /// <summary>
    /// Fills the cell's 12×12 texel block. For any color other than baseColor it also draws two
    /// 1-texel strips: a vertical one at column startX+1 over rows startY+1..startY+10, and a
    /// horizontal one at row startY+10 over columns startX+1..startX+10. Colored tiles get −0.1 on
    /// the vertical strip; mainDrawColor tiles get +0.1 there. The horizontal strip gets +0.2.
    /// </summary>
    private void DrawTileFunc(int x,int y, Color col)
    {
        int startXpos = x * pixelPerUnit;
        int startYpos = y * pixelPerUnit;
        int shadowSize = pixelPerUnit / 10;
        int light_shadowXstart = startXpos + shadowSize;
        int light_shadowXend = light_shadowXstart + shadowSize;
        int light_shadowYstart = startYpos + pixelPerUnit - (shadowSize * 2);
        int light_shadowYend = light_shadowYstart + shadowSize;


        for (int a = startXpos; a < startXpos + pixelPerUnit; a++)
        {
            for (int b = startYpos; b < startYpos + pixelPerUnit; b++)
            {
                this.image.SetPixel(a, b, col);
            }
        }

        if (col != baseColor)
        {
            Color halfColorLight;
            if (col != mainDrawColor)
            {
                halfColorLight = new Color(-0.1f, -0.1f, -0.1f, 0);
            }
            else
            {
                halfColorLight = new Color(0.1f, 0.1f, 0.1f, 0);
            }
            Color halfColorDark = new Color(0.2f, 0.2f, 0.2f, 0);
            for (int a = light_shadowXstart; a < light_shadowXend; a++)
            {
                for (int b = startYpos + shadowSize; b < startYpos + pixelPerUnit - shadowSize; b++)
                {
                    this.image.SetPixel(a, b, this.image.GetPixel(a, b) + halfColorLight);
                }
            }
            for (int a = light_shadowYstart; a < light_shadowYend; a++)
            {
                for (int b = startXpos + shadowSize; b < startXpos + pixelPerUnit - shadowSize; b++)
                {
                    this.image.SetPixel(b, a, this.image.GetPixel(b, a) + halfColorDark);
                }
            }
        }
        // Uploads once per tile; callers that paint many tiles pay one upload each.
        image.Apply();
    }
    #endregion

    #region 무작위 다른 색 배치
    /// <summary>
    /// Fills fakeColorArr by sampling random cells until five opaque, non-white colors are found;
    /// the same color can be picked more than once. The map needs at least one such cell for this
    /// loop to finish. fakeColorSet then copies colorSet, replacing each alpha-0 cell with a random
    /// sampled color.
    /// </summary>
    private void FakeColorSetting()
    {
        for (int a = 0; a < fakeColorArr.Length;)
        {
            int randX = Random.Range(0, width);
            int randY = Random.Range(0, height);
            if (colorSet[randX, randY].a != 0 && colorSet[randX, randY] != Color.white)
            {
                fakeColorArr[a] = colorSet[randX, randY];
                a++;
            }
        }
        for(int a=0;a<width;a++)
        {
            for(int b=0;b<height;b++)
            {
                fakeColorSet[a, b] = colorSet[a, b];
                if (colorSet[a, b].a == 0)
                {
                    int rand = Random.Range(0, fakeColorArr.Length);
                    fakeColorSet[a, b] = fakeColorArr[rand];
                }
            }
        }
    }
    #endregion

    #region 체력게이지 관련 함수
    /// <summary>
    /// Resets lives to the maximum, shows that digit and starts the HP panel scale loop, which runs
    /// for the rest of the scene.
    /// </summary>
    void StartHpSetting()
    {
        curHp = maxHp;
        hpNumImg.sprite = hpNumSet[curHp];
        StartCoroutine(HpScaleSet());
    }
    /// <summary>
    /// Every 0.1 s the HP panel scale is set to the inverse of the board scale, for example 0.5
    /// when the board is at 2.
    /// </summary>
    IEnumerator HpScaleSet()
    {
        float scalePos = 1 / gameBoard.transform.localScale.x;
        hpPanel.transform.localScale =  new Vector3(scalePos,scalePos,1);
        yield return new WaitForSeconds(0.1f);
        StartCoroutine(HpScaleSet());
    }
    #endregion

    #region 보드 부드럽게 포지셔닝
    /// <summary>
    /// Scrolls a zoomed board during a touch stroke. When the pointer is past one of the edges
    /// captured in TouchStart, the board moves 1.5 units per second in that direction, so more
    /// cells come into view. It is then clamped, and the label and button positions are refreshed.
    /// </summary>
    void GameBoardPosChange()
    {
        if (gameBoard.transform.localScale.x <= 1)
            return;
        if (controllerType != CONTROLLERTYPE.TOUCH)
            return;
        if (posList.Count == 0)
            return;

        Vector3 curPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        float posPlus = Time.deltaTime * 1.5f;

        if (curPos.x <= viewMinPos.x)
        {
            gameBoard.transform.position += new Vector3(posPlus, 0, 0);
            lineSetting.TextPosChange();
            MapPosCheck();
            gameUIManager.BtnSetFadeFunc(minPos.position.y);
        }
        if (curPos.x >= viewMaxPos_Right.x)
        {
            gameBoard.transform.position -= new Vector3(posPlus, 0, 0);
            lineSetting.TextPosChange();
            MapPosCheck();
            gameUIManager.BtnSetFadeFunc(minPos.position.y);
        }
        if (curPos.y <= viewMinPos_Down.y)
        {
            gameBoard.transform.position += new Vector3(0, posPlus, 0);
            lineSetting.TextPosChange();
            MapPosCheck();
            gameUIManager.BtnSetFadeFunc(minPos.position.y);
        }
        if (curPos.y >= viewMaxPos_Up.y)
        {
            gameBoard.transform.position -= new Vector3(0, posPlus, 0);
            lineSetting.TextPosChange();
            MapPosCheck();
            gameUIManager.BtnSetFadeFunc(minPos.position.y);
        }

    }
    #endregion

    #region 데이터 저장 로드
    private void DataSave()
    {
        // Writes myNote as one digit per cell, x-major: index = x × height + y. Example for 2×2
        // with (0,1) filled and (1,0) crossed: "0120". A board with no marks deletes the key
        // instead of storing zeros.
        stringBuilder.Remove(0, stringBuilder.Length);
        int plusCount=0;
        for (int a = 0; a < width; a++)
        {
            for (int b = 0; b < height; b++)
            {
                int dataNum = (int)myNote[a, b];
                if (dataNum != 0)
                    plusCount++;

                stringBuilder.Append(dataNum.ToString());
            }
        }

        // Normal maps save under "Save_<key>"; big-map zones add "_<zone>", so each zone keeps its
        // own progress.
        string key=null;
        if (!mapData.bigMap)
        {
            key = "Save_" + this.key.ToString();
        }
        else
        {
            key = "Save_" + this.key.ToString()+"_"+Singleton<DataBase>.GetInstance.bigMapZoneNum.ToString();
        }

        if (plusCount != 0)
        {
            PlayerPrefs.SetString(key, stringBuilder.ToString());
            PlayerPrefs.Save();
        }
        else
        {
            PlayerPrefs.DeleteKey(key);
            PlayerPrefs.Save();
        }
        stringBuilder.Remove(0, stringBuilder.Length);
    }
    /// <summary>
    /// Reads the string DataSave wrote, with the same x × height + y indexing, so it must be at
    /// least width × height characters long. A stored '1' with lives on is judged again against the
    /// answer: correct cells are painted in their true color, wrong ones become X marks. With lives
    /// off it is painted with the fake color.
    /// </summary>
    private void DataLoad()
    {
        string key = null;
        if (!mapData.bigMap)
        {
            key = "Save_" + this.key.ToString();
        }
        else
        {
            key = "Save_" + this.key.ToString() + "_" + Singleton<DataBase>.GetInstance.bigMapZoneNum.ToString();
        }
        if (PlayerPrefs.HasKey(key))
        {
            string str = PlayerPrefs.GetString(key);
            
            for (int a = 0; a < width; a++)
            {
                for (int b = 0; b < height; b++)
                {
                    int num = (a * height) + b;
                    char ch = str[num];
                    if (ch=='1')
                    {
                        if(hpBar)
                        {
                            if (lineSetting.answer[a, b])
                            {
                                myNote[a, b] = TILEINFO.TRUE;
                                DrawTile(a, b, colorSet[a, b]);
                            }
                            else
                            {
                                FailImageDraw(a, b);
                            }
                        }
                        else
                        {
                            myNote[a, b] = TILEINFO.TRUE;
                            DrawTile(a, b, fakeColorSet[a, b]);
                        }
                    }
                    else if (ch == '2')
                    {
                        FailImageDraw(a, b);
                    }
                    else if (ch == '3')
                    {
                        CheckImageDraw(a, b);
                    }
                }
            }
            // The loop bounds pair height with AxisXCheck and width with AxisYCheck.
            for(int a=0;a<height;a++)
            {
                lineSetting.AxisXCheck(a);
            }
            for (int b = 0; b < width; b++)
            {
                lineSetting.AxisYCheck(b);
            }
        }
    }
    #endregion


    #region 승패 체크
    /// <summary>
    /// Counts two things over the whole board. trueCount counts cells that agree with the answer:
    /// filled and in the answer, or not filled and not in the answer (blank, X and check all
    /// count). falseCount counts X marks. With lives on, curHp = maxHp − falseCount; a drop plays
    /// the damage animation, and going below zero ends the game.
    /// </summary>
    void HpSetting()
    {
        int recentHp = curHp;

        int falseCount = 0;
        int trueCount = 0;
        for (int a = 0; a < width; a++)
        {
            for (int b = 0; b < height; b++)
            {
                if (myNote[a, b] == TILEINFO.TRUE)
                {
                    if (lineSetting.answer[a, b])
                    {
                        trueCount++;
                    }
                }
                else
                {
                    if (!lineSetting.answer[a, b])
                    {
                        trueCount++;
                    }
                    if (myNote[a, b] == TILEINFO.FALSE)
                    {
                        falseCount++;
                    }
                }
            }
        }
        if (hpBar)
        {
            // With maxHp 9, the ninth X leaves 0 lives and play continues; the tenth gives −1 and
            // the game ends.
            curHp = maxHp - falseCount;
            if (recentHp > curHp)
            {
                DamageAniPlay(recentHp, curHp);
            }
            if (curHp < 0)
            {
                DamageAniPlay(recentHp,0);
                GameOver();
                return;
            }
        }
        
        int mapNum = width * height;
        // Clear requires every cell to agree. Example: a 5×5 map with 12 answer cells clears when
        // those 12 are filled and none of the other 13 is, so with lives off a fake-colored wrong
        // fill blocks the clear.
        if (trueCount == mapNum)
        {
            GameClear();
        }
    }

    /// <summary>
    /// Plays the life-loss animation. It shows the clamped curHp digit, stops running tweens, and
    /// swaps the heart to the lost sprite. The heart fades over 1 s after 0.5 s, switching to
    /// lostHpSpr2 when the fade starts, and floats up 0.02 over 1.5 s. It then snaps back, restores
    /// the full heart and pops its scale back to 0.2.
    /// </summary>
    void DamageAniPlay(int recentHp,int curHp)
    {
        if (recentHp <= 0)
            recentHp = 1;
        if (curHp < 0)
            curHp = 0;

        hpNumImg.sprite = hpNumSet[curHp];

        // Killing the tweens first lets a quick second hit restart the animation from the rest
        // pose.
        hpImg.DOKill();
        hpImg.gameObject.transform.DOKill();
        hpImg.gameObject.transform.localPosition = new Vector3(-0.125f, -0.044f, 0);
        hpImg.gameObject.transform.localScale = new Vector3(0.2f, 0.2f, 0);
        hpImg.sprite = myHpSpr;
        hpImg.color = Color.white;

        hpImg.sprite = lostHpSpr;
        hpImg.DOFade(0, 1f).SetDelay(0.5f).OnStart(() =>
        {
            hpImg.sprite = lostHpSpr2;
        });
        hpImg.gameObject.transform.DOLocalMoveY(0.02f, 1.5f).SetRelative().OnComplete(() =>
        {
            hpImg.gameObject.transform.localPosition = new Vector3(-0.125f, -0.044f, 0);
            hpImg.gameObject.transform.localScale = new Vector3(0, 0, 0);
            hpImg.DOKill();
            hpImg.sprite = myHpSpr;
            hpImg.color = Color.white;
            hpImg.gameObject.transform.DOScale(0.2f, 0.5f).SetEase(Ease.OutBack);
        });
    }

	void GameOver()
    {
        // Clears the run, deletes this map's save so the next attempt starts empty, makes the
        // popup return to the list, and shows the fail panel.
        posList.Clear();
        DragDrawTile(0, 0);
        string key = null;
        if (!mapData.bigMap)
        {
            key = "Save_" + this.key.ToString();
        }
        else
        {
            key = "Save_" + this.key.ToString() + "_" + Singleton<DataBase>.GetInstance.bigMapZoneNum.ToString();
        }
        PlayerPrefs.DeleteKey(key);
        PlayerPrefs.Save();
        DataBase.GetInstance.popUpDelegate = GoList;
        gameUIManager.FailPanelOn();
    }

    /// <summary>
    /// Set at the end of Start; GameClear ignores calls made before then.
    /// </summary>
    bool gameStart;
    /// <summary>
    /// Their enabled state follows IsZoom.
    /// </summary>
    [SerializeField] private SpriteRenderer[] maskSpriteSet; // 줌인줌아웃을 했을때 변경시킬 마스크 스프라이트(줌인상태일때 스프라이트값이 true / 이외값은 false)

    Coroutine clearEventRoutine;
    [SerializeField] GameObject clearEventNoTouchPanelObj; // 내용Clear시 터치막기 용
    bool isZoom; // 줌인,줌아웃 여부 체크
    void GameClear()
    {
        // Ends play: finishes any pending stroke (not in pen mode), stops pan/zoom and the
        // controller loop, and deletes the save. The first clear of a map, or of a big-map zone,
        // is recorded in PlayerPrefs and counted. Then it either shows success right away or, in
        // single-color mode, runs the recolor animation first.
        if (!gameStart)
        {
            return;
        }
        multiTouch = false;
        if (touchOn)
        {
            touchOn = false;
            // A touch or pad stroke still in progress is committed before the controller is
            // stopped.
            if (controllerType != CONTROLLERTYPE.PEN)
            {
                TouchEnd();
            }
        }
        if (dragOn)
        {
            dragOn = false;
            DragEnd();
        }
        if (controllerFunc != null)
        {
            StopCoroutine(controllerFunc);
            controllerFunc = null;
            posList.Clear();
            DragDrawTile(0, 0);
            // Fill mode is restored; this block runs only when a controller coroutine was active.
            tileFill = true;
        }

        string key = null;
        if (!mapData.bigMap)
        {
            key = "Save_" + this.key.ToString();
        }
        else
        {
            key = "Save_" + this.key.ToString() + "_" + Singleton<DataBase>.GetInstance.bigMapZoneNum.ToString();
        }
        PlayerPrefs.DeleteKey(key);
        PlayerPrefs.Save();

        // 일반맵
        if (!mapData.bigMap)
        {
            // 처음풀기라면 한번만 하기
            if (!PlayerPrefs.HasKey(this.key.ToString()))
            {
                PlayerPrefs.SetInt(this.key.ToString(), 1);
                GameClearCount();
                DataBase.GetInstance.stageClr = true;

                //패스한 일반게임의 스테이지 단어중 배열을 가져와서, 배열내부의 현재 스테이지와 동일한 단어가 있는지 확인 후 있으면 그 값을 true로 변경한다.(스테이지 클리어 체크용)
                for(int i=0; i<DataBase.GetInstance.curNormalStageSet.Length; i++)
                {
                    if(DataBase.GetInstance.curNormalStageSet[i] == DataBase.GetInstance.curStage)
                    {
                        Singleton<DataBase>.GetInstance.isClearNormalStageSet[i] = true;
                        break;
                    }
                }
            }
        }
        else//큰 이미지
        {
            // 처음 풀었을 때 = 1로 저장시키기
            if (!PlayerPrefs.HasKey(this.key.ToString() + "_" + DataBase.GetInstance.bigMapZoneNum.ToString()))
            {
                PlayerPrefs.SetInt(this.key.ToString() + "_" + DataBase.GetInstance.bigMapZoneNum.ToString(), 1);

                //큰맵 리스트에서 들어왔다면 현재 구역의 클리어 여부를 true로 변경한다.(스테이지 클리어 체크용)
                if (DataBase.GetInstance.prevScene == DataBase.SCENE.BigmapList)
                {
                    // bigMapZoneNum counts from 1, so the flag array is indexed with zone − 1.
                    DataBase.GetInstance.isClearBigmapStageSet[DataBase.GetInstance.bigMapZoneNum - 1] = true;
                }

                GameClearCount();
                DataBase.GetInstance.stageClr = true;
                stringBuilder.Remove(0, stringBuilder.Length);
                // Zone count uses integer division. A 60-wide, 40-high picture with size 20 gives
                // 2 × 3 = 6 zones.
                int stageMaxCount = (mapData.height / mapData.size) * (mapData.width / mapData.size);
                int clearStageCount = 0;

                // 나눌 수 있는 맵 명확히
                for (int a = 1; a <= stageMaxCount; a++)
                {
                    stringBuilder.Append(DataBase.GetInstance.curStage + "_" + a.ToString());
                    if (!PlayerPrefs.HasKey(stringBuilder.ToString()))
                    {
                        if (DataBase.gameSkipMode)
                        {
                            PlayerPrefs.SetInt(stringBuilder.ToString(), 1);
                        }
                        else
                        {
                            bool isCompleteDivision = false;
                            for (int b = 0; b < mapData.completeDivision.Count; b++)
                            {
                                if (a == mapData.completeDivision[b])
                                {
                                    isCompleteDivision = true;
                                    break;
                                }
                            }
                            if (!isCompleteDivision)
                            {
                                break;
                            }
                        }  
                    }
                    stringBuilder.Remove(0, stringBuilder.Length);
                    clearStageCount++;
                }

                // 만약 모든 조각을 푼 상태인데 큰사진을 풀지 않은 상태라면
                if (stageMaxCount == clearStageCount)
                {
                    // 큰사진도 1로 저장시켜주기
                    if (!PlayerPrefs.HasKey(this.key.ToString()))
                    {
                        PlayerPrefs.SetInt(this.key.ToString(), 1);

                        //패스한 큰맵 스테이지중 배열을 가져와서, 배열내부의 현재 스테이지와 동일한 단어가 있는지 확인 후 있으면 그 값을 true로 변경한다.(스테이지 클리어 체크용)
                        if (DataBase.GetInstance.prevScene == DataBase.SCENE.NormalList)
                        {
                            for (int i = 0; i < DataBase.GetInstance.curNormalStageSet.Length; i++)
                            {
                                if (DataBase.GetInstance.curNormalStageSet[i] == DataBase.GetInstance.curStage)
                                {
                                    Singleton<DataBase>.GetInstance.isClearNormalStageSet[i] = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
        // 클리어 이펙트 p
        if (drawColor)
        {
            DataBase.GetInstance.popUpDelegate = GoList;
            gameUIManager.SuccessPanelOn();
            StartCoroutine(GameDataCloudSave());
        }
        else
        {
            clearEventRoutine = StartCoroutine(NonColorClearEvent());
        }
        // 클리어 이펙트 e
    }

    /// <summary>
    /// Waits a frame and uploads progress only when some network is reachable.
    /// </summary>
    IEnumerator GameDataCloudSave()
    {
        yield return null;
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            GPGSMng.GetInstance.SaveToCloud();
        }
    }

    #endregion
    #region 타입변경 (버튼타입)
    /// <summary>
    /// Stops the repeating pad step and resets padMoveDir, so pressing the same direction again
    /// restarts movement.
    /// </summary>
    public void StopPadMove()
    {
        if (padMoveFunc != null)
        {
            StopCoroutine(padMoveFunc);
            padMoveFunc = null;
        }
        padMoveDir = DIRECTION.NONE;
            
    }
    /// <summary>
    /// Starts or redirects the repeating pad step. Pressing the direction already held does
    /// nothing; a new direction stops the old loop before starting the new one.
    /// </summary>
    public void StartPadMove(DIRECTION _dir)
    {
        if (padMoveDir != _dir)
        {
            padMoveDir = _dir;
            if (padMoveFunc == null)
            {
                padMoveFunc = StartCoroutine(PadControl(_dir));
            }
            else
            {
                StopCoroutine(padMoveFunc);
                padMoveFunc = null;
                padMoveFunc = StartCoroutine(PadControl(_dir));
            }
        }

            
    }

    /// <summary>
    /// One pad step, repeated every padMoveSpeed seconds; it does nothing unless the controller is
    /// PAD. Outside drag mode the cursor wraps at the edges (LEFT from x 0 goes to width − 1) and
    /// the run is replaced by the cursor cell. In drag mode it stops at the edges and PosChange
    /// extends the run. With padClickOn held, each step commits through TouchEnd.
    /// </summary>
    IEnumerator PadControl(DIRECTION _dir)
    {
        if (controllerType == CONTROLLERTYPE.PAD)
        {
            if (!padDragOn)
            {
                if (_dir == DIRECTION.LEFT)
                {
                    padCurPosX--;
                    padCurPosX = (padCurPosX < 0) ? width - 1 : padCurPosX;
                }
                else if (_dir == DIRECTION.RIGHT)
                {
                    padCurPosX++;
                    padCurPosX = (padCurPosX >= width) ? 0 : padCurPosX;
                }
                else if (_dir == DIRECTION.UP)
                {
                    padCurPosY++;
                    padCurPosY = (padCurPosY >= height) ? 0 : padCurPosY;
                }
                else if (_dir == DIRECTION.DOWN)
                {
                    padCurPosY--;
                    padCurPosY = (padCurPosY < 0) ? height - 1 : padCurPosY;
                }
                
                // Destroying every arrow first makes DragDrawTile see one cell and no arrows, so
                // it creates a fresh one-cell sprite at the cursor.
                for (int a = 0; a < dragList.Count; a++)
                {
                    Destroy(dragList[a]);
                }
                dragList.Clear();

                if (!padDragOn)
                {
                    if (posList.Count == 0)
                    {
                        posList.Add(new PosSet(padCurPosX, padCurPosY));
                    }
                    else
                    {
                        posList[0] = new PosSet(padCurPosX, padCurPosY);
                    }
                }

                DragDrawTile(padCurPosX, padCurPosY);
                if (padClickOn)
                {
                    TouchEnd();
                }
            }       
            else
            {
                if (_dir == DIRECTION.LEFT)
                {
                    padCurPosX--;
                    padCurPosX = (padCurPosX < 0) ? 0 : padCurPosX;
                }
                else if (_dir == DIRECTION.RIGHT)
                {
                    padCurPosX++;
                    padCurPosX = (padCurPosX >= width) ? width - 1 : padCurPosX;
                }
                else if (_dir == DIRECTION.UP)
                {
                    padCurPosY++;
                    padCurPosY = (padCurPosY >= height) ? height - 1 : padCurPosY;
                }
                else if (_dir == DIRECTION.DOWN)
                {
                    padCurPosY--;
                    padCurPosY = (padCurPosY < 0) ? 0 : padCurPosY;
                }
                // In drag mode changePosX/changePosY stay at the anchor set by UsePadDrag, so
                // PosChange grows the run from there toward the cursor.
                PosChange();
                if (posList.Count < 2)
                {
                    PosChange();
                    PosChange();
                }
                if (padClickOn)
                {
                    TouchEnd();
                    // After committing the run, UsePadDrag (padDragOn is true here) leaves drag
                    // mode and resets the run to the cursor cell.
                    UsePadDrag();
                }
            }
        }
        yield return new WaitForSeconds(padMoveSpeed);
        // Each step schedules the next one; StopPadMove and StartPadMove stop it through
        // padMoveFunc.
        padMoveFunc = StartCoroutine(PadControl(_dir));
    }
    #endregion

    #region 패드 변경 부분
    /// <summary>
    /// Sets key, the source rectangle, the atlas and the display name. With no stage chosen it
    /// builds a square test map (key 1000, textMapSize wide) at the atlas origin and stores it in
    /// DataBase. Normal maps take their rectangle from mapData and need a numeric curStage for key.
    /// </summary>
    void MapDataLoad()
    {
        if (DataBase.GetInstance.curStageData == null)
        {
            key = 1000;
            string[] nameSet = new string[DataBase.GetInstance.LanguageNum];
            for (int a = 0; a < nameSet.Length; a++)
            {
                nameSet[a] = "Test";
            }
            mapData = new DataBase.MapData(false, nameSet, null, textMapSize, textMapSize, 0, 0,0, null);
            DataBase.GetInstance.curStageData = mapData;
            xPos = mapData.xPos;
            yPos = mapData.yPos;
            width = mapData.width;
            height = mapData.height;
            this.source = DataBase.GetInstance.normalMapAtlas;
            imageName = mapData.name[Singleton<DataBase>.GetInstance.CurrentLanguage];
        }
        else
        {
            mapData = DataBase.GetInstance.curStageData;
            if (!mapData.bigMap)
            {
                key = int.Parse(DataBase.GetInstance.curStage);
                xPos = mapData.xPos;
                yPos = mapData.yPos;
                width = mapData.width;
                height = mapData.height;
                this.source = DataBase.GetInstance.normalMapAtlas;
                imageName = mapData.name[Singleton<DataBase>.GetInstance.CurrentLanguage];
            }
            else
            {
                key = int.Parse(DataBase.GetInstance.curStage);
                // Zones are numbered row-major from 1, reading from the top. Example: width 60,
                // size 20 gives 3 zones per row; zone 5 is index 4, column 1, row 1, so the offset
                // is 20 in x and 20 in y.
                int mapNum = DataBase.GetInstance.bigMapZoneNum - 1;
                int maxWidthCube = mapData.width / mapData.size;

                xPos = mapData.xPos + (mapNum % maxWidthCube * mapData.size);
                yPos = mapData.yPos + (mapNum / maxWidthCube * mapData.size);
                width = mapData.size;
                height = mapData.size;
                int curStageNum = 0;

                if (int.TryParse(DataBase.GetInstance.curStage, out curStageNum))
                {
                    // Stage numbers below 10000 read from the normal atlas; larger or non-numeric
                    // ones read from the big-map atlas.
                    if (curStageNum < 10000)
                    {
                        this.source = DataBase.GetInstance.normalMapAtlas;
                    }
                    else
                    {
                        this.source = DataBase.GetInstance.bigMapAtlas;
                    }
                }
                else
                {
                    this.source = DataBase.GetInstance.bigMapAtlas;
                }
                imageName = mapData.name[Singleton<DataBase>.GetInstance.CurrentLanguage];

            }
        }
    }
    /// <summary>
    /// typeNum : 0 = 터치 타입 / 1 = 버튼타입 / 2 = 펜 타입
    /// </summary>
    /// <param name="typeNum"></param>
    public void SelectControllerType(int typeNum)
    {
        padDragOn = false;
        penDragOn = false;
        IsZoom = false;
        controllerType = (CONTROLLERTYPE)typeNum;
        if(controllerFunc!=null)
        {
            StopCoroutine(controllerFunc);
            controllerFunc = null;
        }

        if (controllerType == CONTROLLERTYPE.TOUCH)
        {
            touchOn = false;
            TouchCancel();
            controllerFunc = StartCoroutine(TouchController());
            gameUIManager.tileFillImgChange(true);
            ChangeFillMode(true);
            // The same one-time tutorial rule as Start, with a shorter delay.
            if (width >= 15 && !PlayerPrefs.HasKey("Tutorial"))
            {
                PlayerPrefs.SetInt("Tutorial", 1);
                Invoke("TutorialObjOn", 0.5f);
            }
        }
        else if (controllerType == CONTROLLERTYPE.PAD)
        {
            TouchCancel();
            if (posList.Count == 0)
            {
                posList.Add(new PosSet(padCurPosX, padCurPosY));
            }
            else
            {
                posList[0] = new PosSet(padCurPosX, padCurPosY);
            }         
            DragDrawTile(padCurPosX, padCurPosY);
            controllerFunc = StartCoroutine(PadController());
            lineSetting.SetMapSize(1f);
            lineSetting.LineSizeSetting();
            gameUIManager.PadModeSelect();
        }
        else if (controllerType == CONTROLLERTYPE.PEN)
        {
            TouchCancel();
            lineSetting.SetMapSize(1f);
            lineSetting.LineSizeSetting();
            controllerFunc = StartCoroutine(PenController());
        }
    }

    /// <summary>
    /// Toggles pad drag mode. Turning it on anchors the run's moving end at the cursor, so later
    /// steps extend from there. Turning it off discards the run and leaves just the cursor cell.
    /// </summary>
    public void UsePadDrag()
    {
        if (controllerType == CONTROLLERTYPE.PAD)
        {
            SoundManager.GetInstance.playEFT(SoundManager.GetInstance.eft_BtnClick);
            if (!padDragOn)
            {
                changePosX = padCurPosX;
                changePosY = padCurPosY;
                padDragOn = true;
                gameUIManager.PadDragAnimation(true);
            }
            else
            {
                TouchCancel();

                if (posList.Count == 0)
                {
                    posList.Add(new PosSet(padCurPosX, padCurPosY));
                }
                else
                {
                    posList[0] = new PosSet(padCurPosX, padCurPosY);
                }              
                
                DragDrawTile(padCurPosX, padCurPosY);
                padDragOn = false;
                gameUIManager.PadDragAnimation(false);
            }
        }
    }

    /// <summary>
    /// Enters pen drag mode; PenController then extends the run on moved touches and clears this
    /// flag when the finger lifts.
    /// </summary>
    public void UsePenDrag()
    {
        if (controllerType == CONTROLLERTYPE.PEN)
        {
            if (!penDragOn)
            {
                penDragOn = true;
            }
        }
    }
    public void PadSpeedControl(float speed)
    {
        padMoveSpeed = speed;
    }


    /// <summary>
    /// 숫자마크 용
    /// </summary>
    /// <param name="on"></param>
    public void ChangeNumMark(bool on)
    {
        partNumMark = on;
        for (int a = 0; a < height; a++)
        {
            lineSetting.AxisXCheck(a);
        }
        for (int a = 0; a < width; a++)
        {
            lineSetting.AxisYCheck(a);
        }
    }

    public void ChangeFillMode(bool on)
    {
        tileFill = on;
    }
    /// <summary>
    /// Turning lives on converts every filled cell that is not in the answer into an X, then
    /// recounts through HpSetting. That recount can take lives or end the game at once. The HP
    /// icon, digit and X then scale in to 0.2, or out to 0 when lives are turned off, over 0.3 s.
    /// </summary>
    public void hpBarOnMode(bool on)
    {
        hpBar = on;

        if (hpBar)
        {
            for (int a = 0; a < width; a++)
            {
                for (int b = 0; b < height; b++)
                {
                    if (myNote[a, b] == TILEINFO.TRUE && !lineSetting.answer[a, b])
                    {
                        FailImageDraw(a, b);
                    }
                }
            }
            HpSetting();
        }

        if (hpBar)
        {
            hpImg.gameObject.transform.DOKill();
            hpNumImg.gameObject.transform.DOKill();
            xImg.gameObject.transform.DOKill();
            hpImg.gameObject.transform.DOScale(0.2f,0.3f).SetEase(Ease.OutBack);
            hpNumImg.gameObject.transform.DOScale(0.2f, 0.3f).SetEase(Ease.OutBack);
            xImg.gameObject.transform.DOScale(0.2f, 0.3f).SetEase(Ease.OutBack);
            hpImg.DOKill();
            hpImg.sprite = myHpSpr;
            hpImg.color = Color.white;
        }
        else
        {
            hpImg.gameObject.transform.DOKill();
            hpNumImg.gameObject.transform.DOKill();
            xImg.gameObject.transform.DOKill();
            hpImg.gameObject.transform.DOScale(0.0f, 0.3f).SetEase(Ease.InBack);
            hpNumImg.gameObject.transform.DOScale(0.0f, 0.3f).SetEase(Ease.InBack);
            xImg.gameObject.transform.DOScale(0.0f, 0.3f).SetEase(Ease.InBack);
            hpImg.DOKill();
            hpImg.sprite = myHpSpr;
            hpImg.color = Color.white;
        }
    }

    public void AutoFillClossMode(bool on)
    {
        autoFillCloss = on;
    }
    
    public void DrawColorMode(bool on)
    {
        drawColor = on;
        ChangeTileColor();
    }
    /// <summary>
    /// 단일색상, 원래색상 모드 변경
    /// </summary>
    public void ChangeTileColor()
    {
        if (this.myNote == null)
            return;

        for (int a = 0; a < this.myNote.GetLength(0); a++)
        {
            for (int b = 0; b < this.myNote.GetLength(1); b++)
            {
                if (myNote[a, b] == TILEINFO.TRUE)
                {
                    DrawTile(a, b, fakeColorSet[a, b]);
                }
            }
        }
    }
    #endregion
    #region 단일 색깔일 때 원래 색깔로 한 번에 바꾸기
    /// <summary>
    /// Only acts while the clear animation's input blocker is showing. It stops the animation,
    /// resets the board scale and paints every filled cell in its real color at once, bypassing
    /// single-color mode. It then shows success and saves to the cloud.
    /// </summary>
    public void SkipNonColorClearEvent()
    {
        if (clearEventNoTouchPanelObj.activeSelf)
        {
            if (clearEventRoutine != null)
            {
                StopCoroutine(clearEventRoutine);
            }
            clearEventRoutine = null;
            IsZoom = false;
            lineSetting.SetMapSize(1);
            lineSetting.LineSizeSetting();

            for (int a = 0; a < this.myNote.GetLength(0); a++)
            {
                for (int b = 0; b < this.myNote.GetLength(1); b++)
                {
                    if (myNote[a, b] == TILEINFO.TRUE)
                    {
                        DrawTileFunc(a, b, colorSet[a, b]);
                    }
                }
            }
            DataBase.GetInstance.popUpDelegate = GoList;
            gameUIManager.SuccessPanelOn();

            StartCoroutine(GameDataCloudSave());
            clearEventNoTouchPanelObj.SetActive(false);
        }
    }
    /// <summary>
    /// Blocks input and shrinks a zoomed board back to scale 1 at 4 units per second. It then
    /// paints filled cells in their real colors one diagonal at a time, from the top-left corner to
    /// the bottom-right, over a square grid of side mapHeight + 1. Finally it shows success.
    /// </summary>
    IEnumerator NonColorClearEvent()
    {
        clearEventNoTouchPanelObj.SetActive(true);
        float boardSize = lineSetting.gameBoard.transform.localScale.x;
        if (boardSize != 1f)
        {
            while (boardSize > 1f)
            {
                boardSize -= Time.deltaTime * 4f;
                lineSetting.SetMapSize(boardSize);
                lineSetting.LineSizeSetting();
                yield return null;
            }
            IsZoom = false;
            lineSetting.SetMapSize(1f);
            lineSetting.LineSizeSetting();
        }

        int mapHeight;
        if (mapData.bigMap)
        {
            mapHeight = mapData.size-1;
        }
        else
        {
            mapHeight = mapData.height - 1;
        }
        int startYNum=mapHeight;
        int startXNum = 0;

        // Pauses 0.05 s after every animationTimeNum diagonals. A 20-high map has 39 diagonals and
        // pauses every 2, which is 19 pauses.
        int animationTimeNum = Mathf.Max(1, (mapHeight + 1) / 10);
        int curAnimationNum = 0;

        while (mapHeight >= 0)
        {           
            // Each pass walks one diagonal of constant x − y. While startYNum > 0 the diagonal
            // starts on the top row; after that mapHeight shrinks and the diagonals start on the
            // right-hand column.
            int mycurNum = startXNum;
            for (int a = mapHeight; a >= startYNum; a--)
            {              
                if (myNote[mycurNum, a] == TILEINFO.TRUE)
                {
                    DrawTileFunc(mycurNum, a, colorSet[mycurNum, a]);
                }
                mycurNum--;
            }

            if (startYNum >= 1)
            {
                startYNum--;
                startXNum++;
            }
            else
                mapHeight--;

            curAnimationNum++;
            if (curAnimationNum % animationTimeNum == 0)
            {
                yield return new WaitForSeconds(0.05f);
            }

        }
        yield return new WaitForSeconds(0.3f);
        clearEventNoTouchPanelObj.SetActive(false);
        DataBase.GetInstance.popUpDelegate = GoList;
        gameUIManager.SuccessPanelOn();

        StartCoroutine(GameDataCloudSave());
    }
    #endregion
    #region 리스트 리셋하기
    /// <summary>
    /// 리스트 섞기
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="list"></param>
    public static void ShuffleList<T>(List<T> list)
    {
        int oldRand;
        int newRand;
        T oldData;
        for (int i = 0; i < list.Count; i++)
        {
            oldRand = Random.Range(0, list.Count);
            newRand = Random.Range(0, list.Count);

            oldData = list[oldRand];
            list[oldRand] = list[newRand];
            list[newRand] = oldData;
        }
    }
    #endregion

    #region 게임 내 버튼 함수
    /// <summary>
    /// 현재 게임 재시작
    /// </summary>
    public void Restart()
    {
        SoundManager.GetInstance.playEFT(SoundManager.GetInstance.eft_BtnClick);

        string key = null;
        if (!mapData.bigMap)
        {
            key = "Save_" + this.key.ToString();
        }
        else
        {
            key = "Save_" + this.key.ToString() + "_" + Singleton<DataBase>.GetInstance.bigMapZoneNum.ToString();
        }
        PlayerPrefs.DeleteKey(key);
        PlayerPrefs.Save();
        DataBase.GetInstance.popUpDelegate = null;
        SceneManager.LoadScene("Game");
    }

    /// <summary>
    /// 게임리스트로 이동
    /// </summary>
    public void GoList()
    {
        SoundManager.GetInstance.ButtonClick();
        DataBase.GetInstance.popUpDelegate = null;
        listSceneAsyncFunc.allowSceneActivation = true;
        listSceneAsyncFunc = null;
    }

    /// <summary>
    /// 다음 스테이지로 이동
    /// 리스트에서 전체 클리어 여부 체크 후 다음 스테이지 이동 , 스테이지 체크는 이 부분에서
    /// </summary>
    public void GoNextStage()
    {
        SoundManager.GetInstance.ButtonClick();

        //큰맵 과정 필요시 큰맵클리어 시키기
        if (DataBase.GetInstance.prevScene == DataBase.SCENE.BigmapList)
        {
            if (DataBase.GetInstance.bigMapZoneNum == 0)
            {
                DataBase.GetInstance.popUpDelegate = null;
                listSceneAsyncFunc.allowSceneActivation = true;
                listSceneAsyncFunc = null;
                return;
            }

            // 4등분으로 끊을 수 있는 맵 명확히
            int stageMaxCount = (mapData.height / mapData.size) * (mapData.width / mapData.size);
            int nextStageNum = -1;
            // Short-circuit matters here. If the later zones have a pending one, its number is
            // used and the wrap-around search is skipped. Example with 4 zones: current 2, zone 3
            // pending → 3; zones 3–4 done and 1 pending → 1.
            if (!CheckBigMapClearStage(DataBase.GetInstance.bigMapZoneNum + 1, stageMaxCount + 1, out nextStageNum) || !CheckBigMapClearStage(1, DataBase.GetInstance.bigMapZoneNum, out nextStageNum))
            {
                DataBase.GetInstance.stageClr = false;
                DataBase.GetInstance.bigMapZoneNum = nextStageNum;
                SceneManager.LoadScene("Game");
            }
            else
            {
                DataBase.GetInstance.popUpDelegate = null;
                listSceneAsyncFunc.allowSceneActivation = true;
                listSceneAsyncFunc = null;
            }
        }
        else if (DataBase.GetInstance.prevScene == DataBase.SCENE.NormalList)
        {
            if (DataBase.GetInstance.bigMapZoneNum != 0)
            {
                // 4등분으로 끊을 수 있는 맵 명확히
                int stageMaxCount = (mapData.height / mapData.size) * (mapData.width / mapData.size);
                int nextStageNum = -1;
                if (!CheckBigMapClearStage(DataBase.GetInstance.bigMapZoneNum + 1, stageMaxCount + 1, out nextStageNum) || !CheckBigMapClearStage(1, DataBase.GetInstance.bigMapZoneNum, out nextStageNum))
                {
                    DataBase.GetInstance.stageClr = false;
                    DataBase.GetInstance.bigMapZoneNum = nextStageNum;
                    SceneManager.LoadScene("Game");
                }
                else
                {
                    CheckNormalMapNextStage();
                }
            }
            else
            {
                CheckNormalMapNextStage();
            }
        }
        else
        {
            Debug.Log("이전 씬이 명확하지 않습니다.");
        }
    }
    /// <summary>
    /// Finds the current stage's index (0 if not found) and searches later stages, then earlier
    /// ones, for one without a solve key. A normal map loads as zone 0. A big map loads at its
    /// first pending zone, or returns to the list if it has none.
    /// </summary>
    private void CheckNormalMapNextStage()
    {
        // 현재 스테이지의 배열 순서 번호
        int nowStageCountNum = 0;
        for (int a = 0; a < DataBase.GetInstance.curNormalStageSet.Length; a++)
        {
            if (DataBase.GetInstance.curNormalStageSet[a] == DataBase.GetInstance.curStage)
            {
                nowStageCountNum = a;
                break;
            }
        }
        string nextStageName = null;
        if (!CheckNormalMapClearStage((nowStageCountNum + 1), DataBase.GetInstance.curNormalStageSet.Length, out nextStageName) || !CheckNormalMapClearStage(0, nowStageCountNum, out nextStageName))
        {
            DataBase.GetInstance.curStageData = DataBase.GetInstance.mapData[nextStageName];
            DataBase.GetInstance.curStage = nextStageName;
            if (DataBase.GetInstance.curStageData.bigMap)
            {
                int nextStageNum = 0;
                int stageMaxCount = (DataBase.GetInstance.curStageData.height / DataBase.GetInstance.curStageData.size) * (DataBase.GetInstance.curStageData.width / DataBase.GetInstance.curStageData.size);
                if (CheckBigMapClearStage(1, stageMaxCount + 1, out nextStageNum))
                {
                    DataBase.GetInstance.popUpDelegate = null;
                    listSceneAsyncFunc.allowSceneActivation = true;
                    listSceneAsyncFunc = null;
                    return;
                }
                else
                {
                    DataBase.GetInstance.stageClr = false;
                    DataBase.GetInstance.bigMapZoneNum = nextStageNum;
                    SceneManager.LoadScene("Game");
                }
            }
            else
            {
                DataBase.GetInstance.stageClr = false;
                DataBase.GetInstance.bigMapZoneNum = 0;
                SceneManager.LoadScene("Game");
            }
        }
        else
        {
            DataBase.GetInstance.popUpDelegate = null;
            listSceneAsyncFunc.allowSceneActivation = true;
            listSceneAsyncFunc = null;
        }
    }

    /// <summary>
    /// Scans indices [startNum, endNum) and returns false with the first stage name that has no
    /// PlayerPrefs key. Returns true and null when every stage in range is solved.
    /// </summary>
    private bool CheckNormalMapClearStage(int startNum,int endNum,out string nextStage)
    {
        for (int a = startNum; a < endNum; a++)
        {
            if (!PlayerPrefs.HasKey(DataBase.GetInstance.curNormalStageSet[a]))
            {
                nextStage = DataBase.GetInstance.curNormalStageSet[a];
                return false;
            }
        }
        nextStage = null;
        return true;
    }
    /// <summary>
    /// Returns true at once when the whole picture's key exists. Otherwise it scans zones
    /// [startNum, endNum) and returns false with the first zone that is neither saved nor in
    /// completeDivision. Example: range 3..5 with zone 3 saved and zone 4 missing gives false and
    /// 4.
    /// </summary>
    private bool CheckBigMapClearStage(int startNum,int endNum,out int nextStageNum)
    {
        if (PlayerPrefs.HasKey(DataBase.GetInstance.curStage))
        {
            nextStageNum = -1;
            return true;
        }
        else
        {
            stringBuilder.Remove(0, stringBuilder.Length);
            for (int a = startNum; a < endNum; a++)
            {
                stringBuilder.Append(DataBase.GetInstance.curStage + "_" + a.ToString());
                if (!PlayerPrefs.HasKey(stringBuilder.ToString()))
                {
                    bool isCompleteDivision = false;
                    for (int b = 0; b < DataBase.GetInstance.curStageData.completeDivision.Count; b++)
                    {
                        if (a == DataBase.GetInstance.curStageData.completeDivision[b])
                        {
                            isCompleteDivision = true;
                            break;
                        }
                    }
                    if (!isCompleteDivision)
                    {
                        nextStageNum = a;
                        return false;
                    }
                }
                stringBuilder.Remove(0, stringBuilder.Length);
            }
        }
        nextStageNum = -1;
        return true;
    }
    #endregion

    #region UI 함수
    public void XposChange()
    {
        lineSetting.XTextSetPosChangeStart();
    }
    public void YposChange()
    {
        lineSetting.YTextSetPosChangeStart();
    }
    #endregion

    /// <summary>
    /// Called through Invoke by name, so renaming it silently stops the tutorial.
    /// </summary>
    void TutorialObjOn()
    {
        tutorialObj.SetActive(true);
    }

    /// <summary>
    /// Increments the stored clear counter, creating it at 0 first if absent.
    /// </summary>
    void GameClearCount()
    {
        if (!PlayerPrefs.HasKey("ClearCount"))
        {
            PlayerPrefs.SetInt("ClearCount", 0);
        }

        int clearCount = PlayerPrefs.GetInt("ClearCount");
        clearCount++;
        PlayerPrefs.SetInt("ClearCount", clearCount);
    }

    /// <summary>
    /// The setter ignores repeated values, so the mask sprites are toggled only when the zoom state
    /// actually changes.
    /// </summary>
    public bool IsZoom
    {
        get { return isZoom; }
        set
        {
            if (isZoom == value)
                return;
            isZoom = value;

            for (int i = 0; i < maskSpriteSet.Length; i++)
            {
                maskSpriteSet[i].enabled = isZoom;
            }
        }
    }
}
