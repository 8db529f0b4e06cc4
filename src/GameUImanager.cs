/*
 * Drives the in-game HUD of a grid puzzle board. On start it fits the orthographic camera to the
 * screen ratio, replays saved PlayerPrefs options into button sprites, GameManager and
 * SoundManager, and counts seconds toward an ad threshold held in DataBase. Each option toggle
 * works the same way: with change true it flips an int key between 0 and 1, then reads the key
 * back to pick an on/off sprite and push the setting onward. ControlMode (0, 1 or 2) and UIMode (1
 * or 2) together decide where the select-button set and the pad controller set sit; DOTween tweens
 * move them, driven by coroutines kept in UIBtnMove and PenStart so that a new run can stop the
 * old one. Escape either closes a pending popup through DataBase.popUpDelegate or toggles the
 * option bar, and the result panels block input through noTouchPanel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine;

public class GameUImanager: MonoBehaviour {

    /// <summary>
    /// Receives every option change (hp bar, number marks, fill mode, controller type, pad speed)
    /// and supplies minPos, the board's lowest point, for the button fade check.
    /// </summary>
    public GameManager gameManager;

    public GameObject gameBoardObj;
    public Transform cameraPos;
    public Camera mainCamera;
    public Camera magnifyGlassCamera;
    
    public RectTransform selectBtnSet;
    public RectTransform selectBtn;
    public RectTransform checkBtn;
    public RectTransform dragBtn;
    public RectTransform padControllerSet;
    public RectTransform penControllerSet;

    public Image padUpBtnImg;
    public Image padDownBtnImg;
    public Image padRightBtnImg;
    public Image padLeftBtnImg;

    public GameObject bigJoystick;

    /// <summary>
    /// Flipped by OptionBarOn and forced false by OptionBarOff; it always matches whether
    /// optionBarBackBoard was last set active.
    /// </summary>
    public bool optionOn;

    public Image selectBtnImg;
    public Image checkBtnImg;
    public Sprite selectBtnSelectSpr;
    public Sprite selectBtnUnselectSpr;
    public Sprite checkBtnSelectSpr;
    public Sprite checkBtnUnselectSpr;
    public OptionOnOffAni optionOnOffAni;
    public GameObject optionBar;
    public GameObject optionBarBackBoard;
    public GameObject backBtn;
    public Image optionBtnImg;
    public Sprite optionOnSpr;
    public Sprite optionOffSpr;
    public Image bgmBtnImg;
    public Image soundBtnImg;
    public Image controlPadBtnImg;
    public Image penPadBtnImg;
    public Image lifeBtnImg;
    public Image autoCheckBtnImg;
    public Image autoFillBtnImg;
    public Image drawColorBtnImg;
    public Image uiChangeLeftBtnImg;
    public Image uiChangeRightBtnImg;
    public Sprite bgmOnSpr;
    public Sprite bgmOffSpr;
    public Sprite soundOnSpr;
    public Sprite soundOffSpr;
    public Sprite controlPadOnSpr;
    public Sprite controlPadOffSpr;
    public Sprite penPadOnSpr;
    public Sprite penPadOffSpr;
    public Sprite lifeOnSpr;
    public Sprite lifeOffSpr;
    public Sprite autoCheckOnSpr;
    public Sprite autoCheckOffSpr;
    public Sprite autoFillOnSpr;
    public Sprite autoFillOffSpr;
    public Sprite drawColorOnSpr;
    public Sprite drawColorOffSpr;
    public Sprite leftOnUISpr;
    public Sprite leftOffUISpr;
    public Sprite CenterUISpr;
    public Sprite rightOnUISpr;
    public Sprite rightOffUISpr;
    
    public GameObject padSpeedController;
    public Transform[] padSpeedBtnSet;
    public Transform speedSelectObj;
    public Image padDragObj;
    public Sprite padDragOnSpr;
    public Sprite padDragOffSpr;
    public Sprite[] padDragAnimationSprSet;
    /// <summary>
    /// Non-null only while PadAnimationRoutine is running; PadDragAnimation uses it to ignore a
    /// repeated start or stop.
    /// </summary>
    Coroutine padDragAnimationCoroutine;
    
    public GameObject backGroundObj;
    /// <summary>
    /// Holds the latest layout coroutine; UIModeSetting stops it before starting another, so two
    /// layout runs never write positions at the same time.
    /// </summary>
    Coroutine UIBtnMove;
    /// <summary>
    /// Holds the running PenModeStart; every site that starts it stops the previous one first, and
    /// the non-pen layout paths stop it so its delayed deactivation of padControllerSet cannot fire
    /// after switching away from pen mode.
    /// </summary>
    Coroutine PenStart;

    public GameObject selectNumViewObj;
    public Image selectNumViewImg;
    public Text selectNumText;

    public GameObject noTouchPanel;
    public GameObject failObj;
    public GameObject SuccessObj;

    public Text clueText;
    public Image clueImage;
    
    public GameObject tutorialObj;
    public RectTransform btnSetPos;
    /// <summary>
    /// True while the select, check and drag images are faded to 0.3 alpha; BtnSetFadeFunc only
    /// starts a fade when this state has to flip.
    /// </summary>
    bool fadeOn;
    /// <summary>
    /// Stays false until AllOptionSetting has applied every saved option; ControlModeSetting checks
    /// it so the start-up layout from StartUIModeSetting is not replaced by a second layout run.
    /// </summary>
    bool gameStart;

    public SpriteRenderer fadeObjRenderer;
    
    /// <summary>
    /// The current AdViewCount coroutine; each tick starts a fresh one and stores it here, so
    /// StopAdCount and ShowAds always stop the live tick.
    /// </summary>
    Coroutine AdCountFunc;

    public CancelObj cancelObj;
    /// <summary>
    /// Scaled to 1.2 in ViewSizeCheck on the tallest screens and kept at 1 otherwise.
    /// </summary>
    public Transform bgSizeObj;
    // Use this for initialization
    void Start ()
    {
        // Camera and background size are set synchronously before the option coroutine begins, so
        // later layout work already sees the final view.
        ViewSizeCheck();
        StartCoroutine(AllOptionSetting());
        AdCountFunc = StartCoroutine(AdViewCount());
    }
	
	// Update is called once per frame
	void Update ()
    {
        // While noTouchPanel is up (success or fail panel), Escape is ignored entirely.
        if(!noTouchPanel.activeSelf)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // The popup delegate is one-shot: it is invoked once and cleared, so the next
                // Escape press falls through to toggling the option bar.
                if(Singleton<DataBase>.GetInstance.popUpDelegate != null)
                {
                    Singleton<DataBase>.GetInstance.popUpDelegate();
                    Singleton<DataBase>.GetInstance.popUpDelegate = null;
                }
                else
                {
                    OptionBarOn();
                }
                
            }
        }
        
        
    }
    void ViewSizeCheck()
    {
        float viewWidth = Screen.width;
        float viewHeight = Screen.height;
        // Ratio is height over width. For example, 2340x1080 gives 2.1667, which takes the first
        // branch; 1920x1080 gives 1.7778, which takes the second (size 5.5); 2048x1536 gives
        // 1.3333, which lands in the final else.
        float ratio = viewHeight / viewWidth;

        // Branches are checked from the tallest ratio down and the first match wins; a larger
        // orthographic size shows more of the world vertically, and only the tallest band also
        // enlarges the background.
        if (ratio > 1.7877778f)
        {
            mainCamera.transform.position = new Vector3(2f, 0.85f, -20f);
            mainCamera.orthographicSize = 6.5f;

            bgSizeObj.localScale = new Vector3(1.2f, 1.2f, 1f);
        }
        else if (ratio > 1.61f)
        {
            mainCamera.transform.position = new Vector3(2.1f, 1.3f, -20f);
            mainCamera.orthographicSize = 5.5f;

            bgSizeObj.localScale = Vector3.one;
        }
        else if (ratio > 1.51f)
        {
            mainCamera.transform.position = new Vector3(2.1f, 1.3f, -20f);
            mainCamera.orthographicSize = 4.8f;

            bgSizeObj.localScale = Vector3.one;
        }
        else if (ratio > 1.3433334f)
        {
            mainCamera.transform.position = new Vector3(2.1f, 1.2f, -20f);
            mainCamera.orthographicSize = 4.8f;

            bgSizeObj.localScale = Vector3.one;
        }
        else
        {
            mainCamera.transform.position = new Vector3(2.1f, 1.35f, -20f);
            mainCamera.orthographicSize = 4.8f;

            bgSizeObj.localScale = Vector3.one;
        }
    }
    IEnumerator AdViewCount()
    {
        // One tick per second; the counter lives in DataBase, so this component never resets it.
        yield return new WaitForSeconds(1);
        // The count keeps rising while it is at most 600, so the chain stops once it reaches 601.
        // Each tick starts a brand-new coroutine and stores it instead of looping in place.
        if (Singleton<DataBase>.GetInstance.adTimeCount <= 600)
        {
            Singleton<DataBase>.GetInstance.adTimeCount++;
            AdCountFunc = null;
            AdCountFunc = StartCoroutine(AdViewCount());
            
        }
        else
        {
            yield break;
        }
    }
    IEnumerator AllOptionSetting()
    {
        
        // Every setter is called with change false here, which only re-applies the saved value
        // without flipping it or playing a click.
        AutoFillModeSetting(false);
        DrawColorModeSetting(false);
        // The layout coroutine runs alongside the rest of this method, and its own 0.5 second wait
        // overlaps these frames.
        UIBtnMove = StartCoroutine(StartUIModeSetting());
        
        // A missing PadSpeed defaults to index 1, which maps to 0.2 in StartPadSpeedChange.
        if (!PlayerPrefs.HasKey("PadSpeed"))
            PlayerPrefs.SetInt("PadSpeed", 1);
        StartPadSpeedChange(PlayerPrefs.GetInt("PadSpeed"));

        // The remaining settings are spread over later frames instead of all being done in one.
        yield return null;

        BgmModeSetting(false);
        SoundModeSetting(false);

        yield return null;
        
        AutoCheckModeSetting(false);
        LifeModeSetting(false);
        
        // GetInt returns 0 for a missing key, so a fresh install starts in pad mode. gameStart is
        // still false here, so this call does not trigger UIModeSetting.
        ControlModeSetting(false, PlayerPrefs.GetInt("ControlMode"));
        
        // Set only after all options are applied; from now on, control-mode changes also rerun the
        // button layout.
        gameStart = true;
        Singleton<DataBase>.GetInstance.curUiObj = this.gameObject;
        yield return null;

        // The tutorial is created one frame after every setting has been applied.
        FirstTutorialOn();
    }
    IEnumerator BgAniPlay()
    {
        // Reveals the scene by fading the fade sprite to transparent after half a second, then
        // deactivates it; _SuccessPanelOn reactivates it and fades it back in.
        yield return new WaitForSeconds(0.5f);
        fadeObjRenderer.DOFade(0, 0.5f).OnComplete(()=> {
            fadeObjRenderer.gameObject.SetActive(false);
        });
    }
    IEnumerator StartUIModeSetting()
    {
       // A missing or zero UIMode is normalised to 1, so every later read sees either 1 or 2.
       if(PlayerPrefs.GetInt("UIMode") == 0)
        {
            PlayerPrefs.SetInt("UIMode", 1);
        }

        StartCoroutine(BgAniPlay());

        float delayTime = 0.5f;
        float aniPlayTime = 1.5f;

        // Pen mode: every controller set is hidden and the magnifier camera is enabled; after the
        // delay PenModeStart brings back the select set, and the pen controller grows from zero
        // scale.
        if (PlayerPrefs.GetInt("ControlMode") == 2) // penMode
        {
            penControllerSet.gameObject.SetActive(false);
            selectBtnSet.gameObject.SetActive(false);
            padControllerSet.gameObject.SetActive(false);
            magnifyGlassCamera.gameObject.SetActive(true);

            yield return new WaitForSeconds(delayTime);

            if (PenStart != null) { StopCoroutine(PenStart); PenStart = null; }
            PenStart = StartCoroutine(PenModeStart());

            penControllerSet.gameObject.SetActive(true);

            // Any running scale tween is killed first so it cannot override the grow-in from zero.
            penControllerSet.DOKill();

            penControllerSet.localScale = Vector3.zero;


            if (Singleton<DataBase>.GetInstance.curStageData == null)
            {
                penControllerSet.DOScale(1, aniPlayTime);
            }
            else
            {
                // A normal map uses its width and a big map uses its size. 20 scales the pen set
                // to 0.8, 30 scales it to 0.57, and any other value (for example 15) keeps 1.
                int gameSize = 5;
                if (!Singleton<DataBase>.GetInstance.curStageData.bigMap)
                {
                    gameSize = Singleton<DataBase>.GetInstance.curStageData.width;
                }
                else
                {
                    gameSize = Singleton<DataBase>.GetInstance.curStageData.size;
                }

                float setSize = 1f;

                if (gameSize == 20)
                {
                    setSize = 0.8f;
                }
                else if (gameSize == 30)
                {
                    setSize = 0.57f;
                }

                penControllerSet.DOScale(setSize, aniPlayTime);
            }
            // Ends here, so pen mode skips the final frame wait.
            yield break;
        }
        else if (PlayerPrefs.GetInt("ControlMode") == 0) //padMode 
        {
            // Pad mode: both sets start 800 units below, out of view, but only selectBtnSet slides
            // up to -215; padControllerSet stays hidden.
            magnifyGlassCamera.gameObject.SetActive(false);

            if (PlayerPrefs.GetInt("UIMode") == 1)
            {
                uiChangeRightBtnImg.sprite = rightOnUISpr;
                uiChangeLeftBtnImg.sprite = leftOffUISpr;
            }
            else if (PlayerPrefs.GetInt("UIMode") == 2)
            {
                uiChangeRightBtnImg.sprite = rightOffUISpr;
                uiChangeLeftBtnImg.sprite = leftOnUISpr;

            }

            selectBtnSet.anchoredPosition = new Vector3(0, -800f, 0);
            padControllerSet.anchoredPosition = new Vector3(0, -800f, 0);

            // Pad mode places select and check side by side, 125 units either side of centre and
            // raised by 50.
            selectBtn.anchoredPosition = new Vector3(125f, 50f, 0);
            checkBtn.anchoredPosition = new Vector3(-125f, 50f, 0);

            yield return new WaitForSeconds(delayTime);

            selectBtnSet.DOAnchorPosY(-215f, aniPlayTime,true);

        }
        else if(PlayerPrefs.GetInt("ControlMode") == 1) // oneHand Mode
        {
            magnifyGlassCamera.gameObject.SetActive(false);
            if (PlayerPrefs.GetInt("UIMode") == 1)
            {
                uiChangeRightBtnImg.sprite = rightOnUISpr;
                uiChangeLeftBtnImg.sprite = leftOffUISpr;
                selectBtnSet.anchoredPosition = new Vector3(0, -800f, 0f);
                padControllerSet.anchoredPosition = new Vector3(-150, -800f, 0f);

                selectBtn.anchoredPosition = new Vector3(230f, 0, 0);
                checkBtn.anchoredPosition = new Vector3(60f, 0, 0);

                yield return new WaitForSeconds(delayTime);

                selectBtnSet.DOAnchorPosY(-215f, aniPlayTime);
                padControllerSet.DOAnchorPosY(-215f, aniPlayTime);

            }
            else if (PlayerPrefs.GetInt("UIMode") == 2)
            {
                uiChangeRightBtnImg.sprite = rightOffUISpr;
                uiChangeLeftBtnImg.sprite = leftOnUISpr;
                selectBtnSet.anchoredPosition = new Vector3(0, -800f, 0f);
                padControllerSet.anchoredPosition = new Vector3(150f, -800f, 0f);

                selectBtn.anchoredPosition = new Vector3(-60f, 0, 0);
                checkBtn.anchoredPosition = new Vector3(-230f, 0, 0);

                yield return new WaitForSeconds(delayTime);

                selectBtnSet.DOAnchorPosY(-215f, aniPlayTime);
                padControllerSet.DOAnchorPosY(-215f, aniPlayTime);

            }
          
        }
        yield return null;
    }

    public void OptionBarOn()
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
        // A toggle, also reached from the Escape key in Update; the back board's visibility
        // follows the new state.
        optionOn = !optionOn;
        optionBarBackBoard.SetActive(optionOn);

        // optionBtnImg is optional; without it only the bar and the back board change.
        if (optionBtnImg != null)
        {
            if (optionOn)
            {
                optionBtnImg.sprite = optionOnSpr;
            }
            else
            {
                optionBtnImg.sprite = optionOffSpr;
            }
        }

        if (optionOn)
        {
            optionOnOffAni.OptionOn();
        }
        else
        {
            optionOnOffAni.OptionOff();
        }

    }
    public void OptionBarOff()
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
        // Unlike OptionBarOn, this always closes the bar, whatever its current state.
        optionOn = false;
        optionOnOffAni.OptionOff();
        optionBarBackBoard.SetActive(false);

        if (optionBtnImg != null)
        {
            optionBtnImg.sprite = optionOffSpr;
        }
    }
    public void BgmModeSetting(bool change)
    {
        // With change true the key is flipped between 0 and 1; with change false the saved value
        // is only re-applied.
        if(change)
        {
            Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);

            if (PlayerPrefs.GetInt("BgmMode") == 0)
            {
                PlayerPrefs.SetInt("BgmMode", 1);
            }
            else
            {
                PlayerPrefs.SetInt("BgmMode", 0);
            }
        }
        
        // 0 means on, so a missing key (read as 0) starts with music on. BgmVolume is written as 1
        // or 0 before SoundManager is asked to apply the volume.
        if (PlayerPrefs.GetInt("BgmMode") == 0)
        {
            bgmBtnImg.sprite = bgmOnSpr;
            PlayerPrefs.SetInt("BgmVolume", 1);
        }
        else
        {
            bgmBtnImg.sprite = bgmOffSpr;
            PlayerPrefs.SetInt("BgmVolume", 0);
        }

        Singleton<SoundManager>.GetInstance.bgmVolumeSetting();
    }
    public void SoundModeSetting(bool change)
    {
        if (change)
        {
            Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);

            if (PlayerPrefs.GetInt("SoundMode") == 0)
            {
                PlayerPrefs.SetInt("SoundMode", 1);
            }
            else
            {
                PlayerPrefs.SetInt("SoundMode", 0);
            }
        }

        // Same 0-means-on rule as BGM, stored through EftVolume before SoundManager applies the
        // effect volume.
        if (PlayerPrefs.GetInt("SoundMode") == 0)
        {
            soundBtnImg.sprite = soundOnSpr;
            PlayerPrefs.SetInt("EftVolume", 1);
        }
        else
        {
            soundBtnImg.sprite = soundOffSpr;
            PlayerPrefs.SetInt("EftVolume", 0);
        }

        Singleton<SoundManager>.GetInstance.eftVolumeSetting();
    }
    public void LifeModeSetting(bool change)
    {
        if (change)
        {
            Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);

            if (PlayerPrefs.GetInt("LifeMode") == 0)
            {
                PlayerPrefs.SetInt("LifeMode", 1);
            }
            else
            {
                PlayerPrefs.SetInt("LifeMode", 0);
            }
        }

        // 0 (also the default) shows the hp bar in GameManager; 1 hides it.
        if (PlayerPrefs.GetInt("LifeMode") == 0)
        {
            lifeBtnImg.sprite = lifeOnSpr;
            gameManager.hpBarOnMode(true);
        }
        else
        {
            lifeBtnImg.sprite = lifeOffSpr;
            gameManager.hpBarOnMode(false);
        }

    }
    public void AutoCheckModeSetting(bool change)
    {
        if (change)
        {
            Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);

            if (PlayerPrefs.GetInt("AutoCheckMode") == 0)
            {
                PlayerPrefs.SetInt("AutoCheckMode", 1);
            }
            else
            {
                PlayerPrefs.SetInt("AutoCheckMode", 0);
            }
        }

        // 0 (also the default) turns GameManager's number marks on; 1 turns them off.
        if (PlayerPrefs.GetInt("AutoCheckMode") == 0)
        {
            autoCheckBtnImg.sprite = autoCheckOnSpr;
            gameManager.ChangeNumMark(true);
        }
        else
        {
            autoCheckBtnImg.sprite = autoCheckOffSpr;
            gameManager.ChangeNumMark(false);

        }
    }
    public void AutoFillModeSetting(bool change)
    {
        if (change)
        {
            Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);

            if (PlayerPrefs.GetInt("AutoFillMode") == 0)
            {
                PlayerPrefs.SetInt("AutoFillMode", 1);
            }
            else
            {
                PlayerPrefs.SetInt("AutoFillMode", 0);
            }
        }

        // 0 (also the default) enables GameManager's auto-fill mode; 1 disables it.
        if (PlayerPrefs.GetInt("AutoFillMode") == 0)
        {
            autoFillBtnImg.sprite = autoFillOnSpr;
            gameManager.AutoFillClossMode(true);
        }
        else
        {
            autoFillBtnImg.sprite = autoFillOffSpr;
            gameManager.AutoFillClossMode(false);

        }
    }
    public void DrawColorModeSetting(bool change)
    {
        if (change)
        {
            Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);

            if (PlayerPrefs.GetInt("DrawColorMode") == 0)
            {
                PlayerPrefs.SetInt("DrawColorMode", 1);
            }
            else
            {
                PlayerPrefs.SetInt("DrawColorMode", 0);
            }
        }

        // 0 (also the default) enables GameManager's draw-color mode; 1 disables it.
        if (PlayerPrefs.GetInt("DrawColorMode") == 0)
        {
            drawColorBtnImg.sprite = drawColorOnSpr;
            gameManager.DrawColorMode(true);
        }
        else
        {
            drawColorBtnImg.sprite = drawColorOffSpr;
            gameManager.DrawColorMode(false);

        }
    }
    public void UIModeSetting(bool change)
    {
        // Stopping the earlier run matters because SelectBtnSetMoveStart waits half a second
        // between snapping and tweening; two overlapping runs would leave the sets in mixed
        // positions.
        if (UIBtnMove != null)
        {
            StopCoroutine(UIBtnMove);
            UIBtnMove = null;
        }
        
        UIBtnMove = StartCoroutine(SelectBtnSetMoveStart(change));

    }
    
    public void ControlModeChange(int mode)
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);

        // change true means picking the current mode a second time turns it off; see
        // ControlModeSetting.
        ControlModeSetting(true, mode);

    }
    void ControlModeSetting(bool change, int mode)
    {
        // The drag animation is stopped on every mode change, restoring the static off sprite.
        PadDragAnimation(false);

        if (change)
        {
            // PenModeStart is launched only when switching into pen mode from another mode; the
            // check reads the stored mode before it is overwritten below.
            if (mode == 2 && PlayerPrefs.GetInt("ControlMode") != mode)
            {
                if (PenStart != null) { StopCoroutine(PenStart); PenStart = null; }
                PenStart = StartCoroutine(PenModeStart());
            }

            //auto select mode
            if (PlayerPrefs.GetInt("ControlMode") == mode)
            {
                PlayerPrefs.SetInt("ControlMode", 0);
                mode = 0;
            }
            else
            {
                PlayerPrefs.SetInt("ControlMode", mode);
            }
        }
        // Mode 0: both mode buttons show off, the pad panel is turned off, and the drag object and
        // pen set shrink to zero.
        if (PlayerPrefs.GetInt("ControlMode") == 0)
        {
            controlPadBtnImg.sprite = controlPadOffSpr;
            penPadBtnImg.sprite = penPadOffSpr;
            optionOnOffAni.PadControllerSetOff();
       
            padDragObj.rectTransform.DOScale(0, 0.5f);

            penControllerSet.DOKill();
            penControllerSet.DOScale(0, 0.3f);
        }
        else if (PlayerPrefs.GetInt("ControlMode") == 1)
        {
            controlPadBtnImg.sprite = controlPadOnSpr;
            penPadBtnImg.sprite = penPadOffSpr;

            // The pad panel is opened only on a user change; at start-up StartUIModeSetting
            // positions the pad set instead.
            if (change)
                optionOnOffAni.PadControllerSetOn();
            
            padDragObj.rectTransform.DOScale(1f, 0.5f);

            penControllerSet.DOKill();
            penControllerSet.DOScale(0, 0.3f);
        }
        else
        {
            if (Singleton<DataBase>.GetInstance.curStageData == null)
            {
                penControllerSet.DOScale(1, 0.3f);
            }
            else
            {
                int gameSize = 5;
                if (!Singleton<DataBase>.GetInstance.curStageData.bigMap)
                {
                    gameSize = Singleton<DataBase>.GetInstance.curStageData.width;
                }
                else
                {
                    gameSize = Singleton<DataBase>.GetInstance.curStageData.size;
                }

                float setSize = 1f;

                if (gameSize == 20)
                {
                    setSize = 0.8f;
                }
                else if (gameSize == 30)
                {
                    setSize = 0.57f;
                }

                penControllerSet.DOScale(setSize, 0.3f);
            }

            controlPadBtnImg.sprite = controlPadOffSpr;
            penPadBtnImg.sprite = penPadOnSpr;
            optionOnOffAni.PadControllerSetOff();


            padDragObj.rectTransform.DOScale(0, 0.5f);
           
        }

        // Relayout runs for modes 0 and 1 only, and only after start-up; pen-mode layout is
        // handled by PenModeStart.
        if (PlayerPrefs.GetInt("ControlMode") != 2 && gameStart)
        {
            UIModeSetting(false);
        }

        // With change false this passes the caller's mode unchanged; AllOptionSetting passes the
        // saved ControlMode.
        gameManager.SelectControllerType(mode);
    }
    public void PadSpeedChange(int speed)
    {
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);
        // speed indexes padSpeedBtnSet, so it must be a valid index for that array. Only 0, 1 and
        // 2 change the pad speed: 0 sends 0.3, 1 sends 0.2, and 2 sends 0.1.
        PlayerPrefs.SetInt("PadSpeed", speed);
        // The marker is reparented under the chosen button and its local position and scale are
        // reset, which centres it on that button.
        speedSelectObj.SetParent(padSpeedBtnSet[speed]);
        speedSelectObj.localPosition = Vector3.zero;
        speedSelectObj.localScale = new Vector3(1, 1, 1);

        if (speed == 0)
        {
            gameManager.PadSpeedControl(0.3f);
        }
        else if (speed == 1)
        {
            gameManager.PadSpeedControl(0.2f);

        }
        else if (speed == 2)
        {
            gameManager.PadSpeedControl(0.1f);
        }
    }
    public void StartPadSpeedChange(int speed)
    {

        // Same mapping as PadSpeedChange but without the click sound; AllOptionSetting uses it to
        // restore the saved speed.
        PlayerPrefs.SetInt("PadSpeed", speed);
        speedSelectObj.SetParent(padSpeedBtnSet[speed]);
        speedSelectObj.localPosition = Vector3.zero;
        speedSelectObj.localScale = new Vector3(1, 1, 1);

        if (speed == 0)
        {
            gameManager.PadSpeedControl(0.3f);
        }
        else if (speed == 1)
        {
            gameManager.PadSpeedControl(0.2f);

        }
        else if (speed == 2)
        {
            gameManager.PadSpeedControl(0.1f);
        }
    }

    public void tileFillImgChange(bool tileFillMode)
    {
        // true highlights the select button and dims the check button; false does the reverse.
        if (tileFillMode)
        {
            selectBtnImg.sprite = selectBtnSelectSpr;
            checkBtnImg.sprite = checkBtnUnselectSpr;
        }
        else
        {
            selectBtnImg.sprite = selectBtnUnselectSpr;
            checkBtnImg.sprite = checkBtnSelectSpr;
        }
    }
    public void PadModeSelect()
    {
        // Dims both buttons so that neither looks active.
        selectBtnImg.sprite = selectBtnUnselectSpr;
        checkBtnImg.sprite = checkBtnUnselectSpr;
    }

    IEnumerator SelectBtnSetMoveStart(bool change)
    {
        // The magnifier is turned off first; if ControlMode is 2, the PenModeStart launched at the
        // end turns it back on.
        magnifyGlassCamera.gameObject.SetActive(false);

        if (change)
        {
            Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_BtnClick);

            // The UIMode cycle alternates between layouts: 1 becomes 2, and both 2 and 0 become 1.
            if (PlayerPrefs.GetInt("UIMode") == 2)
            {
                PlayerPrefs.SetInt("UIMode", 1);
            }
            else if (PlayerPrefs.GetInt("UIMode") == 0)
            {
                PlayerPrefs.SetInt("UIMode", 1);
            }
            else
            {
                PlayerPrefs.SetInt("UIMode", PlayerPrefs.GetInt("UIMode") + 1);
            }


            // On a user change, the sets are first snapped to their target rows without animation;
            // the tweens further down then move the buttons to their final places.
            if (PlayerPrefs.GetInt("UIMode") == 1)
            {
                // In pad mode the drag object is hidden and the pad set is parked 800 below;
                // otherwise the drag object and joystick are shown and the pad set sits on the
                // -215 row.
                if (PlayerPrefs.GetInt("ControlMode") == 0)
                {
                    padDragObj.rectTransform.localScale = Vector3.zero;

                    selectBtnSet.anchoredPosition = new Vector3(0, -215, 0);
                    padControllerSet.anchoredPosition = new Vector3(150, -800, 0);

                    selectBtn.anchoredPosition = new Vector3(125f, 50f, 0);
                    checkBtn.anchoredPosition = new Vector3(-125, 50, 0);
                }

                else
                {
                    padDragObj.rectTransform.localScale = new Vector3(1, 1, 1);

                    selectBtnSet.anchoredPosition = new Vector3(0, -215, 0);
                    padControllerSet.anchoredPosition = new Vector3(150, -215, 0);

                    selectBtn.anchoredPosition = new Vector3(-60, 0, 0);
                    checkBtn.anchoredPosition = new Vector3(-230, 0, 0);

                    bigJoystick.SetActive(true);
                }
                
            }
            else if (PlayerPrefs.GetInt("UIMode") == 2)
            {
                if (PlayerPrefs.GetInt("ControlMode") == 0)
                {
                    padDragObj.rectTransform.localScale = Vector3.zero;

                    selectBtnSet.anchoredPosition = new Vector3(0, -215, 0);
                    padControllerSet.anchoredPosition = new Vector3(-150, -800, 0);

                    selectBtn.anchoredPosition = new Vector3(125f, 50f, 0);
                    checkBtn.anchoredPosition = new Vector3(-125, 50, 0);

                    Color setColor = new Color(1, 1, 1, 1);
                    selectBtnImg.color = setColor;
                    checkBtnImg.color = setColor;
                    padDragObj.color = setColor;
                }
                else
                {
                    padDragObj.rectTransform.localScale = new Vector3(1, 1, 1);

                    selectBtnSet.anchoredPosition = new Vector3(0, -215, 0);
                    padControllerSet.anchoredPosition = new Vector3(-150, -215, 0);

                    selectBtn.anchoredPosition = new Vector3(230, 0, 0);
                    checkBtn.anchoredPosition = new Vector3(60, 0, 0);

                    bigJoystick.SetActive(true);
                }
                
            }

        }
        else
        {
            if (PlayerPrefs.GetInt("UIMode") != 2)
            {
                if (PenStart != null) { StopCoroutine(PenStart); PenStart = null; }
                padControllerSet.gameObject.SetActive(true);
                selectBtnSet.gameObject.SetActive(true);
            }


        }

        // In both UIModes the flow is the same: update the side sprites, tween the buttons, drop
        // the pad set 800 below its current spot, wait 0.5 seconds, then reactivate and slide the
        // sets back in.
        if (PlayerPrefs.GetInt("UIMode") == 1)
        {
            uiChangeRightBtnImg.sprite = rightOnUISpr;
            uiChangeLeftBtnImg.sprite = leftOffUISpr;
            if (PlayerPrefs.GetInt("ControlMode") == 0)
            {
                selectBtn.DOAnchorPos(new Vector2(125f, 50f), 0.5f);
                checkBtn.DOAnchorPos(new Vector2(-125f, 50f), 0.5f);
            }
            else
            {
                selectBtn.DOAnchorPos(new Vector2(230, 0), 0.5f);
                checkBtn.DOAnchorPos(new Vector2(60, 0), 0.5f);
            }



            padControllerSet.DOAnchorPos(new Vector2(padControllerSet.anchoredPosition.x, padControllerSet.anchoredPosition.y - 800f), 0.5f, true);

            yield return new WaitForSeconds(0.5f);

            float aniPlayTime = 0.5f;

            // This is repeated after the wait because the mode may have changed during it; a
            // stopped PenModeStart can no longer deactivate padControllerSet.
            if (PlayerPrefs.GetInt("ControlMode") != 2)
            {
                if (PenStart != null) { StopCoroutine(PenStart); PenStart = null; }
                padControllerSet.gameObject.SetActive(true);
                selectBtnSet.gameObject.SetActive(true);
            }

            if (PlayerPrefs.GetInt("ControlMode") == 0)
            {
                // On arrival fadeOn is reset to false to match the opaque colour tweens below,
                // then BtnSetFadeFunc re-checks the board bottom against the button row and, if
                // needed, kills those tweens and fades to 0.3.
                selectBtnSet.DOAnchorPos(new Vector2(0, -215f), aniPlayTime,true).OnComplete(()=> {
                    fadeOn = false;
                    BtnSetFadeFunc(gameManager.minPos.position.y);
                });

                padControllerSet.anchoredPosition = new Vector3(0, -800, 0);

                // In pad mode the pad arrows are hidden, so their colours are set instantly; the
                // one-hand branch tweens them instead.
                Color setColor = new Color(1, 1, 1, 1);
                padUpBtnImg.color = setColor;
                padDownBtnImg.color = setColor;
                padRightBtnImg.color = setColor;
                padLeftBtnImg.color = setColor;
                selectBtnImg.DOColor(setColor, 1);
                checkBtnImg.DOColor(setColor, 1);
                padDragObj.DOColor(setColor,1);
            }
            else
            {
                selectBtnSet.DOAnchorPos(new Vector2(0, -215f), aniPlayTime, true).OnComplete(() => {
                    fadeOn = false;
                    BtnSetFadeFunc(gameManager.minPos.position.y);
                });

                // One-hand layout in UIMode 1: the pad set rises from below at x -150.
                padControllerSet.anchoredPosition = new Vector3(-150, -800, 0);
                padControllerSet.DOAnchorPosY(-215f, aniPlayTime, true);

                bigJoystick.SetActive(true);

                Color setColor = new Color(1, 1, 1, 1);
                padUpBtnImg.DOColor(setColor, 1);
                padDownBtnImg.DOColor(setColor, 1);
                padRightBtnImg.DOColor(setColor, 1);
                padLeftBtnImg.DOColor(setColor, 1);

                selectBtnImg.DOColor(setColor, 1);
                checkBtnImg.DOColor(setColor, 1);
                padDragObj.DOColor(setColor,1);

            }
        }
        else if (PlayerPrefs.GetInt("UIMode") == 2)
        {
            uiChangeRightBtnImg.sprite = rightOffUISpr;
            uiChangeLeftBtnImg.sprite = leftOnUISpr;
            padControllerSet.DOAnchorPos(new Vector2(padControllerSet.anchoredPosition.x, padControllerSet.anchoredPosition.y - 800f), 0.5f, true);
            if (PlayerPrefs.GetInt("ControlMode") == 0)
            {
                selectBtn.DOAnchorPos(new Vector2(125f, 50f), 0.5f);
                checkBtn.DOAnchorPos(new Vector2(-125f, 50f), 0.5f);
            }
            else
            {
                selectBtn.DOAnchorPos(new Vector2(-60, 0), 0.5f);
                checkBtn.DOAnchorPos(new Vector2(-230, 0), 0.5f);
            }


            yield return new WaitForSeconds(0.5f);

            if (PlayerPrefs.GetInt("ControlMode") != 2)
            {
                if (PenStart != null) { StopCoroutine(PenStart); PenStart = null; }
                padControllerSet.gameObject.SetActive(true);
                selectBtnSet.gameObject.SetActive(true);
            }

            float aniPlayTime = 0.5f;

            if (PlayerPrefs.GetInt("ControlMode") == 0)
            {
                selectBtnSet.DOAnchorPos(new Vector2(0, -215f), aniPlayTime, true).OnComplete(() => {
                    fadeOn = false;
                    BtnSetFadeFunc(gameManager.minPos.position.y);
                });

                padControllerSet.anchoredPosition = new Vector3(0, -800, 0);

                Color setColor = new Color(1, 1, 1, 1);
                selectBtnImg.DOColor(setColor, 1);
                checkBtnImg.DOColor(setColor, 1);
                padDragObj.DOColor(setColor,1);
            }
            else
            {
                selectBtnSet.DOAnchorPos(new Vector2(0, -215f), aniPlayTime, true).OnComplete(() => {
                    fadeOn = false;
                    BtnSetFadeFunc(gameManager.minPos.position.y);
                });
                // One-hand layout in UIMode 2: the select set is also pulled back to x 0, and the
                // pad set rises at x 150, mirroring UIMode 1.
                selectBtnSet.DOAnchorPosX(0, aniPlayTime, true);

                padControllerSet.anchoredPosition = new Vector3(150, -800, 0);
                padControllerSet.DOAnchorPosY(-215f, aniPlayTime, true);

                bigJoystick.SetActive(true);

                Color setColor = new Color(1, 1, 1, 1);
                padUpBtnImg.DOColor(setColor, 1);
                padDownBtnImg.DOColor(setColor, 1);
                padRightBtnImg.DOColor(setColor, 1);
                padLeftBtnImg.DOColor(setColor, 1);

                selectBtnImg.DOColor(setColor, 1);
                checkBtnImg.DOColor(setColor, 1);
                padDragObj.DOColor(setColor,1);
            }

        }
        // Pen mode restarts PenModeStart after every layout pass, whatever the UIMode.
        if(PlayerPrefs.GetInt("ControlMode") == 2)
        {
            if (PenStart != null) { StopCoroutine(PenStart); PenStart = null; }
            PenStart = StartCoroutine(PenModeStart());

        }
        yield return null;

    }
    IEnumerator PenModeStart()
    {

        // Switches the HUD into pen layout: the pad panel closes, the magnifier turns on, and
        // select and check return to the two-button row; GameManager is put into fill mode with
        // the select button highlighted.
        optionOnOffAni.PadControllerSetOff();
        magnifyGlassCamera.gameObject.SetActive(true);
        selectBtnSet.gameObject.SetActive(true);
        selectBtn.DOAnchorPos(new Vector3(125f, 50f, 0), 0.5f);
        checkBtn.DOAnchorPos(new Vector3(-125f, 50f, 0), 0.5f);
        selectBtnSet.DOAnchorPosY(-215f, 0.5f, true);

        padDragObj.rectTransform.DOScale(Vector3.zero, 0.3f);
        gameManager.ChangeFillMode(true);
        tileFillImgChange(true);
        // The pad set is pushed 800 down and deactivated only after the tween time; if PenStart is
        // stopped during this wait, it stays active.
        padControllerSet.DOAnchorPos(new Vector2(padControllerSet.anchoredPosition.x, padControllerSet.anchoredPosition.y - 800f), 0.5f, true);
        yield return new WaitForSeconds(0.5f);

        padControllerSet.gameObject.SetActive(false);

    }

    public void SelectNumViewOn(int num, Vector2 lastPos)
    {
        // Counts below 2 hide the counter. In touch mode a count of 1 shows the cancel control,
        // but only while the board's scale is under 1.1; outside that case a count of 0 hides it.
        if (num < 2)
        {
            if (selectNumViewObj.activeSelf)
            {
                selectNumViewObj.SetActive(false);
            }

            if(gameManager.controllerType == GameManager.CONTROLLERTYPE.TOUCH && num >= 1)
            {
                if (gameManager.gameBoard.transform.localScale.x < 1.1f)
                {
                    cancelObj.CancelOn();
                }
            }
            else
            {
                if(num < 1)
                {
                    cancelObj.CancelOff();
                }
            }
        }

        else
        {
            // From 2 upward the counter is shown with the number, and the touch-mode cancel rule
            // still applies.
            if (gameManager.controllerType == GameManager.CONTROLLERTYPE.TOUCH && num >= 1)
            {
                if (gameManager.gameBoard.transform.localScale.x < 1.1f)
                {
                    cancelObj.CancelOn();
                }
            }
            if (!selectNumViewObj.activeSelf)
            {
                selectNumViewObj.SetActive(true);
            }

            int mode = PlayerPrefs.GetInt("ControlMode");

            selectNumText.text = num.ToString();

            Vector3 worldPos = Vector3.zero;

            // In pad mode the counter follows the pointer: the mouse position on Android or iPhone
            // when a mouse button is held, otherwise the first touch. In the Windows editor it
            // uses the mouse, and any other platform keeps zero. The position is then offset
            // up-left by 150 on each axis; for example, a touch at (500, 900) gives (350, 1050).
            if(mode == 0)
            {
                selectNumViewObj.transform.localScale = new Vector3(1, 1, 1);
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    if (Input.GetMouseButton(0))
                    {
                        worldPos = Input.mousePosition;
                    }
                    else
                    {
                        worldPos = Input.GetTouch(0).position;
                    }
                }
                else if (Application.platform == RuntimePlatform.WindowsEditor)
                {
                    worldPos = Input.mousePosition;
                }

                worldPos += new Vector3(-150, 150, 0);
                
            }
            else if(mode == 1)
            {
                // One-hand mode uses the caller's lastPos directly and shrinks the counter to 0.7.
                worldPos = lastPos;
                selectNumViewObj.transform.localScale = new Vector3(0.7f, 0.7f, 1);
            }
            else if(mode == 2)
            {
                selectNumViewObj.transform.localScale = new Vector3(1, 1, 1);
                // Pen mode anchors the counter to the pen controller with the same up-left offset.
                worldPos = penControllerSet.transform.position;
                worldPos += new Vector3(-150, 150, 0);
            }

            selectNumViewObj.transform.position = worldPos;

        }
    }

    private void FirstTutorialOn()
    {
        // Runs only until TutorialPlay exists; the key is written right after the tutorial object
        // is created, so it appears once per install.
        if (!PlayerPrefs.HasKey("TutorialPlay"))
        {
            GameObject target = Instantiate(tutorialObj);
            target.transform.SetParent(this.gameObject.transform);

            RectTransform setRect = target.GetComponent<RectTransform>();
            // Zero anchored position and size delta place the tutorial exactly on its anchors
            // within this object.
            setRect.anchoredPosition = Vector2.zero;
            setRect.sizeDelta = new Vector2(0, 0);
            target.transform.localScale = new Vector2(1, 1);

            PlayerPrefs.SetInt("TutorialPlay", 1);
        }
    }

    public void FailPanelOn()
    {
        StartCoroutine(_FailPanelOn());
    }

    IEnumerator _FailPanelOn()
    {
        noTouchPanel.SetActive(true);
        // The blocker starts fully transparent and darkens to black at alpha 200 of 255 over one
        // second.
        noTouchPanel.GetComponent<Image>().color = new Color(0, 0, 0, 0);
        noTouchPanel.GetComponent<Image>().DOColor(new Color32(0, 0, 0, 200), 1);
        failObj.SetActive(true);

        yield return new WaitForSeconds(1);
        // Once the darkening finishes, playBGM is called with null and the fail effect is played.
        Singleton<SoundManager>.GetInstance.playBGM(null);
        Singleton<SoundManager>.GetInstance.playEFT(Singleton<SoundManager>.GetInstance.eft_Game_Fail);
    }
    public void SuccessPanelOn()
    {
        StartCoroutine(_SuccessPanelOn());
    }

    IEnumerator _SuccessPanelOn()
    {
        noTouchPanel.SetActive(true);

        // The achievement is posted at the moment of success, before any animation.
        GoogleAchievementsBeginnerSetting();

        fadeObjRenderer.gameObject.SetActive(true);
        // The fade sprite starts fading in after 0.5 seconds and is fully opaque at 1.5 seconds,
        // half a second after the yield below returns.
        fadeObjRenderer.DOFade(1, 1).SetDelay(0.5f);
        yield return new WaitForSeconds(1);

        noTouchPanel.GetComponent<Image>().DOColor(new Color32(0, 0, 0, 200), 1);

        if (PlayerPrefs.GetInt("UIMode") != 2)
        {
            // The select set, the pad set and the option button then slide out of view while the
            // success panel appears.
            selectBtnSet.DOAnchorPos(new Vector2(selectBtnSet.anchoredPosition.x, selectBtnSet.anchoredPosition.y - 400f), 0.5f, true);
        }
        else
        {
            selectBtnSet.DOAnchorPos(new Vector2(selectBtnSet.anchoredPosition.x, selectBtnSet.anchoredPosition.y - 400f), 0.5f, true);
        }
        padControllerSet.DOAnchorPos(new Vector2(padControllerSet.anchoredPosition.x, padControllerSet.anchoredPosition.y - 400f), 0.5f, true);

        if (optionBtnImg != null)
        {
            optionBtnImg.gameObject.GetComponent<RectTransform>().DOAnchorPosX(-50, 0.5f);
        }
        
        // Any pen-set scale tween is killed so the shrink to zero wins.
        penControllerSet.DOKill();
        penControllerSet.DOScale(new Vector3(0, 0, 0), 0.5f);

        SuccessObj.SetActive(true);
    }
    public void StopAdCount()
    {
        if(AdCountFunc != null)
        {
            StopCoroutine(AdCountFunc);
        }
        // Cleared even when no tick is running, so a later check of the field sees that counting
        // has stopped.
        AdCountFunc = null;
    }
    public bool CheckShowAds()
    {
        // Ads need at least 60 counted seconds. After that, one more clear reaching 4 or a count
        // of 600 qualifies. This predicts ShowAd, which increments adClearCount before testing;
        // for example, 120 seconds with 3 clears gives true, and 30 seconds gives false regardless
        // of clears.
        if (Singleton<DataBase>.GetInstance.adTimeCount < 60)
        {
            return false;
        }

        if (Singleton<DataBase>.GetInstance.adClearCount + 1 >= 4)
        {
            return true;
        }
        if (Singleton<DataBase>.GetInstance.adTimeCount >= 600)
        {
            return true;
        }
        return false;
    }
    public void ShowAds()
    {
        if (AdCountFunc != null)
        {
            StopCoroutine(AdCountFunc);
        }
        AdCountFunc = null;
        // The second counter is stopped first, so it does not keep running while an ad is decided
        // and shown.
        StartCoroutine(ShowAd());
    }
    IEnumerator ShowAd()
    {
        yield return null;
        // Every call counts a clear, even when the time rule blocks the ad. This class never
        // resets either counter.
        Singleton<DataBase>.GetInstance.adClearCount++;
        
        if (Singleton<DataBase>.GetInstance.adTimeCount < 60)
        {
            yield break;
        }
        if (Singleton<DataBase>.GetInstance.adClearCount >= 4)
        {
            Singleton<GPGSMng>.GetInstance.ShowInterstitialAd();
            yield break;
        }
        if (Singleton<DataBase>.GetInstance.adTimeCount >= 600)
        {
            Singleton<GPGSMng>.GetInstance.ShowInterstitialAd();
            yield break;
        }
    }
    void GoogleAchievementsBeginnerSetting()
    {
        // Exactly one achievement id is posted for each map and level pair it handles; the normal
        // map has no Hidden case, and other combinations post nothing.
        if (Singleton<DataBase>.GetInstance.playMap == DataBase.MAP.Normal)
        {
            if(Singleton<DataBase>.GetInstance.playLevel == DataBase.LEVEL.Easy)
            {
                Singleton<GPGSMng>.GetInstance.PostAchievement("ACHIEVEMENT_ID_NORMAL_EASY");

            }
            else if(Singleton<DataBase>.GetInstance.playLevel == DataBase.LEVEL.Normal)
            {
                Singleton<GPGSMng>.GetInstance.PostAchievement("ACHIEVEMENT_ID_NORMAL_NORMAL");

            }
            else if(Singleton<DataBase>.GetInstance.playLevel == DataBase.LEVEL.Hard)
            {
                Singleton<GPGSMng>.GetInstance.PostAchievement("ACHIEVEMENT_ID_NORMAL_HARD");
            }
        }
        else if(Singleton<DataBase>.GetInstance.playMap == DataBase.MAP.Big)
        {
            if(Singleton<DataBase>.GetInstance.playLevel == DataBase.LEVEL.Easy)
            {
                Singleton<GPGSMng>.GetInstance.PostAchievement("ACHIEVEMENT_ID_BIG_EASY");
            }
            else if(Singleton<DataBase>.GetInstance.playLevel == DataBase.LEVEL.Normal)
            {
                Singleton<GPGSMng>.GetInstance.PostAchievement("ACHIEVEMENT_ID_BIG_NORMAL");
            }
            else if(Singleton<DataBase>.GetInstance.playLevel == DataBase.LEVEL.Hard)
            {
                Singleton<GPGSMng>.GetInstance.PostAchievement("ACHIEVEMENT_ID_BIG_HARD");
            }
            else if(Singleton<DataBase>.GetInstance.playLevel == DataBase.LEVEL.Hidden)
            {
                Singleton<GPGSMng>.GetInstance.PostAchievement("ACHIEVEMENT_ID_BIG_HIDDEN");
            }
        }
    }
    public void BtnSetFadeFunc(float gameBoardMinYPos)
    {
        // The button-row anchor is converted to world space so its y can be compared with the
        // board's lowest world y.
        float btnSetPosY = Camera.main.ScreenToWorldPoint(btnSetPos.position).y;
        // Fades to 0.3 when the board reaches below the button row and back to 1 when it is clear;
        // an equal y changes nothing. Because fadeOn only flips here, repeated calls in the same
        // state do not restart tweens, and DOKill stops any colour tween that is still running.
        if (!fadeOn && gameBoardMinYPos < btnSetPosY)
        {
            selectBtnImg.DOKill();
            checkBtnImg.DOKill();
            padDragObj.DOKill();

            selectBtnImg.DOFade(0.3f, 0.5f);
            checkBtnImg.DOFade(0.3f, 0.5f);
            padDragObj.DOFade(0.3f, 0.5f);

            fadeOn = true;
        }
        else if(fadeOn && gameBoardMinYPos > btnSetPosY)
        {
            selectBtnImg.DOKill();
            checkBtnImg.DOKill();
            padDragObj.DOKill();

            selectBtnImg.DOFade(1f, 0.5f);
            checkBtnImg.DOFade(1f, 0.5f);
            padDragObj.DOFade(1f, 0.5f);

            fadeOn = false;
        }
    }
    public void PadDragAnimation(bool play)
    {
        if (play)
        {
            // A second start is ignored while running. The animation array needs at least one
            // sprite, because element 0 is read here.
            if(padDragAnimationCoroutine != null)
            {
                return;
            }
            padDragObj.sprite = padDragAnimationSprSet[0];
            padDragObj.SetNativeSize();
            padDragAnimationCoroutine = StartCoroutine(PadAnimationRoutine());
        }
        else
        {
            // Stopping restores the static off sprite, and SetNativeSize resizes the image to fit
            // it.
            if(padDragAnimationCoroutine == null)
            {
                return;
            }
            StopCoroutine(padDragAnimationCoroutine);
            padDragAnimationCoroutine = null;
            padDragObj.sprite = padDragOffSpr;
            padDragObj.SetNativeSize();

        }

    }
    IEnumerator PadAnimationRoutine()
    {

        // Loops until stopped: each frame is shown for 0.2 seconds, followed by a 0.5 second
        // pause; for example, four sprites give a 1.3 second cycle.
        while (true)
        {
            foreach(Sprite aniSpr in padDragAnimationSprSet)
            {
                padDragObj.sprite = aniSpr;
                yield return new WaitForSeconds(0.2f);
            }
            yield return new WaitForSeconds(0.5f);
        }
    }
}
