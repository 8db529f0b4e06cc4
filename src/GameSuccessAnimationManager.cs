/*
 * Plays a timed result sequence each time the object is enabled. It builds a picture sprite from
 * the game manager's colour grid, or falls back to a fixed caption, and resets every part of the
 * result UI to hidden. It then fades, fills, scales and types each part in turn with DOTween,
 * using coroutine waits to set the pacing. Buttons stay locked while an ad may be shown and unlock
 * after ShowAds is called. The caption is either the picture's name or a "done / total" piece
 * count read from PlayerPrefs keys, chosen from DataBase state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using DG.Tweening;

public class GameSuccessAnimationManager : MonoBehaviour {

    /// <summary>
    /// When null, no sprite is built and the clue image keeps whatever sprite it already has; only
    /// the fallback caption is set.
    /// </summary>
    public GameManager gameManager;
    /// <summary>
    /// Optional; when null, the ad check, button locking and ShowAds are all skipped.
    /// </summary>
    public GameUImanager gameUIManager;
    [Space(20)]
    public GameObject listBtn;
    public GameObject nextBtn;
    [Space(20)]
    public CanvasGroup bgImg;
    public RectTransform panelObj;

    [Space(20)]
    public Image clueImgObj;
    public Text clueTextObj;
    public Image clueBgImg;
    public Image lightEftImg;

    /// <summary>
    /// Filled by SuccessImageSetting just before the animation reads it, so it is hidden from the
    /// Inspector.
    /// </summary>
    [HideInInspector]
    public Sprite clueImg;

    [HideInInspector]
    public string clueStr;

    [Space(20)]
    [Header("캐릭터 애니메이션 관련")]
    public RectTransform ann_BubbleRect;
    public RectTransform ann_heartRect;

    /// <summary>
    /// Runs on every enable, so re-enabling replays the whole sequence from the hidden state.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine(SuccessAniStart());
    }

    private IEnumerator SuccessAniStart()
    {
        // Buttons are locked only when an ad is due; otherwise they stay usable during the
        // animation.
        if (gameUIManager != null)
        {
            gameUIManager.StopAdCount();

            if (gameUIManager.CheckShowAds())
            {
                listBtn.GetComponent<Button>().interactable = false;
                if (nextBtn != null)
                {
                    nextBtn.GetComponent<Button>().interactable = false;
                }
            }
        }

        // Must run before clueImg and clueStr are read further down.
        SuccessImageSetting();

        // Every element is hidden in the same frame as the reset, so nothing flashes visible
        // before its tween starts.
        bgImg.alpha = 0f;
        lightEftImg.color = new Color(1f, 1f, 1f, 0f);
        clueBgImg.fillAmount = 0f;
        ann_BubbleRect.localScale = Vector2.zero;
        ann_heartRect.localScale = Vector2.zero;
        clueImgObj.gameObject.transform.localScale = new Vector3(0f, 0f, 1f);
        clueTextObj.transform.parent.gameObject.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
        listBtn.transform.localScale = Vector2.zero;

        if (nextBtn != null)
        {
            nextBtn.transform.localScale = Vector2.zero;
        }

        yield return null;

        if (gameManager != null)
        {
            clueImgObj.sprite = clueImg;
        }

        clueTextObj.text = string.Empty;
        // Each wait matches its tween's length, so steps play in order: background fades in over
        // 0–1s, the fill runs 1–2s, then the image and glow appear.
        bgImg.DOFade(1f, 1f);
        yield return new WaitForSeconds(1f);
        clueBgImg.DOFillAmount(1f, 1f);
        yield return new WaitForSeconds(1f);

        SoundManager.GetInstance.playEFT(SoundManager.GetInstance.eft_Game_Clear);

        clueImgObj.gameObject.transform.DOScale(1f, 0.5f).SetEase(Ease.OutQuad);
        lightEftImg.DOFade(1f, 0.5f);
        yield return new WaitForSeconds(0.5f);
        clueTextObj.transform.parent.gameObject.GetComponent<Image>().DOFade(1f, 0.5f);

        // Zone 0 always shows the picture's name.
        if (DataBase.GetInstance.bigMapZoneNum == 0)
        {
            clueTextObj.DOText(clueStr, 0.5f);
        }
        else
        {
            if (DataBase.GetInstance.prevScene == DataBase.SCENE.NormalList)
            {
                // A key named after the stage itself means the name is shown; without that key the
                // caption is a progress count.
                if (PlayerPrefs.HasKey(DataBase.GetInstance.curStage) == true)
                {
                    clueTextObj.DOText(clueStr, 0.5f);
                }
                else
                {
                    DataBase.MapData mapData = DataBase.GetInstance.mapData[DataBase.GetInstance.curStage];

                    int all_Piece_Cnt = 0;
                    int complete_Cnt = 0;

                    // Pieces are numbered 1 to totalPiece on a grid of size-by-size cells, and
                    // integer division drops partial cells. For example, height 20, width 30 and
                    // size 10 give 2 * 3 = 6 pieces.
                    int totalPiece = (mapData.height / mapData.size) * (mapData.width / mapData.size);

                    // Pieces listed in completeDivision are left out of both counts. Every other
                    // piece counts as done when a "stage_number" key exists. With pieces 2 and 5
                    // listed and keys for 1 and 3, the caption reads "2 / 4".
                    for (int i = 1; i <= totalPiece; i++)
                    {
                        bool skipPiece = false;
                        for (int j = 0; j < mapData.completeDivision.Count; j++)
                        {
                            if (i == mapData.completeDivision[j])
                            {
                                skipPiece = true;
                            }
                        }

                        if (skipPiece == true)
                        {
                            continue;
                        }

                        all_Piece_Cnt++;

                        string pieceKey = DataBase.GetInstance.curStage + "_" + i;
                        if (PlayerPrefs.HasKey(pieceKey) == true)
                        {
                            complete_Cnt++;
                        }
                    }

                    string totalProcess = complete_Cnt + " / " + all_Piece_Cnt;
                    // The third DOText argument turns on rich text.
                    clueTextObj.DOText(totalProcess, 0.5f, true);
                }
            }
            else
            {
                // From other scenes, the name appears only when the stage key exists and stageClr
                // is false; every other case shows the progress count.
                if (PlayerPrefs.HasKey(DataBase.GetInstance.curStage) == true && DataBase.GetInstance.stageClr == false)
                {
                    clueTextObj.DOText(clueStr, 0.5f);
                }
                else
                {
                    DataBase.MapData mapData = DataBase.GetInstance.mapData[DataBase.GetInstance.curStage];

                    int all_Piece_Cnt = 0;
                    int complete_Cnt = 0;

                    int totalPiece = (mapData.height / mapData.size) * (mapData.width / mapData.size);

                    for (int i = 1; i <= totalPiece; i++)
                    {
                        bool skipPiece = false;
                        for (int j = 0; j < mapData.completeDivision.Count; j++)
                        {
                            int num = mapData.completeDivision[j];
                            if (i == num)
                            {
                                skipPiece = true;
                            }
                        }

                        if (skipPiece == true)
                        {
                            continue;
                        }

                        all_Piece_Cnt++;

                        string pieceKey = DataBase.GetInstance.curStage + "_" + i;
                        if (PlayerPrefs.HasKey(pieceKey) == true)
                        {
                            complete_Cnt++;
                        }
                    }

                    string totalProcess = complete_Cnt + " / " + all_Piece_Cnt;
                    clueTextObj.DOText(totalProcess, 0.5f, true);
                }                
            }
        }

        yield return new WaitForSeconds(0.3f);
        listBtn.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack);

        if (nextBtn != null)
        {
            // Starts 0.3s after the list button, so the two buttons pop in one after the other.
            nextBtn.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack).SetDelay(0.3f);
        }
        yield return new WaitForSeconds(1f);

        // The ad is shown once both buttons have grown in, and the buttons unlock 0.25s after it.
        if (gameUIManager != null)
        {
            gameUIManager.ShowAds();
        }

        yield return new WaitForSeconds(0.25f);
        listBtn.GetComponent<Button>().interactable = true;
        if (nextBtn != null)
        {
            nextBtn.GetComponent<Button>().interactable = true;
        }

        // The heart starts growing only after the bubble has finished.
        ann_BubbleRect.DOScale(1f, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            ann_heartRect.DOScale(1f, 0.5f).SetEase(Ease.OutBack);
        });

        yield return new WaitForSeconds(0.5f);

        // The loop never exits. Each pass starts a 1.5s punch and then waits 3s, so the heart
        // wobbles every 3s until the coroutine stops, for example when the object is disabled.
        while (true)
        {
            ann_heartRect.DOPunchRotation(new Vector3(0, 0, 15), 1.5f, 5, 1).SetEase(Ease.InQuad);
            yield return new WaitForSeconds(3f);
        }
    }

    private void SuccessImageSetting()
    {
        if (gameManager != null)
        {
            //완성된 그림을 보여줄 것이다
            Texture2D inputImage = new Texture2D(gameManager.width, gameManager.height);
            // Clamp and point filtering keep each grid cell a sharp square when the small texture
            // is scaled up.
            inputImage.wrapMode = TextureWrapMode.Clamp;
            inputImage.filterMode = FilterMode.Point;
            Rect rec = new Rect(0, 0, inputImage.width, inputImage.height);
            // Pixels-per-unit equals the width, so the sprite is one unit wide. The sprite is
            // created before any pixels are written, and it draws from this same texture, so the
            // Apply below updates what it shows.
            clueImg = Sprite.Create(inputImage, rec, new Vector2(0.5f, 0.5f), inputImage.width);

            for (int i = 0; i < inputImage.width; i++)
            {
                for (int j = 0; j < inputImage.height; j++)
                {
                    // colorSet is indexed [x, y]. Texture2D row 0 is the bottom edge, so grid row
                    // 0 appears at the bottom.
                    inputImage.SetPixel(i, j, gameManager.colorSet[i, j]);
                }
            }
            // Apply uploads the written pixels; without it the texture keeps showing its initial
            // contents.
            inputImage.Apply();

            clueStr = gameManager.imageName;
        }
        else
        {
            // Without a game manager the caption comes from this fixed table keyed by
            // CurrentLanguage, and any value outside 0–5 takes the last string.
            if (DataBase.GetInstance.CurrentLanguage == 0)
            {
                clueStr = "talon haut";
            }
            else if (DataBase.GetInstance.CurrentLanguage == 2)
            {
                clueStr = "hoher Absatz";
            }
            else if (DataBase.GetInstance.CurrentLanguage == 1)
            {
                clueStr = "tacón alto";
            }
            else if (DataBase.GetInstance.CurrentLanguage == 5)
            {
                clueStr = "ハイヒール";
            }
            else if (DataBase.GetInstance.CurrentLanguage == 4)
            {
                clueStr = "하이힐";
            }
            else if (DataBase.GetInstance.CurrentLanguage == 3)
            {
                clueStr = "Высокие каблуки";
            }
            else
            {
                clueStr = "high heel";
            }
        }
    }
}
