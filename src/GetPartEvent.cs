/*
 * Shows a part icon whose sprite depends on whether a PlayerPrefs key exists. On start it pops in
 * after a delay and then bobs up and down. PlayGetItemEvent plays an unlock effect and reveals a
 * bubble object, but only when the given key matches this icon's key.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GetPartEvent : MonoBehaviour
{
    [SerializeField]
    private Sprite lockSpr;
    [SerializeField]
    private Sprite unlockSpr;
    /// <summary>
    /// PlayerPrefs key checked for the unlocked state and compared with the key passed to
    /// PlayGetItemEvent.
    /// </summary>
    [SerializeField]
    private string getPartStageNum;
    [SerializeField]
    private float delayTime;

    private RectTransform myRect;
    private Image myImg;

    private void Awake()
    {
        myRect = gameObject.GetComponent<RectTransform>();
        myImg = gameObject.GetComponent<Image>();
    }

    private void Start()
    {
        PlayPartImageAnimation();
    }

    private void PlayPartImageAnimation()
    {
        // Only the key's presence matters, not its stored value.
        if (PlayerPrefs.HasKey(getPartStageNum))
        {
            myImg.sprite = unlockSpr;
        }
        else
        {
            myImg.sprite = lockSpr;
        }
        myRect.DOKill();
        myImg.DOKill();
        // Scale starts at zero so the OutBack tween pops the icon in and overshoots slightly.
        myRect.localScale = Vector2.zero;
        myImg.color = new Color(1, 1, 1, 1);

        myRect.DOScale(1, 0.5f).SetDelay(delayTime).SetEase(Ease.OutBack)
            .OnComplete(() =>
            {
                // Moves 10 units up and back over 5s each way, forever, until a later DOKill.
                myRect.DOAnchorPosY(myRect.anchoredPosition.y + 10, 5).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            });
    }

    public void PlayGetItemEvent(string mapkey, GameObject newIllustBubble)
    {
        if (mapkey == getPartStageNum)
        {
            myRect.DOKill();
            myImg.DOKill();
            myImg.sprite = lockSpr;
            myImg.enabled = true;
            // Timeline: scale to 3 over 1–2s, fade to 0 over 1–1.8s, then a 1s fade to the same
            // alpha that acts as a wait, so the reset below runs at about 2.8s.
            myRect.DOScale(3, 1).SetDelay(1).SetEase(Ease.InQuad);
            myImg.DOFade(0, 0.8f).SetDelay(1f).SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    myImg.DOFade(0, 1f).OnComplete(() => 
                    {
                        myRect.DOKill();
                        myRect.localScale = Vector2.zero;
                        myRect.DOScale(1, 0.5f).SetEase(Ease.OutBack);
                        // The bubble shows only after the icon resets to the unlocked sprite at
                        // full white.
                        newIllustBubble.SetActive(true);
                        myImg.color = Color.white;
                        myImg.sprite = unlockSpr;
                    });
                });

        }
    }
}
